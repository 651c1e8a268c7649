using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using SolraFen.BloodHound.NodeGraph;
using SolraFen.Controls;
using SolraFen.Utils;

namespace SolraFen.BloodHound
{
	/// <summary>
	///		Simply a container of "intelligence" for maintaining a weight setting between the UI and our single logic node passed to this.
	///		This intelligence includes maintaining a logical min/max between the Min and Max text controls and the related/bound range bar.
	///		
	///		NOTE: Min and Max value in the "logic nodes" are expected to be between and including 0 an 1.  Our internal use here require a conversion
	///		to / from the UI which operates between 0 and 100.
	///	
	///		In contains a single node where a one-to-one relationship is expected between this UI control and that logic node.  
	/// </summary>
	public class WeightSliderControl : UserControl
	{
		#region Construction & Destruction

		/// <summary>
		/// Leaves Template and Node null. Handlers that check for a template then do nothing until
		/// both are assigned.
		/// </summary>
		public WeightSliderControl() 
		{ 
			InitializeComponent();
			InitContextMenu();
		}

		/// <summary>
		///		The only currently expected way to construct this - with these parameters.  
		///		'Node' is expected to be not null, of course, because we use its properties for initialization and continued synchronization. 
		/// </summary>
		/// <param name="Template">the bloodhound template that contains the node itself</param>
		/// <param name="node">the node that we're to use as our source for getting and setting its min/max and weight as well as synchronizing with the template.</param>
		public WeightSliderControl( BloodHoundTemplate Template, ILogicNodeContainer node )
		{
			// The context menu must exist before Node is set, because setting Node refreshes the
			// menu checks.
			InitializeComponent();
			InitContextMenu();
			this._Template	=	Template;
			// Setting Node triggers UpdateUI, so Template is assigned first.
			this.Node		=	node;
		}

		protected override void Dispose( bool disposing )
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}


		#endregion

		#region Public Properties & Events

		public BloodHoundTemplate Template
		{
			get{ return this._Template; }
			set
			{
				if (this._Template != value)
				{
					this._Template = value;
				}
			}
		}
		public ILogicNodeContainer Node
		{
			get { return this._Node; }
			set { 
				// Null is accepted. In that case the UI is not refreshed and keeps showing the
				// previous node's values.
				this._Node = value;
				if (_Node != null)
				{
					UpdateUI();
				}
			}
		}

		public event PropertyValueChangedEventHandler			SolverPropertyChanged;
		public event EventHandler<WeightChangedEventArgs>		WeightChanged;

		#endregion

		#region Public

		
		/// <summary>
		/// Re-reads all values from the node, when there is one, before repainting.
		/// </summary>
		public override void Refresh()
		{
			if (_Node != null)
				UpdateUI();

			base.Refresh();
		}

		#endregion


		#region Private Methods

		/// <summary>
		///		Shows the node's plot color on the color panel, or the empty plot color image when the plot color is transparent.
		/// </summary>
		private void SetPlotColor()
		{
			this._pnlColor.BackColor		=	this._Node.PlotColor;
			// Transparent means no plot color has been chosen. The empty-color image is shown so
			// the panel does not appear blank.
			if (this._Node.PlotColor == Color.Transparent)
			{
				this._pnlColor.BackgroundImage = global::SolraFen.Properties.Resources.EmptyPlotColor;
			}
			else
			{
				this._pnlColor.BackgroundImage = null;
			}
		}
		/// <summary>
		///		A message handler from a context menu, where the client selects the "Additive" operation on the logic operator node
		/// </summary>
		private void _mnuAdditive_Click(object sender, System.EventArgs e)
		{
			if (this._Template != null)
			{
				// Node edits are made while holding the template's lock. This serialises them with
				// any other code that locks the same template instance.
				lock (this._Template)
				{
					if (this._Node != null)
					{
						if (this._Node is NodeBHOperationalNode)
						{
							NodeBHOperationalNode node = (NodeBHOperationalNode)this._Node;
							if (node.LogicOperationType != ELogicOperationType.Additive)
							{
								node.LogicOperationType = ELogicOperationType.Additive;
								UpdateOperationalNodeUI();
								if (WeightChanged != null)
								{
									WeightChanged( this, new WeightChangedEventArgs( this._Node ) );
								}
							}
						}
					}
				}
			}
		}

		/// <summary>
		///		A message handler from a context menu, where the client selects the "And" operation on the logic operator node
		/// </summary>
		private void _mnuAnd_Click(object sender, System.EventArgs e)
		{
			if (this._Template != null)
			{
				lock (this._Template)
				{
					if (this._Node != null)
					{
						if ( this._Node is NodeBHOperationalNode )
						{
							NodeBHOperationalNode node = (NodeBHOperationalNode) this._Node;
							if ( node.LogicOperationType != ELogicOperationType.And )
							{
								node.LogicOperationType = ELogicOperationType.And;
								UpdateOperationalNodeUI();
								if ( WeightChanged != null )
								{
									WeightChanged( this, new WeightChangedEventArgs( this._Node ) );
								}
							}
						}
					}
				}
			}

		}
		/// <summary>
		///		A message handler from a context menu, where the client toggles on and off this node.
		/// </summary>
		private void _mnuEnabled_Click( object sender, System.EventArgs e )
		{
			if (this._Template != null)
			{
				lock (this._Template)
				{
					if (this._Node != null)
					{
						if (this._Node.Enabled != this._mnuEnabled.Checked)
						{
							this._Node.Enabled = this._mnuEnabled.Checked;
							if (WeightChanged != null)
							{
								WeightChanged( this, new WeightChangedEventArgs( this._Node ) );
							}
						}
					}
				}
			}

		}

		/// <summary>
		///		Includes or removes the "Not" hedge on the current node, depending on the menu item's checked state. </summary>
		private void _mnuNot_Click(object sender, System.EventArgs e)
		{
			if (this._Template != null)
			{
				lock (this._Template)
				{
					if (this._Node != null)
					{
						EFuzzyHedge oldHedge = this._Node.HedgeOperation;

						if ( this._mnuNot.Checked )
						{
							this._Node.HedgeOperation = this._Node.HedgeOperation.Include( EFuzzyHedge.Not );
						}
						else
						{
							this._Node.HedgeOperation = this._Node.HedgeOperation.Remove( EFuzzyHedge.Not );
						}
						UpdateUI();
						// Compares against the hedge captured before the edit, so listeners are
						// notified only when the node's hedge set actually changed.
						if ((oldHedge != this._Node.HedgeOperation) &&
							(this.WeightChanged != null))
						{
							this.WeightChanged( this, new WeightChangedEventArgs( this._Node ) );
						}
					}
				}
			}

		}
		/// <summary>
		///		A message handler from a context menu, where the client selects the "Or" operation on the logic operator node
		/// </summary>
		private void _mnuOr_Click(object sender, System.EventArgs e)
		{
			if (this._Template != null)
			{
				lock (this._Template)
				{
					if (this._Node != null)
					{
						if (this._Node is NodeBHOperationalNode)
						{
							NodeBHOperationalNode node = (NodeBHOperationalNode)this._Node;
							if (node.LogicOperationType != ELogicOperationType.Or)
							{
								node.LogicOperationType = ELogicOperationType.Or;
								UpdateOperationalNodeUI();
								if ( WeightChanged != null )
								{
									WeightChanged( this, new WeightChangedEventArgs( this._Node ) );
								}
							}
						}
					}
				}
			}

		}

		/// <summary>
		///		A message handler from a context menu, where the client selects the "Ratio" operation on the logic operator node
		/// </summary>
		private void _mnuRatio_Click(object sender, System.EventArgs e)
		{
			if (this._Template != null)
			{
				lock (this._Template)
				{
					if (this._Node != null)
					{
						if (this._Node is NodeBHOperationalNode)
						{
							NodeBHOperationalNode node = (NodeBHOperationalNode)this._Node;
							if (node.LogicOperationType != ELogicOperationType.Ratio)
							{
								node.LogicOperationType = ELogicOperationType.Ratio;
								UpdateOperationalNodeUI();
								if ( WeightChanged != null )
								{
									WeightChanged( this, new WeightChangedEventArgs( this._Node ) );
								}
							}
						}
					}
				}
			}

		}
		/// <summary>
		///		Includes or removes the "Somewhat" hedge on the current node, depending on the menu item's checked state; "Somewhat" excludes "Very". </summary>
		private void _mnuSomewhat_Click(object sender, System.EventArgs e)
		{
			if (this._Template != null)
			{
				lock (this._Template)
				{
					if (this._Node != null)
					{
						EFuzzyHedge oldHedge = this._Node.HedgeOperation;

						if ( this._mnuSomewhat.Checked )
						{
							this._Node.HedgeOperation = this._Node.HedgeOperation.Include( EFuzzyHedge.Somewhat );
							// Very and Somewhat are kept mutually exclusive. Turning on Somewhat
							// always clears Very in the same step.
							this._Node.HedgeOperation = this._Node.HedgeOperation.Remove( EFuzzyHedge.Very );
						}
						else
						{
							this._Node.HedgeOperation = this._Node.HedgeOperation.Remove( EFuzzyHedge.Somewhat );
						}
						// Re-reads the hedges from the node so the menu checks match. For example,
						// the Very check is cleared here after Somewhat removed it.
						UpdateUI();
						if ((oldHedge != this._Node.HedgeOperation) &&
							(this.WeightChanged != null))
						{
							this.WeightChanged( this, new WeightChangedEventArgs( this._Node ) );
						}
					}
				}
			}

		}
		/// <summary>
		///		Includes or removes the "Very" hedge on the current node, depending on the menu item's checked state; "Very" excludes "Somewhat". </summary>
		private void _mnuVery_Click(object sender, System.EventArgs e)
		{
			if (this._Template != null)
			{
				lock (this._Template)
				{
					if (this._Node != null)
					{
						EFuzzyHedge oldHedge = this._Node.HedgeOperation;

						if ( this._mnuVery.Checked )
						{
							this._Node.HedgeOperation = this._Node.HedgeOperation.Include( EFuzzyHedge.Very );
							// Turning on Very always clears Somewhat, so the node never carries
							// both hedges together.
							this._Node.HedgeOperation = this._Node.HedgeOperation.Remove( EFuzzyHedge.Somewhat );
						}
						else
						{
							this._Node.HedgeOperation = this._Node.HedgeOperation.Remove( EFuzzyHedge.Very );
						}
						UpdateUI();
						if ((oldHedge != this._Node.HedgeOperation) &&
							(this.WeightChanged != null))
						{
							this.WeightChanged( this, new WeightChangedEventArgs( this._Node ) );
						}
					}
				}
			}

		}
		/// <summary>
		///		Is called whenever the UI is to update the control itself with node data.
		///		Self-fulfilling, usually with client side event calls at the same time.
		/// </summary>
		private void UpdateOperationalNodeUI()
		{
			if (_Node != null)
			{
				SetPlotColor();
				_pnlIcon.BackgroundImage = this._Node.GetIcon(16);
				if (_Node is NodeBHOperationalNode)
				{
					NodeBHOperationalNode node = (NodeBHOperationalNode)_Node;

					// Operational nodes get the operation-change menu instead of a plot color.
					// Other nodes get the reverse.
					this._mnuChange.Visible		=	true;
					this._mnuColorPlot.Visible	=	false;

					// An unnamed operational node shows its operation type as its title.
					if (string.IsNullOrEmpty(_Node.Name))
					{
						_txtTitle.Text = node.LogicOperationType.ToString();
					}
					else
					{
						_txtTitle.Text = _Node.Name;
					}

					switch (node.LogicOperationType)
					{
						case ELogicOperationType.Additive:
							_mnuAdditive.Checked = true;
							_mnuRatio.Checked = false;
							_mnuAnd.Checked = false;
							_mnuOr.Checked = false;
							break;
						case ELogicOperationType.Ratio:
							_mnuAdditive.Checked = false;
							_mnuRatio.Checked = true;
							_mnuAnd.Checked = false;
							_mnuOr.Checked = false;
							break;
						case ELogicOperationType.And:
							_mnuAdditive.Checked = false;
							_mnuRatio.Checked = false;
							_mnuAnd.Checked = true;
							_mnuOr.Checked = false;
							break;
						case ELogicOperationType.Or:
							_mnuAdditive.Checked = false;
							_mnuRatio.Checked = false;
							_mnuAnd.Checked = false;
							_mnuOr.Checked = true;
							break;
					}
				}
				else
				{
					this._mnuChange.Visible		=	false;
					this._mnuColorPlot.Visible	=	true;
					_txtTitle.Text				=	_Node.Name;
				}
			}
		}

		/// <summary>
		///		Is called whenever the UI is to update the control itself with node data.
		///		Self-fulfilling; involves no client side event calls.
		/// </summary>
		private void UpdateUI()
		{
			// In order to allow the min value to go all the way to zero (0.0) even though 
			// by default the Max range value is also zero, we set the max range value to the maximum.
			_rngMinMax.RangeMaximum				=	_rngMinMax.TotalMaximum;
			// Order matters here. The minimum is placed while the maximum is still at
			// TotalMaximum, and only then is the maximum narrowed. Swapping this line with the
			// next would set the maximum before the minimum has moved.
			_rngMinMax.RangeMinimum				=	ValueToRange(_Node.MinRangeTransform);
			_rngMinMax.RangeMaximum				=	ValueToRange(_Node.MaxRangeTransform);
			// The "0.00" format rounds for display only, so a node value of 0.257 is shown as
			// "0.26". The node keeps the full value until the box text is edited.
			_txtMin.Text						=	String.Format("{0:0.00}",_Node.MinRangeTransform);
			_txtMax.Text						=	String.Format("{0:0.00}",_Node.MaxRangeTransform);
			// NumericUpDown rejects values outside its Minimum and Maximum range. The designer
			// sets that range to 0..9 with one decimal place, so the node weight has to fall
			// inside that range.
			this._udMultiplier.Value			=	(decimal) _Node.Weight;

			this._mnuNot.Checked				=	this._Node.HedgeOperation.Has(EFuzzyHedge.Not);
			this._mnuVery.Checked				=	this._Node.HedgeOperation.Has(EFuzzyHedge.Very);
			this._mnuSomewhat.Checked			=	this._Node.HedgeOperation.Has( EFuzzyHedge.Somewhat );
			this._mnuEnabled.Checked			=	this._Node.Enabled;

			UpdateOperationalNodeUI();
		}

		/// <summary>
		///		A message handler from a context menu.  
		///		When the user picks a plot color, the UI is updated and the SolverPropertyChanged event is fired.
		/// </summary>
		private void colorPalette_Click( object sender, ColorPickerEventArgs e )
		{
			if (this._Template != null && this._Node != null)
			{
				lock (this._Template)
				{
					if (this._Node != null)
					{
						this._Node.PlotColor = e.Value;
						this.SetPlotColor();
					}
				}
				// Raised after the lock is released, with null event arguments. It fires on every
				// pick, even when the chosen color equals the current one.
				if (this.SolverPropertyChanged != null)
				{
					this.SolverPropertyChanged( this, null );
				}
			}
		}

		
		/// <summary>
		///		Initializes all accessory components contained in the context menu used for editing and other related purposes for this UI componenet.</summary>
		private void InitContextMenu()
		{
			ColorDropDown cd	=	new ColorDropDown();
			// The color drop-down replaces the plot-color item's submenu, and picks are handled by
			// colorPalette_Click.
			cd.ColorPalette.DefaultPalette = Palette.MoneyColumn;
			this._mnuColorPlot.DropDown  = cd;

			cd.ColorPalette.Click += new ColorPalette.ColorPaletteEventHandler( colorPalette_Click );
		}
		

		/// <summary>
		/// This method is required by the Windows Forms Designer.
		/// It can be modified using the Windows Forms Designer.  
		/// Do not modify it using the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this._txtTitle = new System.Windows.Forms.TextBox();
			this._pnlColor = new System.Windows.Forms.Panel();
			this._pnlIcon = new System.Windows.Forms.Panel();
			this._ttDescription = new System.Windows.Forms.ToolTip(this.components);
			this._udMultiplier = new System.Windows.Forms.NumericUpDown();
			this._rngMinMax = new SolraFen.Controls.RangeBar();
			this._dlgColor = new System.Windows.Forms.ColorDialog();
			this._txtMax = new System.Windows.Forms.TextBox();
			this._txtMin = new System.Windows.Forms.TextBox();
			this.panel1 = new System.Windows.Forms.Panel();
			this._mnuIcon = new System.Windows.Forms.ContextMenuStrip(this.components);
			this._mnuEnabled = new System.Windows.Forms.ToolStripMenuItem();
			this._mnuHedge = new System.Windows.Forms.ToolStripMenuItem();
			this._mnuNot = new System.Windows.Forms.ToolStripMenuItem();
			this._mnuVery = new System.Windows.Forms.ToolStripMenuItem();
			this._mnuSomewhat = new System.Windows.Forms.ToolStripMenuItem();
			this._mnuColorPlot = new System.Windows.Forms.ToolStripMenuItem();
			this._mnuChange = new System.Windows.Forms.ToolStripMenuItem();
			this._mnuAdditive = new System.Windows.Forms.ToolStripMenuItem();
			this._mnuRatio = new System.Windows.Forms.ToolStripMenuItem();
			this._mnuAnd = new System.Windows.Forms.ToolStripMenuItem();
			this._mnuOr = new System.Windows.Forms.ToolStripMenuItem();
			this.panel2 = new System.Windows.Forms.Panel();
			this._errProvider = new System.Windows.Forms.ErrorProvider(this.components);
			this._pnlColor.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this._udMultiplier)).BeginInit();
			this.panel1.SuspendLayout();
			this._mnuIcon.SuspendLayout();
			this.panel2.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this._errProvider)).BeginInit();
			this.SuspendLayout();
			// 
			// _txtTitle
			// 
			this._txtTitle.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this._txtTitle.BackColor = System.Drawing.Color.Moccasin;
			this._txtTitle.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this._txtTitle.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this._txtTitle.ForeColor = System.Drawing.Color.SaddleBrown;
			this._txtTitle.Location = new System.Drawing.Point(3, 3);
			this._txtTitle.Name = "_txtTitle";
			this._txtTitle.Size = new System.Drawing.Size(320, 13);
			this._txtTitle.TabIndex = 2;
			this._txtTitle.Text = "Name";
			this._txtTitle.TextChanged += new System.EventHandler(this._txtTitle_TextChanged);
			this._txtTitle.Enter += new System.EventHandler(this._txtTitle_Enter);
			this._txtTitle.Leave += new System.EventHandler(this._txtTitle_Leave);
			this._txtTitle.Validated += new System.EventHandler(this._txtTitle_Validated);
			// 
			// _pnlColor
			// 
			this._pnlColor.BackColor = System.Drawing.Color.Maroon;
			this._pnlColor.BackgroundImage = SolraFen.Properties.Resources.EmptyPlotColor;
			this._pnlColor.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this._pnlColor.Controls.Add(this._pnlIcon);
			this._pnlColor.Cursor = System.Windows.Forms.Cursors.Hand;
			this._pnlColor.Dock = System.Windows.Forms.DockStyle.Left;
			this._pnlColor.Location = new System.Drawing.Point(2, 2);
			this._pnlColor.Name = "_pnlColor";
			this._pnlColor.Padding = new System.Windows.Forms.Padding(3);
			this._pnlColor.Size = new System.Drawing.Size(21, 54);
			this._pnlColor.TabIndex = 6;
			this._ttDescription.SetToolTip(this._pnlColor, "Select plot color");
			this._pnlColor.Click += new System.EventHandler(this._pnlColor_Click);
			// 
			// _pnlIcon
			// 
			this._pnlIcon.BackColor = System.Drawing.Color.Transparent;
			this._pnlIcon.BackgroundImage = global::SolraFen.Properties.Resources.Add16;
			this._pnlIcon.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
			this._pnlIcon.Location = new System.Drawing.Point(1, 2);
			this._pnlIcon.Name = "_pnlIcon";
			this._pnlIcon.Size = new System.Drawing.Size(16, 16);
			this._pnlIcon.TabIndex = 2;
			this._pnlIcon.Click += new System.EventHandler(this._pnlIcon_Click);
			// 
			// _udMultiplier
			// 
			this._udMultiplier.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this._udMultiplier.BackColor = System.Drawing.Color.Peru;
			this._udMultiplier.DecimalPlaces = 1;
			this._udMultiplier.Font = new System.Drawing.Font("Microsoft Sans Serif", 6.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this._udMultiplier.ForeColor = System.Drawing.Color.White;
			this._udMultiplier.Increment = new decimal(new int[] {
            1,
            0,
            0,
            65536});
			this._udMultiplier.Location = new System.Drawing.Point(335, 5);
			this._udMultiplier.Maximum = new decimal(new int[] {
            9,
            0,
            0,
            0});
			this._udMultiplier.Name = "_udMultiplier";
			this._udMultiplier.Size = new System.Drawing.Size(35, 18);
			this._udMultiplier.TabIndex = 14;
			this._udMultiplier.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			this._ttDescription.SetToolTip(this._udMultiplier, "Output multiplier");
			this._udMultiplier.ValueChanged += new System.EventHandler(this._udMultiplier_ValueChanged);
			// 
			// _rngMinMax
			// 
			this._rngMinMax.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this._rngMinMax.BackColor = System.Drawing.SystemColors.ControlLight;
			this._rngMinMax.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this._rngMinMax.DivisionNum = 25;
			this._rngMinMax.ForeColor = System.Drawing.SystemColors.ControlText;
			this._rngMinMax.HeightOfBar = 5;
			this._rngMinMax.HeightOfMark = 17;
			this._rngMinMax.HeightOfTick = 2;
			this._rngMinMax.InnerColor = System.Drawing.Color.OliveDrab;
			this._rngMinMax.Location = new System.Drawing.Point(39, 25);
			this._rngMinMax.Name = "_rngMinMax";
			this._rngMinMax.Orientation = SolraFen.Controls.RangeBar.RangeBarOrientation.Horizontal;
			this._rngMinMax.RangeMaximum = 10;
			this._rngMinMax.RangeMinimum = 0;
			this._rngMinMax.ScaleOrientation = SolraFen.Controls.RangeBar.TopBottomOrientation.Both;
			this._rngMinMax.Size = new System.Drawing.Size(292, 26);
			this._rngMinMax.TabIndex = 9;
			this._ttDescription.SetToolTip(this._rngMinMax, "Restrict the output range from");
			this._rngMinMax.TotalMaximum = 100;
			this._rngMinMax.TotalMinimum = 0;
			this._rngMinMax.RangeChanged += new SolraFen.Controls.RangeBar.RangeChangedEventHandler(this._rngMinMax_RangeChanged);
			this._rngMinMax.RangeChanging += new SolraFen.Controls.RangeBar.RangeChangedEventHandler(this._rngMinMax_RangeChanging);
			// 
			// _txtMax
			// 
			this._txtMax.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this._txtMax.BackColor = System.Drawing.SystemColors.GradientInactiveCaption;
			this._txtMax.Location = new System.Drawing.Point(335, 29);
			this._txtMax.Name = "_txtMax";
			this._txtMax.Size = new System.Drawing.Size(35, 20);
			this._txtMax.TabIndex = 10;
			this._txtMax.Text = "0.02";
			this._txtMax.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			this._txtMax.TextChanged += new System.EventHandler(this._txtMax_TextChanged);
			this._txtMax.Leave += new System.EventHandler(this._txtMax_Leave);
			this._txtMax.Validating += new System.ComponentModel.CancelEventHandler(this._txtMax_Validating);
			this._txtMax.Validated += new System.EventHandler(this._txtMax_Validated);
			// 
			// _txtMin
			// 
			this._txtMin.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this._txtMin.BackColor = System.Drawing.SystemColors.GradientInactiveCaption;
			this._txtMin.Location = new System.Drawing.Point(3, 29);
			this._txtMin.Name = "_txtMin";
			this._txtMin.Size = new System.Drawing.Size(30, 20);
			this._txtMin.TabIndex = 11;
			this._txtMin.Text = ".01";
			this._txtMin.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			this._txtMin.TextChanged += new System.EventHandler(this._txtMin_TextChanged);
			this._txtMin.Leave += new System.EventHandler(this._txtMin_Leave);
			this._txtMin.Validating += new System.ComponentModel.CancelEventHandler(this._txtMin_Validating);
			this._txtMin.Validated += new System.EventHandler(this._txtMin_Validated);
			// 
			// panel1
			// 
			this.panel1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.panel1.BackColor = System.Drawing.Color.BurlyWood;
			this.panel1.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
			this.panel1.Controls.Add(this._txtTitle);
			this.panel1.Location = new System.Drawing.Point(4, 3);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(327, 20);
			this.panel1.TabIndex = 12;
			// 
			// _mnuIcon
			// 
			this._mnuIcon.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this._mnuEnabled,
            this._mnuHedge,
            this._mnuColorPlot,
            this._mnuChange});
			this._mnuIcon.Name = "_mnuIcon";
			this._mnuIcon.Size = new System.Drawing.Size(128, 92);
			// 
			// _mnuEnabled
			// 
			this._mnuEnabled.Checked = true;
			this._mnuEnabled.CheckOnClick = true;
			this._mnuEnabled.CheckState = System.Windows.Forms.CheckState.Checked;
			this._mnuEnabled.Name = "_mnuEnabled";
			this._mnuEnabled.Size = new System.Drawing.Size(127, 22);
			this._mnuEnabled.Text = "&Enabled";
			this._mnuEnabled.Click += new System.EventHandler(this._mnuEnabled_Click);
			// 
			// _mnuHedge
			// 
			this._mnuHedge.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this._mnuNot,
            this._mnuVery,
            this._mnuSomewhat});
			this._mnuHedge.Image = global::SolraFen.Properties.Resources.edit_add;
			this._mnuHedge.Name = "_mnuHedge";
			this._mnuHedge.Size = new System.Drawing.Size(127, 22);
			this._mnuHedge.Text = "&Hedge";
			// 
			// _mnuNot
			// 
			this._mnuNot.CheckOnClick = true;
			this._mnuNot.Name = "_mnuNot";
			this._mnuNot.Size = new System.Drawing.Size(227, 22);
			this._mnuNot.Text = "\"Not\" (Inverted)";
			this._mnuNot.Click += new System.EventHandler(this._mnuNot_Click);
			// 
			// _mnuVery
			// 
			this._mnuVery.CheckOnClick = true;
			this._mnuVery.Name = "_mnuVery";
			this._mnuVery.Size = new System.Drawing.Size(227, 22);
			this._mnuVery.Text = "\"Very\" (Squared)";
			this._mnuVery.Click += new System.EventHandler(this._mnuVery_Click);
			// 
			// _mnuSomewhat
			// 
			this._mnuSomewhat.CheckOnClick = true;
			this._mnuSomewhat.Name = "_mnuSomewhat";
			this._mnuSomewhat.Size = new System.Drawing.Size(227, 22);
			this._mnuSomewhat.Text = "\"Somewhat\" (Square-rooted)";
			this._mnuSomewhat.Click += new System.EventHandler(this._mnuSomewhat_Click);
			// 
			// _mnuColorPlot
			// 
			this._mnuColorPlot.Image = global::SolraFen.Properties.Resources.color_swatch;
			this._mnuColorPlot.Name = "_mnuColorPlot";
			this._mnuColorPlot.Size = new System.Drawing.Size(127, 22);
			this._mnuColorPlot.Text = "Plot &Color";
			// 
			// _mnuChange
			// 
			this._mnuChange.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this._mnuAdditive,
            this._mnuRatio,
            this._mnuAnd,
            this._mnuOr});
			this._mnuChange.Image = global::SolraFen.Properties.Resources.arrow_circle_double;
			this._mnuChange.Name = "_mnuChange";
			this._mnuChange.ShowShortcutKeys = false;
			this._mnuChange.Size = new System.Drawing.Size(127, 22);
			this._mnuChange.Text = "Change";
			// 
			// _mnuAdditive
			// 
			this._mnuAdditive.CheckOnClick = true;
			this._mnuAdditive.Image = global::SolraFen.Properties.Resources.Add16;
			this._mnuAdditive.Name = "_mnuAdditive";
			this._mnuAdditive.Size = new System.Drawing.Size(128, 22);
			this._mnuAdditive.Text = "Additive";
			this._mnuAdditive.Click += new System.EventHandler(this._mnuAdditive_Click);
			// 
			// _mnuRatio
			// 
			this._mnuRatio.CheckOnClick = true;
			this._mnuRatio.Image = global::SolraFen.Properties.Resources.RatioPie16;
			this._mnuRatio.Name = "_mnuRatio";
			this._mnuRatio.Size = new System.Drawing.Size(128, 22);
			this._mnuRatio.Text = "Ratio";
			this._mnuRatio.Click += new System.EventHandler(this._mnuRatio_Click);
			// 
			// _mnuAnd
			// 
			this._mnuAnd.CheckOnClick = true;
			this._mnuAnd.Image = global::SolraFen.Properties.Resources.And16;
			this._mnuAnd.Name = "_mnuAnd";
			this._mnuAnd.Size = new System.Drawing.Size(128, 22);
			this._mnuAnd.Text = "And (Min)";
			this._mnuAnd.Click += new System.EventHandler(this._mnuAnd_Click);
			// 
			// _mnuOr
			// 
			this._mnuOr.CheckOnClick = true;
			this._mnuOr.Image = global::SolraFen.Properties.Resources.Or16;
			this._mnuOr.Name = "_mnuOr";
			this._mnuOr.Size = new System.Drawing.Size(128, 22);
			this._mnuOr.Text = "Or (Max)";
			this._mnuOr.Click += new System.EventHandler(this._mnuOr_Click);
			// 
			// panel2
			// 
			this.panel2.Controls.Add(this._udMultiplier);
			this.panel2.Controls.Add(this.panel1);
			this.panel2.Controls.Add(this._txtMin);
			this.panel2.Controls.Add(this._txtMax);
			this.panel2.Controls.Add(this._rngMinMax);
			this.panel2.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panel2.Location = new System.Drawing.Point(23, 2);
			this.panel2.Name = "panel2";
			this.panel2.Size = new System.Drawing.Size(371, 54);
			this.panel2.TabIndex = 15;
			// 
			// _errProvider
			// 
			this._errProvider.BlinkStyle = System.Windows.Forms.ErrorBlinkStyle.NeverBlink;
			this._errProvider.ContainerControl = this;
			// 
			// WeightSliderControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.AutoSize = true;
			this.BackColor = System.Drawing.SystemColors.Control;
			this.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.ContextMenuStrip = this._mnuIcon;
			this.Controls.Add(this.panel2);
			this.Controls.Add(this._pnlColor);
			this.ForeColor = System.Drawing.SystemColors.ControlText;
			this._errProvider.SetIconAlignment(this, System.Windows.Forms.ErrorIconAlignment.MiddleLeft);
			this.MaximumSize = new System.Drawing.Size(2800, 60);
			this.MinimumSize = new System.Drawing.Size(100, 60);
			this.Name = "WeightSliderControl";
			this.Padding = new System.Windows.Forms.Padding(2);
			this.Size = new System.Drawing.Size(396, 58);
			this._pnlColor.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this._udMultiplier)).EndInit();
			this.panel1.ResumeLayout(false);
			this.panel1.PerformLayout();
			this._mnuIcon.ResumeLayout(false);
			this.panel2.ResumeLayout(false);
			this.panel2.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this._errProvider)).EndInit();
			this.ResumeLayout(false);

		}


		/// <summary>
		///		Gets the max string to see if the string is valid as a max value.  
		///		</summary>
		private bool IsMaxValid( out string reason )
		{
			try
			{
				// double.Parse follows the current culture, so the decimal separator accepted
				// depends on regional settings. Empty or unparsable text throws and is reported as
				// "Not a valid number".
				double val = double.Parse( this._txtMax.Text );
				// Both 0 and 1 are accepted. The maximum is only compared against the minimum
				// already stored on the node, not the text in the min box.
				if (val >= 0 && val <= 1)
				{
					// Equal is rejected, so the max must be strictly above the node's current min.
					// For example, with min 0.40, a max of 0.40 fails and 0.41 passes.
					if (val <= this._Node.MinRangeTransform)
					{
						reason = "Maximum value must be greater than minimum value";
						return false;
					}
				}
				else
				{
					reason = "Must be a number between 0 and 1";
					return false;
				}
			}
			catch (Exception)
			{
				reason = "Not a valid number";
				return false;
			}
			reason = string.Empty;
			return true;
		}

		/// <summary>
		///		Gets the min string to see if the string is valid as a min value.  
		///		</summary>
		private bool IsMinValid( out string reason )
		{
			try
			{
				double val = double.Parse( this._txtMin.Text );
				if (val >= 0 && val <= 1)
				{
					// Equal is rejected, so the min must be strictly below the node's current max.
					if (val >= this._Node.MaxRangeTransform)
					{
						reason = "Minimum value must be less than maximum value";
						return false;
					}
				}
				else
				{
					reason = "Must be a number between 0 and 1";
					return false;
				}
			}
			catch (Exception)
			{
				reason = "Not a valid number";
				return false;
			}
			reason = string.Empty;
			return true;
		}
		/// <summary>
		///		Takes the zero to hundred based range and converts it to zero to 1 based range.
		///		</summary>
		private double RangeToValue( int range )
		{
			// This is the inverse of ValueToRange. With TotalMinimum 0 and TotalMaximum 100, a bar
			// position of 25 gives 0.25. The bar only has whole steps, so values read back from it
			// have at most two decimal places on this scale.
			double retVal = ((double)(range - this._rngMinMax.TotalMinimum) / (double)(this._rngMinMax.TotalMaximum - this._rngMinMax.TotalMinimum));
			return retVal;
		}
		/// <summary>
		///		Takes a value between zero and 1 and converts it to a range between zero and one hundred.  
		///		Taking into account the Rbars minimum and maximum, of course. </summary>
		private int ValueToRange( double val )
		{
			// Scales a 0..1 value onto the bar's integer scale. With TotalMinimum 0 and
			// TotalMaximum 100, 0.257 gives 25.7, which becomes 26. Math.Round rounds halves to
			// even, so 0.125 gives 12.5, which becomes 12.
			int retVal = (int) Math.Round((val * (this._rngMinMax.TotalMaximum - this._rngMinMax.TotalMinimum))) + this._rngMinMax.TotalMinimum;
			return retVal;
		}

		/// A message handler from the range bar.
		///		Range bar control's range changed and changing both use this value; however
		///		range changed assumes an operation as soon as the slider is dropped.  
		///		Whereas range changing only updates the node and the text boxes while the slider is being dragged;
		///		the WeightChanged event waits until the drop is complete.
		private void _rngMinMax_RangeChanging( object sender, System.EventArgs e )
		{
			if (this._Template != null)
			{
				lock (this._Template)
				{
					if (this._Node != null)
					{
						// While the slider is being dragged, the node and text boxes follow it,
						// but WeightChanged is held back until RangeChanged fires on drop.
						double min = RangeToValue( this._rngMinMax.RangeMinimum );
						double max = RangeToValue( this._rngMinMax.RangeMaximum );
						this._Node.MinRangeTransform = min;
						this._Node.MaxRangeTransform = max;
						_txtMin.Text = string.Format( "{0:0.00}", min );
						_txtMax.Text = string.Format( "{0:0.00}", max );
					}
				}
			}
		}
		/// A message handler from the range bar
		private void _rngMinMax_RangeChanged( object sender, System.EventArgs e )
		{
			if (this._Template != null)
			{
				lock (this._Template)
				{
					if (this._Node != null)
					{
						double min = RangeToValue( this._rngMinMax.RangeMinimum );
						double max = RangeToValue( this._rngMinMax.RangeMaximum );
						this._Node.MinRangeTransform = min;
						this._Node.MaxRangeTransform = max;
						_txtMin.Text = string.Format( "{0:0.00}", min );
						_txtMax.Text = string.Format( "{0:0.00}", max );
						// A single WeightChanged is raised once the slider is dropped, after the
						// node already holds both new bounds.
						if (WeightChanged != null)
						{
							WeightChanged( this, new WeightChangedEventArgs( this._Node ) );
						}
					}
				}
			}
		}
		/// A message handler from the max text box
		private void _txtMax_Leave( object sender, System.EventArgs e )
		{
			UpdateUI();
		}

		/// A message handler from the max text box
		private void _txtMax_TextChanged( object sender, System.EventArgs e )
		{
			// String reason would be set to an error string, however, we dont' care about it here.  
			// Only when "validating" do we find that information and show an error control along with the reason for the error.  While "un-validated" we are very strict.
			string reason;
			// Only text that passes validation is written to the node and the bar. While the user
			// is part-way through typing an invalid value, the node keeps its last good maximum
			// and no event is raised.
			if (IsMaxValid( out reason ))
			{
				_Node.MaxRangeTransform = Double.Parse( _txtMax.Text );
				this._rngMinMax.RangeMaximum = this.ValueToRange( this._Node.MaxRangeTransform );
				if (WeightChanged != null)
				{
					WeightChanged( this, new WeightChangedEventArgs( this._Node ) );
				}
			}
		}

		/// A message handler from the max text box
		private void _txtMax_Validated( object sender, System.EventArgs e )
		{
			this._errProvider.SetError( this._txtMax, String.Empty );
		}
		/// A message handler from the max text box
		private void _txtMax_Validating( object sender, CancelEventArgs e )
		{
			string reason = String.Empty;
			if (!IsMaxValid( out reason ))
			{
				this._errProvider.SetIconAlignment( this._txtMax, ErrorIconAlignment.MiddleLeft );
				this._errProvider.SetError( this._txtMax, reason );
				// Cancelling keeps focus in the box until the text is valid. The text is then
				// selected so the next keystroke replaces it.
				e.Cancel = true;
				this._txtMax.Select( 0, this._txtMax.Text.Length );
			}
		}

		/// A message handler from the min text box
		private void _txtMin_Leave( object sender, System.EventArgs e )
		{
			UpdateUI();
		}

		/// A message handler from the min text box
		private void _txtMin_TextChanged( object sender, System.EventArgs e )
		{
			// String reason would be set to an error string, however, we dont' care about it here.  
			// Only when "validating" do we find that information and show an error control along with the reason for the error.  While "un-validated" we are very strict.
			string reason;
			// Only text that passes validation is written to the node and the bar. Intermediate
			// invalid text leaves the node's minimum unchanged and raises no event.
			if (IsMinValid( out reason ))
			{
				_Node.MinRangeTransform = Double.Parse( _txtMin.Text );
				this._rngMinMax.RangeMinimum = this.ValueToRange( this._Node.MinRangeTransform );
				if (WeightChanged != null)
				{
					WeightChanged( this, new WeightChangedEventArgs( this._Node ) );
				}
			}

		}
		/// A message handler from the min text box
		private void _txtMin_Validated( object sender, System.EventArgs e )
		{
			this._errProvider.SetError( this._txtMin, String.Empty );
		}

		/// A message handler from the min text box
		private void _txtMin_Validating( object sender, CancelEventArgs e )
		{
			string reason = String.Empty;
			if (!IsMinValid( out reason ))
			{
				this._errProvider.SetIconAlignment( this._txtMin, ErrorIconAlignment.MiddleRight );
				this._errProvider.SetError( this._txtMin, reason );
				// Cancelling keeps focus in the min box until the text is valid. Selecting the
				// text lets the user overwrite it directly.
				e.Cancel = true;
				this._txtMin.Select( 0, this._txtMin.Text.Length );
			}
		}


		/// <summary>
		///		A message handler from the title text box. 
		///		User's are allowed to clear the title/name of this node.  When they click away, we automatically restore the default title,
		///		for the specific logic type.  On entering, the default title of an unnamed operational node is cleared.
		///</summary>
		private void _txtTitle_Enter( object sender, System.EventArgs e )
		{
			if (this._Template != null && this._Node != null && this._Node is NodeBHOperationalNode && string.IsNullOrEmpty(this._Node.Name))
			{
				NodeBHOperationalNode node = (NodeBHOperationalNode)this._Node;
				// Clears the box only when it still shows the default operation name. A title the
				// user typed is left alone.
				if (node.LogicOperationType.ToString() == this._txtTitle.Text)
				{
					this._txtTitle.Text = string.Empty;
				}
			}
		}

		/// A message handler from the title text box
		private void _txtTitle_Leave( object sender, System.EventArgs e )
		{
		}

		/// A message handler from the title text box
		private void _txtTitle_TextChanged( object sender, System.EventArgs e )
		{
			if (this._Node != null)
			{	
				// Written on every keystroke, including when the box is cleared. An empty box
				// therefore leaves the node with an empty Name.
				this._Node.Name = this._txtTitle.Text;
			}
		}

		/// <summary>
		///		A message handler from the title text box.  
		///		When the user clicks away from the name, the titles are restored, if name is empty, for the logic type names LogicType.ToString()
		/// </summary>
		private void _txtTitle_Validated( object sender, System.EventArgs e )
		{
			if ( this._Template != null && _Node != null && _Node is NodeBHOperationalNode && string.IsNullOrEmpty(this._Node.Name))
			{
				NodeBHOperationalNode node = (NodeBHOperationalNode)_Node;
				// Assigning the text also runs _txtTitle_TextChanged. That stores the operation
				// name into the node's Name, so afterwards the node is no longer unnamed.
				this._txtTitle.Text = node.LogicOperationType.ToString();
			}
		}


		/// <summary>
		///		A message handler from the multiplier control.  
		///		Copies the new multiplier into the node's weight and fires the WeightChanged event when it differs.  
		/// </summary>
		private void _udMultiplier_ValueChanged(object sender, System.EventArgs e)
		{
			if (this._Template != null)
			{
				lock (this._Template)
				{
					double weight = (double)this._udMultiplier.Value;
					// An exact comparison, so re-setting the same multiplier raises no event.
					if (this._Node.Weight != weight)
					{
						this._Node.Weight = weight;
						if (this.WeightChanged != null)
						{
							this.WeightChanged( this, new WeightChangedEventArgs( this._Node ) );
						}
					}
				}
			}
		}

		private void _pnlColor_Click( object sender, System.EventArgs e )
		{
			if (this._Template != null && this._Node != null)
			{
				// Opens the same context menu that right-clicking the control shows, but only once
				// both a template and a node are present.
				this._mnuIcon.Show( this._pnlIcon, this._pnlIcon.Width, 0);
			}
		}
		
		private void _pnlIcon_Click( object sender, System.EventArgs e )
		{
			if (this._Template != null && this._Node != null)
			{
				this._mnuIcon.Show( this._pnlColor, this._pnlColor.Width, 0);
			}
		}

		#endregion



		#region Fields

		private NodeGraph.ILogicNodeContainer	_Node;
		private BloodHoundTemplate				_Template;

		private System.ComponentModel.IContainer				components;
		private System.Windows.Forms.ColorDialog				_dlgColor;
		private System.Windows.Forms.ErrorProvider				_errProvider;
		private System.Windows.Forms.ToolStripMenuItem			_mnuAdditive;
		private System.Windows.Forms.ToolStripMenuItem			_mnuAnd;
		private System.Windows.Forms.ToolStripMenuItem			_mnuChange;
		private System.Windows.Forms.ToolStripMenuItem			_mnuColorPlot;
		private System.Windows.Forms.ToolStripMenuItem			_mnuEnabled;
		private System.Windows.Forms.ToolStripMenuItem			_mnuHedge;
		private System.Windows.Forms.ContextMenuStrip			_mnuIcon;
		private System.Windows.Forms.ToolStripMenuItem			_mnuNot;
		private System.Windows.Forms.ToolStripMenuItem			_mnuOr;
		private System.Windows.Forms.ToolStripMenuItem			_mnuRatio;
		private System.Windows.Forms.ToolStripMenuItem			_mnuSomewhat;
		private System.Windows.Forms.ToolStripMenuItem			_mnuVery;
		private System.Windows.Forms.Panel						_pnlColor;
		private System.Windows.Forms.Panel						_pnlIcon;
		private SolraFen.Controls.RangeBar				_rngMinMax;
		private System.Windows.Forms.ToolTip					_ttDescription;
		private System.Windows.Forms.TextBox					_txtMax;
		private System.Windows.Forms.TextBox					_txtMin;
		private System.Windows.Forms.TextBox					_txtTitle;
		private System.Windows.Forms.NumericUpDown				_udMultiplier;
		private System.Windows.Forms.Panel						panel1;
		private System.Windows.Forms.Panel						panel2;

		#endregion

	}
}
