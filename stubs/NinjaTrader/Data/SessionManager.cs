// Stand-in for the trading platform's session manager dialog (not the platform itself): picks one of the known session templates.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace NinjaTrader.Data
{
    /// <summary>A dialog that picks one of the known session templates.</summary>
    public class SessionManager : Form
    {
        private readonly ListBox _sessionList;
        private readonly Button _okButton;
        private readonly Button _cancelButton;

        /// <summary>Creates the dialog with the default session selected.</summary>
        public SessionManager()
        {
            SuspendLayout();

            _sessionList = new ListBox();
            _sessionList.Name = "sessionList";
            _sessionList.Dock = DockStyle.Fill;
            _sessionList.IntegralHeight = false;
            foreach (string name in Session.TemplateNames)
            {
                _sessionList.Items.Add(name);
            }
            _sessionList.SelectedIndexChanged += OnSelectedIndexChanged;
            _sessionList.DoubleClick += OnSessionListDoubleClick;

            _okButton = new Button();
            _okButton.Name = "okButton";
            _okButton.Text = "OK";
            _okButton.DialogResult = DialogResult.OK;

            _cancelButton = new Button();
            _cancelButton.Name = "cancelButton";
            _cancelButton.Text = "Cancel";
            _cancelButton.DialogResult = DialogResult.Cancel;

            FlowLayoutPanel buttons = new FlowLayoutPanel();
            buttons.Name = "buttonPanel";
            buttons.Dock = DockStyle.Bottom;
            buttons.FlowDirection = FlowDirection.RightToLeft;
            buttons.AutoSize = true;
            buttons.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            buttons.Padding = new Padding(4);
            buttons.Controls.Add(_cancelButton);
            buttons.Controls.Add(_okButton);

            Controls.Add(buttons);
            Controls.Add(_sessionList);
            // The fill control is docked last, so it takes what the button row leaves.
            _sessionList.BringToFront();

            Text = "Session Manager";
            ClientSize = new Size(300, 220);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = false;
            MaximizeBox = false;
            ShowInTaskbar = false;
            AcceptButton = _okButton;
            CancelButton = _cancelButton;

            ResumeLayout(true);

            Session = Session.String2Session(Session.SystemDefault);
        }

        /// <summary>The selected session, or null when none is selected; setting it selects that entry.</summary>
        public Session Session
        {
            get
            {
                string name = _sessionList.SelectedItem as string;
                return name == null ? null : Session.String2Session(name);
            }
            set
            {
                int index = value == null ? -1 : _sessionList.Items.IndexOf(value.TemplateName);
                _sessionList.SelectedIndex = index;
                UpdateOkButton();
            }
        }

        private void OnSelectedIndexChanged(object sender, EventArgs e)
        {
            UpdateOkButton();
        }

        private void OnSessionListDoubleClick(object sender, EventArgs e)
        {
            if (_sessionList.SelectedIndex >= 0)
            {
                DialogResult = DialogResult.OK;
            }
        }

        private void UpdateOkButton()
        {
            _okButton.Enabled = _sessionList.SelectedIndex >= 0;
        }
    }
}
