/*
 * Runs a license management wizard whose steps are the tabs of one tab control. The Status step is
 * where the user picks an action and enters license details. From there the wizard goes to a
 * trigger-code step, to a manual request and response pair, or straight to processing, and it ends
 * on a Failed or Successful step. The current tab changes only in ShowStep, which maps WizardStep
 * values to tab indexes, and ProcessNext validates the current step before moving on. Background
 * work runs on processingThread: it builds a LicenseManagementAction from the LicensingGui and
 * this form, then hands the result back to the UI thread through ShowActionResult. The
 * LicensingGui passed to the constructor decides which actions, routes and fields are offered.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Xml;
using System.Text;
using System.Threading;
using System.Security.Permissions;
using System.Diagnostics;
using com.garravan.Client.Compatibility;
using com.garravan.Client.Compatibility.ProtectionPLUS4;
using com.garravan.Client.Gui;
using com.garravan.Client.Licensing;
using com.garravan.Client.Utils;

namespace ActivationManagement
{
	partial class LicenseManagementForm : Form
	{
	    /// <summary>
	    /// Takes the LicensingGui that supplies the license, its allowed actions and its dialog
	    /// settings. The reference is stored before InitializeComponent, so it is already set for
	    /// any event handler that the control setup raises.
	    /// </summary>
	    internal LicenseManagementForm(LicensingGui gui)
		{
		    this.licensingGui = gui;
			this.InitializeComponent();
		}

        /// <summary>
        /// Trims leading and trailing white space from the text box that raised the event. The
        /// License ID and password TextChanged handlers also call it, so typing "1234 " into the
        /// License ID box leaves "1234" at once. Assigning Text raises TextChanged again, but that
        /// second pass finds the text already trimmed and goes no further.
        /// </summary>
        private void actionInstallationNameTextBox_Leave(object sender, EventArgs e)
        {
            TextBox textBox = (TextBox)sender;

            // Empty text and text that is already trimmed are left alone; this is what ends the
            // re-entrant TextChanged call.
            if (!string.IsNullOrEmpty(textBox.Text) && textBox.Text != textBox.Text.Trim())
            {
                textBox.Text = textBox.Text.Trim();

                // Assigning Text puts the caret back at the start, so while the user is still
                // typing it is moved to the end and input carries on where it was.
                if (textBox.Focused)
                {
                    textBox.Select(textBox.Text.Length, 0);
                }
            }
        }

        /// <summary>
        /// Filters keys typed into the License ID box so that only digits, editing keys and
        /// navigation keys produce input. Suppressing a key press stops its character from being
        /// entered.
        /// </summary>
        private void actionLicenseIDTextBox_KeyDown(object sender, KeyEventArgs e)
        {
            // With Shift held, only movement and selection keys pass (Home, End, arrows, Tab,
            // Insert). Shift with a digit key would type a symbol such as '!', so it is blocked.
            if (e.Shift == true)
            {
                if (e.KeyCode != Keys.Home && e.KeyCode != Keys.End && e.KeyCode != Keys.Up && e.KeyCode != Keys.Down &&
                    e.KeyCode != Keys.Left && e.KeyCode != Keys.Right && e.KeyCode != Keys.Tab && e.KeyCode != Keys.Insert)
                {
                    e.SuppressKeyPress = true;
                }
            }
            else
            {
                // Ctrl combinations are not filtered, so clipboard shortcuts such as Ctrl+V still
                // work. Pasted text is checked afterwards by the TextChanged handler through
                // ValidateLicenseID.
                if (e.Control == false)
                {
                    // Digits from both the top row and the numeric keypad are allowed, along with
                    // Delete, Backspace, Enter and the movement keys. Any other key, letters
                    // included, is suppressed.
                    Keys[] allowedKeyCodes = new Keys[]
			        {
				        Keys.NumPad0, Keys.NumPad1, Keys.NumPad2, Keys.NumPad3, Keys.NumPad4, Keys.NumPad5, Keys.NumPad6, Keys.NumPad7, Keys.NumPad8, Keys.NumPad9,
                        Keys.D0, Keys.D1, Keys.D2, Keys.D3, Keys.D4, Keys.D5, Keys.D6, Keys.D7, Keys.D8, Keys.D9,
                        Keys.Delete, Keys.Back, Keys.Enter, Keys.Home, Keys.End, Keys.Up, Keys.Down, Keys.Left, Keys.Right, Keys.Tab
			        };

                    bool allowedKey = false;
                    foreach (Keys allowedKeys in allowedKeyCodes)
                    {
                        if (e.KeyCode == allowedKeys)
                        {
                            allowedKey = true;
                            break;
                        }
                    }

                    if (!allowedKey)
                    {
                        e.SuppressKeyPress = true;
                    }
                }
            }
        }

        /// <summary>
        /// Runs on every edit of the License ID. It trims the text, works out again whether Next is
        /// enabled, and shows or clears the error icon beside the box. The error shows up while
        /// typing, for example as soon as the box is emptied.
        /// </summary>
        private void actionLicenseIDTextBox_TextChanged(object sender, EventArgs e)
        {
            actionInstallationNameTextBox_Leave(sender, e);

            UpdateNextButtonState();

            string message;

            // The false argument leaves focus where it is; only ValidateCurrentStep asks the
            // validators to move focus.
            if (ValidateLicenseID(false, out message))
            {
                actionLicenseIDErrorProvider.Clear();
            }
            else
            {
                actionLicenseIDErrorProvider.SetError(actionLicenseIDTextBox, message);
            }
        }

        /// <summary>
        /// Runs when focus leaves the License ID box. It only sets the error and never cancels e,
        /// so focus can move on even with an invalid value. Clearing the error is left to the
        /// TextChanged handler.
        /// </summary>
        private void actionLicenseIDTextBox_Validating(object sender, CancelEventArgs e)
        {
            UpdateNextButtonState();

            string message;

            if (!ValidateLicenseID(false, out message))
            {
                actionLicenseIDErrorProvider.SetError(actionLicenseIDTextBox, message);
            }
        }

        /// <summary>
        /// Does for the password what the License ID handler does for the ID: trims the text,
        /// refreshes the Next button, then shows or clears the password error icon.
        /// </summary>
        private void actionPasswordTextBox_TextChanged(object sender, EventArgs e)
        {
            actionInstallationNameTextBox_Leave(sender, e);

            UpdateNextButtonState();

            string message;

            if (ValidatePassword(false, out message))
            {
                actionPasswordErrorProvider.Clear();
            }
            else
            {
                actionPasswordErrorProvider.SetError(actionPasswordTextBox, message);
            }
        }

        /// <summary>
        /// Like the License ID Validating handler, it flags a short password when focus leaves the
        /// box but never blocks the focus change.
        /// </summary>
        private void actionPasswordTextBox_Validating(object sender, CancelEventArgs e)
        {
            UpdateNextButtonState();

            string message;

            if (!ValidatePassword(false, out message))
            {
                actionPasswordErrorProvider.SetError(actionPasswordTextBox, message);
            }
        }

        /// <summary>
        /// CheckedChanged handler shared by all four action radio buttons: activate, trigger code,
        /// refresh and deactivate. Switching from one to another raises it twice, once for the
        /// button losing its check and once for the button gaining it. Each pass rebuilds the state
        /// from whichever button is checked at that moment, so the last pass decides.
        /// </summary>
        private void actionRefreshRadioButton_CheckedChanged(object sender, EventArgs e)
        {
            string message;

            // Errors are cleared first, so icons left from the previous action do not stay on
            // fields the new action does not use.
            actionLicenseIDErrorProvider.Clear();
            actionPasswordErrorProvider.Clear();

            // The route choice (this computer or another) is enabled by default and disabled again
            // only in the trigger-code branch below.
            actionUsingGroupBox.Enabled = true;

            // Activation uses every license field, so all of them are enabled. The License ID and
            // password are checked at once, which flags missing values before Next is pressed.
            if (actionActivateRadioButton.Checked)
            {
                actionLicenseIDLabel.Enabled = true;
                actionLicenseIDTextBox.Enabled = true;
                actionPasswordLabel.Enabled = true;
                actionPasswordTextBox.Enabled = true;
                actionInstallationNameLabel.Enabled = true;
                actionInstallationNameTextBox.Enabled = true;
                actionInstallationNameOptionalLabel.Enabled = true;

                if (!ValidateLicenseID(false, out message))
                {
                    actionLicenseIDErrorProvider.SetError(actionLicenseIDTextBox, message);
                }

                if (!ValidatePassword(false, out message))
                {
                    actionPasswordErrorProvider.SetError(actionPasswordTextBox, message);
                }
            }
            else if (actionTriggerCodeRadioButton.Checked)
            {
                // Trigger codes use neither route. The License ID and password are enabled only
                // when the LicensingGui says trigger codes need them, and only those required
                // fields are validated.
                actionUsingGroupBox.Enabled = false;

                actionLicenseIDLabel.Enabled = licensingGui.TriggerCodesRequireLicenseID;
                actionLicenseIDTextBox.Enabled = licensingGui.TriggerCodesRequireLicenseID;
                actionPasswordLabel.Enabled = licensingGui.TriggerCodesRequirePassword;
                actionPasswordTextBox.Enabled = licensingGui.TriggerCodesRequirePassword;

                if (licensingGui.TriggerCodesRequireLicenseID && !ValidateLicenseID(false, out message))
                {
                    actionLicenseIDErrorProvider.SetError(actionLicenseIDTextBox, message);
                }

                if (licensingGui.TriggerCodesRequirePassword && !ValidatePassword(false, out message))
                {
                    actionPasswordErrorProvider.SetError(actionPasswordTextBox, message);
                }
            }
            else
            {
                // Refresh, deactivation or no selection take no license details, so every field in
                // the details group is disabled.
                actionLicenseIDLabel.Enabled = false;
                actionLicenseIDTextBox.Enabled = false;
                actionPasswordLabel.Enabled = false;
                actionPasswordTextBox.Enabled = false;
                actionInstallationNameLabel.Enabled = false;
                actionInstallationNameTextBox.Enabled = false;
                actionInstallationNameOptionalLabel.Enabled = false;
            }

            // Next is worked out last, after the fields have been enabled or disabled for the new
            // action.
            UpdateNextButtonState();
        }

        /// <summary>
        /// CheckedChanged handler shared by the this-computer and another-computer radio buttons.
        /// It enables each action according to whether its online or manual variant is allowed.
        /// Refresh and deactivation also need an existing installation, which is detected by a
        /// non-empty InstallationID.
        /// </summary>
        private void actionThisComputerRadioButton_CheckedChanged(object sender, EventArgs e)
        {
            bool alreadyActivated = !string.IsNullOrEmpty(this.licensingGui.ApplicationLicense.InstallationID);

            // This computer maps to the Online action types. For each type that is not allowed,
            // the button is disabled and any check on it is removed, so a forbidden action cannot
            // stay selected after the route changes.
            if (actionThisComputerRadioButton.Checked)
            {
                actionSelectGroupBox.Enabled = true;

                actionActivateRadioButton.Enabled = this.licensingGui.IsActionAllowed(LicenseManagementActionTypes.OnlineActivation);
                if (!this.licensingGui.IsActionAllowed(LicenseManagementActionTypes.OnlineActivation) && actionActivateRadioButton.Checked)
                {
                    actionActivateRadioButton.Checked = false;
                }

                actionRefreshRadioButton.Enabled = this.licensingGui.IsActionAllowed(LicenseManagementActionTypes.OnlineRefresh) && alreadyActivated;
                if (!this.licensingGui.IsActionAllowed(LicenseManagementActionTypes.OnlineRefresh) && actionRefreshRadioButton.Checked)
                {
                    actionRefreshRadioButton.Checked = false;
                }

                actionDeactivateRadioButton.Enabled = this.licensingGui.IsActionAllowed(LicenseManagementActionTypes.OnlineDeactivation) && alreadyActivated;
                if (!this.licensingGui.IsActionAllowed(LicenseManagementActionTypes.OnlineDeactivation) && actionDeactivateRadioButton.Checked)
                {
                    actionDeactivateRadioButton.Checked = false;
                }
            }
            else if (actionAnotherComputerRadioButton.Checked)
            {
                // Another computer maps to the Manual action types, which are handled the same
                // way.
                actionSelectGroupBox.Enabled = true;

                actionActivateRadioButton.Enabled = this.licensingGui.IsActionAllowed(LicenseManagementActionTypes.ManualActivation);
                if (!this.licensingGui.IsActionAllowed(LicenseManagementActionTypes.ManualActivation) && actionActivateRadioButton.Checked)
                {
                    actionActivateRadioButton.Checked = false;
                }

                actionRefreshRadioButton.Enabled = this.licensingGui.IsActionAllowed(LicenseManagementActionTypes.ManualRefresh) && alreadyActivated;
                if (!this.licensingGui.IsActionAllowed(LicenseManagementActionTypes.ManualRefresh) && actionRefreshRadioButton.Checked)
                {
                    actionRefreshRadioButton.Checked = false;
                }

                actionDeactivateRadioButton.Enabled = this.licensingGui.IsActionAllowed(LicenseManagementActionTypes.ManualDeactivation) && alreadyActivated;
                if (!this.licensingGui.IsActionAllowed(LicenseManagementActionTypes.ManualDeactivation) && actionDeactivateRadioButton.Checked)
                {
                    actionDeactivateRadioButton.Checked = false;
                }
            }

            // Activation is forced when the LicensingGui reports an exact action mask, or when the
            // license has no installation yet. In that second case refresh and deactivation have
            // just been disabled anyway.
            if (this.licensingGui.HasExactActionMask() || !alreadyActivated)
            {
                actionActivateRadioButton.Checked = true;
            }

            UpdateNextButtonState();
        }

        private void copyAllToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Copies the text of every status row, one line per entry, using GetStatusText(true).
            LicenseManagementForm.CopyToClipboard(this.GetStatusText(true));
        }

        private void copyToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Copies only the selected rows. The menu item is disabled when nothing is selected
            // (see statusListView_MouseUp).
            LicenseManagementForm.CopyToClipboard(GetStatusText(false));
        }

        /// <summary>
        /// Disposes the components container before the base form is disposed. That container owns
        /// the image list, the context menu and both error providers, which InitializeComponent
        /// created with it.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }

            base.Dispose(disposing);
        }

		private void LicenseManagementForm_FormClosed(object sender, FormClosedEventArgs e)
		{
			// Closing while the Processing step (tab 4) is showing and a worker thread exists
			// aborts that thread and drops the reference.
			if ((this.processingThread != null) && (this.mainTabControl.SelectedIndex == 4))
			{
				this.processingThread.Abort();
				this.processingThread = null;
			}
		}

        /// <summary>
        /// Intercepts closing while a manual process is half done, that is, on the TriggerCode step
        /// (tab 1) or the Response step (tab 3). If the LicensingGui can save manual actions, the
        /// current state is built as action XML and handed to it, so LoadSavedManualAction can
        /// resume it later. Otherwise the user must confirm, and answering No cancels the close.
        /// </summary>
        private void LicenseManagementForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (mainTabControl.SelectedIndex == 3 || mainTabControl.SelectedIndex == 1)
            {
                // These are the same two steps on which UpdateNavigationButtons relabels Cancel as
                // "Resume Later".
                if (this.licensingGui.CanSaveManualAction())
                {
                    ManualActionSaveRequestedEventArgs saveRequestedEventArgs = new ManualActionSaveRequestedEventArgs(LicenseManagementAction.BuildActionXml(this.licensingGui, this));
                    this.licensingGui.HandleManualActionSaveRequested(this, saveRequestedEventArgs);
                }
                else if (DialogResult.No == MessageBox.Show(this, "You will not be able to complete the process if you cancel."
                    + "  Do you want to cancel anyway?", "License", MessageBoxButtons.YesNo, MessageBoxIcon.Question))
                {
                    e.Cancel = true;
                }
            }
        }

        /// <summary>
        /// Sets up the dialog from the LicensingGui and closes it early when the license or the
        /// trigger-code settings cannot support it. The order matters: status and default paths are
        /// filled first, user codes are generated next, and any saved manual action is loaded last,
        /// so its values and step override the defaults.
        /// </summary>
        private void LicenseManagementForm_Load(object sender, EventArgs e)
        {
            // With no license there is nothing to show, so the dialog reports the problem and
            // closes.
            if (this.licensingGui.ApplicationLicense == null)
            {
                MessageBox.Show(this, "This dialog cannot be displayed because the license has not been properly initialized.",
                    "Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                this.Close();
            }
            else
            {
                // valid records whether a manual or trigger-code path is available; a saved manual
                // action is restored only when one is.
                bool valid = false;

                if (!string.IsNullOrEmpty(this.licensingGui.ManagementDialogTitle))
                {
                    this.Text = this.licensingGui.ManagementDialogTitle;
                }
                if (this.licensingGui.ManagementDialogCustomIcon != null)
                {
                    this.Icon = this.licensingGui.ManagementDialogCustomIcon;
                }

                // Stretches the tab control so its bottom meets the top of the Next button. With
                // the designer values, 440 + (447 - 440) gives a height of 447.
                mainTabControl.Height += mainNextButton.Location.Y - mainTabControl.Height;

                // Buttons are set up before the status is loaded. LoadLicenseStatus, and the
                // Configure methods it calls, then adjust the radio buttons and Next further.
                UpdateNavigationButtons();
                LoadLicenseStatus();

                if (this.licensingGui.IsManualActionAllowed())
                {
                    // Passing true only fills in the default request file path and save dialog; no
                    // request text is built yet.
                    PrepareManualRequest(true);
                    SetDefaultResponseFilePath();

                    valid = true;
                }
                // Trigger codes are set up when the LicensingGui allows them, and also whenever
                // the product option is a subscription, even if they are not allowed.
                if (this.licensingGui.AllowManualTriggerCode
                    || this.licensingGui.ApplicationLicense.ProductOption.OptionType == LicenseProductOption.ProductOptionType.Subscription)
                {
                    // Both seeds must be at least 1. A value of 0 or below is treated as a
                    // configuration error and closes the dialog.
                    if (this.licensingGui.TriggerCodeSeed < 1 || this.licensingGui.RegKey2Seed < 1)
                    {
                        MessageBox.Show(this, "Activating via manually exchanged activation codes is enabled or required, but " +
                            "this dialog is not configured properly for this feature.", "Invalid Configuration", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                        this.Close();
                        return;
                    }
                    else if (this.licensingGui.ApplicationLicense.ProductOption.OptionType == LicenseProductOption.ProductOptionType.Subscription
                        && this.licensingGui.ApplicationLicense.LicenseID < 1)
                    {
                        // For a subscription, User Code 1 is the License ID (see
                        // GenerateUserCodes), so a license without a positive ID also closes the
                        // dialog.
                        MessageBox.Show(this, "The downloaded license file does not contain a valid License ID, which is required.",
                            "Invalid Configuration", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                        this.Close();
                        return;
                    }

                    // Codes are generated here so that the TriggerCode step is already filled when
                    // it is reached by restoring a saved action.
                    GenerateUserCodes();

                    valid = true;
                }
                if (valid)
                {
                    LoadSavedManualAction();
                }
            }
        }

        /// <summary>
        /// Back returns to the Status step from the TriggerCode, Request and Failed steps.
        /// UpdateNavigationButtons disables Back on every other step, so those steps need no case.
        /// </summary>
        private void mainBackButton_Click(object sender, EventArgs e)
        {
            switch (mainTabControl.SelectedIndex)
            {
                case 1:
                case 2:
                case 5:
                    ShowStep(WizardStep.Status);
                    break;
                // Leaving the Response step abandons the manual request, so the files at the
                // current request and response paths are deleted. Any error from those deletes,
                // such as an empty path, is ignored.
                case 3:
                    try { File.Delete(requestFileTextBox.Text); }
                    catch (Exception) { }
                    try { File.Delete(responseFileTextBox.Text); }
                    catch (Exception) { }
                    ShowStep(WizardStep.Status);
                    break;
            }
        }

        private void mainCancelButton_Click(object sender, EventArgs e)
        {
            // On the Processing step, with a worker thread set, Cancel aborts that thread instead
            // of closing the dialog. On every other step it closes with DialogResult.Cancel, which
            // still passes through the FormClosing check.
            if (this.mainTabControl.SelectedIndex == 4 && this.processingThread != null)
            {
                this.processingThread.Abort();
            }
            else
            {
                this.DialogResult = DialogResult.Cancel;
                this.Close();
            }
        }

        private void mainNextButton_Click(object sender, EventArgs e)
        {
            // The Next button and the form's AcceptButton (the Enter key) both lead here.
            ProcessNext();
        }

        /// <summary>
        /// Moves the wizard on from the current tab once ValidateCurrentStep approves it. Steps
        /// that need background work only create a thread here. The shared block at the end shows
        /// the Processing step and starts the thread, so every threaded path starts the same way.
        /// </summary>
        private void ProcessNext()
        {
            if (ValidateCurrentStep())
            {
                switch (mainTabControl.SelectedIndex)
                {
                    case 0:
                        // For trigger codes, fresh user codes are generated each time this step is
                        // entered, which also clears any activation codes typed earlier.
                        if (actionTriggerCodeRadioButton.Checked)
                        {
                            GenerateUserCodes();
                            ShowStep(WizardStep.TriggerCode);
                        }
                        else
                        {
                            // This computer processes online straight away. Another computer first
                            // builds the manual request text and shows it on the Request step.
                            if (actionThisComputerRadioButton.Checked)
                            {
                                this.processingThread = new Thread(ProcessOnlineAction);
                            }
                            else
                            {
                                PrepareManualRequest(false);
                                ShowStep(WizardStep.Request);
                            }
                        }
                        break;
                    // On the TriggerCode step, the entered activation codes are processed in the
                    // background.
                    case 1:
                        this.processingThread = new Thread(ProcessTriggerCodeAction);
                        break;
                    // On the Request step, the request file is written (only when the save-file
                    // option is chosen) before moving to the Response step.
                    case 2:
                        SaveRequestFile();
                        ShowStep(WizardStep.Response);
                        break;
                    case 3:
                        this.processingThread = new Thread(ProcessManualResponse);
                        break;
                    // On the Successful step, Next reads "Finish" and closes the dialog with OK.
                    case 6:
                        this.DialogResult = DialogResult.OK;
                        this.Close();
                        break;
                }

                // A thread created by one of the cases above is marked as a background thread, so
                // it does not keep the process running. The Processing step is shown before it
                // starts, which makes Cancel available to abort it.
                if (this.processingThread != null)
                {
                    ShowStep(WizardStep.Processing);
                    this.processingThread.IsBackground = true;
                    this.processingThread.Start();
                }
            }
        }

        /// <summary>
        /// Asks the LicensingGui for a previously saved manual action and, if one parses, returns
        /// the wizard to the step where it was left. Selections are restored by checking radio
        /// buttons, which runs their CheckedChanged handlers and works out the enabled fields
        /// again.
        /// </summary>
        private void LoadSavedManualAction()
        {
            ManualActionLoadRequestedEventArgs e = new ManualActionLoadRequestedEventArgs();

            this.licensingGui.HandleManualActionLoadRequested(this, e);

            // A null or empty result means nothing was saved, and the dialog stays on the Status
            // step.
            if (!string.IsNullOrEmpty(e.Contents))
            {
                LicenseManagementAction manualActionResult = LicenseManagementAction.ParseActionXml(e.Contents, this.licensingGui);
                if (manualActionResult != null)
                {
                    // Manual activation, refresh and deactivation all resume on the Response step.
                    // Any other action type leaves the radio buttons as they are and still resumes
                    // there.
                    WizardStep nextPage = WizardStep.Response;
                    switch (manualActionResult.ActionType)
                    {
                        case LicenseManagementActionTypes.ManualActivation:
                            actionActivateRadioButton.Checked = true;
                            actionAnotherComputerRadioButton.Checked = true;
                            break;
                        case LicenseManagementActionTypes.ManualRefresh:
                            actionRefreshRadioButton.Checked = true;
                            actionAnotherComputerRadioButton.Checked = true;
                            break;
                        case LicenseManagementActionTypes.ManualDeactivation:
                            actionDeactivateRadioButton.Checked = true;
                            actionAnotherComputerRadioButton.Checked = true;
                            break;
                        // Trigger codes resume on their own step with the saved User Code 1. Load
                        // generates user codes before this runs, so User Code 2 is the one
                        // computed from the current identifiers.
                        case LicenseManagementActionTypes.ManualTriggerCode:
                            actionTriggerCodeRadioButton.Checked = true;
                            actionActivateRadioButton.Checked = false;
                            actionRefreshRadioButton.Checked = false;
                            actionDeactivateRadioButton.Checked = false;

                            nextPage = WizardStep.TriggerCode;
                            triggerCodeUserCode1TextBox.Text = manualActionResult.GetUserCode1().ToString();
                            break;
                    }

                    ShowStep(nextPage);
                }
            }
        }

        /// <summary>
        /// Turns the Status step into a read-only view. The action choices are hidden, the status
        /// list grows into their space, and Next is disabled. The License ID and installation name
        /// stay enabled but read-only, so their text can still be read and selected; the password
        /// is disabled.
        /// </summary>
        private void DisableActions()
        {
            // The new list height is the bottom of the route group box minus the top of the list.
            // With the designer values that is 111 + 149 - 39 = 221.
            this.statusListView.Height = this.actionUsingGroupBox.Height + this.actionUsingGroupBox.Location.Y - statusListView.Location.Y;
            this.mainNextButton.Enabled = false;
            this.actionSelectGroupBox.Visible = false;
            this.actionUsingGroupBox.Visible = false;

            this.actionLicenseIDLabel.Enabled = true;
            this.actionLicenseIDTextBox.Enabled = true;
            this.actionLicenseIDTextBox.ReadOnly = true;
            this.actionPasswordLabel.Enabled = false;
            this.actionPasswordTextBox.Enabled = false;
            this.actionInstallationNameLabel.Enabled = true;
            this.actionInstallationNameOptionalLabel.Visible = false;
            this.actionInstallationNameTextBox.Enabled = true;
            this.actionInstallationNameTextBox.ReadOnly = true;
        }

        /// <summary>
        /// Builds clipboard text from the status entries. Each list item's Index is used to find
        /// its LicenseStatusEntries item, which relies on LoadLicenseStatus adding exactly one item
        /// per entry, in the same order. Each entry's ToString output becomes one line.
        /// </summary>
        private string GetStatusText(bool allItems)
        {
            StringBuilder sb = new StringBuilder();

            if (allItems)
            {
                foreach (ListViewItem item in this.statusListView.Items)
                {
                    sb.AppendLine(this.licensingGui.LicenseStatusEntries[item.Index].ToString());
                }
            }
            else
            {
                foreach (ListViewItem lvi in this.statusListView.SelectedItems)
                {
                    sb.AppendLine(this.licensingGui.LicenseStatusEntries[lvi.Index].ToString());
                }
            }

            return sb.ToString();
        }

        // threaded
        private void ProcessOnlineAction()
        {
            // Runs on the worker thread. The half-second pause keeps the Processing step on screen
            // for at least that long before the action starts.
            Thread.Sleep(500);

            // The action is built from the LicensingGui and this form, then executed. Its result
            // goes to ShowActionResult, which moves back onto the UI thread.
            LicenseManagementAction manualActionResult = LicenseManagementAction.CreateFromForm(this.licensingGui, this);
            manualActionResult.Execute();
            ShowActionResult(manualActionResult);
        }

        private void UpdateNextButtonState()
        {
            string message;

            // Next is enabled exactly when the current action selection is valid. The check does
            // not move focus, so typing is not interrupted.
            mainNextButton.Enabled = ValidateActionSelection(false, out message);
        }

        /// <summary>
        /// Accepts only text that int.TryParse reads as a whole number of at least 1. Within the
        /// 10-character limit, "0" and "3000000000" both fail: the first is below 1, and the second
        /// is above int.MaxValue (2147483647). Empty text gets its own message. When setFocus is
        /// true, the box takes focus on failure so the user can correct it.
        /// </summary>
        private bool ValidateLicenseID(bool setFocus, out string message)
        {
            if (string.IsNullOrEmpty(this.actionLicenseIDTextBox.Text))
            {
                message = "A License ID is required to continue.";

                if (setFocus)
                {
                    this.actionLicenseIDTextBox.Focus();
                }

                return false;
            }
            else
            {
                int licenseID;
                if (int.TryParse(this.actionLicenseIDTextBox.Text, out licenseID) && licenseID >= 1)
                {
                    message = "";
                    return true;
                }
                else
                {
                    message = "The License ID entered is not formatted properly.  Re-enter it as a valid, numeric value.";

                    if (setFocus)
                    {
                        this.actionLicenseIDTextBox.Focus();
                    }

                    return false;
                }
            }
        }

        /// <summary>
        /// A password is valid once it has at least 4 characters. The upper bound of 15 in the
        /// message comes from the text box's MaxLength, not from this check. Focus moves to the box
        /// on failure only when setFocus is true.
        /// </summary>
        private bool ValidatePassword(bool setFocus, out string message)
        {
            if (!string.IsNullOrEmpty(this.actionPasswordTextBox.Text) && this.actionPasswordTextBox.Text.Length >= 4)
            {
                message = "";
                return true;
            }
            else
            {
                message = "Enter a valid password between 4 and 15 characters in length.";

                if (setFocus)
                {
                    this.actionPasswordTextBox.Focus();
                }

                return false;
            }
        }

        /// <summary>
        /// Decides whether the Status step may go on and, if not, gives the reason. The checks run
        /// in order. Trigger codes that need no License ID pass at once; no selected action fails.
        /// Activation needs a route, a valid License ID and a valid password. Trigger codes check
        /// only the fields the LicensingGui requires, and refresh and deactivation need nothing
        /// more.
        /// </summary>
        private bool ValidateActionSelection(bool setFocus, out string message)
        {
            if (actionTriggerCodeRadioButton.Checked && !licensingGui.TriggerCodesRequireLicenseID)
            {
                message = "";
                return true;
            }
            else if (!this.actionTriggerCodeRadioButton.Checked && !this.actionActivateRadioButton.Checked
                && !this.actionRefreshRadioButton.Checked && !this.actionDeactivateRadioButton.Checked)
            {
                message = "An action must be selected to continue.";
                return false;
            }
            else
            {
                if (this.actionActivateRadioButton.Checked)
                {
                    if (!this.actionThisComputerRadioButton.Checked && !this.actionAnotherComputerRadioButton.Checked)
                    {
                        message = "You are required to select how you want to process your request to continue " +
                            "(using this computer or another computer).";
                        return false;
                    }
                    else if (!this.ValidateLicenseID(setFocus, out message) || !this.ValidatePassword(setFocus, out message))
                    {
                        // The || stops at the first failure, so a bad License ID reports its own
                        // message and the password is only checked once the ID is valid.
                        return false;
                    }
                }
                else if (actionTriggerCodeRadioButton.Checked && ((this.licensingGui.TriggerCodesRequireLicenseID
                    && !this.ValidateLicenseID(setFocus, out message))
                    || (this.licensingGui.TriggerCodesRequirePassword && !this.ValidatePassword(setFocus, out message))))
                {
                    // message holds the text from the last validator that ran, which is the one
                    // that failed.
                    return false;
                }

                message = "";

                return true;
            }
        }

        /// <summary>
        /// Fills the two User Code boxes shown on the TriggerCode step and clears the activation
        /// codes, so codes typed for an earlier pair are not reused. User Code 1 is the License ID
        /// for a subscription and a generated value otherwise. User Code 2 is derived from the
        /// license's current identifiers.
        /// </summary>
        private void GenerateUserCodes()
        {
            if (this.licensingGui.ApplicationLicense.ProductOption.OptionType == LicenseProductOption.ProductOptionType.Subscription)
            {
                this.triggerCodeUserCode1TextBox.Text = this.licensingGui.ApplicationLicense.LicenseID.ToString();
            }
            else
            {
                this.triggerCodeUserCode1TextBox.Text = PLUS4Methods.GenerateUserCode1Value().ToString();
            }
            this.triggerCodeUserCode2TextBox.Text = PLUS4Methods.GenerateUserCode2Value(
                this.licensingGui.ApplicationLicense.CurrentIdentifiers).ToString();

            this.triggerCodeActivationCode1TextBox.Text = "";
            this.triggerCodeActivationCode2TextBox.Text = "";
        }

        /// <summary>
        /// Checks the TriggerCode step. Activation Code 1 must be a whole number that fits in an
        /// int. Activation Code 2 may be left empty, but if given it must parse the same way. For
        /// example, "123" with an empty Code 2 passes, while "123" with "12a" is rejected with a
        /// message and focus on the Code 2 box.
        /// </summary>
        private bool ValidateActivationCodes()
        {
            int activationCode1Value;
            if (!string.IsNullOrEmpty(this.triggerCodeActivationCode1TextBox.Text) &&
                int.TryParse(this.triggerCodeActivationCode1TextBox.Text, out activationCode1Value))
            {
                int activationCode2Value = 0;
                if (!string.IsNullOrEmpty(this.triggerCodeActivationCode2TextBox.Text) &&
                    !int.TryParse(this.triggerCodeActivationCode2TextBox.Text, out activationCode2Value))
                {
                    MessageBox.Show(this, "Enter a valid value for \"Activation Code 2.\"", "Invalid Data", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    this.triggerCodeActivationCode2TextBox.Focus();
                    return false;
                }
                else
                {
                    return true;
                }
            }
            else
            {
                MessageBox.Show(this, "Enter a valid value for \"Activation Code 1.\"", "Invalid Data", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                this.triggerCodeActivationCode1TextBox.Focus();
                return false;
            }
        }

        // threaded
        private void ProcessTriggerCodeAction()
        {
            // Same worker-thread sequence as ProcessOnlineAction, but started from the TriggerCode
            // step instead of the Status step.
            Thread.Sleep(500);

            LicenseManagementAction manualActionResult = LicenseManagementAction.CreateFromForm(this.licensingGui, this);
            manualActionResult.Execute();
            ShowActionResult(manualActionResult);
        }

        /// <summary>
        /// Delivers a finished action to the UI. When called from a worker thread, it runs itself
        /// again on the UI thread through Invoke, which waits for that call to return. This way all
        /// control updates happen on the thread that owns the controls.
        /// </summary>
        private void ShowActionResult(LicenseManagementAction action)
        {
            if (this.InvokeRequired)
            {
                ActionResultHandler handler = new ActionResultHandler(ShowActionResult);
                this.Invoke(handler, new object[] { action });
            }
            else
            {
                // Completion is reported to the LicensingGui only when it can load manual actions.
                if (this.licensingGui.CanLoadManualAction())
                {
                    LicenseManagementActionCompleteEventArgs actionCompleteEventArgs = new LicenseManagementActionCompleteEventArgs(action);
                    this.licensingGui.HandleLicenseManagementActionComplete(this, actionCompleteEventArgs);
                }

                // Clearing processingThread records that no job is running, so Cancel and
                // FormClosed no longer treat the dialog as busy.
                this.processingThread = null;
                // Success needs both the processing and the post-processing to succeed. Otherwise
                // the action's ToString(false) text is shown on the Failed step.
                if (action.ProcessedSuccessfully && action.PostProcessingSuccessful)
                {
                    ShowStep(WizardStep.Successful);
                }
                else
                {
                    this.requestErrorTextBox.Text = action.ToString(false);
                    ShowStep(WizardStep.Failed);
                }
            }
        }

        /// <summary>
        /// Has two uses. With initializeDefaults true (from Load), it only places the request file
        /// path and the save dialog on the desktop, using the LicensingGui's default file name.
        /// With false (from Next on the Status step), it builds the request text for the selected
        /// action.
        /// </summary>
        private void PrepareManualRequest(bool initializeDefaults)
        {
            if (initializeDefaults)
            {
                requestLinkLabel.LinkBehavior = System.Windows.Forms.LinkBehavior.HoverUnderline;

                this.requestFileTextBox.Text = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Desktop), this.licensingGui.DefaultRequestFileName);
                requestSaveFileDialog.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
                requestSaveFileDialog.FileName = this.licensingGui.DefaultRequestFileName;
            }
            else
            {
                // A new session code is started for every request that is built.
                this.licensingGui.ApplicationLicense.ResetSessionCode();

                if (this.actionActivateRadioButton.Checked)
                {
                    int licenseID;
                    // Text that does not parse is sent as License ID 0.
                    if (!int.TryParse(this.actionLicenseIDTextBox.Text, out licenseID))
                    {
                        licenseID = 0;
                    }

                    // The typed installation name is put on the license only for the request call,
                    // and the previous name is restored afterwards. Building a request therefore
                    // leaves the license's stored name unchanged.
                    string previousInstallationName = licensingGui.ApplicationLicense.InstallationName;
                    licensingGui.ApplicationLicense.InstallationName = this.actionInstallationNameTextBox.Text;

                    requestTextBox.Text = licensingGui.ApplicationLicense.GetActivationInstallationLicenseFileRequest(licenseID, actionPasswordTextBox.Text);

                    licensingGui.ApplicationLicense.InstallationName = previousInstallationName;
                }
                else if (this.actionRefreshRadioButton.Checked)
                {
                    // Refresh and deactivation requests take no user input. If none of the three
                    // actions is checked, the request text is left as it was.
                    requestTextBox.Text = this.licensingGui.ApplicationLicense.GetLicenseRefreshRequest();
                }
                else if (this.actionDeactivateRadioButton.Checked)
                {
                    requestTextBox.Text = this.licensingGui.ApplicationLicense.GetDeactivateInstallationRequest();
                }
            }
        }

        /// <summary>
        /// Only the save-file option needs checking; copying the text needs nothing. The folder in
        /// the path must already exist: C:\Exports\request.html fails if C:\Exports does not.
        /// </summary>
        private bool ValidateRequestFile()
        {
            if (this.requestSaveFileRadioButton.Checked)
            {
                if (string.IsNullOrEmpty(this.requestFileTextBox.Text))
                {
                    MessageBox.Show(this, "Specify the path where the request file should be saved.", "Invalid Data", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    this.requestFileTextBox.Focus();
                    return false;
                }
                else if (!Directory.Exists(Path.GetDirectoryName(this.requestFileTextBox.Text)))
                {
                    MessageBox.Show(this, "Part of or all of the path specified for the request file cannot be found.  Click the browse" +
                        " button and make sure the path entered is valid.", "Invalid Data", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    this.requestFileTextBox.Focus();
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Writes the request text to the chosen path, together with the manual request page
        /// address from the service gateway. Nothing is written when the copy option is chosen.
        /// </summary>
        private void SaveRequestFile()
        {
            if (this.requestSaveFileRadioButton.Checked)
            {
                ManualRequestFile mrfManualRequestFile = new ManualRequestFile(requestTextBox.Text, this.requestFileTextBox.Text);
                mrfManualRequestFile.RequestFormUrl = this.licensingGui.GetServiceGateway().ManualRequestUri.AbsoluteUri;
                mrfManualRequestFile.Save();
            }
        }

        /// <summary>
        /// Picks the default response file path: response.xml in a per-user folder chosen by the
        /// Windows version check below. Back and ProcessManualResponse both delete the file at this
        /// path.
        /// </summary>
        private void SetDefaultResponseFilePath()
        {
            string workstationTemporaryFolderPath;

            OperatingSystem operatingSystem = System.Environment.OSVersion;
            // Version 6 and later of Windows NT get the known application folder. Older systems fall
            // back to the Personal folder.
            if (operatingSystem.Platform == PlatformID.Win32NT && operatingSystem.Version.Major >= 6)
            {
                workstationTemporaryFolderPath = KnownFolders.GetKnownFolderPath(KnownFolders.AppFolderId());
            }
            else
            {
                workstationTemporaryFolderPath = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            }

            this.responseFileTextBox.Text = Path.Combine(workstationTemporaryFolderPath, "response.xml");
        }

        /// <summary>
        /// Checks the Response step and brings the response into responseTextBox. In file mode the
        /// path must be set and must exist, and the file is read into the box, so both modes end
        /// with the response text in the same place. Read errors are shown with their message. In
        /// paste mode the box only has to be non-empty.
        /// </summary>
        private bool ValidateResponse()
        {
            if (this.responseFileRadioButton.Checked)
            {
                if (string.IsNullOrEmpty(this.responseFileTextBox.Text))
                {
                    MessageBox.Show(this, "Specify the path where the response file was saved.", "Invalid Data", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    this.responseFileTextBox.Focus();
                    return false;
                }
                else if (!File.Exists(this.responseFileTextBox.Text))
                {
                    MessageBox.Show(this, "The response file cannot be found at the specified location.", "Invalid Data", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    this.responseFileTextBox.Focus();
                    return false;
                }
                else
                {
                    try
                    {
                        this.responseTextBox.Text = File.ReadAllText(this.responseFileTextBox.Text);
                    }
                    catch (Exception ex)
                    {
                        StringBuilder sb = new StringBuilder();
                        sb.AppendLine("An error occurred while trying to read the response file:");
                        sb.Append(ex.Message);
                        MessageBox.Show(this, sb.ToString(), "Invalid Data", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                        this.responseFileTextBox.Focus();
                        return false;
                    }
                }
            }
            else
            {
                if (string.IsNullOrEmpty(this.responseTextBox.Text))
                {
                    MessageBox.Show(this, "Paste the response you saved or received.", "Invalid Data", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    this.responseTextBox.Focus();
                    return false;
                }
            }

            return true;
        }

        // threaded
        private void ProcessManualResponse()
        {
            // Runs on the worker thread like the other Process methods. After executing, it
            // deletes the request and response files whatever the outcome, ignoring any delete
            // errors.
            Thread.Sleep(500);

            LicenseManagementAction manualActionResult = LicenseManagementAction.CreateFromForm(this.licensingGui, this);
            manualActionResult.Execute();

            try { File.Delete(this.requestFileTextBox.Text); }
            catch (Exception) { }
            try { File.Delete(this.responseFileTextBox.Text); }
            catch (Exception) { }

            ShowActionResult(manualActionResult);
        }

        /// <summary>
        /// The only place where the current tab changes. The cast relies on WizardStep listing its
        /// values in the same order as the tabs added to mainTabControl, from Status at 0 to
        /// Successful at 6.
        /// </summary>
        private void ShowStep(WizardStep step)
        {
            this.mainTabControl.SelectedIndex = (int)step;
            UpdateNavigationButtons();
        }

        /// <summary>
        /// Chooses the Next caption. The Failed and Successful steps read "Finish", and a
        /// subscription on the Status step reads "Activate". Otherwise, when HasAnyActionAllowed is
        /// true, the first allowed kind of action wins in the order activate (trigger codes
        /// included), refresh, deactivate. For example, with only online refresh and manual
        /// deactivation allowed it reads "Refresh". Every other case keeps "Next".
        /// </summary>
        private void UpdateNextButtonText()
        {
            string text = "Next";
            switch ((WizardStep)this.mainTabControl.SelectedIndex)
            {
                case WizardStep.Failed:
                case WizardStep.Successful:
                    text = "Finish";
                    break;
                case WizardStep.Status:
                    if (licensingGui.ApplicationLicense.ProductOption.OptionType == LicenseProductOption.ProductOptionType.Subscription)
                    {
                        text = "Activate";
                    }
                    else if (licensingGui.HasAnyActionAllowed())
                    {
                        if (licensingGui.AllowManualActivation || licensingGui.AllowOnlineActivation
                            || licensingGui.AllowManualTriggerCode)
                        {
                            text = "Activate";
                        }
                        else if (licensingGui.AllowManualRefresh || licensingGui.AllowOnlineRefresh)
                        {
                            text = "Refresh";
                        }
                        else if (licensingGui.AllowManualDeactivation || licensingGui.AllowOnlineDeactivation)
                        {
                            text = "Deactivate";
                        }
                    }
                    break;
            }

            this.mainNextButton.Text = text;
        }

        /// <summary>
        /// Resets the captions and the cursor, then sets which buttons are enabled for the current
        /// tab. Every call starts from these defaults, so a wait cursor or a "Cancel Request"
        /// caption from an earlier step does not carry over.
        /// </summary>
        private void UpdateNavigationButtons()
        {
            UpdateNextButtonText();
            this.mainBackButton.Text = "Back";
            this.mainCancelButton.Text = "Cancel";
            this.Cursor = Cursors.Default;

            switch (this.mainTabControl.SelectedIndex)
            {
                // On the Status step, Next follows the action validation. Refresh and deactivation
                // are offered only when an installation ID exists. Activation is preselected for a
                // license that is not yet activated, unless trigger codes or a subscription apply.
                case 0:
                    UpdateNextButtonState();
                    mainBackButton.Enabled = false;
                    mainCancelButton.Enabled = true;

                    bool alreadyActivated = !string.IsNullOrEmpty(this.licensingGui.ApplicationLicense.InstallationID);
                    this.actionRefreshRadioButton.Enabled = alreadyActivated;
                    this.actionDeactivateRadioButton.Enabled = alreadyActivated;

                    if (!alreadyActivated && !licensingGui.AllowManualTriggerCode
                        && this.licensingGui.ApplicationLicense.ProductOption.OptionType != LicenseProductOption.ProductOptionType.Subscription)
                    {
                        actionActivateRadioButton.Checked = true;
                    }
                    break;
                // TriggerCode and Response are steps in the middle of a process. Back abandons the
                // request, and Cancel becomes "Resume Later" when the state can be saved, which
                // matches the save in FormClosing.
                case 1:
                case 3:
                    mainNextButton.Enabled = true;
                    mainBackButton.Enabled = true;
                    mainBackButton.Text = "Cancel Request";
                    mainCancelButton.Enabled = true;
                    if (licensingGui.CanSaveManualAction())
                    {
                        mainCancelButton.Text = "Resume Later";
                    }
                    break;
                case 2:
                    mainNextButton.Enabled = true;
                    mainBackButton.Enabled = true;
                    mainCancelButton.Enabled = true;
                    break;
                // On the Processing step only Cancel stays enabled, so the worker can be aborted,
                // and the wait cursor is shown.
                case 4:
                    mainNextButton.Enabled = false;
                    mainBackButton.Enabled = false;
                    mainCancelButton.Enabled = true;
                    this.Cursor = Cursors.WaitCursor;
                    break;
                // On the Failed step the user can go Back to the Status step or cancel; Next stays
                // disabled.
                case 5:
                    mainNextButton.Enabled = false;
                    mainBackButton.Enabled = true;
                    mainCancelButton.Enabled = true;
                    break;
                // On the Successful step only Next ("Finish") is enabled, so the dialog ends with
                // OK.
                case 6:
                    mainNextButton.Enabled = true;
                    mainBackButton.Enabled = false;
                    mainCancelButton.Enabled = false;
                    break;
            }
        }

        /// <summary>
        /// Runs the check for the current step before ProcessNext acts. Status-step errors are
        /// shown here in a message box; the other validators show their own messages. Steps with no
        /// check (Processing, Failed, Successful) always pass.
        /// </summary>
        private bool ValidateCurrentStep()
        {
	        bool isValid;
            switch(this.mainTabControl.SelectedIndex)
            {
                case 0:
                    string message;
                    // Passing true lets the validator that fails move focus to the field that
                    // needs fixing.
                    if(!(isValid = ValidateActionSelection(true, out message)))
                    {
                        MessageBox.Show(this, message, "Invalid Data", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    }
                    return isValid;
                case 1:
                    return this.ValidateActivationCodes();
                case 2:
                    return this.ValidateRequestFile();
                case 3:
                    return this.ValidateResponse();
            }
	        return true;
        }

        /// <summary>
        /// Fills the status list and the license detail fields, then decides how the action area
        /// behaves. The branches are tested in order. A last error number of 9020 makes the page
        /// read-only. A writable license preselects activation when there is no installation ID.
        /// When HasAnyActionAllowed is false and the license is not a subscription, an action mask
        /// of None disables the actions and any other mask runs ConfigureActions. Every remaining
        /// case runs ConfigureRequiredAction.
        /// </summary>
        private void LoadLicenseStatus()
        {
            foreach (LicenseStatusEntry licenceStatusEntry in this.licensingGui.LicenseStatusEntries)
            {
                ListViewItem item = new ListViewItem();
                // The icon enum's numeric value is used directly as the index into
                // statusImageList, so its values must follow the order of the images there. None
                // leaves the item without an image.
                if (licenceStatusEntry.GetStatusIcon() != LicenseStatusIcon.None)
                {
                    item.ImageIndex = (int)licenceStatusEntry.GetStatusIcon();
                }
                item.Text = licenceStatusEntry.GetDisplayName();
                item.SubItems.Add(licenceStatusEntry.GetDisplayStatus());
                // The status is repeated as a tooltip, which ShowItemToolTips displays, so long
                // values cut off by the column can still be read.
                item.ToolTipText = licenceStatusEntry.GetDisplayStatus();
                this.statusListView.Items.Add(item);
            }
            this.statusListView.Refresh();

            // XmlConvert formats the number the same way in every culture. An ID of 0 or less
            // leaves the box empty.
            if (this.licensingGui.ApplicationLicense.LicenseID > 0)
            {
                this.actionLicenseIDTextBox.Text = XmlConvert.ToString(this.licensingGui.ApplicationLicense.LicenseID);
            }
            this.actionInstallationIDTextBox.Text = this.licensingGui.ApplicationLicense.InstallationID;
            this.actionInstallationNameTextBox.Text = this.licensingGui.ApplicationLicense.InstallationName;

            if (this.licensingGui.ApplicationLicense.LastError.ErrorNumber == 9020)
            {
                DisableActions();
            }
            else if (this.licensingGui.IsLicenseWritable())
            {
                this.actionActivateRadioButton.Checked = string.IsNullOrEmpty(this.licensingGui.ApplicationLicense.InstallationID);
            }
            else if (!this.licensingGui.HasAnyActionAllowed() && this.licensingGui.ApplicationLicense.ProductOption.OptionType != LicenseProductOption.ProductOptionType.Subscription)
            {
                if (this.licensingGui.LicenseManagementActionsAllowed == (int)LicenseManagementActionTypes.None)
                {
                    DisableActions();
                }
                else
                {
                    ConfigureActions();
                }
            }
            else
            {
                ConfigureRequiredAction();
            }
        }

        /// <summary>
        /// Lays out the selectable actions from what the LicensingGui allows. Trigger codes are
        /// offered only for a WritableLicense that allows manual trigger codes, and deactivation is
        /// hidden for the Enterprise and Subscription product options. The method ends by running
        /// the route handler, so the enabled state matches the chosen route.
        /// </summary>
        private void ConfigureActions()
        {
            bool enterpriseMode = this.licensingGui.AllowManualTriggerCode && this.licensingGui.ApplicationLicense is WritableLicense;
            bool onlineMode = this.licensingGui.IsOnlineActionAllowed();
            bool manualMode = this.licensingGui.IsManualActionAllowed();

            // When only one route is allowed, that route is selected, the route group box is
            // hidden, and the action box widens to cover its place: 240 + 249 - 12 = 477 with the
            // designer values. If neither route is allowed, the second block runs last and leaves
            // This computer checked.
            if (!onlineMode || !manualMode)
            {
                if (!onlineMode)
                {
                    this.actionThisComputerRadioButton.Checked = false;
                    this.actionAnotherComputerRadioButton.Checked = true;
                }
                if (!manualMode)
                {
                    this.actionThisComputerRadioButton.Checked = true;
                    this.actionAnotherComputerRadioButton.Checked = false;
                }

                this.actionUsingGroupBox.Visible = false;
                this.actionSelectGroupBox.Width = this.actionUsingGroupBox.Width + this.actionUsingGroupBox.Location.X - this.actionSelectGroupBox.Location.X;
            }

            bool activationAllowed = this.licensingGui.IsActionAllowed(LicenseManagementActionTypes.OnlineActivation) || this.licensingGui.IsActionAllowed(LicenseManagementActionTypes.ManualActivation);
            bool refreshAllowed = this.licensingGui.IsActionAllowed(LicenseManagementActionTypes.OnlineRefresh) || this.licensingGui.IsActionAllowed(LicenseManagementActionTypes.ManualRefresh);
            bool deactivationAllowed = this.licensingGui.ApplicationLicense.ProductOption.OptionType != LicenseProductOption.ProductOptionType.Enterprise
                && this.licensingGui.ApplicationLicense.ProductOption.OptionType != LicenseProductOption.ProductOptionType.Subscription
                && (this.licensingGui.IsActionAllowed(LicenseManagementActionTypes.OnlineDeactivation) || this.licensingGui.IsActionAllowed(LicenseManagementActionTypes.ManualDeactivation));

            this.actionActivateRadioButton.Visible = activationAllowed;
            this.actionRefreshRadioButton.Visible = refreshAllowed;
            this.actionDeactivateRadioButton.Visible = deactivationAllowed;
            this.actionTriggerCodeRadioButton.Visible = enterpriseMode;

            Control[] allRadioButtons = new Control[] { this.actionActivateRadioButton, this.actionTriggerCodeRadioButton, this.actionRefreshRadioButton, this.actionDeactivateRadioButton };
            List<Control> visibleRadioButtons = new List<Control>();

            if (activationAllowed) { visibleRadioButtons.Add(this.actionActivateRadioButton); }
            if (enterpriseMode) { visibleRadioButtons.Add(this.actionTriggerCodeRadioButton); }
            if (refreshAllowed) { visibleRadioButtons.Add(this.actionRefreshRadioButton); }
            if (deactivationAllowed) { visibleRadioButtons.Add(this.actionDeactivateRadioButton); }

            // Visible buttons are moved up into the first slots of the fixed order activate,
            // trigger code, refresh, deactivate, so no gaps remain. For example, with only
            // activate and deactivate visible, deactivate takes the trigger-code slot's Top of 42.
            if (visibleRadioButtons.Count != allRadioButtons.Length)
            {
                // The loop runs from the last slot backwards. The i-th visible button always sits
                // at slot i or later, so each slot's Top is read before any button in that slot is
                // moved.
                for (int i = visibleRadioButtons.Count - 1; i >= 0; i--)
                {
                    LicenseManagementForm.AlignTop(visibleRadioButtons[i], allRadioButtons[i]);
                }
            }

            // Called directly because setting Checked above raises CheckedChanged only when the
            // value changes, and the permission-based enabling must run either way.
            this.actionThisComputerRadioButton_CheckedChanged(this, new EventArgs());

            UpdateNextButtonText();
        }

        /// <summary>
        /// Used when the LicensingGui dictates the action. DisableActions hides the choices and the
        /// action is preselected. Next is enabled and its caption updated first, then adjusted
        /// below for trigger codes.
        /// </summary>
        private void ConfigureRequiredAction()
        {
            DisableActions();
            this.mainNextButton.Enabled = true;
            UpdateNextButtonText();

            // The three blocks run in the order refresh, deactivate, activate, so when several are
            // allowed the later one wins: activation over deactivation over refresh. In each block
            // the route follows the Allow flags; when both online and manual are allowed, the
            // later assignment leaves Another computer checked.
            if (!licensingGui.AllowManualTriggerCode && licensingGui.ApplicationLicense.ProductOption.OptionType != LicenseProductOption.ProductOptionType.Subscription)
            {
                if (this.licensingGui.AllowManualRefresh || this.licensingGui.AllowOnlineRefresh)
                {
                    this.actionRefreshRadioButton.Checked = true;
                    this.actionThisComputerRadioButton.Checked = this.licensingGui.AllowOnlineRefresh;
                    this.actionAnotherComputerRadioButton.Checked = this.licensingGui.AllowManualRefresh;
                }
                if (this.licensingGui.AllowManualDeactivation || this.licensingGui.AllowOnlineDeactivation)
                {
                    this.actionDeactivateRadioButton.Checked = true;
                    this.actionThisComputerRadioButton.Checked = this.licensingGui.AllowOnlineDeactivation;
                    this.actionAnotherComputerRadioButton.Checked = this.licensingGui.AllowManualDeactivation;
                }
                if (this.licensingGui.AllowManualActivation || this.licensingGui.AllowOnlineActivation)
                {
                    this.actionActivateRadioButton.Checked = true;
                    this.actionThisComputerRadioButton.Checked = this.licensingGui.AllowOnlineActivation;
                    this.actionAnotherComputerRadioButton.Checked = this.licensingGui.AllowManualActivation;

                    // DisableActions made the license fields read-only. Activation needs them
                    // editable again, along with the password and the (Optional) label.
                    this.actionLicenseIDLabel.Enabled = true;
                    this.actionLicenseIDTextBox.Enabled = true;
                    this.actionLicenseIDTextBox.ReadOnly = false;
                    this.actionPasswordLabel.Enabled = true;
                    this.actionPasswordTextBox.Enabled = true;
                    this.actionInstallationNameLabel.Enabled = true;
                    this.actionInstallationNameOptionalLabel.Visible = true;
                    this.actionInstallationNameTextBox.Enabled = true;
                    this.actionInstallationNameTextBox.ReadOnly = false;
                }
            }
            else
            {
                // For trigger codes or a subscription, only the fields the LicensingGui requires
                // are opened for input.
                this.actionTriggerCodeRadioButton.Checked = true;

                if (this.licensingGui.TriggerCodesRequireLicenseID)
                {
                    this.actionLicenseIDLabel.Enabled = true;
                    this.actionLicenseIDTextBox.Enabled = true;
                    this.actionLicenseIDTextBox.ReadOnly = false;
                }
                if (this.licensingGui.TriggerCodesRequirePassword)
                {
                    this.actionPasswordLabel.Enabled = true;
                    this.actionPasswordTextBox.Enabled = true;
                }

                // Next starts enabled only when no License ID is needed, and for a subscription
                // only with a WritableLicense as well. Otherwise, typing a valid ID enables Next
                // through the TextChanged handler.
                if (licensingGui.ApplicationLicense.ProductOption.OptionType == LicenseProductOption.ProductOptionType.Subscription)
                {
                    this.mainNextButton.Enabled = this.licensingGui.ApplicationLicense is WritableLicense && !this.licensingGui.TriggerCodesRequireLicenseID;
                }
                else
                {
                    this.mainNextButton.Enabled = !this.licensingGui.TriggerCodesRequireLicenseID;
                }
            }
        }

        private void requestCopyButton_Click(object sender, EventArgs e)
        {
            CopyToClipboard(this.requestTextBox.Text);
        }

        /// <summary>
        /// The two request options sit in separate group boxes, so Windows Forms does not uncheck
        /// one when the other is checked; this handler does it by hand. Checking Copy clears the
        /// save-file option, disables the other controls in that box, and enables everything in the
        /// copy box.
        /// </summary>
        private void requestCopyRadioButton_CheckedChanged(object sender, EventArgs e)
        {
            if (this.requestCopyRadioButton.Checked)
            {
                if (this.requestSaveFileRadioButton.Checked)
                {
                    this.requestSaveFileRadioButton.Checked = false;
                    foreach (System.Windows.Forms.Control control in requestFileGroupBox.Controls)
                    {
                        if (control != this.requestSaveFileRadioButton)
                        {
                            control.Enabled = false;
                        }
                    }
                }

                foreach (System.Windows.Forms.Control c in this.requestTextGroupBox.Controls)
                {
                    c.Enabled = true;
                }
            }
        }

        private void requestErrorCopyButton_Click(object sender, EventArgs e)
        {
            CopyToClipboard(this.requestErrorTextBox.Text);
        }

        /// <summary>
        /// Ctrl+A handler that the designer attaches to the installation ID, request text and error
        /// text boxes. It selects the whole read-only content so it can be copied.
        /// </summary>
        private void requestErrorTextBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Control && e.KeyCode == Keys.A)
            {
                ((TextBox)sender).SelectAll();
            }
        }

        /// <summary>
        /// Starts the save dialog in the folder of the current path. An unusable path is ignored
        /// and the dialog's previous initial folder is kept. The path changes only when the user
        /// clicks OK.
        /// </summary>
        private void requestFileBrowseButton_Click(object sender, EventArgs e)
        {
            try { this.requestSaveFileDialog.InitialDirectory = Path.GetDirectoryName(requestFileTextBox.Text); }
            catch (Exception) { }
            if (DialogResult.OK == this.requestSaveFileDialog.ShowDialog(this))
            {
                this.requestFileTextBox.Text = this.requestSaveFileDialog.FileName;
            }
        }

        private void requestLinkLabel_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // Opens the manual request page address from the service gateway with the system's
            // default handler.
            Process.Start(this.licensingGui.GetServiceGateway().ManualRequestUri.AbsoluteUri);
        }

        /// <summary>
        /// Mirror of requestCopyRadioButton_CheckedChanged for the save-file option. The designer
        /// starts with this option checked and the copy controls disabled.
        /// </summary>
        private void requestSaveFileRadioButton_CheckedChanged(object sender, EventArgs e)
        {
            if (this.requestSaveFileRadioButton.Checked)
            {
                if (this.requestCopyRadioButton.Checked)
                {
                    this.requestCopyRadioButton.Checked = false;
                    foreach (System.Windows.Forms.Control control in requestTextGroupBox.Controls)
                    {
                        if (control != this.requestCopyRadioButton)
                        {
                            control.Enabled = false;
                        }
                    }
                }

                foreach (System.Windows.Forms.Control c in this.requestFileGroupBox.Controls)
                {
                    c.Enabled = true;
                }
            }
        }

        /// <summary>
        /// Same as the request browse button, but for the open-response dialog.
        /// </summary>
        private void responseFileBrowseButton_Click(object sender, EventArgs e)
        {
            try { responseOpenFileDialog.InitialDirectory = Path.GetDirectoryName(responseFileTextBox.Text); }
            catch (Exception) { }
            if (DialogResult.OK == this.responseOpenFileDialog.ShowDialog(this))
            {
                this.responseFileTextBox.Text = this.responseOpenFileDialog.FileName;
            }
        }

        /// <summary>
        /// Same manual pairing for the response options. Choosing the file option disables the
        /// paste controls except their radio button, which stays usable so the user can switch
        /// back.
        /// </summary>
        private void responseFileRadioButton_CheckedChanged(object sender, EventArgs e)
        {
            if (this.responseFileRadioButton.Checked)
            {
                if (this.responsePasteRadioButton.Checked)
                {
                    this.responsePasteRadioButton.Checked = false;
                    foreach (System.Windows.Forms.Control control in responsePasteGroupBox.Controls)
                    {
                        if (control != this.responsePasteRadioButton)
                        {
                            control.Enabled = false;
                        }
                    }
                }

                foreach (System.Windows.Forms.Control c in this.responseFileGroupBox.Controls)
                {
                    c.Enabled = true;
                }
            }
        }

        private void responsePasteButton_Click(object sender, EventArgs e)
        {
            // Replaces the response text with the clipboard text. Along with Ctrl+V, this is how
            // text gets into the box, because responseTextBox_KeyDown blocks typing.
            responseTextBox.Text = System.Windows.Forms.Clipboard.GetText();
        }

        /// <summary>
        /// Mirror of the file-option handler for the paste option. The designer starts in file mode
        /// with the paste controls disabled.
        /// </summary>
        private void responsePasteRadioButton_CheckedChanged(object sender, EventArgs e)
        {
            if (this.responsePasteRadioButton.Checked)
            {
                if (this.responseFileRadioButton.Checked)
                {
                    this.responseFileRadioButton.Checked = false;
                    foreach (System.Windows.Forms.Control control in responseFileGroupBox.Controls)
                    {
                        if (control != this.responseFileRadioButton)
                        {
                            control.Enabled = false;
                        }
                    }
                }

                foreach (System.Windows.Forms.Control c in this.responsePasteGroupBox.Controls)
                {
                    c.Enabled = true;
                }
            }
        }

        /// <summary>
        /// Makes the response box paste-only. With Ctrl held, only Ctrl+Enter is blocked and Ctrl+A
        /// selects all, so Ctrl+V and Ctrl+C still work. Without Ctrl, only Backspace, Delete and
        /// the movement keys pass, and every typed character is suppressed.
        /// </summary>
        private void responseTextBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Control)
            {
                switch (e.KeyCode)
                {
                    case Keys.Return:
                        e.SuppressKeyPress = true;
                        break;
                    case Keys.A:
                        e.SuppressKeyPress = true;
                        this.responseTextBox.SelectAll();
                        break;
                }
            }
            else
            {
                switch (e.KeyCode)
                {
                    case Keys.Back:
                    case Keys.Prior:
                    case Keys.Next:
                    case Keys.End:
                    case Keys.Home:
                    case Keys.Left:
                    case Keys.Up:
                    case Keys.Right:
                    case Keys.Down:
                    case Keys.Delete:
                        break;
                    default:
                        e.SuppressKeyPress = true;
                        break;
                }
            }
        }

        private static void CopyToClipboard(string text)
        {
            // Puts the text on the clipboard without keeping it there after the application exits.
            // If another process is holding the clipboard, it retries up to 100 times, 10 ms apart
            // (about one second).
            Clipboard.SetDataObject(text, false, 100, 10);
        }

        /// <summary>
        /// Moves target to the same vertical position as source; ConfigureActions uses it to close
        /// gaps between visible radio buttons.
        /// </summary>
        private static void AlignTop(Control target, Control source)
        {
            target.Top = source.Top;
        }

        /// <summary>
        /// On a right-click, labels the first menu item to match the selection and shows the status
        /// menu. One selected row names its entry, found by list index in LicenseStatusEntries, and
        /// several rows get a general caption. With no selection the item is disabled, while "Copy
        /// the status for all items" stays available.
        /// </summary>
        private void statusListView_MouseUp(object sender, MouseEventArgs e)
        {
            if (e.Button == System.Windows.Forms.MouseButtons.Right)
            {
                if (this.statusListView.SelectedItems.Count > 0)
                {
                    if (this.statusListView.SelectedItems.Count > 1)
                    {
                        this.statusContextMenuStrip.Items[0].Text = "Copy the status for all selected items";
                    }
                    else
                    {
                        this.statusContextMenuStrip.Items[0].Text = "Copy \"" + this.licensingGui.LicenseStatusEntries[this.statusListView.SelectedItems[0].Index].GetDisplayName() + "\" status";
                    }
                    this.statusContextMenuStrip.Items[0].Enabled = true;
                }
                else
                {
                    this.statusContextMenuStrip.Items[0].Enabled = false;
                }
                // The menu position adds the form's location, the list's location within the form
                // and the click offset, plus half the menu height vertically.
                this.statusContextMenuStrip.Show(this.Location.X + this.statusListView.Location.X + e.X, this.Location.Y + this.statusListView.Location.Y + this.statusContextMenuStrip.Height / 2 + e.Y);
            }
        }

        /// <summary>
        /// Controls declared internal can be reached by other code in the assembly, such as the
        /// LicenseManagementAction methods this form is passed to; the rest are private.
        /// </summary>
        internal System.Windows.Forms.RadioButton actionActivateRadioButton;
		internal System.Windows.Forms.RadioButton actionAnotherComputerRadioButton;
		private System.Windows.Forms.GroupBox actionDataGroupBox;
		internal System.Windows.Forms.RadioButton actionDeactivateRadioButton;
		private System.Windows.Forms.Label actionInstallationIDLabel;
		internal System.Windows.Forms.TextBox actionInstallationIDTextBox;
		private System.Windows.Forms.Label actionInstallationNameLabel;
		private System.Windows.Forms.Label actionInstallationNameOptionalLabel;
		internal System.Windows.Forms.TextBox actionInstallationNameTextBox;
		private System.Windows.Forms.Label actionLicenseIDLabel;
		internal System.Windows.Forms.TextBox actionLicenseIDTextBox;
		private System.Windows.Forms.Label actionPasswordLabel;
		internal System.Windows.Forms.TextBox actionPasswordTextBox;
		internal System.Windows.Forms.RadioButton actionRefreshRadioButton;
		private System.Windows.Forms.GroupBox actionSelectGroupBox;
		private System.Windows.Forms.Label actionsLabel;
		internal System.Windows.Forms.RadioButton actionThisComputerRadioButton;
		internal System.Windows.Forms.RadioButton actionTriggerCodeRadioButton;
		private System.Windows.Forms.GroupBox actionUsingGroupBox;
		private System.Windows.Forms.TabPage activateManualRequestTabPage;
		private System.Windows.Forms.TabPage activateManualResponseTabPage;
		private System.Windows.Forms.TabPage activationFailedTabPage;
		private System.Windows.Forms.TabPage activationSuccessfulTabPage;
        private System.Windows.Forms.ColumnHeader statusNameColumnHeader;
        private System.Windows.Forms.ColumnHeader statusValueColumnHeader;

        private System.Windows.Forms.ToolStripMenuItem copyAllToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem copyToolStripMenuItem;

        private System.Windows.Forms.ErrorProvider actionLicenseIDErrorProvider;
        private System.Windows.Forms.ErrorProvider actionPasswordErrorProvider;

        private System.Windows.Forms.ImageList statusImageList;

	    private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;

        private System.Windows.Forms.TabPage licenseStatusTabPage;

        /// <summary>
        /// Source of the license, the allowed actions and the dialog settings; set once in the
        /// constructor.
        /// </summary>
        private LicensingGui licensingGui;

        private System.Windows.Forms.Button mainBackButton;
        private System.Windows.Forms.Button mainCancelButton;
        private System.Windows.Forms.Button mainNextButton;
        private FixedTabControl mainTabControl;
        private System.Windows.Forms.OpenFileDialog responseOpenFileDialog;
        private System.Windows.Forms.Panel panel1;

	    private System.Windows.Forms.Label processingCopyLabel;
		private System.Windows.Forms.Label processingHeaderLabel;
		private System.Windows.Forms.ProgressBar processingProgressBar;
		private System.Windows.Forms.TabPage processingTabPage;
	    private System.Windows.Forms.Label reponseFileLabel;
		private System.Windows.Forms.Label requestCompletedCopyLabel;
		private System.Windows.Forms.Label requestCompletedHeaderLabel;
		private System.Windows.Forms.PictureBox requestCompletedPictureBox;
		private System.Windows.Forms.Button requestCopyButton;
		private System.Windows.Forms.Label requestCopyLabel;
        private System.Windows.Forms.RadioButton requestCopyRadioButton;
	    private System.Windows.Forms.Button requestErrorCopyButton;
		private System.Windows.Forms.TextBox requestErrorTextBox;
		private System.Windows.Forms.Label requestFailedCopyLabel;
		private System.Windows.Forms.GroupBox requestFailedGroupBox;
		private System.Windows.Forms.Label requestFailedHeaderLabel;
	    private System.Windows.Forms.PictureBox requestFailedPictureBox;
		private System.Windows.Forms.Button requestFileBrowseButton;
		private System.Windows.Forms.Label requestFileCopyLabel;
	    private System.Windows.Forms.GroupBox requestFileGroupBox;
		private System.Windows.Forms.TextBox requestFileTextBox;
		private System.Windows.Forms.Label requestHeaderLabel;

        private System.Windows.Forms.LinkLabel requestLinkLabel;
		private System.Windows.Forms.RadioButton requestSaveFileRadioButton;
		internal System.Windows.Forms.TextBox requestTextBox;
		private System.Windows.Forms.GroupBox requestTextGroupBox;
		private System.Windows.Forms.Button responseFileBrowseButton;
		private System.Windows.Forms.GroupBox responseFileGroupBox;
		private System.Windows.Forms.RadioButton responseFileRadioButton;
		private System.Windows.Forms.TextBox responseFileTextBox;
		private System.Windows.Forms.Label responseHeaderLabel;
		private System.Windows.Forms.Button responsePasteButton;
		private System.Windows.Forms.GroupBox responsePasteGroupBox;
		private System.Windows.Forms.Label responsePasteLabel;
		private System.Windows.Forms.RadioButton responsePasteRadioButton;
		internal System.Windows.Forms.TextBox responseTextBox;
		private System.Windows.Forms.SaveFileDialog requestSaveFileDialog;
		private System.Windows.Forms.ContextMenuStrip statusContextMenuStrip;
		private System.Windows.Forms.Label statusHeaderLabel;

        private System.Windows.Forms.ListView statusListView;
        /// <summary>
        /// Worker for the current online, trigger-code or manual-response job. ProcessNext sets it,
        /// ShowActionResult and FormClosed clear it, and Cancel aborts it on the Processing step.
        /// </summary>
        private System.Threading.Thread processingThread;
        internal System.Windows.Forms.TextBox triggerCodeActivationCode1TextBox;
        internal System.Windows.Forms.TextBox triggerCodeActivationCode2TextBox;
        private System.Windows.Forms.GroupBox triggerCodeActivationCodesGroupBox;
        private System.Windows.Forms.Label triggerCodeActivationCodesLabel;
        private System.Windows.Forms.Label triggerCodeHeaderLabel;
        private System.Windows.Forms.TabPage triggerCodeTabPage;
        private System.Windows.Forms.Label triggerCodeUserCode1Label;
        internal System.Windows.Forms.TextBox triggerCodeUserCode1TextBox;
        private System.Windows.Forms.Label triggerCodeUserCode2Label;
        internal System.Windows.Forms.TextBox triggerCodeUserCode2TextBox;
        private System.Windows.Forms.GroupBox triggerCodeUserCodesGroupBox;
        private System.Windows.Forms.Label triggerCodeUserCodesLabel;

		/// <summary>
		/// Signature that ShowActionResult uses to run itself again on the UI thread.
		/// </summary>
		private delegate void ActionResultHandler(LicenseManagementAction actionResult);

		/// <summary>
		/// Wizard steps, one per tab. Values are cast to and from mainTabControl.SelectedIndex, so
		/// their order here must match the order in which InitializeComponent adds the tabs.
		/// </summary>
		internal enum WizardStep
		{
			Status,
			TriggerCode,
			Request,
			Response,
			Processing,
			Failed,
			Successful
		}
	}
}
