/*
 * Builds a plain-text error report (local time, application, operating system, runtime, exception
 * text and Exception.Data entries) and shows it in a modal dialog that asks whether to save it. If
 * the user agrees, it writes the report and every ErrorReportFileAttachment found in
 * Exception.Data into a new folder. AskUserReportError is the entry point and builds the text
 * once. That same string feeds the console fallback, the dialog and the saved file. If no display
 * is detected, or showing or saving throws, the text goes to the error output and false is
 * returned.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;

namespace SolraFen.Utils
{
    /// <summary>
    /// Asks the user whether to save a report of an error, and saves it: a text file with the
    /// exception and the entries of its Data, plus each ErrorReportFileAttachment as a file.
    /// </summary>
    public static class ErrorReport
    {
        /// <summary>
        /// Shows the error and asks whether to save a report. Returns true when the user agrees
        /// and the report is saved. <paramref name="bRepairable"/> words the question as an offer
        /// to repair as well. Where no dialog can be shown (no display), the report is written to
        /// the error output and false is returned.
        /// </summary>
        public static bool AskUserReportError(Exception ex, bool bRepairable)
        {
            // Checked first because BuildReportText calls ex.ToString() and reads ex.Data.
            if (ex == null)
                throw new ArgumentNullException("ex");

            string strReport = BuildReportText(ex);
            // Without a display, a WinForms dialog cannot open, so the report goes to the error
            // output and the caller gets false as if the user had declined.
            if (!CanShowDialog())
            {
                Console.Error.WriteLine(strReport);
                return false;
            }

            try
            {
                // The form is disposed before saving starts. Closing the window or pressing Don't
                // Save yields Cancel, so nothing is written.
                using (Form dialog = CreateDialog(ex, strReport, bRepairable))
                {
                    if (dialog.ShowDialog() != DialogResult.OK)
                        return false;
                }

                // Saving runs only after the dialog closed with OK, so any save failure lands in
                // the catch below.
                string strFolder = SaveReport(ex, strReport);
                MessageBox.Show("The error report was saved in:\r\n" + strFolder, "Error Report",
                                MessageBoxButtons.OK, MessageBoxIcon.Information);
                return true;
            }
            catch (Exception eReport)
            {
                // Reporting must not raise a second error over the first one.
                Console.Error.WriteLine(strReport);
                Console.Error.WriteLine("The error report could not be shown or saved: " + eReport);
                return false;
            }
        }

        private static bool CanShowDialog()
        {
            // Windows is assumed to always have a desktop.
            if (Environment.OSVersion.Platform == PlatformID.Win32NT)
                return true;
            // Elsewhere, an X11 or Wayland display variable must be non-empty. For example, a
            // process started with neither set gets console output only.
            return !string.IsNullOrEmpty(Environment.GetEnvironmentVariable("DISPLAY"))
                || !string.IsNullOrEmpty(Environment.GetEnvironmentVariable("WAYLAND_DISPLAY"));
        }

        private static string BuildReportText(Exception ex)
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("Error report, " + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss zzz"));
            sb.AppendLine("Application: " + AppDomain.CurrentDomain.FriendlyName);
            sb.AppendLine("Operating system: " + Environment.OSVersion);
            // The Mono.Runtime type exists only under Mono, so its presence marks that runtime.
            sb.AppendLine("Runtime: " + (Type.GetType("Mono.Runtime") != null ? "Mono " : string.Empty) + Environment.Version);
            sb.AppendLine();
            sb.AppendLine("Exception:");
            sb.AppendLine(ex.ToString());

            // Attachments appear here only as name and byte count. SaveReport writes their bytes
            // as separate files.
            if (ex.Data != null && ex.Data.Count > 0)
            {
                sb.AppendLine();
                sb.AppendLine("Details:");
                foreach (DictionaryEntry entry in ex.Data)
                {
                    ErrorReportFileAttachment attachment = entry.Value as ErrorReportFileAttachment;
                    if (attachment != null)
                        sb.AppendFormat("{0}: attached file {1} ({2} bytes)", entry.Key, attachment.FileName, attachment.Data.Length).AppendLine();
                    else
                        sb.AppendFormat("{0}: {1}", entry.Key, entry.Value).AppendLine();
                }
            }
            return sb.ToString();
        }

        private static Form CreateDialog(Exception ex, string strReport, bool bRepairable)
        {
            Form dialog = new Form();
            dialog.Text = "Error";
            dialog.StartPosition = FormStartPosition.CenterScreen;
            dialog.ClientSize = new Size(640, 420);
            dialog.MinimizeBox = false;
            dialog.ShowInTaskbar = false;

            Label lblQuestion = new Label();
            lblQuestion.Dock = DockStyle.Top;
            lblQuestion.Height = 70;
            lblQuestion.Padding = new Padding(8);
            lblQuestion.Text = "An error occurred: " + ex.Message + "\r\n\r\n"
                               + (bRepairable
                                      ? "The problem can be repaired. Repair it and save a report with the details below?"
                                      : "Save a report with the details below?");

            TextBox txtDetails = new TextBox();
            txtDetails.Dock = DockStyle.Fill;
            txtDetails.Multiline = true;
            txtDetails.ReadOnly = true;
            txtDetails.ScrollBars = ScrollBars.Both;
            txtDetails.WordWrap = false;
            // Collapsing CRLF to LF and then expanding every LF gives uniform CRLF. This way lone
            // "\n" breaks show as new lines in the TextBox, and existing "\r\n" pairs do not turn
            // into "\r\r\n".
            txtDetails.Text = strReport.Replace("\r\n", "\n").Replace("\n", "\r\n");

            FlowLayoutPanel pnlButtons = new FlowLayoutPanel();
            pnlButtons.Dock = DockStyle.Bottom;
            pnlButtons.FlowDirection = FlowDirection.RightToLeft;
            pnlButtons.Height = 40;
            pnlButtons.Padding = new Padding(4);

            Button btnCancel = new Button();
            btnCancel.Text = "Don't Save";
            btnCancel.AutoSize = true;
            btnCancel.DialogResult = DialogResult.Cancel;

            Button btnOk = new Button();
            btnOk.Text = bRepairable ? "Repair and Save Report" : "Save Report";
            btnOk.AutoSize = true;
            btnOk.DialogResult = DialogResult.OK;

            // With RightToLeft flow the first control added sits rightmost, so Don't Save ends up
            // at the right edge with Save to its left.
            pnlButtons.Controls.Add(btnCancel);
            pnlButtons.Controls.Add(btnOk);

            // Fill is added first so it takes the space the top and bottom docks leave.
            dialog.Controls.Add(txtDetails);
            dialog.Controls.Add(lblQuestion);
            dialog.Controls.Add(pnlButtons);
            // Enter triggers the OK button and Escape the Cancel button.
            dialog.AcceptButton = btnOk;
            dialog.CancelButton = btnCancel;
            return dialog;
        }

        /// <summary>
        /// Writes the report and its attachments into a new folder under the local application
        /// data folder and returns that folder.
        /// </summary>
        private static string SaveReport(Exception ex, string strReport)
        {
            // The folder name is the local time down to milliseconds, nested under the assembly's
            // simple name. CreateDirectory does not fail if the folder already exists.
            string strFolder = Path.Combine(
                Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
                typeof(ErrorReport).Assembly.GetName().Name,
                "ErrorReports",
                DateTime.Now.ToString("yyyyMMdd-HHmmss-fff"));
            Directory.CreateDirectory(strFolder);
            File.WriteAllText(Path.Combine(strFolder, "ErrorReport.txt"), strReport);

            // The report's own name is reserved first, compared case-insensitively, so an
            // attachment called errorreport.txt cannot overwrite it.
            HashSet<string> used = new HashSet<string>(StringComparer.OrdinalIgnoreCase) { "ErrorReport.txt" };
            if (ex.Data != null)
            {
                foreach (ErrorReportFileAttachment attachment in ex.Data.Values.OfType<ErrorReportFileAttachment>())
                {
                    string strName = UniqueName(SafeFileName(attachment.FileName), used);
                    File.WriteAllBytes(Path.Combine(strFolder, strName), attachment.Data);
                }
            }
            return strFolder;
        }

        private static string SafeFileName(string strName)
        {
            // Both separators are normalized before taking the last segment, so "..\logs/run.log"
            // becomes "run.log" and cannot leave the folder. Invalid characters become '_', and a
            // blank result falls back to attachment.dat.
            string strFile = Path.GetFileName(strName.Replace('\\', '/').Split('/').Last());
            foreach (char c in Path.GetInvalidFileNameChars())
                strFile = strFile.Replace(c, '_');
            return string.IsNullOrWhiteSpace(strFile) ? "attachment.dat" : strFile;
        }

        private static string UniqueName(string strName, HashSet<string> used)
        {
            string strCandidate = strName;
            // HashSet.Add returns false for a taken name, and each retry is built from the
            // original name. For example, three "log.txt" attachments are saved as "log.txt", "log
            // (2).txt" and "log (3).txt".
            for (int i = 2; !used.Add(strCandidate); i++)
                strCandidate = Path.GetFileNameWithoutExtension(strName) + " (" + i + ")" + Path.GetExtension(strName);
            return strCandidate;
        }
    }
}
