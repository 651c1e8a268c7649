namespace ActivationManagement
{
    partial class LicenseManagementForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LicenseManagementForm));
            this.mainNextButton = new System.Windows.Forms.Button();
            this.mainBackButton = new System.Windows.Forms.Button();
            this.mainCancelButton = new System.Windows.Forms.Button();
            this.statusImageList = new System.Windows.Forms.ImageList(this.components);
            this.statusContextMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.copyToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.copyAllToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.responseOpenFileDialog = new System.Windows.Forms.OpenFileDialog();
            this.requestSaveFileDialog = new System.Windows.Forms.SaveFileDialog();
            this.actionLicenseIDErrorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            this.actionPasswordErrorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            this.mainTabControl = new FixedTabControl();
            this.licenseStatusTabPage = new System.Windows.Forms.TabPage();
            this.statusListView = new System.Windows.Forms.ListView();
            this.statusNameColumnHeader = new System.Windows.Forms.ColumnHeader();
            this.statusValueColumnHeader = new System.Windows.Forms.ColumnHeader();
            this.actionsLabel = new System.Windows.Forms.Label();
            this.actionDataGroupBox = new System.Windows.Forms.GroupBox();
            this.actionPasswordTextBox = new System.Windows.Forms.TextBox();
            this.actionInstallationNameOptionalLabel = new System.Windows.Forms.Label();
            this.actionInstallationNameTextBox = new System.Windows.Forms.TextBox();
            this.actionInstallationNameLabel = new System.Windows.Forms.Label();
            this.actionInstallationIDTextBox = new System.Windows.Forms.TextBox();
            this.actionInstallationIDLabel = new System.Windows.Forms.Label();
            this.actionPasswordLabel = new System.Windows.Forms.Label();
            this.actionLicenseIDTextBox = new System.Windows.Forms.TextBox();
            this.actionLicenseIDLabel = new System.Windows.Forms.Label();
            this.actionUsingGroupBox = new System.Windows.Forms.GroupBox();
            this.actionAnotherComputerRadioButton = new System.Windows.Forms.RadioButton();
            this.actionThisComputerRadioButton = new System.Windows.Forms.RadioButton();
            this.actionSelectGroupBox = new System.Windows.Forms.GroupBox();
            this.actionTriggerCodeRadioButton = new System.Windows.Forms.RadioButton();
            this.actionDeactivateRadioButton = new System.Windows.Forms.RadioButton();
            this.actionActivateRadioButton = new System.Windows.Forms.RadioButton();
            this.actionRefreshRadioButton = new System.Windows.Forms.RadioButton();
            this.statusHeaderLabel = new System.Windows.Forms.Label();
            this.triggerCodeTabPage = new System.Windows.Forms.TabPage();
            this.triggerCodeActivationCodesGroupBox = new System.Windows.Forms.GroupBox();
            this.triggerCodeActivationCode2TextBox = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.triggerCodeActivationCode1TextBox = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.triggerCodeActivationCodesLabel = new System.Windows.Forms.Label();
            this.triggerCodeUserCodesGroupBox = new System.Windows.Forms.GroupBox();
            this.triggerCodeUserCode2TextBox = new System.Windows.Forms.TextBox();
            this.triggerCodeUserCode2Label = new System.Windows.Forms.Label();
            this.triggerCodeUserCode1TextBox = new System.Windows.Forms.TextBox();
            this.triggerCodeUserCode1Label = new System.Windows.Forms.Label();
            this.triggerCodeUserCodesLabel = new System.Windows.Forms.Label();
            this.triggerCodeHeaderLabel = new System.Windows.Forms.Label();
            this.activateManualRequestTabPage = new System.Windows.Forms.TabPage();
            this.requestTextGroupBox = new System.Windows.Forms.GroupBox();
            this.requestCopyRadioButton = new System.Windows.Forms.RadioButton();
            this.requestLinkLabel = new System.Windows.Forms.LinkLabel();
            this.requestCopyButton = new System.Windows.Forms.Button();
            this.requestTextBox = new System.Windows.Forms.TextBox();
            this.requestCopyLabel = new System.Windows.Forms.Label();
            this.requestFileGroupBox = new System.Windows.Forms.GroupBox();
            this.requestSaveFileRadioButton = new System.Windows.Forms.RadioButton();
            this.requestFileBrowseButton = new System.Windows.Forms.Button();
            this.requestFileTextBox = new System.Windows.Forms.TextBox();
            this.requestFileCopyLabel = new System.Windows.Forms.Label();
            this.requestHeaderLabel = new System.Windows.Forms.Label();
            this.activateManualResponseTabPage = new System.Windows.Forms.TabPage();
            this.responseHeaderLabel = new System.Windows.Forms.Label();
            this.responsePasteGroupBox = new System.Windows.Forms.GroupBox();
            this.responsePasteButton = new System.Windows.Forms.Button();
            this.responseTextBox = new System.Windows.Forms.TextBox();
            this.responsePasteRadioButton = new System.Windows.Forms.RadioButton();
            this.responsePasteLabel = new System.Windows.Forms.Label();
            this.responseFileGroupBox = new System.Windows.Forms.GroupBox();
            this.responseFileBrowseButton = new System.Windows.Forms.Button();
            this.responseFileTextBox = new System.Windows.Forms.TextBox();
            this.responseFileRadioButton = new System.Windows.Forms.RadioButton();
            this.reponseFileLabel = new System.Windows.Forms.Label();
            this.processingTabPage = new System.Windows.Forms.TabPage();
            this.processingProgressBar = new System.Windows.Forms.ProgressBar();
            this.processingHeaderLabel = new System.Windows.Forms.Label();
            this.processingCopyLabel = new System.Windows.Forms.Label();
            this.activationFailedTabPage = new System.Windows.Forms.TabPage();
            this.requestFailedGroupBox = new System.Windows.Forms.GroupBox();
            this.requestErrorCopyButton = new System.Windows.Forms.Button();
            this.requestErrorTextBox = new System.Windows.Forms.TextBox();
            this.requestFailedCopyLabel = new System.Windows.Forms.Label();
            this.requestFailedHeaderLabel = new System.Windows.Forms.Label();
            this.requestFailedPictureBox = new System.Windows.Forms.PictureBox();
            this.activationSuccessfulTabPage = new System.Windows.Forms.TabPage();
            this.panel1 = new System.Windows.Forms.Panel();
            this.requestCompletedCopyLabel = new System.Windows.Forms.Label();
            this.requestCompletedHeaderLabel = new System.Windows.Forms.Label();
            this.requestCompletedPictureBox = new System.Windows.Forms.PictureBox();
            this.statusContextMenuStrip.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.actionLicenseIDErrorProvider)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.actionPasswordErrorProvider)).BeginInit();
            this.mainTabControl.SuspendLayout();
            this.licenseStatusTabPage.SuspendLayout();
            this.actionDataGroupBox.SuspendLayout();
            this.actionUsingGroupBox.SuspendLayout();
            this.actionSelectGroupBox.SuspendLayout();
            this.triggerCodeTabPage.SuspendLayout();
            this.triggerCodeActivationCodesGroupBox.SuspendLayout();
            this.triggerCodeUserCodesGroupBox.SuspendLayout();
            this.activateManualRequestTabPage.SuspendLayout();
            this.requestTextGroupBox.SuspendLayout();
            this.requestFileGroupBox.SuspendLayout();
            this.activateManualResponseTabPage.SuspendLayout();
            this.responsePasteGroupBox.SuspendLayout();
            this.responseFileGroupBox.SuspendLayout();
            this.processingTabPage.SuspendLayout();
            this.activationFailedTabPage.SuspendLayout();
            this.requestFailedGroupBox.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.requestFailedPictureBox)).BeginInit();
            this.activationSuccessfulTabPage.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.requestCompletedPictureBox)).BeginInit();
            this.SuspendLayout();
            // 
            // mainNextButton
            // 
            this.mainNextButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.mainNextButton.Enabled = false;
            this.mainNextButton.Location = new System.Drawing.Point(401, 447);
            this.mainNextButton.Name = "mainNextButton";
            this.mainNextButton.Size = new System.Drawing.Size(96, 23);
            this.mainNextButton.TabIndex = 1;
            this.mainNextButton.Text = "Next";
            this.mainNextButton.UseVisualStyleBackColor = true;
            this.mainNextButton.Click += new System.EventHandler(this.mainNextButton_Click);
            // 
            // mainBackButton
            // 
            this.mainBackButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.mainBackButton.Enabled = false;
            this.mainBackButton.Location = new System.Drawing.Point(299, 447);
            this.mainBackButton.Name = "mainBackButton";
            this.mainBackButton.Size = new System.Drawing.Size(96, 23);
            this.mainBackButton.TabIndex = 2;
            this.mainBackButton.Text = "Back";
            this.mainBackButton.UseVisualStyleBackColor = true;
            this.mainBackButton.Click += new System.EventHandler(this.mainBackButton_Click);
            // 
            // mainCancelButton
            // 
            this.mainCancelButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.mainCancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.mainCancelButton.Location = new System.Drawing.Point(197, 447);
            this.mainCancelButton.Name = "mainCancelButton";
            this.mainCancelButton.Size = new System.Drawing.Size(96, 23);
            this.mainCancelButton.TabIndex = 3;
            this.mainCancelButton.Text = "Cancel";
            this.mainCancelButton.UseVisualStyleBackColor = true;
            this.mainCancelButton.Click += new System.EventHandler(this.mainCancelButton_Click);
            // 
            // statusImageList
            // 
            this.statusImageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("statusImageList.ImageStream")));
            this.statusImageList.TransparentColor = System.Drawing.Color.Transparent;
            this.statusImageList.Images.SetKeyName(0, "default_16x16.png");
            this.statusImageList.Images.SetKeyName(1, "error_16x16.png");
            this.statusImageList.Images.SetKeyName(2, "info_16x16.png");
            this.statusImageList.Images.SetKeyName(3, "unavailable_16x16.png");
            this.statusImageList.Images.SetKeyName(4, "warning_16x16.png");
            // 
            // statusContextMenuStrip
            // 
            this.statusContextMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.copyToolStripMenuItem,
            this.copyAllToolStripMenuItem});
            this.statusContextMenuStrip.Name = "statusContextMenuStrip";
            this.statusContextMenuStrip.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
            this.statusContextMenuStrip.Size = new System.Drawing.Size(222, 48);
            this.statusContextMenuStrip.Text = "Status";
            // 
            // copyToolStripMenuItem
            // 
            this.copyToolStripMenuItem.Image = ((System.Drawing.Image)(App.Resources.CopyIconProvider.GetCopyIcon()));
            this.copyToolStripMenuItem.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.copyToolStripMenuItem.Name = "copyToolStripMenuItem";
            this.copyToolStripMenuItem.Size = new System.Drawing.Size(221, 22);
            this.copyToolStripMenuItem.Text = "Copy";
            this.copyToolStripMenuItem.Click += new System.EventHandler(this.copyToolStripMenuItem_Click);
            // 
            // copyAllToolStripMenuItem
            // 
            this.copyAllToolStripMenuItem.Name = "copyAllToolStripMenuItem";
            this.copyAllToolStripMenuItem.Size = new System.Drawing.Size(221, 22);
            this.copyAllToolStripMenuItem.Text = "Copy the status for all items";
            this.copyAllToolStripMenuItem.Click += new System.EventHandler(this.copyAllToolStripMenuItem_Click);
            // 
            // responseOpenFileDialog
            // 
            this.responseOpenFileDialog.DefaultExt = "xml";
            this.responseOpenFileDialog.Filter = "XML Files (*.xml)|*.xml|All Files (*.*)|*.*";
            this.responseOpenFileDialog.Title = "Open response file...";
            // 
            // requestSaveFileDialog
            // 
            this.requestSaveFileDialog.DefaultExt = "html";
            this.requestSaveFileDialog.Filter = "HTML Files (*.html;*.htm)|*.html;*.htm|All Files (*.*)|*.*";
            this.requestSaveFileDialog.Title = "Save request file...";
            // 
            // actionLicenseIDErrorProvider
            // 
            this.actionLicenseIDErrorProvider.ContainerControl = this;
            this.actionLicenseIDErrorProvider.Icon = ((System.Drawing.Icon)(resources.GetObject("actionLicenseIDErrorProvider.Icon")));
            // 
            // actionPasswordErrorProvider
            // 
            this.actionPasswordErrorProvider.ContainerControl = this;
            this.actionPasswordErrorProvider.Icon = ((System.Drawing.Icon)(resources.GetObject("actionPasswordErrorProvider.Icon")));
            // 
            // mainTabControl
            // 
            this.mainTabControl.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.mainTabControl.Appearance = System.Windows.Forms.TabAppearance.FlatButtons;
            this.mainTabControl.Controls.Add(this.licenseStatusTabPage);
            this.mainTabControl.Controls.Add(this.triggerCodeTabPage);
            this.mainTabControl.Controls.Add(this.activateManualRequestTabPage);
            this.mainTabControl.Controls.Add(this.activateManualResponseTabPage);
            this.mainTabControl.Controls.Add(this.processingTabPage);
            this.mainTabControl.Controls.Add(this.activationFailedTabPage);
            this.mainTabControl.Controls.Add(this.activationSuccessfulTabPage);
            this.mainTabControl.Location = new System.Drawing.Point(0, 0);
            this.mainTabControl.Name = "mainTabControl";
            this.mainTabControl.SelectedIndex = 0;
            this.mainTabControl.Size = new System.Drawing.Size(504, 440);
            this.mainTabControl.TabIndex = 0;
            // 
            // licenseStatusTabPage
            // 
            this.licenseStatusTabPage.Controls.Add(this.statusListView);
            this.licenseStatusTabPage.Controls.Add(this.actionsLabel);
            this.licenseStatusTabPage.Controls.Add(this.actionDataGroupBox);
            this.licenseStatusTabPage.Controls.Add(this.actionUsingGroupBox);
            this.licenseStatusTabPage.Controls.Add(this.actionSelectGroupBox);
            this.licenseStatusTabPage.Controls.Add(this.statusHeaderLabel);
            this.licenseStatusTabPage.Location = new System.Drawing.Point(4, 25);
            this.licenseStatusTabPage.Name = "licenseStatusTabPage";
            this.licenseStatusTabPage.Padding = new System.Windows.Forms.Padding(3);
            this.licenseStatusTabPage.Size = new System.Drawing.Size(496, 411);
            this.licenseStatusTabPage.TabIndex = 0;
            this.licenseStatusTabPage.Text = "Status";
            this.licenseStatusTabPage.UseVisualStyleBackColor = true;
            // 
            // statusListView
            // 
            this.statusListView.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.statusListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.statusNameColumnHeader,
            this.statusValueColumnHeader});
            this.statusListView.FullRowSelect = true;
            this.statusListView.GridLines = true;
            this.statusListView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.statusListView.Location = new System.Drawing.Point(12, 39);
            this.statusListView.Name = "statusListView";
            this.statusListView.ShowItemToolTips = true;
            this.statusListView.Size = new System.Drawing.Size(477, 80);
            this.statusListView.SmallImageList = this.statusImageList;
            this.statusListView.TabIndex = 0;
            this.statusListView.UseCompatibleStateImageBehavior = false;
            this.statusListView.View = System.Windows.Forms.View.Details;
            this.statusListView.MouseUp += new System.Windows.Forms.MouseEventHandler(this.statusListView_MouseUp);
            // 
            // statusNameColumnHeader
            // 
            this.statusNameColumnHeader.Text = "Name";
            this.statusNameColumnHeader.Width = 150;
            // 
            // statusValueColumnHeader
            // 
            this.statusValueColumnHeader.Text = "Status";
            this.statusValueColumnHeader.Width = 297;
            // 
            // actionsLabel
            // 
            this.actionsLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.actionsLabel.AutoSize = true;
            this.actionsLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.actionsLabel.Location = new System.Drawing.Point(12, 122);
            this.actionsLabel.Name = "actionsLabel";
            this.actionsLabel.Size = new System.Drawing.Size(72, 24);
            this.actionsLabel.TabIndex = 8;
            this.actionsLabel.Text = "Actions";
            // 
            // actionDataGroupBox
            // 
            this.actionDataGroupBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.actionDataGroupBox.Controls.Add(this.actionPasswordTextBox);
            this.actionDataGroupBox.Controls.Add(this.actionInstallationNameOptionalLabel);
            this.actionDataGroupBox.Controls.Add(this.actionInstallationNameTextBox);
            this.actionDataGroupBox.Controls.Add(this.actionInstallationNameLabel);
            this.actionDataGroupBox.Controls.Add(this.actionInstallationIDTextBox);
            this.actionDataGroupBox.Controls.Add(this.actionInstallationIDLabel);
            this.actionDataGroupBox.Controls.Add(this.actionPasswordLabel);
            this.actionDataGroupBox.Controls.Add(this.actionLicenseIDTextBox);
            this.actionDataGroupBox.Controls.Add(this.actionLicenseIDLabel);
            this.actionDataGroupBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.actionDataGroupBox.Location = new System.Drawing.Point(12, 266);
            this.actionDataGroupBox.Name = "actionDataGroupBox";
            this.actionDataGroupBox.Size = new System.Drawing.Size(477, 130);
            this.actionDataGroupBox.TabIndex = 3;
            this.actionDataGroupBox.TabStop = false;
            this.actionDataGroupBox.Text = "License Details:";
            // 
            // actionPasswordTextBox
            // 
            this.actionPasswordTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.actionPasswordTextBox.Enabled = false;
            this.actionPasswordTextBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.actionPasswordTextBox.Location = new System.Drawing.Point(103, 46);
            this.actionPasswordTextBox.MaxLength = 15;
            this.actionPasswordTextBox.Name = "actionPasswordTextBox";
            this.actionPasswordTextBox.PasswordChar = '●';
            this.actionPasswordTextBox.Size = new System.Drawing.Size(141, 20);
            this.actionPasswordTextBox.TabIndex = 1;
            this.actionPasswordTextBox.TextChanged += new System.EventHandler(this.actionPasswordTextBox_TextChanged);
            this.actionPasswordTextBox.Validating += new System.ComponentModel.CancelEventHandler(this.actionPasswordTextBox_Validating);
            // 
            // actionInstallationNameOptionalLabel
            // 
            this.actionInstallationNameOptionalLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.actionInstallationNameOptionalLabel.AutoSize = true;
            this.actionInstallationNameOptionalLabel.Enabled = false;
            this.actionInstallationNameOptionalLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.actionInstallationNameOptionalLabel.Location = new System.Drawing.Point(419, 101);
            this.actionInstallationNameOptionalLabel.Name = "actionInstallationNameOptionalLabel";
            this.actionInstallationNameOptionalLabel.Size = new System.Drawing.Size(52, 13);
            this.actionInstallationNameOptionalLabel.TabIndex = 8;
            this.actionInstallationNameOptionalLabel.Text = "(Optional)";
            // 
            // actionInstallationNameTextBox
            // 
            this.actionInstallationNameTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.actionInstallationNameTextBox.Enabled = false;
            this.actionInstallationNameTextBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.actionInstallationNameTextBox.Location = new System.Drawing.Point(103, 98);
            this.actionInstallationNameTextBox.MaxLength = 50;
            this.actionInstallationNameTextBox.Name = "actionInstallationNameTextBox";
            this.actionInstallationNameTextBox.Size = new System.Drawing.Size(310, 20);
            this.actionInstallationNameTextBox.TabIndex = 3;
            this.actionInstallationNameTextBox.Leave += new System.EventHandler(this.actionInstallationNameTextBox_Leave);
            // 
            // actionInstallationNameLabel
            // 
            this.actionInstallationNameLabel.AutoSize = true;
            this.actionInstallationNameLabel.Enabled = false;
            this.actionInstallationNameLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.actionInstallationNameLabel.Location = new System.Drawing.Point(6, 101);
            this.actionInstallationNameLabel.Name = "actionInstallationNameLabel";
            this.actionInstallationNameLabel.Size = new System.Drawing.Size(91, 13);
            this.actionInstallationNameLabel.TabIndex = 6;
            this.actionInstallationNameLabel.Text = "Installation Name:";
            this.actionInstallationNameLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // actionInstallationIDTextBox
            // 
            this.actionInstallationIDTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.actionInstallationIDTextBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.actionInstallationIDTextBox.Location = new System.Drawing.Point(103, 72);
            this.actionInstallationIDTextBox.MaxLength = 40;
            this.actionInstallationIDTextBox.Name = "actionInstallationIDTextBox";
            this.actionInstallationIDTextBox.ReadOnly = true;
            this.actionInstallationIDTextBox.Size = new System.Drawing.Size(368, 20);
            this.actionInstallationIDTextBox.TabIndex = 2;
            this.actionInstallationIDTextBox.KeyDown += new System.Windows.Forms.KeyEventHandler(this.requestErrorTextBox_KeyDown);
            // 
            // actionInstallationIDLabel
            // 
            this.actionInstallationIDLabel.AutoSize = true;
            this.actionInstallationIDLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.actionInstallationIDLabel.Location = new System.Drawing.Point(6, 75);
            this.actionInstallationIDLabel.Name = "actionInstallationIDLabel";
            this.actionInstallationIDLabel.Size = new System.Drawing.Size(74, 13);
            this.actionInstallationIDLabel.TabIndex = 4;
            this.actionInstallationIDLabel.Text = "Installation ID:";
            this.actionInstallationIDLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // actionPasswordLabel
            // 
            this.actionPasswordLabel.AutoSize = true;
            this.actionPasswordLabel.Enabled = false;
            this.actionPasswordLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.actionPasswordLabel.Location = new System.Drawing.Point(6, 49);
            this.actionPasswordLabel.Name = "actionPasswordLabel";
            this.actionPasswordLabel.Size = new System.Drawing.Size(56, 13);
            this.actionPasswordLabel.TabIndex = 2;
            this.actionPasswordLabel.Text = "Password:";
            this.actionPasswordLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // actionLicenseIDTextBox
            // 
            this.actionLicenseIDTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.actionLicenseIDTextBox.Enabled = false;
            this.actionLicenseIDTextBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.actionLicenseIDTextBox.Location = new System.Drawing.Point(103, 19);
            this.actionLicenseIDTextBox.MaxLength = 10;
            this.actionLicenseIDTextBox.Name = "actionLicenseIDTextBox";
            this.actionLicenseIDTextBox.Size = new System.Drawing.Size(141, 20);
            this.actionLicenseIDTextBox.TabIndex = 0;
            this.actionLicenseIDTextBox.TextChanged += new System.EventHandler(this.actionLicenseIDTextBox_TextChanged);
            this.actionLicenseIDTextBox.KeyDown += new System.Windows.Forms.KeyEventHandler(this.actionLicenseIDTextBox_KeyDown);
            this.actionLicenseIDTextBox.Validating += new System.ComponentModel.CancelEventHandler(this.actionLicenseIDTextBox_Validating);
            // 
            // actionLicenseIDLabel
            // 
            this.actionLicenseIDLabel.AutoSize = true;
            this.actionLicenseIDLabel.Enabled = false;
            this.actionLicenseIDLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.actionLicenseIDLabel.Location = new System.Drawing.Point(6, 22);
            this.actionLicenseIDLabel.Name = "actionLicenseIDLabel";
            this.actionLicenseIDLabel.Size = new System.Drawing.Size(61, 13);
            this.actionLicenseIDLabel.TabIndex = 0;
            this.actionLicenseIDLabel.Text = "License ID:";
            this.actionLicenseIDLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // actionUsingGroupBox
            // 
            this.actionUsingGroupBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.actionUsingGroupBox.Controls.Add(this.actionAnotherComputerRadioButton);
            this.actionUsingGroupBox.Controls.Add(this.actionThisComputerRadioButton);
            this.actionUsingGroupBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.actionUsingGroupBox.Location = new System.Drawing.Point(249, 149);
            this.actionUsingGroupBox.Name = "actionUsingGroupBox";
            this.actionUsingGroupBox.Size = new System.Drawing.Size(240, 111);
            this.actionUsingGroupBox.TabIndex = 2;
            this.actionUsingGroupBox.TabStop = false;
            this.actionUsingGroupBox.Text = "Using...";
            // 
            // actionAnotherComputerRadioButton
            // 
            this.actionAnotherComputerRadioButton.AutoSize = true;
            this.actionAnotherComputerRadioButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.actionAnotherComputerRadioButton.Location = new System.Drawing.Point(6, 42);
            this.actionAnotherComputerRadioButton.Name = "actionAnotherComputerRadioButton";
            this.actionAnotherComputerRadioButton.Size = new System.Drawing.Size(214, 17);
            this.actionAnotherComputerRadioButton.TabIndex = 1;
            this.actionAnotherComputerRadioButton.Text = "An&other computer\'s Internet connection.";
            this.actionAnotherComputerRadioButton.UseVisualStyleBackColor = true;
            this.actionAnotherComputerRadioButton.CheckedChanged += new System.EventHandler(this.actionThisComputerRadioButton_CheckedChanged);
            // 
            // actionThisComputerRadioButton
            // 
            this.actionThisComputerRadioButton.AutoSize = true;
            this.actionThisComputerRadioButton.Checked = true;
            this.actionThisComputerRadioButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.actionThisComputerRadioButton.Location = new System.Drawing.Point(6, 19);
            this.actionThisComputerRadioButton.Name = "actionThisComputerRadioButton";
            this.actionThisComputerRadioButton.Size = new System.Drawing.Size(197, 17);
            this.actionThisComputerRadioButton.TabIndex = 0;
            this.actionThisComputerRadioButton.TabStop = true;
            this.actionThisComputerRadioButton.Text = "&This computer\'s Internet connection.";
            this.actionThisComputerRadioButton.UseVisualStyleBackColor = true;
            this.actionThisComputerRadioButton.CheckedChanged += new System.EventHandler(this.actionThisComputerRadioButton_CheckedChanged);
            // 
            // actionSelectGroupBox
            // 
            this.actionSelectGroupBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.actionSelectGroupBox.Controls.Add(this.actionTriggerCodeRadioButton);
            this.actionSelectGroupBox.Controls.Add(this.actionDeactivateRadioButton);
            this.actionSelectGroupBox.Controls.Add(this.actionActivateRadioButton);
            this.actionSelectGroupBox.Controls.Add(this.actionRefreshRadioButton);
            this.actionSelectGroupBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.actionSelectGroupBox.Location = new System.Drawing.Point(12, 149);
            this.actionSelectGroupBox.Name = "actionSelectGroupBox";
            this.actionSelectGroupBox.Size = new System.Drawing.Size(231, 111);
            this.actionSelectGroupBox.TabIndex = 1;
            this.actionSelectGroupBox.TabStop = false;
            this.actionSelectGroupBox.Text = "I want to...";
            // 
            // actionTriggerCodeRadioButton
            // 
            this.actionTriggerCodeRadioButton.AutoSize = true;
            this.actionTriggerCodeRadioButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.actionTriggerCodeRadioButton.Location = new System.Drawing.Point(6, 42);
            this.actionTriggerCodeRadioButton.Name = "actionTriggerCodeRadioButton";
            this.actionTriggerCodeRadioButton.Size = new System.Drawing.Size(201, 17);
            this.actionTriggerCodeRadioButton.TabIndex = 1;
            this.actionTriggerCodeRadioButton.Text = "Manually exchange activation codes.";
            this.actionTriggerCodeRadioButton.UseVisualStyleBackColor = true;
            this.actionTriggerCodeRadioButton.CheckedChanged += new System.EventHandler(this.actionRefreshRadioButton_CheckedChanged);
            // 
            // actionDeactivateRadioButton
            // 
            this.actionDeactivateRadioButton.AutoSize = true;
            this.actionDeactivateRadioButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.actionDeactivateRadioButton.Location = new System.Drawing.Point(6, 88);
            this.actionDeactivateRadioButton.Name = "actionDeactivateRadioButton";
            this.actionDeactivateRadioButton.Size = new System.Drawing.Size(156, 17);
            this.actionDeactivateRadioButton.TabIndex = 3;
            this.actionDeactivateRadioButton.TabStop = true;
            this.actionDeactivateRadioButton.Text = "&Deactivate this workstation.";
            this.actionDeactivateRadioButton.UseVisualStyleBackColor = true;
            this.actionDeactivateRadioButton.CheckedChanged += new System.EventHandler(this.actionRefreshRadioButton_CheckedChanged);
            // 
            // actionActivateRadioButton
            // 
            this.actionActivateRadioButton.AutoSize = true;
            this.actionActivateRadioButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.actionActivateRadioButton.Location = new System.Drawing.Point(6, 19);
            this.actionActivateRadioButton.Name = "actionActivateRadioButton";
            this.actionActivateRadioButton.Size = new System.Drawing.Size(164, 17);
            this.actionActivateRadioButton.TabIndex = 0;
            this.actionActivateRadioButton.TabStop = true;
            this.actionActivateRadioButton.Text = "&Activate a license or renewal.";
            this.actionActivateRadioButton.UseVisualStyleBackColor = true;
            this.actionActivateRadioButton.CheckedChanged += new System.EventHandler(this.actionRefreshRadioButton_CheckedChanged);
            // 
            // actionRefreshRadioButton
            // 
            this.actionRefreshRadioButton.AutoSize = true;
            this.actionRefreshRadioButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.actionRefreshRadioButton.Location = new System.Drawing.Point(6, 65);
            this.actionRefreshRadioButton.Name = "actionRefreshRadioButton";
            this.actionRefreshRadioButton.Size = new System.Drawing.Size(117, 17);
            this.actionRefreshRadioButton.TabIndex = 2;
            this.actionRefreshRadioButton.TabStop = true;
            this.actionRefreshRadioButton.Text = "&Refresh my license.";
            this.actionRefreshRadioButton.UseVisualStyleBackColor = true;
            this.actionRefreshRadioButton.CheckedChanged += new System.EventHandler(this.actionRefreshRadioButton_CheckedChanged);
            // 
            // statusHeaderLabel
            // 
            this.statusHeaderLabel.AutoSize = true;
            this.statusHeaderLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.statusHeaderLabel.Location = new System.Drawing.Point(12, 12);
            this.statusHeaderLabel.Name = "statusHeaderLabel";
            this.statusHeaderLabel.Size = new System.Drawing.Size(131, 24);
            this.statusHeaderLabel.TabIndex = 4;
            this.statusHeaderLabel.Text = "License Status";
            // 
            // triggerCodeTabPage
            // 
            this.triggerCodeTabPage.Controls.Add(this.triggerCodeActivationCodesGroupBox);
            this.triggerCodeTabPage.Controls.Add(this.triggerCodeUserCodesGroupBox);
            this.triggerCodeTabPage.Controls.Add(this.triggerCodeHeaderLabel);
            this.triggerCodeTabPage.Location = new System.Drawing.Point(4, 25);
            this.triggerCodeTabPage.Name = "triggerCodeTabPage";
            this.triggerCodeTabPage.Size = new System.Drawing.Size(496, 411);
            this.triggerCodeTabPage.TabIndex = 6;
            this.triggerCodeTabPage.Text = "Trigger Code";
            this.triggerCodeTabPage.UseVisualStyleBackColor = true;
            // 
            // triggerCodeActivationCodesGroupBox
            // 
            this.triggerCodeActivationCodesGroupBox.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.triggerCodeActivationCodesGroupBox.Controls.Add(this.triggerCodeActivationCode2TextBox);
            this.triggerCodeActivationCodesGroupBox.Controls.Add(this.label1);
            this.triggerCodeActivationCodesGroupBox.Controls.Add(this.triggerCodeActivationCode1TextBox);
            this.triggerCodeActivationCodesGroupBox.Controls.Add(this.label2);
            this.triggerCodeActivationCodesGroupBox.Controls.Add(this.triggerCodeActivationCodesLabel);
            this.triggerCodeActivationCodesGroupBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.triggerCodeActivationCodesGroupBox.Location = new System.Drawing.Point(12, 140);
            this.triggerCodeActivationCodesGroupBox.Name = "triggerCodeActivationCodesGroupBox";
            this.triggerCodeActivationCodesGroupBox.Size = new System.Drawing.Size(477, 232);
            this.triggerCodeActivationCodesGroupBox.TabIndex = 8;
            this.triggerCodeActivationCodesGroupBox.TabStop = false;
            this.triggerCodeActivationCodesGroupBox.Text = "Activation Codes";
            // 
            // triggerCodeActivationCode2TextBox
            // 
            this.triggerCodeActivationCode2TextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.triggerCodeActivationCode2TextBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.triggerCodeActivationCode2TextBox.Location = new System.Drawing.Point(106, 67);
            this.triggerCodeActivationCode2TextBox.MaxLength = 10;
            this.triggerCodeActivationCode2TextBox.Name = "triggerCodeActivationCode2TextBox";
            this.triggerCodeActivationCode2TextBox.Size = new System.Drawing.Size(108, 20);
            this.triggerCodeActivationCode2TextBox.TabIndex = 4;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label1.Location = new System.Drawing.Point(6, 70);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(94, 13);
            this.label1.TabIndex = 3;
            this.label1.Text = "Activation Code 2:";
            // 
            // triggerCodeActivationCode1TextBox
            // 
            this.triggerCodeActivationCode1TextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.triggerCodeActivationCode1TextBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.triggerCodeActivationCode1TextBox.Location = new System.Drawing.Point(106, 41);
            this.triggerCodeActivationCode1TextBox.MaxLength = 10;
            this.triggerCodeActivationCode1TextBox.Name = "triggerCodeActivationCode1TextBox";
            this.triggerCodeActivationCode1TextBox.Size = new System.Drawing.Size(108, 20);
            this.triggerCodeActivationCode1TextBox.TabIndex = 2;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label2.Location = new System.Drawing.Point(6, 44);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(94, 13);
            this.label2.TabIndex = 1;
            this.label2.Text = "Activation Code 1:";
            // 
            // triggerCodeActivationCodesLabel
            // 
            this.triggerCodeActivationCodesLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.triggerCodeActivationCodesLabel.AutoSize = true;
            this.triggerCodeActivationCodesLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.triggerCodeActivationCodesLabel.Location = new System.Drawing.Point(6, 16);
            this.triggerCodeActivationCodesLabel.Name = "triggerCodeActivationCodesLabel";
            this.triggerCodeActivationCodesLabel.Size = new System.Drawing.Size(165, 13);
            this.triggerCodeActivationCodesLabel.TabIndex = 0;
            this.triggerCodeActivationCodesLabel.Text = "Enter the activation codes below.";
            // 
            // triggerCodeUserCodesGroupBox
            // 
            this.triggerCodeUserCodesGroupBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.triggerCodeUserCodesGroupBox.Controls.Add(this.triggerCodeUserCode2TextBox);
            this.triggerCodeUserCodesGroupBox.Controls.Add(this.triggerCodeUserCode2Label);
            this.triggerCodeUserCodesGroupBox.Controls.Add(this.triggerCodeUserCode1TextBox);
            this.triggerCodeUserCodesGroupBox.Controls.Add(this.triggerCodeUserCode1Label);
            this.triggerCodeUserCodesGroupBox.Controls.Add(this.triggerCodeUserCodesLabel);
            this.triggerCodeUserCodesGroupBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.triggerCodeUserCodesGroupBox.Location = new System.Drawing.Point(12, 39);
            this.triggerCodeUserCodesGroupBox.Name = "triggerCodeUserCodesGroupBox";
            this.triggerCodeUserCodesGroupBox.Size = new System.Drawing.Size(477, 95);
            this.triggerCodeUserCodesGroupBox.TabIndex = 7;
            this.triggerCodeUserCodesGroupBox.TabStop = false;
            this.triggerCodeUserCodesGroupBox.Text = "User Codes";
            // 
            // triggerCodeUserCode2TextBox
            // 
            this.triggerCodeUserCode2TextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.triggerCodeUserCode2TextBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.triggerCodeUserCode2TextBox.Location = new System.Drawing.Point(106, 69);
            this.triggerCodeUserCode2TextBox.MaxLength = 10;
            this.triggerCodeUserCode2TextBox.Name = "triggerCodeUserCode2TextBox";
            this.triggerCodeUserCode2TextBox.ReadOnly = true;
            this.triggerCodeUserCode2TextBox.Size = new System.Drawing.Size(108, 20);
            this.triggerCodeUserCode2TextBox.TabIndex = 4;
            // 
            // triggerCodeUserCode2Label
            // 
            this.triggerCodeUserCode2Label.AutoSize = true;
            this.triggerCodeUserCode2Label.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.triggerCodeUserCode2Label.Location = new System.Drawing.Point(6, 72);
            this.triggerCodeUserCode2Label.Name = "triggerCodeUserCode2Label";
            this.triggerCodeUserCode2Label.Size = new System.Drawing.Size(69, 13);
            this.triggerCodeUserCode2Label.TabIndex = 3;
            this.triggerCodeUserCode2Label.Text = "User Code 2:";
            // 
            // triggerCodeUserCode1TextBox
            // 
            this.triggerCodeUserCode1TextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.triggerCodeUserCode1TextBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.triggerCodeUserCode1TextBox.Location = new System.Drawing.Point(106, 43);
            this.triggerCodeUserCode1TextBox.MaxLength = 10;
            this.triggerCodeUserCode1TextBox.Name = "triggerCodeUserCode1TextBox";
            this.triggerCodeUserCode1TextBox.ReadOnly = true;
            this.triggerCodeUserCode1TextBox.Size = new System.Drawing.Size(108, 20);
            this.triggerCodeUserCode1TextBox.TabIndex = 2;
            // 
            // triggerCodeUserCode1Label
            // 
            this.triggerCodeUserCode1Label.AutoSize = true;
            this.triggerCodeUserCode1Label.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.triggerCodeUserCode1Label.Location = new System.Drawing.Point(6, 46);
            this.triggerCodeUserCode1Label.Name = "triggerCodeUserCode1Label";
            this.triggerCodeUserCode1Label.Size = new System.Drawing.Size(69, 13);
            this.triggerCodeUserCode1Label.TabIndex = 1;
            this.triggerCodeUserCode1Label.Text = "User Code 1:";
            // 
            // triggerCodeUserCodesLabel
            // 
            this.triggerCodeUserCodesLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.triggerCodeUserCodesLabel.AutoSize = true;
            this.triggerCodeUserCodesLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.triggerCodeUserCodesLabel.Location = new System.Drawing.Point(6, 18);
            this.triggerCodeUserCodesLabel.Name = "triggerCodeUserCodesLabel";
            this.triggerCodeUserCodesLabel.Size = new System.Drawing.Size(348, 13);
            this.triggerCodeUserCodesLabel.TabIndex = 0;
            this.triggerCodeUserCodesLabel.Text = "When requesting manual activation, provide the information listed below.";
            // 
            // triggerCodeHeaderLabel
            // 
            this.triggerCodeHeaderLabel.AutoSize = true;
            this.triggerCodeHeaderLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.triggerCodeHeaderLabel.Location = new System.Drawing.Point(12, 12);
            this.triggerCodeHeaderLabel.Name = "triggerCodeHeaderLabel";
            this.triggerCodeHeaderLabel.Size = new System.Drawing.Size(155, 24);
            this.triggerCodeHeaderLabel.TabIndex = 6;
            this.triggerCodeHeaderLabel.Text = "Activate Manually";
            // 
            // activateManualRequestTabPage
            // 
            this.activateManualRequestTabPage.Controls.Add(this.requestTextGroupBox);
            this.activateManualRequestTabPage.Controls.Add(this.requestFileGroupBox);
            this.activateManualRequestTabPage.Controls.Add(this.requestHeaderLabel);
            this.activateManualRequestTabPage.Location = new System.Drawing.Point(4, 25);
            this.activateManualRequestTabPage.Name = "activateManualRequestTabPage";
            this.activateManualRequestTabPage.Size = new System.Drawing.Size(496, 411);
            this.activateManualRequestTabPage.TabIndex = 2;
            this.activateManualRequestTabPage.Text = "Request";
            this.activateManualRequestTabPage.UseVisualStyleBackColor = true;
            // 
            // requestTextGroupBox
            // 
            this.requestTextGroupBox.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.requestTextGroupBox.Controls.Add(this.requestCopyRadioButton);
            this.requestTextGroupBox.Controls.Add(this.requestLinkLabel);
            this.requestTextGroupBox.Controls.Add(this.requestCopyButton);
            this.requestTextGroupBox.Controls.Add(this.requestTextBox);
            this.requestTextGroupBox.Controls.Add(this.requestCopyLabel);
            this.requestTextGroupBox.Location = new System.Drawing.Point(12, 141);
            this.requestTextGroupBox.Name = "requestTextGroupBox";
            this.requestTextGroupBox.Size = new System.Drawing.Size(477, 218);
            this.requestTextGroupBox.TabIndex = 1;
            this.requestTextGroupBox.TabStop = false;
            // 
            // requestCopyRadioButton
            // 
            this.requestCopyRadioButton.AutoSize = true;
            this.requestCopyRadioButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.requestCopyRadioButton.Location = new System.Drawing.Point(9, -2);
            this.requestCopyRadioButton.Name = "requestCopyRadioButton";
            this.requestCopyRadioButton.Size = new System.Drawing.Size(103, 17);
            this.requestCopyRadioButton.TabIndex = 0;
            this.requestCopyRadioButton.TabStop = true;
            this.requestCopyRadioButton.Text = "Cop&y request:";
            this.requestCopyRadioButton.UseVisualStyleBackColor = true;
            this.requestCopyRadioButton.CheckedChanged += new System.EventHandler(this.requestCopyRadioButton_CheckedChanged);
            // 
            // requestLinkLabel
            // 
            this.requestLinkLabel.AutoSize = true;
            this.requestLinkLabel.BackColor = System.Drawing.Color.Transparent;
            this.requestLinkLabel.Enabled = false;
            this.requestLinkLabel.Location = new System.Drawing.Point(238, 20);
            this.requestLinkLabel.Name = "requestLinkLabel";
            this.requestLinkLabel.Size = new System.Drawing.Size(106, 13);
            this.requestLinkLabel.TabIndex = 3;
            this.requestLinkLabel.TabStop = true;
            this.requestLinkLabel.Text = "manual request page";
            this.requestLinkLabel.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.requestLinkLabel_LinkClicked);
            // 
            // requestCopyButton
            // 
            this.requestCopyButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.requestCopyButton.Enabled = false;
            this.requestCopyButton.Location = new System.Drawing.Point(396, 41);
            this.requestCopyButton.Name = "requestCopyButton";
            this.requestCopyButton.Size = new System.Drawing.Size(75, 23);
            this.requestCopyButton.TabIndex = 2;
            this.requestCopyButton.Text = "&Copy";
            this.requestCopyButton.UseVisualStyleBackColor = true;
            this.requestCopyButton.Click += new System.EventHandler(this.requestCopyButton_Click);
            // 
            // requestTextBox
            // 
            this.requestTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.requestTextBox.Enabled = false;
            this.requestTextBox.Location = new System.Drawing.Point(6, 41);
            this.requestTextBox.Multiline = true;
            this.requestTextBox.Name = "requestTextBox";
            this.requestTextBox.ReadOnly = true;
            this.requestTextBox.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.requestTextBox.Size = new System.Drawing.Size(384, 171);
            this.requestTextBox.TabIndex = 1;
            this.requestTextBox.KeyDown += new System.Windows.Forms.KeyEventHandler(this.requestErrorTextBox_KeyDown);
            // 
            // requestCopyLabel
            // 
            this.requestCopyLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.requestCopyLabel.Enabled = false;
            this.requestCopyLabel.Location = new System.Drawing.Point(6, 20);
            this.requestCopyLabel.Name = "requestCopyLabel";
            this.requestCopyLabel.Size = new System.Drawing.Size(465, 18);
            this.requestCopyLabel.TabIndex = 0;
            this.requestCopyLabel.Text = "Copy the request text below, and paste it into the manual request page or into a " +
                "support email.";
            // 
            // requestFileGroupBox
            // 
            this.requestFileGroupBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.requestFileGroupBox.Controls.Add(this.requestSaveFileRadioButton);
            this.requestFileGroupBox.Controls.Add(this.requestFileBrowseButton);
            this.requestFileGroupBox.Controls.Add(this.requestFileTextBox);
            this.requestFileGroupBox.Controls.Add(this.requestFileCopyLabel);
            this.requestFileGroupBox.Location = new System.Drawing.Point(12, 39);
            this.requestFileGroupBox.Name = "requestFileGroupBox";
            this.requestFileGroupBox.Size = new System.Drawing.Size(477, 96);
            this.requestFileGroupBox.TabIndex = 0;
            this.requestFileGroupBox.TabStop = false;
            // 
            // requestSaveFileRadioButton
            // 
            this.requestSaveFileRadioButton.AutoSize = true;
            this.requestSaveFileRadioButton.Checked = true;
            this.requestSaveFileRadioButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.requestSaveFileRadioButton.Location = new System.Drawing.Point(9, -2);
            this.requestSaveFileRadioButton.Name = "requestSaveFileRadioButton";
            this.requestSaveFileRadioButton.Size = new System.Drawing.Size(226, 17);
            this.requestSaveFileRadioButton.TabIndex = 0;
            this.requestSaveFileRadioButton.TabStop = true;
            this.requestSaveFileRadioButton.Text = "Save a request &file (recommended):";
            this.requestSaveFileRadioButton.UseVisualStyleBackColor = true;
            this.requestSaveFileRadioButton.CheckedChanged += new System.EventHandler(this.requestSaveFileRadioButton_CheckedChanged);
            // 
            // requestFileBrowseButton
            // 
            this.requestFileBrowseButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.requestFileBrowseButton.Location = new System.Drawing.Point(396, 67);
            this.requestFileBrowseButton.Name = "requestFileBrowseButton";
            this.requestFileBrowseButton.Size = new System.Drawing.Size(75, 23);
            this.requestFileBrowseButton.TabIndex = 2;
            this.requestFileBrowseButton.Text = "Bro&wse...";
            this.requestFileBrowseButton.UseVisualStyleBackColor = true;
            this.requestFileBrowseButton.Click += new System.EventHandler(this.requestFileBrowseButton_Click);
            // 
            // requestFileTextBox
            // 
            this.requestFileTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.requestFileTextBox.Location = new System.Drawing.Point(6, 69);
            this.requestFileTextBox.Name = "requestFileTextBox";
            this.requestFileTextBox.Size = new System.Drawing.Size(384, 20);
            this.requestFileTextBox.TabIndex = 1;
            // 
            // requestFileCopyLabel
            // 
            this.requestFileCopyLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.requestFileCopyLabel.Location = new System.Drawing.Point(6, 20);
            this.requestFileCopyLabel.Name = "requestFileCopyLabel";
            this.requestFileCopyLabel.Size = new System.Drawing.Size(465, 44);
            this.requestFileCopyLabel.TabIndex = 0;
            this.requestFileCopyLabel.Text = resources.GetString("requestFileCopyLabel.Text");
            // 
            // requestHeaderLabel
            // 
            this.requestHeaderLabel.AutoSize = true;
            this.requestHeaderLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.requestHeaderLabel.Location = new System.Drawing.Point(12, 12);
            this.requestHeaderLabel.Name = "requestHeaderLabel";
            this.requestHeaderLabel.Size = new System.Drawing.Size(201, 24);
            this.requestHeaderLabel.TabIndex = 5;
            this.requestHeaderLabel.Text = "Begin Manual Request";
            // 
            // activateManualResponseTabPage
            // 
            this.activateManualResponseTabPage.Controls.Add(this.responseHeaderLabel);
            this.activateManualResponseTabPage.Controls.Add(this.responsePasteGroupBox);
            this.activateManualResponseTabPage.Controls.Add(this.responseFileGroupBox);
            this.activateManualResponseTabPage.Location = new System.Drawing.Point(4, 25);
            this.activateManualResponseTabPage.Name = "activateManualResponseTabPage";
            this.activateManualResponseTabPage.Size = new System.Drawing.Size(496, 411);
            this.activateManualResponseTabPage.TabIndex = 3;
            this.activateManualResponseTabPage.Text = "Response";
            this.activateManualResponseTabPage.UseVisualStyleBackColor = true;
            // 
            // responseHeaderLabel
            // 
            this.responseHeaderLabel.AutoSize = true;
            this.responseHeaderLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.responseHeaderLabel.Location = new System.Drawing.Point(12, 12);
            this.responseHeaderLabel.Name = "responseHeaderLabel";
            this.responseHeaderLabel.Size = new System.Drawing.Size(233, 24);
            this.responseHeaderLabel.TabIndex = 8;
            this.responseHeaderLabel.Text = "Complete Manual Request";
            // 
            // responsePasteGroupBox
            // 
            this.responsePasteGroupBox.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.responsePasteGroupBox.Controls.Add(this.responsePasteButton);
            this.responsePasteGroupBox.Controls.Add(this.responseTextBox);
            this.responsePasteGroupBox.Controls.Add(this.responsePasteRadioButton);
            this.responsePasteGroupBox.Controls.Add(this.responsePasteLabel);
            this.responsePasteGroupBox.Location = new System.Drawing.Point(12, 115);
            this.responsePasteGroupBox.Name = "responsePasteGroupBox";
            this.responsePasteGroupBox.Size = new System.Drawing.Size(477, 245);
            this.responsePasteGroupBox.TabIndex = 2;
            this.responsePasteGroupBox.TabStop = false;
            // 
            // responsePasteButton
            // 
            this.responsePasteButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.responsePasteButton.Enabled = false;
            this.responsePasteButton.Location = new System.Drawing.Point(396, 41);
            this.responsePasteButton.Name = "responsePasteButton";
            this.responsePasteButton.Size = new System.Drawing.Size(75, 23);
            this.responsePasteButton.TabIndex = 2;
            this.responsePasteButton.Text = "&Paste";
            this.responsePasteButton.UseVisualStyleBackColor = true;
            this.responsePasteButton.Click += new System.EventHandler(this.responsePasteButton_Click);
            // 
            // responseTextBox
            // 
            this.responseTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.responseTextBox.Enabled = false;
            this.responseTextBox.Location = new System.Drawing.Point(6, 41);
            this.responseTextBox.Multiline = true;
            this.responseTextBox.Name = "responseTextBox";
            this.responseTextBox.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.responseTextBox.Size = new System.Drawing.Size(384, 198);
            this.responseTextBox.TabIndex = 1;
            this.responseTextBox.KeyDown += new System.Windows.Forms.KeyEventHandler(this.responseTextBox_KeyDown);
            // 
            // responsePasteRadioButton
            // 
            this.responsePasteRadioButton.AutoSize = true;
            this.responsePasteRadioButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.responsePasteRadioButton.Location = new System.Drawing.Point(9, -2);
            this.responsePasteRadioButton.Name = "responsePasteRadioButton";
            this.responsePasteRadioButton.Size = new System.Drawing.Size(116, 17);
            this.responsePasteRadioButton.TabIndex = 0;
            this.responsePasteRadioButton.TabStop = true;
            this.responsePasteRadioButton.Text = "P&aste response:";
            this.responsePasteRadioButton.UseVisualStyleBackColor = true;
            this.responsePasteRadioButton.CheckedChanged += new System.EventHandler(this.responsePasteRadioButton_CheckedChanged);
            // 
            // responsePasteLabel
            // 
            this.responsePasteLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.responsePasteLabel.Enabled = false;
            this.responsePasteLabel.Location = new System.Drawing.Point(6, 20);
            this.responsePasteLabel.Name = "responsePasteLabel";
            this.responsePasteLabel.Size = new System.Drawing.Size(465, 18);
            this.responsePasteLabel.TabIndex = 0;
            this.responsePasteLabel.Text = "If you copied the response from the manual request page or an email, paste it bel" +
                "ow.";
            // 
            // responseFileGroupBox
            // 
            this.responseFileGroupBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.responseFileGroupBox.Controls.Add(this.responseFileBrowseButton);
            this.responseFileGroupBox.Controls.Add(this.responseFileTextBox);
            this.responseFileGroupBox.Controls.Add(this.responseFileRadioButton);
            this.responseFileGroupBox.Controls.Add(this.reponseFileLabel);
            this.responseFileGroupBox.Location = new System.Drawing.Point(12, 39);
            this.responseFileGroupBox.Name = "responseFileGroupBox";
            this.responseFileGroupBox.Size = new System.Drawing.Size(477, 70);
            this.responseFileGroupBox.TabIndex = 0;
            this.responseFileGroupBox.TabStop = false;
            // 
            // responseFileBrowseButton
            // 
            this.responseFileBrowseButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.responseFileBrowseButton.Location = new System.Drawing.Point(396, 41);
            this.responseFileBrowseButton.Name = "responseFileBrowseButton";
            this.responseFileBrowseButton.Size = new System.Drawing.Size(75, 23);
            this.responseFileBrowseButton.TabIndex = 2;
            this.responseFileBrowseButton.Text = "Bro&wse...";
            this.responseFileBrowseButton.UseVisualStyleBackColor = true;
            this.responseFileBrowseButton.Click += new System.EventHandler(this.responseFileBrowseButton_Click);
            // 
            // responseFileTextBox
            // 
            this.responseFileTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.responseFileTextBox.Location = new System.Drawing.Point(6, 43);
            this.responseFileTextBox.Name = "responseFileTextBox";
            this.responseFileTextBox.Size = new System.Drawing.Size(384, 20);
            this.responseFileTextBox.TabIndex = 1;
            // 
            // responseFileRadioButton
            // 
            this.responseFileRadioButton.AutoSize = true;
            this.responseFileRadioButton.Checked = true;
            this.responseFileRadioButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.responseFileRadioButton.Location = new System.Drawing.Point(9, -2);
            this.responseFileRadioButton.Name = "responseFileRadioButton";
            this.responseFileRadioButton.Size = new System.Drawing.Size(146, 17);
            this.responseFileRadioButton.TabIndex = 0;
            this.responseFileRadioButton.TabStop = true;
            this.responseFileRadioButton.Text = "&Open a response file:";
            this.responseFileRadioButton.UseVisualStyleBackColor = true;
            this.responseFileRadioButton.CheckedChanged += new System.EventHandler(this.responseFileRadioButton_CheckedChanged);
            // 
            // reponseFileLabel
            // 
            this.reponseFileLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.reponseFileLabel.Location = new System.Drawing.Point(6, 20);
            this.reponseFileLabel.Name = "reponseFileLabel";
            this.reponseFileLabel.Size = new System.Drawing.Size(465, 18);
            this.reponseFileLabel.TabIndex = 0;
            this.reponseFileLabel.Text = "If you saved or received a response file, you may open it to complete the process" +
                ".";
            // 
            // processingTabPage
            // 
            this.processingTabPage.Controls.Add(this.processingProgressBar);
            this.processingTabPage.Controls.Add(this.processingHeaderLabel);
            this.processingTabPage.Controls.Add(this.processingCopyLabel);
            this.processingTabPage.Location = new System.Drawing.Point(4, 25);
            this.processingTabPage.Name = "processingTabPage";
            this.processingTabPage.Padding = new System.Windows.Forms.Padding(3);
            this.processingTabPage.Size = new System.Drawing.Size(496, 411);
            this.processingTabPage.TabIndex = 1;
            this.processingTabPage.Text = "Processing";
            this.processingTabPage.UseVisualStyleBackColor = true;
            // 
            // processingProgressBar
            // 
            this.processingProgressBar.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.processingProgressBar.Location = new System.Drawing.Point(12, 347);
            this.processingProgressBar.Name = "processingProgressBar";
            this.processingProgressBar.Size = new System.Drawing.Size(477, 14);
            this.processingProgressBar.Style = System.Windows.Forms.ProgressBarStyle.Marquee;
            this.processingProgressBar.TabIndex = 7;
            // 
            // processingHeaderLabel
            // 
            this.processingHeaderLabel.AutoSize = true;
            this.processingHeaderLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.processingHeaderLabel.Location = new System.Drawing.Point(12, 12);
            this.processingHeaderLabel.Name = "processingHeaderLabel";
            this.processingHeaderLabel.Size = new System.Drawing.Size(104, 24);
            this.processingHeaderLabel.TabIndex = 5;
            this.processingHeaderLabel.Text = "Processing";
            // 
            // processingCopyLabel
            // 
            this.processingCopyLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.processingCopyLabel.Location = new System.Drawing.Point(13, 36);
            this.processingCopyLabel.Name = "processingCopyLabel";
            this.processingCopyLabel.Size = new System.Drawing.Size(467, 19);
            this.processingCopyLabel.TabIndex = 0;
            this.processingCopyLabel.Text = "Your request is being processed, and may take several seconds to complete.";
            this.processingCopyLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // activationFailedTabPage
            // 
            this.activationFailedTabPage.Controls.Add(this.requestFailedGroupBox);
            this.activationFailedTabPage.Controls.Add(this.requestFailedCopyLabel);
            this.activationFailedTabPage.Controls.Add(this.requestFailedHeaderLabel);
            this.activationFailedTabPage.Controls.Add(this.requestFailedPictureBox);
            this.activationFailedTabPage.Location = new System.Drawing.Point(4, 25);
            this.activationFailedTabPage.Name = "activationFailedTabPage";
            this.activationFailedTabPage.Size = new System.Drawing.Size(496, 411);
            this.activationFailedTabPage.TabIndex = 4;
            this.activationFailedTabPage.Text = "Failed";
            this.activationFailedTabPage.UseVisualStyleBackColor = true;
            // 
            // requestFailedGroupBox
            // 
            this.requestFailedGroupBox.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.requestFailedGroupBox.Controls.Add(this.requestErrorCopyButton);
            this.requestFailedGroupBox.Controls.Add(this.requestErrorTextBox);
            this.requestFailedGroupBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.requestFailedGroupBox.Location = new System.Drawing.Point(12, 110);
            this.requestFailedGroupBox.Name = "requestFailedGroupBox";
            this.requestFailedGroupBox.Size = new System.Drawing.Size(477, 263);
            this.requestFailedGroupBox.TabIndex = 7;
            this.requestFailedGroupBox.TabStop = false;
            this.requestFailedGroupBox.Text = "Error Information";
            // 
            // requestErrorCopyButton
            // 
            this.requestErrorCopyButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.requestErrorCopyButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.requestErrorCopyButton.Location = new System.Drawing.Point(396, 19);
            this.requestErrorCopyButton.Name = "requestErrorCopyButton";
            this.requestErrorCopyButton.Size = new System.Drawing.Size(75, 23);
            this.requestErrorCopyButton.TabIndex = 1;
            this.requestErrorCopyButton.Text = "&Copy";
            this.requestErrorCopyButton.UseVisualStyleBackColor = true;
            this.requestErrorCopyButton.Click += new System.EventHandler(this.requestErrorCopyButton_Click);
            // 
            // requestErrorTextBox
            // 
            this.requestErrorTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.requestErrorTextBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.requestErrorTextBox.Location = new System.Drawing.Point(6, 19);
            this.requestErrorTextBox.Multiline = true;
            this.requestErrorTextBox.Name = "requestErrorTextBox";
            this.requestErrorTextBox.ReadOnly = true;
            this.requestErrorTextBox.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.requestErrorTextBox.Size = new System.Drawing.Size(384, 227);
            this.requestErrorTextBox.TabIndex = 0;
            this.requestErrorTextBox.KeyDown += new System.Windows.Forms.KeyEventHandler(this.requestErrorTextBox_KeyDown);
            // 
            // requestFailedCopyLabel
            // 
            this.requestFailedCopyLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.requestFailedCopyLabel.Location = new System.Drawing.Point(12, 63);
            this.requestFailedCopyLabel.Name = "requestFailedCopyLabel";
            this.requestFailedCopyLabel.Size = new System.Drawing.Size(477, 44);
            this.requestFailedCopyLabel.TabIndex = 6;
            this.requestFailedCopyLabel.Text = resources.GetString("requestFailedCopyLabel.Text");
            // 
            // requestFailedHeaderLabel
            // 
            this.requestFailedHeaderLabel.AutoSize = true;
            this.requestFailedHeaderLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.requestFailedHeaderLabel.Location = new System.Drawing.Point(66, 25);
            this.requestFailedHeaderLabel.Name = "requestFailedHeaderLabel";
            this.requestFailedHeaderLabel.Size = new System.Drawing.Size(137, 24);
            this.requestFailedHeaderLabel.TabIndex = 5;
            this.requestFailedHeaderLabel.Text = "Request Failed";
            // 
            // requestFailedPictureBox
            // 
            this.requestFailedPictureBox.Image = ((System.Drawing.Image)(resources.GetObject("requestFailedPictureBox.Image")));
            this.requestFailedPictureBox.Location = new System.Drawing.Point(12, 12);
            this.requestFailedPictureBox.Name = "requestFailedPictureBox";
            this.requestFailedPictureBox.Size = new System.Drawing.Size(48, 48);
            this.requestFailedPictureBox.TabIndex = 0;
            this.requestFailedPictureBox.TabStop = false;
            // 
            // activationSuccessfulTabPage
            // 
            this.activationSuccessfulTabPage.Controls.Add(this.panel1);
            this.activationSuccessfulTabPage.Controls.Add(this.requestCompletedCopyLabel);
            this.activationSuccessfulTabPage.Controls.Add(this.requestCompletedHeaderLabel);
            this.activationSuccessfulTabPage.Controls.Add(this.requestCompletedPictureBox);
            this.activationSuccessfulTabPage.Location = new System.Drawing.Point(4, 25);
            this.activationSuccessfulTabPage.Name = "activationSuccessfulTabPage";
            this.activationSuccessfulTabPage.Size = new System.Drawing.Size(496, 411);
            this.activationSuccessfulTabPage.TabIndex = 5;
            this.activationSuccessfulTabPage.Text = "Successful";
            this.activationSuccessfulTabPage.UseVisualStyleBackColor = true;
            // 
            // panel1
            // 
            this.panel1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panel1.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.panel1.Location = new System.Drawing.Point(12, 360);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(477, 4);
            this.panel1.TabIndex = 11;
            // 
            // requestCompletedCopyLabel
            // 
            this.requestCompletedCopyLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.requestCompletedCopyLabel.Location = new System.Drawing.Point(9, 63);
            this.requestCompletedCopyLabel.Name = "requestCompletedCopyLabel";
            this.requestCompletedCopyLabel.Size = new System.Drawing.Size(474, 44);
            this.requestCompletedCopyLabel.TabIndex = 9;
            this.requestCompletedCopyLabel.Text = "Your request has been processed successfully.  Click Finish to continue.";
            // 
            // requestCompletedHeaderLabel
            // 
            this.requestCompletedHeaderLabel.AutoSize = true;
            this.requestCompletedHeaderLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.requestCompletedHeaderLabel.Location = new System.Drawing.Point(66, 25);
            this.requestCompletedHeaderLabel.Name = "requestCompletedHeaderLabel";
            this.requestCompletedHeaderLabel.Size = new System.Drawing.Size(177, 24);
            this.requestCompletedHeaderLabel.TabIndex = 8;
            this.requestCompletedHeaderLabel.Text = "Request Completed";
            // 
            // requestCompletedPictureBox
            // 
            this.requestCompletedPictureBox.Image = ((System.Drawing.Image)(resources.GetObject("requestCompletedPictureBox.Image")));
            this.requestCompletedPictureBox.Location = new System.Drawing.Point(12, 12);
            this.requestCompletedPictureBox.Name = "requestCompletedPictureBox";
            this.requestCompletedPictureBox.Size = new System.Drawing.Size(48, 48);
            this.requestCompletedPictureBox.TabIndex = 7;
            this.requestCompletedPictureBox.TabStop = false;
            // 
            // LicenseManagementForm
            // 
            this.AcceptButton = this.mainNextButton;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.mainCancelButton;
            this.ClientSize = new System.Drawing.Size(509, 482);
            this.Controls.Add(this.mainTabControl);
            this.Controls.Add(this.mainNextButton);
            this.Controls.Add(this.mainBackButton);
            this.Controls.Add(this.mainCancelButton);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(515, 485);
            this.Name = "LicenseManagementForm";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "License";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.LicenseManagementForm_FormClosing);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.LicenseManagementForm_FormClosed);
            this.Load += new System.EventHandler(this.LicenseManagementForm_Load);
            this.statusContextMenuStrip.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.actionLicenseIDErrorProvider)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.actionPasswordErrorProvider)).EndInit();
            this.mainTabControl.ResumeLayout(false);
            this.licenseStatusTabPage.ResumeLayout(false);
            this.licenseStatusTabPage.PerformLayout();
            this.actionDataGroupBox.ResumeLayout(false);
            this.actionDataGroupBox.PerformLayout();
            this.actionUsingGroupBox.ResumeLayout(false);
            this.actionUsingGroupBox.PerformLayout();
            this.actionSelectGroupBox.ResumeLayout(false);
            this.actionSelectGroupBox.PerformLayout();
            this.triggerCodeTabPage.ResumeLayout(false);
            this.triggerCodeTabPage.PerformLayout();
            this.triggerCodeActivationCodesGroupBox.ResumeLayout(false);
            this.triggerCodeActivationCodesGroupBox.PerformLayout();
            this.triggerCodeUserCodesGroupBox.ResumeLayout(false);
            this.triggerCodeUserCodesGroupBox.PerformLayout();
            this.activateManualRequestTabPage.ResumeLayout(false);
            this.activateManualRequestTabPage.PerformLayout();
            this.requestTextGroupBox.ResumeLayout(false);
            this.requestTextGroupBox.PerformLayout();
            this.requestFileGroupBox.ResumeLayout(false);
            this.requestFileGroupBox.PerformLayout();
            this.activateManualResponseTabPage.ResumeLayout(false);
            this.activateManualResponseTabPage.PerformLayout();
            this.responsePasteGroupBox.ResumeLayout(false);
            this.responsePasteGroupBox.PerformLayout();
            this.responseFileGroupBox.ResumeLayout(false);
            this.responseFileGroupBox.PerformLayout();
            this.processingTabPage.ResumeLayout(false);
            this.processingTabPage.PerformLayout();
            this.activationFailedTabPage.ResumeLayout(false);
            this.activationFailedTabPage.PerformLayout();
            this.requestFailedGroupBox.ResumeLayout(false);
            this.requestFailedGroupBox.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.requestFailedPictureBox)).EndInit();
            this.activationSuccessfulTabPage.ResumeLayout(false);
            this.activationSuccessfulTabPage.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.requestCompletedPictureBox)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion
    }
}
