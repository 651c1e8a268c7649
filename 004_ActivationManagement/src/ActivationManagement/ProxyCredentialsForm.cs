/*
 * A fixed-size modal sign-in dialog built in code; OK and Cancel set the dialog result, so
 * ShowDialog closes with it, and GetCredentials then reads the three fields as typed.
 */
using System;
using System.Drawing;
using System.Net;
using System.Windows.Forms;

namespace ActivationManagement
{
	/// <summary>
	/// Asks for the user name, password and domain with which to sign in to the proxy server.
	/// </summary>
	internal class ProxyCredentialsForm : Form
	{
		private TextBox userNameTextBox;
		private TextBox passwordTextBox;
		private TextBox domainTextBox;
		private Button okButton;
		private Button cancelButton;

		internal ProxyCredentialsForm()
		{
			InitializeComponent();
		}

		/// <summary>
		/// The credentials as typed.
		/// </summary>
		internal NetworkCredential GetCredentials()
		{
			return new NetworkCredential(this.userNameTextBox.Text, this.passwordTextBox.Text, this.domainTextBox.Text);
		}

		private void InitializeComponent()
		{
			TableLayoutPanel layout = new TableLayoutPanel();
			layout.Dock = DockStyle.Fill;
			layout.ColumnCount = 2;
			layout.Padding = new Padding(8);
			this.userNameTextBox = AddField(layout, "&User name:", "userNameTextBox");
			this.passwordTextBox = AddField(layout, "&Password:", "passwordTextBox");
			this.passwordTextBox.UseSystemPasswordChar = true;
			this.domainTextBox = AddField(layout, "&Domain:", "domainTextBox");

			FlowLayoutPanel buttons = new FlowLayoutPanel();
			buttons.FlowDirection = FlowDirection.RightToLeft;
			buttons.Dock = DockStyle.Bottom;
			buttons.Height = 36;
			this.cancelButton = new Button();
			this.cancelButton.Name = "cancelButton";
			this.cancelButton.Text = "Cancel";
			this.cancelButton.DialogResult = DialogResult.Cancel;
			this.okButton = new Button();
			this.okButton.Name = "okButton";
			this.okButton.Text = "OK";
			this.okButton.DialogResult = DialogResult.OK;
			buttons.Controls.Add(this.cancelButton);
			buttons.Controls.Add(this.okButton);

			this.AcceptButton = this.okButton;
			this.CancelButton = this.cancelButton;
			this.ClientSize = new Size(320, 140);
			this.Controls.Add(layout);
			this.Controls.Add(buttons);
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.ShowInTaskbar = false;
			this.Text = "Proxy Server Sign-In";
		}

		private static TextBox AddField(TableLayoutPanel layout, string label, string name)
		{
			TextBox textBox = new TextBox();
			textBox.Name = name;
			textBox.Dock = DockStyle.Fill;
			// The layout has two columns and fills them in order, so each label must be added
			// before its box to land to its left.
			layout.Controls.Add(new Label { Text = label, AutoSize = true, Anchor = AnchorStyles.Left });
			layout.Controls.Add(textBox);
			return textBox;
		}
	}
}
