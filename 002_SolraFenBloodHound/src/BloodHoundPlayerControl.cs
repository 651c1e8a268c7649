/*
 * A WinForms control that shows an image, an Open button, a drop-down of logic templates and a
 * link label, all bound to one BloodHoundTemplate. Assigning Data stores the template and calls
 * Refresh. Refresh locks the template, refills the drop-down from its LogicTemplates and selects
 * the entry whose ID equals SelectedLogicID. When the user picks an entry, its ID is written back
 * into Data and LogicChanged is raised. The Open button only raises OpenClicked, so subscribers do
 * the actual opening.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace SolraFen.BloodHound
{
    public class BloodHoundPlayerControl : UserControl
    {
        #region Constructors/Destructors
        public BloodHoundPlayerControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Loads the picture only if the file exists. Any exception thrown while loading is
        /// swallowed, so the control still builds and the picture stays empty.
        /// </summary>
        public BloodHoundPlayerControl(string imgPath)
        {
            InitializeComponent();

            try
            {
                if(File.Exists(imgPath))
                    _picMain.Image = Image.FromFile(imgPath);
            }
            catch 
            {	
            }
        }
        #endregion

        #region Properties
        public BloodHoundTemplate Data
        {
            get { return _Data; }
            // Every assignment refreshes, so assigning the same template again still rebuilds the
            // drop-down list.
            set
            { 
                _Data = value;
                Refresh();
            }
        }
        #endregion 

        #region Events
        public event EventHandler<LogicChangedEventArgs> LogicChanged;

        public event EventHandler<EventArgs> OpenClicked;
        #endregion 

        #region Methods
        private void _btnOpen_Click(object sender, EventArgs e)
        {
            if (OpenClicked != null)
                OpenClicked(this, new EventArgs());
        }

        /// <summary>
        /// This handler also runs when Refresh sets SelectedIndex in code. A refresh that finds a
        /// matching ID therefore raises LogicChanged, not only a user's choice.
        /// </summary>
        private void _cmbLogicTemplates_SelectedIndexChanged(object sender, EventArgs e)
        {
            _Data.SelectedLogicID = ((LogicTemplate)_cmbLogicTemplates.SelectedItem).ID;
            if (LogicChanged != null)
                LogicChanged(this, new LogicChangedEventArgs(_Data.SelectedLogicTemplate));
        }

        private void _lblLink_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            System.Diagnostics.Process.Start(SolraFen.Properties.Resources.WWWSolraFenCOM);
        }

        protected override void Dispose(bool disposing)
        {
            if(disposing && components != null)
                components.Dispose();

            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            _btnOpen = new System.Windows.Forms.Button();
            _cmbLogicTemplates = new System.Windows.Forms.ComboBox();
            _picMain = new System.Windows.Forms.PictureBox();
            _lblLink = new System.Windows.Forms.LinkLabel();
            ((System.ComponentModel.ISupportInitialize)(_picMain)).BeginInit();
            SuspendLayout();
            //
            // _btnOpen
            //
            _btnOpen.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            _btnOpen.Image = SolraFen.Properties.Resources.Open2;
            _btnOpen.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            _btnOpen.Location = new System.Drawing.Point(6, 158);
            _btnOpen.Margin = new System.Windows.Forms.Padding(4);
            _btnOpen.Name = "_btnOpen";
            _btnOpen.Size = new System.Drawing.Size(100, 28);
            _btnOpen.TabIndex = 1;
            _btnOpen.Text = "Open";
            _btnOpen.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            _btnOpen.UseVisualStyleBackColor = true;
            _btnOpen.Click += new System.EventHandler(_btnOpen_Click);
            //
            // _cmbLogicTemplates
            //
            _cmbLogicTemplates.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            _cmbLogicTemplates.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            _cmbLogicTemplates.FormattingEnabled = true;
            _cmbLogicTemplates.Location = new System.Drawing.Point(113, 161);
            _cmbLogicTemplates.Margin = new System.Windows.Forms.Padding(4);
            _cmbLogicTemplates.Name = "_cmbLogicTemplates";
            _cmbLogicTemplates.Size = new System.Drawing.Size(393, 24);
            _cmbLogicTemplates.TabIndex = 3;
            _cmbLogicTemplates.SelectedIndexChanged += new System.EventHandler(_cmbLogicTemplates_SelectedIndexChanged);
            //
            // _picMain
            //
            _picMain.Location = new System.Drawing.Point(6, 3);
            _picMain.Name = "_picMain";
            _picMain.Size = new System.Drawing.Size(500, 125);
            _picMain.TabIndex = 4;
            _picMain.TabStop = false;
            //
            // _lblLink
            //
            _lblLink.AutoSize = true;
            _lblLink.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            _lblLink.Location = new System.Drawing.Point(319, 134);
            _lblLink.Name = "_lblLink";
            _lblLink.Size = new System.Drawing.Size(183, 17);
            _lblLink.TabIndex = 5;
            _lblLink.TabStop = true;
            _lblLink.Text = "powered by SolraFen";
            _lblLink.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(_lblLink_LinkClicked);
            //
            // BloodHoundPlayerControl
            //
            AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            Controls.Add(_lblLink);
            Controls.Add(_picMain);
            Controls.Add(_cmbLogicTemplates);
            Controls.Add(_btnOpen);
            Margin = new System.Windows.Forms.Padding(4);
            MinimumSize = new System.Drawing.Size(510, 200);
            Name = "BloodHoundPlayerControl";
            Size = new System.Drawing.Size(510, 200);
            ((System.ComponentModel.ISupportInitialize)(_picMain)).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }

        /// <summary>
        /// With no Data, the drop-down keeps whatever items it already had and only the base
        /// repaint runs.
        /// </summary>
        public override void Refresh()
        {
            if (_Data != null)
                lock (_Data)
                {
                    _cmbLogicTemplates.Text = string.Empty;
                    _cmbLogicTemplates.Items.Clear();
                    LogicTemplate ltTemp;
                    foreach (var ltum in _Data.LogicTemplates)
                    {
                        ltTemp = ltum;
                        _cmbLogicTemplates.Items.Add(ltTemp);
                    }

                    SelectCurrentlySelectedLogicTemplate();
                }

            base.Refresh();
        }

        /// <summary>
        /// Every item is checked and each match sets the selection, so the last item with the ID
        /// wins. If no item matches, the selection is left as it was.
        /// </summary>
        private void SelectCurrentlySelectedLogicTemplate()
        {
            LogicTemplate l;
            if (_Data != null)
                lock (_Data)
                    foreach (var i in _cmbLogicTemplates.Items)
                    {
                        l = (LogicTemplate)i;
                        if (l.ID == _Data.SelectedLogicID)
                            _cmbLogicTemplates.SelectedIndex = _cmbLogicTemplates.Items.IndexOf(l);
                    }
        }
        #endregion 

        #region Fields
        private Button _btnOpen;
        private ComboBox _cmbLogicTemplates;
        private BloodHoundTemplate _Data;
        private LinkLabel _lblLink;
        private PictureBox _picMain;
        private IContainer components;
        #endregion
    }
}
