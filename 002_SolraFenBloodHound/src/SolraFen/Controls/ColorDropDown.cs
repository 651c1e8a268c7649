using System;
using System.Windows.Forms;

namespace SolraFen.Controls
{
    /// <summary>
    /// A drop-down holding a <see cref="ColorPalette"/>, for use as a menu item's
    /// <see cref="ToolStripDropDownItem.DropDown"/>. Picking a colour closes it and the menus it
    /// hangs from.
    /// </summary>
    public class ColorDropDown : ToolStripDropDown
    {
        private readonly ColorPalette _colorPalette;
        private readonly ToolStripControlHost _host;

        public ColorDropDown()
        {
            _colorPalette = new ColorPalette();
            _host = new ToolStripControlHost(_colorPalette)
            {
                AutoSize = false,
                Margin = Padding.Empty,
                Padding = Padding.Empty,
                Size = _colorPalette.Size
            };

            Padding = new Padding(1);
            Items.Add(_host);
            _colorPalette.SizeChanged += OnPaletteSizeChanged;
            _colorPalette.ColorPicked += OnColorPicked;
        }

        /// <summary>
        /// The palette shown; set its <see cref="ColorPalette.DefaultPalette"/> and handle its
        /// <see cref="ColorPalette.Click"/>.
        /// </summary>
        public ColorPalette ColorPalette
        {
            get { return _colorPalette; }
        }

        private void OnPaletteSizeChanged(object sender, EventArgs e)
        {
            _host.Size = _colorPalette.Size;
            PerformLayout();
        }

        private void OnColorPicked(object sender, ColorPickerEventArgs e)
        {
            // Closing this drop-down alone would leave the menu it hangs from open, so every
            // drop-down up the chain is closed.
            ToolStripDropDown dropDown = this;
            while (dropDown != null)
            {
                ToolStripDropDown parent = dropDown.OwnerItem != null ? dropDown.OwnerItem.Owner as ToolStripDropDown : null;
                dropDown.Close(ToolStripDropDownCloseReason.ItemClicked);
                dropDown = parent;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _colorPalette.SizeChanged -= OnPaletteSizeChanged;
                _colorPalette.ColorPicked -= OnColorPicked;
            }

            base.Dispose(disposing);
        }
    }
}
