// Stand-in for the trading platform's sound-file property editor (not the platform itself): picks a .wav file for a property grid.
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.IO;
using System.Windows.Forms;

namespace NinjaTrader.Gui.Design
{
    /// <summary>A property-grid editor that picks a .wav sound file path.</summary>
    public class NTSoundAlertFileEditor : UITypeEditor
    {
        /// <summary>The editor opens a modal dialog.</summary>
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.Modal;
        }

        /// <summary>Shows an open-file dialog for *.wav files; returns the chosen path, or <paramref name="value"/> when cancelled.</summary>
        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            string current = value as string;
            using (OpenFileDialog dialog = new OpenFileDialog())
            {
                dialog.Title = "Sound file";
                dialog.Filter = "Sound files (*.wav)|*.wav";
                dialog.DefaultExt = "wav";
                dialog.CheckFileExists = true;
                dialog.Multiselect = false;

                string folder = FolderOf(current);
                if (folder != null)
                {
                    dialog.InitialDirectory = folder;
                    dialog.FileName = Path.GetFileName(current);
                }

                if (dialog.ShowDialog() == DialogResult.OK)
                {
                    return dialog.FileName;
                }
            }
            return value;
        }

        private static string FolderOf(string path)
        {
            if (string.IsNullOrEmpty(path))
            {
                return null;
            }
            try
            {
                string folder = Path.GetDirectoryName(path);
                if (!string.IsNullOrEmpty(folder) && Directory.Exists(folder))
                {
                    return folder;
                }
            }
            catch (ArgumentException)
            {
            }
            catch (PathTooLongException)
            {
            }
            return null;
        }
    }
}
