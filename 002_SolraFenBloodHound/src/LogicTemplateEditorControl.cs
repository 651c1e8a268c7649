/*
 * Edits the logic templates of one shared template object in a WinForms control. A name combo box
 * picks the selected logic template, a node graph panel draws its tree, and a sidebar shows weight
 * sliders and a property grid for the current graph selection. Rebuild reloads the combo items,
 * the add-node menus and the whole graph from the template. Graph events (links created or
 * destroyed, nodes deleted) write the user's edits back into the selected logic template's Node
 * and Orphans, then raise LogicChanged. The template also serves as the lock object, and flags
 * such as _bRebuilding and _iLastSelectedIndexOnTextChange tell the handlers whether a change
 * comes from the user or from the control reloading itself.
 */
namespace SolraFen.BloodHound
{
    #region Using declarations

    using NinjaTrader.Utils;
    using SolraFen.BloodHound.NodeGraph;
    using SolraFen.Controls;
    using SolraFen.NodeGraph;
    using SolraFen.PlatformServices;
    using SolraFen.Properties;
    using SolraFen.GarraVan;
    using SolraFen.Utils;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Linq;
    using System.Reflection;
    using System.Windows.Forms;
    #endregion

    public class LogicTemplateEditorControl : UserControl
    {
        #region Public events

        public event EventHandler<LogicChangedEventArgs> LogicChanged;
        public event PropertyValueChangedEventHandler LogicNodePropertyChanged;
        public event EventHandler<LogicChangedEventArgs> LogicTemplateAdded;
        public event EventHandler<LogicChangedEventArgs> LogicTemplateRemoved;
        public event EventHandler<SolverListChangedArgs> SolverAdded;

        #endregion

        #region Private variables

        /// <summary>
        /// Blocks re-entry into _cmbName_TextChanged. That handler reinserts and reselects the
        /// renamed item, and doing so changes the combo text again.
        /// </summary>
        private bool _bInTextChanged;
        /// <summary>
        /// True while Rebuild reloads the combo and graph. Selection, link, node-deletion and most
        /// value handlers check it so the reload is not written back or reported as a user change.
        /// </summary>
        private bool _bRebuilding;
        /// <summary>
        /// Starts true, so WeightChanged raised before the first RebuildSidebar finishes is not
        /// reported. The end of each RebuildSidebar sets it to false.
        /// </summary>
        private bool _bRebuildingSidebar = true;
        /// <summary>
        /// Set while one threshold spinner copies its value into the other under the lock. The
        /// second spinner's handler then sees it and does not copy the value back.
        /// </summary>
        private bool _bShortLongChange;
        /// <summary>
        /// Holds -1 when no rename is in progress. Otherwise it holds the combo index of the logic
        /// template whose name the user is typing over. While it is not -1, Rebuild only reselects
        /// the combo item and SelectedIndexChanged is ignored.
        /// </summary>
        private int _iLastSelectedIndexOnTextChange = -1;
        /// <summary>
        /// The panning cursor, built from the embedded hand-tool image and used as the graph's
        /// scrolling cursor.
        /// </summary>
        private Cursor _curPan;
        /// <summary>
        /// The node under the mouse, or null. It decides which nodes the context menu acts on,
        /// through SelectedNodes.
        /// </summary>
        private NodeGraphNode _nodeHovered;
        /// <summary>
        /// The shared model this control edits. Every block that reads or changes it locks on this
        /// same instance.
        /// </summary>
        private readonly BloodHoundTemplate _Template;
        #endregion

        #region Designer variables

        private Button _btnCopy;
        private Button _btnExpandSliders;
        private Button _btnHideDescription;
        private Button _btnNew;
        private Button _btnRemove;
        private CheckBox _chkCompareLongShort;
        private CheckBox _chkLockShortLongThreshold;
        private CheckBox _chkOverrideThreshold;
        private ComboBox _cmbName;
        private NodeBHGraphPanel _crtNodes;
        private Label _lblSidePanelTitle;
        private ToolStripMenuItem _menuChangeAnd;
        private ToolStripMenuItem _miCMExistingSolvers;
        private ToolStripMenuItem _miCMFunctionNodes;
        private ToolStripMenuItem _miCMLogicNodes;
        private ToolStripMenuItem _miExisting;
        private ToolStripMenuItem _mnuAdditive;
        private ToolStripMenuItem _mnuAnd;
        private ToolStripMenuItem _mnuChange;
        private ToolStripMenuItem _mnuChangeAdditive;
        private ToolStripMenuItem _mnuChangeOr;
        private ToolStripMenuItem _mnuChangeRatio;
        private ToolStripMenuItem _mnuChangeXOr;
        private ToolStripMenuItem _mnuColorPlot;
        private ContextMenuStrip _mnuContextMenu;
        private ToolStripMenuItem _mnuEnabled;
        private ToolStripMenuItem _mnuHedge;
        private ToolStripMenuItem _mnuNot;
        private ToolStripMenuItem _mnuOr;
        private ToolStripMenuItem _mnuRatio;
        private ToolStripMenuItem _mnuSomewhat;
        private ToolStripMenuItem _mnuVery;
        private ToolStripMenuItem _mnuXOr;
        private PropertyGrid _pgSolverProperties;
        private Panel _pnlBottom;
        private Panel _pnlCurrentlySelected;
        private Panel _pnlInnerTop;
        private Panel _pnlSubContent;
        private Panel _pnlTop;
        private SplitContainer _splitContainer;
        private ToolStripDropDownButton _tbSolvers;
        private ToolStrip _tlsLogicMenu;
        private ToolStripButton _tsbShowSidebar;
        private ToolStripButton _tsDelete;
        private ToolStripDropDownButton _tsFunction;
        private ToolStripDropDownButton _tsLogic;
        private ToolStripButton _tsPanningMode;
        private TextBox _txtDescription;
        private NumericUpDown _updnCompareRatio;
        private NumericUpDown _updnLongThreshold;
        private NumericUpDown _updnShortThreshold;
        private WeightSliderControl _weightSelectedNode;
        private IContainer components;
        private GroupBox groupBox2;
        private Label label1;
        private Label label2;
        private Label label3;
        private Label label4;
        private Label label5;
        private ToolStripSeparator toolStripSeparator1;
        private ToolStripSeparator toolStripSeparator2;
        #endregion

        #region Properties

        /// <summary>
        /// Returns the nodes a context-menu action applies to. If the hovered node is part of the
        /// graph selection, that is the whole selection; otherwise it is just the hovered node, or
        /// an empty list when nothing is hovered.
        /// </summary>
        private List<NodeGraphNode> SelectedNodes
        {
            get
            {
                // An index of -1 means the hovered node is not among the selected items. A
                // right-click on an unselected node then affects only that node, not the existing
                // selection.
                if (_crtNodes.View.GetSelectionNodeIndex(_nodeHovered) == -1)
                {
                    List<NodeGraphNode> nodeSelected = new List<NodeGraphNode>();
                    if (_nodeHovered != null)
                    {
                        nodeSelected.Add(_nodeHovered);
                    }

                    return nodeSelected;
                }
                else
                {
                    return _crtNodes.View.SelectedItems;
                }
            }
        }

        #endregion

        #region CTors


        /// <summary>
        /// Builds the controls, wires the graph and slider events, and then loads the template into
        /// the combo box, menus and graph.
        /// </summary>
        public LogicTemplateEditorControl(BloodHoundTemplate template)
        {
            this.InitializeComponent();
            // Must follow InitializeComponent, because it copies the logic-operation items that
            // InitializeComponent puts in the toolbar's Logic Nodes dropdown.
            InitContextMenu();

            // Keeps the designer's highlight colour but sets a low alpha for hover (63 of 255) and
            // a higher one for press (127), so the flat button only tints.
            _btnHideDescription.FlatAppearance.MouseOverBackColor = Color.FromArgb(63, _btnHideDescription.FlatAppearance.MouseOverBackColor);
            _btnHideDescription.FlatAppearance.MouseDownBackColor = Color.FromArgb(127, _btnHideDescription.FlatAppearance.MouseDownBackColor);

            // The numbers 8 and 2 are passed through to WinUtils with the hand-tool image.
            _curPan = WinUtils.CursorFromEmbeddedResource(Resources.handtool, 8, 2);

            // Starts the description area at its fixed designer height, which matches the
            // collapsed arrow image; _btnHideDescription_Click toggles AutoSize.
            _pnlBottom.AutoSize = false;
            // Locks the long and short thresholds together by default, so editing one spinner
            // copies its value into the other.
            _chkLockShortLongThreshold.Checked = true;

            _Template = template;
            _cmbName.DisplayMember = nameof(LogicTemplate.Name);

            _crtNodes.ScrollingCursor = _curPan;
            // Graph edits reach the template only through these handlers. OnNodeDeleted,
            // OnLinkCreated and OnLinkDestroyed keep the selected logic template's Node and
            // Orphans in step with what the panel shows.
            _crtNodes.NodeDeleted += OnNodeDeleted;
            _crtNodes.LinkCreated += OnLinkCreated;
            _crtNodes.LinkDestroyed += OnLinkDestroyed;
            _crtNodes.SelectionChanged += OnSelectionChanged;
            _crtNodes.SelectionCleared += OnSelectionCleared;
            _crtNodes.MouseEnteredNode += OnMouseEnteredNode;
            _crtNodes.MouseExitNode += OnMouseExitNode;
            _crtNodes.Scrolling += OnScrolling;

            _weightSelectedNode.Template = template;
            _weightSelectedNode.WeightChanged += OnWeightChanged;
            _weightSelectedNode.SolverPropertyChanged += OnPropertyChanged;

            _pgSolverProperties.PropertyValueChanged += OnPropertyChanged;

            // Rebuild runs IntegrityCheck first, so a template that fails the check can make the
            // constructor throw.
            Rebuild();
            // Starts the context menu in graph mode, because no node is hovered yet.
            UpdateContextMenu(false);
        }
        #endregion

        #region Public methods

        /// <summary>
        /// Reloads everything from _Template: the combo items, the add-node and solver menus, and
        /// the graph of the selected logic template, rebuilt from its Node tree and its Orphans.
        /// During a rename only the combo selection is restored, so the graph and the typed text
        /// are kept. The sidebar is rebuilt at the end in both cases.
        /// </summary>
        public void Rebuild()
        {
            lock (_Template)
            {
                // Runs before any reload, so a template that fails the check and is not repaired
                // throws before the UI changes.
                this.IntegrityCheck();

                if (_iLastSelectedIndexOnTextChange == -1)
                {
                    _btnNew.Enabled = true;
                    // From here until it is cleared, the combo, spinner, checkbox and link
                    // handlers that fire from the programmatic changes below skip their write-back
                    // or LogicChanged step.
                    _bRebuilding = true;

                    _cmbName.Text = string.Empty;
                    _cmbName.Items.Clear();
                    foreach (LogicTemplate logic in _Template.LogicTemplates)
                    {
                        _cmbName.Items.Add(logic);
                    }

                    // Clears the panel before the menus and the graph are rebuilt. _bRebuilding is
                    // already set, so this clear is not written back into the template.
                    _crtNodes.Clear();

                    this.RebuildFunctionNodeMenus();
                    this.RebuildProgrammerNodeMenus();
                    this.RebuildSolverMenus();

                    LogicTemplate selected = _Template.SelectedLogicTemplate;
                    if (selected != null)
                    {
                        this.EnableUI(true);
                        // Setting the combo's SelectedIndex here raises SelectedIndexChanged, but
                        // _bRebuilding makes that handler do nothing, so Rebuild does not recurse.
                        this.SelectCurrentlySelectedLogicTemplate();

                        _txtDescription.Text = selected.Description;
                        _chkOverrideThreshold.Checked = selected.OverrideThresholdSettings;
                        // NumericUpDown.Value throws ArgumentOutOfRangeException outside
                        // Minimum..Maximum. The stored ratio and thresholds must therefore fit the
                        // designer ranges (ratio up to 15, thresholds up to 1). Each assignment
                        // also runs the spinner's ValueChanged handler, which writes the value
                        // back into the template.
                        _updnCompareRatio.Value = (decimal)selected.ConfidenceCompareRatio;
                        _updnLongThreshold.Value = (decimal)selected.LongThreshold;
                        _updnShortThreshold.Value = (decimal)selected.ShortThreshold;
                        _chkCompareLongShort.Checked = selected.ConfidenceUseCompare;
                        // Runs after EnableUI(true), which enabled all four threshold controls;
                        // this call disables them again unless the override box is checked.
                        this.RebuildThresholdOverrideControls();

                        // Maps LogicNode.ID to the graph node already made for it. A logic node
                        // reached twice, through the tree or an orphan, is drawn once and only
                        // gains another link.
                        Dictionary<int, ILogicNodeContainer> dicExisting = new Dictionary<int, ILogicNodeContainer>();
                        NodeBHRootNode rootNode = new NodeBHRootNode(selected, _crtNodes.View);
                        // The root node comes first so that RestoreNode can link the template's
                        // top logic node to it at input 0.
                        _crtNodes.AddNode(rootNode);

                        if (selected.Node != null)
                        {
                            this.RestoreNode(0, selected.Node, rootNode, dicExisting);
                        }

                        // Orphans are logic nodes of this template that are not linked into the
                        // tree. They are restored without a parent, so they appear unconnected,
                        // but they share dicExisting with the tree.
                        foreach (LogicNode orphan in selected.Orphans)
                        {
                            this.RestoreNode(0, orphan, null, dicExisting);
                        }

                        // int.MinValue and NaN mark a view position or zoom that was never saved
                        // (OnScrolling saves them); the panel keeps its current view for those.
                        if (selected.ViewX != int.MinValue)
                        {
                            _crtNodes.View.ViewX = selected.ViewX;
                        }

                        if (selected.ViewY != int.MinValue)
                        {
                            _crtNodes.View.ViewY = selected.ViewY;
                        }

                        if (!float.IsNaN(selected.Zoom))
                        {
                            _crtNodes.View.ViewZoom = selected.Zoom;
                        }

                        _crtNodes.Invalidate();
                    }
                    else
                    {
                        this.EnableUI(false);
                        // EnableUI(false) also disabled the combo; it is re-enabled when templates
                        // exist so one can be picked, and New stays usable so the first one can be
                        // created.
                        _cmbName.Enabled = _Template.HasLogicTemplates;
                        _btnNew.Enabled = true;
                    }

                    _bRebuilding = false;
                }
                else
                {
                    // Rename in progress: reselect the item being renamed without touching the
                    // graph or the typed text.
                    this.SelectCurrentlySelectedLogicTemplate();
                }
            }

            // Runs outside the lock and after _bRebuilding is cleared, so the sidebar reflects
            // whatever the new graph has selected.
            this.RebuildSidebar();
        }

        #endregion

        #region Event handlers

        /// <summary>
        /// Duplicates the logic template chosen in the combo under a unique name, adds it to the
        /// combo, reports it through LogicTemplateAdded, selects it and rebuilds.
        /// </summary>
        private void _btnCopy_Click(object sender, EventArgs e)
        {
            int iLogicID = -1;
            lock (_Template)
            {
                if (_cmbName.SelectedIndex != -1)
                {
                    LogicTemplate selected = (LogicTemplate)_cmbName.SelectedItem;
                    string name = selected.Name + " Copy";
                    // Finds an unused name. "A Copy" is tried first; if it exists, the loop tries
                    // "A Copy(1)", then "A Copy(2)", and so on. FindStringExact ignores case, so
                    // "a copy" also counts as taken.
                    for (int i = 1; _cmbName.FindStringExact(name) != -1; name = string.Format("{0} Copy({1})", selected.Name, i++)) ;
                    LogicTemplate newLogic = _Template.DuplicateLogicTemplate(name, selected);
                    iLogicID = newLogic.ID;
                    _cmbName.Items.Add(newLogic);
                    if (LogicTemplateAdded != null && iLogicID != -1)
                    {
                        LogicTemplateAdded(this, new LogicChangedEventArgs(newLogic));
                    }

                    // Selecting the new item raises SelectedIndexChanged. Unless a rename is
                    // pending, that handler makes it the selected logic template and rebuilds,
                    // before the explicit Rebuild below.
                    _cmbName.SelectedItem = newLogic;

                    Rebuild();
                }
            }
        }

        /// <summary>
        /// Toggles each weight slider in the sidebar and sets the arrow image from the visibility
        /// the last slider ends up with. The side panel title label's Click is wired here as well.
        /// </summary>
        private void _btnExpandSliders_Click(object sender, EventArgs e)
        {
            bool bExpand = true;

            foreach (Control control in _pnlSubContent.Controls)
            {
                if (control is WeightSliderControl)
                {
                    WeightSliderControl crt = (WeightSliderControl)control;
                    // Each slider flips its own state, so sliders that were in mixed states stay
                    // mixed. With no sliders, bExpand stays true and the expanded image is shown.
                    bExpand = !crt.Visible;
                    crt.Visible = bExpand;
                }
            }

            // The arrow image shows the state left by the loop: expanded if the last slider is now
            // visible, collapsed otherwise.
            if (bExpand)
            {
                _btnExpandSliders.Image = Resources.arrow_state_blue_expanded;
            }
            else
            {
                _btnExpandSliders.Image = Resources.arrow_state_blue_collapsed;
            }
        }

        /// <summary>
        /// Switches the description area between its fixed designer height (AutoSize off, collapsed
        /// image) and a height fitted to its contents (AutoSize on, expanded image).
        /// </summary>
        private void _btnHideDescription_Click(object sender, EventArgs e)
        {
            if (_pnlBottom.AutoSize)
            {
                _pnlBottom.AutoSize = false;
                _btnHideDescription.Image = Resources.arrow_state_blue_collapsed;
            }
            else
            {
                _pnlBottom.AutoSize = true;
                _btnHideDescription.Image = Resources.arrow_state_blue_expanded;
            }
        }

        /// <summary>
        /// Creates an empty logic template with a unique name, reports it through
        /// LogicTemplateAdded and selects it in the combo.
        /// </summary>
        private void _btnNew_Click(object sender, EventArgs e)
        {
            int iLogicID = -1;
            lock (_Template)
            {
                int i = 1;
                string name;
                // Tries "New Logic" first, then "New Logic(1)", "New Logic(2)" and so on, until
                // FindStringExact (which ignores case) finds no match.
                for (name = "New Logic"; _cmbName.FindStringExact(name) != -1; name = string.Format("New Logic({0})", i++)) ;

                LogicTemplate newLogic = _Template.AddLogicTemplate(name, string.Empty);
                _cmbName.Items.Add(newLogic);

                iLogicID = newLogic.ID;
                if (LogicTemplateAdded != null && iLogicID != -1)
                {
                    LogicTemplateAdded(this, new LogicChangedEventArgs(newLogic));
                }


                // Ends any pending rename, so the SelectedIndexChanged raised on the next line
                // switches to the new template and rebuilds.
                _iLastSelectedIndexOnTextChange = -1;
                _cmbName.SelectedIndex = _cmbName.FindStringExact(name);
                // A disabled combo means the empty, no-selection layout is showing, so Rebuild is
                // called here to re-enable the UI and load the new template.
                if (!_cmbName.Enabled)
                {
                    this.Rebuild();
                }
            }
        }

        /// <summary>
        /// Deletes the logic template chosen in the combo, moves the selection to another template
        /// if needed, reports the removal through LogicTemplateRemoved and rebuilds.
        /// </summary>
        private void _btnRemove_Click(object sender, EventArgs e)
        {
            int iLogicID = -1;
            lock (_Template)
            {
                if (_cmbName.SelectedIndex != -1)
                {
                    LogicTemplate selected = _cmbName.SelectedItem as LogicTemplate;
                    iLogicID = selected.ID;

                    // Read before the removal, so the code can still tell whether the template
                    // being removed was the selected one.
                    long logicIDCurrent = _Template.SelectedLogicID;
                    _Template.RemoveLogicTemplate(selected);

                    // When the selected template was removed, the first remaining one is selected
                    // (the loop breaks after one pass). If none remain, the loop body never runs
                    // and SelectedLogicID is left unchanged.
                    if (logicIDCurrent == selected.ID)
                    {
                        foreach (LogicTemplate logicTemplate in _Template.LogicTemplates)
                        {
                            _Template.SelectedLogicID = logicTemplate.ID;
                            break;
                        }
                    }

                    // Raised after the selection has moved, so handlers see the new
                    // SelectedLogicID.
                    if (LogicTemplateRemoved != null && iLogicID != -1)
                    {
                        LogicTemplateRemoved(this, new LogicChangedEventArgs(selected));
                    }
                    this.Rebuild();
                }
            }
        }

        /// <summary>
        /// Stores whether the confidence compare ratio is used. The value is always stored, but
        /// LogicChanged is only raised for user changes, not during Rebuild.
        /// </summary>
        private void _chkCompareLongShort_CheckedChanged(object sender, EventArgs e)
        {
            lock (_Template)
            {
                if (_Template.SelectedLogicTemplate != null)
                {
                    _Template.SelectedLogicTemplate.ConfidenceUseCompare = _chkCompareLongShort.Checked;
                }
            }

            if (LogicChanged != null && !_bRebuilding)
            {
                LogicChanged(this, new LogicChangedEventArgs(_Template.SelectedLogicTemplate));
            }
        }

        /// <summary>
        /// Stores the override flag and enables or disables the four threshold controls to match.
        /// It expects a logic template to be selected, because SelectedLogicTemplate is used
        /// without a null check.
        /// </summary>
        private void _chkOverrideThreshold_CheckedChanged(object sender, EventArgs e)
        {
            _Template.SelectedLogicTemplate.OverrideThresholdSettings = _chkOverrideThreshold.Checked;
            RebuildThresholdOverrideControls();

            if (LogicChanged != null)
            {
                LogicChanged(this, new LogicChangedEventArgs(_Template.SelectedLogicTemplate));
            }
        }

        /// <summary>
        /// A user's pick in the combo becomes the template's selected logic template and triggers a
        /// full rebuild, followed by LogicChanged. It is ignored when nothing is picked, during
        /// Rebuild, and while a rename is in progress.
        /// </summary>
        private void _cmbName_SelectedIndexChanged(object sender, EventArgs e)
        {
            lock (_Template)
            {
                if (_cmbName.SelectedIndex != -1 && !_bRebuilding && _iLastSelectedIndexOnTextChange == -1)
                {
                    _Template.SelectedLogicID = ((LogicTemplate)_cmbName.SelectedItem).ID;
                    this.Rebuild();

                    if (LogicChanged != null)
                    {
                        LogicChanged(this, new LogicChangedEventArgs(_Template.SelectedLogicTemplate));
                    }
                }
            }
        }

        /// <summary>
        /// Also wired to the combo's LostFocus, so picking an item from the list or leaving the box
        /// both end rename mode.
        /// </summary>
        private void _cmbName_SelectionChangeCommitted(object sender, EventArgs e)
        {
            _iLastSelectedIndexOnTextChange = -1;
        }

        /// <summary>
        /// Applies typed text as the new name of the item recorded by _cmbName_TextUpdate. The item
        /// is reinserted at the same index, so the list shows the new name and the caret stays
        /// where it was.
        /// </summary>
        private void _cmbName_TextChanged(object sender, EventArgs e)
        {
            if (!_bInTextChanged)
            {
                lock (_Template)
                {
                    if (_iLastSelectedIndexOnTextChange != -1)
                    {
                        // The steps below change the combo text again; this flag makes the nested
                        // TextChanged calls return at once.
                        _bInTextChanged = true;
                        _cmbName.BeginUpdate();

                        // The caret position is saved here because reselecting the item below
                        // resets it.
                        int selStart = _cmbName.SelectionStart;
                        LogicTemplate selected = (LogicTemplate)_cmbName.Items[_iLastSelectedIndexOnTextChange];
                        selected.Name = _cmbName.Text;

                        // Removing and reinserting the same object makes the combo display the
                        // changed Name. SelectedIndexChanged raised by this is ignored because a
                        // rename is in progress.
                        _cmbName.Items.RemoveAt(_iLastSelectedIndexOnTextChange);
                        _cmbName.Items.Insert(_iLastSelectedIndexOnTextChange, selected);
                        _cmbName.SelectedItem = selected;
                        // Puts the caret back where the user was typing, so further keystrokes
                        // continue at the same place.
                        _cmbName.SelectionStart = selStart;
                        _cmbName.EndUpdate();
                        _bInTextChanged = false;
                    }
                }
            }
        }

        /// <summary>
        /// TextUpdate is raised for edits the user types, not for text set in code. Here it records
        /// which item is being renamed. An index of -1 is not stored, so an index recorded earlier
        /// survives while typing continues.
        /// </summary>
        private void _cmbName_TextUpdate(object sender, EventArgs e)
        {
            if (_cmbName.SelectedIndex != -1)
            {
                _iLastSelectedIndexOnTextChange = _cmbName.SelectedIndex;
            }
        }

        /// <summary>
        /// Each of the five Change-submenu handlers passes its operation type to
        /// ChangeSelectedOperationalNodesTo.
        /// </summary>
        private void _menuChangeAnd_Click(object sender, EventArgs e)
        {
            ChangeSelectedOperationalNodesTo(ELogicOperationType.And);
        }

        private void _mnuChangeAdditive_Click(object sender, EventArgs e)
        {
            ChangeSelectedOperationalNodesTo(ELogicOperationType.Additive);
        }

        private void _mnuChangeOr_Click(object sender, EventArgs e)
        {
            ChangeSelectedOperationalNodesTo(ELogicOperationType.Or);
        }

        private void _mnuChangeRatio_Click(object sender, EventArgs e)
        {
            ChangeSelectedOperationalNodesTo(ELogicOperationType.Ratio);
        }

        private void _mnuChangeXOr_Click(object sender, EventArgs e)
        {
            ChangeSelectedOperationalNodesTo(ELogicOperationType.XOr);
        }

        private void _mnuContextMenu_Opening(object sender, System.ComponentModel.CancelEventArgs e)
        {
        }

        /// <summary>
        /// Sets Enabled on every logic node that SelectedNodes returns, raises LogicChanged with
        /// those nodes, and refreshes the menu check marks.
        /// </summary>
        private void _mnuEnabled_Click(object sender, EventArgs e)
        {
            List<LogicNode> changed = new List<LogicNode>();
            foreach (NodeGraphNode node in this.SelectedNodes)
            {
                if (node is ILogicNodeContainer)
                {
                    ILogicNodeContainer logicContainer = (ILogicNodeContainer)node;
                    // CheckOnClick has already flipped the item before Click runs, so Checked is
                    // the state the user just chose.
                    logicContainer.Enabled = _mnuEnabled.Checked;
                    changed.Add(logicContainer.LogicNode);
                }
            }

            if (LogicChanged != null)
            {
                LogicChanged(this, new LogicChangedEventArgs(_Template.SelectedLogicTemplate, changed));
            }

            // Recomputes the check states from the nodes, which replaces the Indeterminate mark
            // left by a mixed selection.
            this.UpdateContextMenu(true);
        }

        /// <summary>
        /// Adds or removes the Not hedge flag on each affected logic node according to the item's
        /// new check state, keeping any other hedge flags.
        /// </summary>
        private void _mnuNot_Click(object sender, EventArgs e)
        {
            List<LogicNode> changed = new List<LogicNode>();
            if (_Template != null)
            {
                lock (_Template)
                {
                    foreach (NodeGraphNode node in this.SelectedNodes)
                    {
                        if (node is ILogicNodeContainer)
                        {
                            ILogicNodeContainer logicNode = (ILogicNodeContainer)node;
                            // Checked already holds the toggled state, because CheckOnClick flips
                            // the item before Click runs.
                            if (_mnuNot.Checked)
                            {
                                logicNode.HedgeOperation = logicNode.HedgeOperation.Include(EFuzzyHedge.Not);
                            }
                            else
                            {
                                logicNode.HedgeOperation = logicNode.HedgeOperation.Remove(EFuzzyHedge.Not);
                            }

                            changed.Add(logicNode.LogicNode);
                        }
                    }
                }
            }

            if (LogicChanged != null)
            {
                LogicChanged(this, new LogicChangedEventArgs(_Template.SelectedLogicTemplate, changed));
            }
            this.UpdateContextMenu(true);
        }

        /// <summary>
        /// Turns the Somewhat hedge on or off for each affected node. Somewhat and Very exclude
        /// each other, so turning Somewhat on also removes Very.
        /// </summary>
        private void _mnuSomewhat_Click(object sender, EventArgs e)
        {
            if (_Template != null)
            {
                List<LogicNode> changed = new List<LogicNode>();
                lock (_Template)
                {
                    foreach (NodeGraphNode node in this.SelectedNodes)
                    {
                        if (node is ILogicNodeContainer)
                        {
                            ILogicNodeContainer logicNode = (ILogicNodeContainer)node;
                            // Example: a node with Not and Very hedges becomes Not and Somewhat
                            // when Somewhat is checked; Not is left as it was.
                            if (_mnuSomewhat.Checked)
                            {
                                logicNode.HedgeOperation = logicNode.HedgeOperation.Include(EFuzzyHedge.Somewhat);
                                logicNode.HedgeOperation = logicNode.HedgeOperation.Remove(EFuzzyHedge.Very);
                            }
                            else
                            {
                                logicNode.HedgeOperation = logicNode.HedgeOperation.Remove(EFuzzyHedge.Somewhat);
                            }

                            changed.Add(logicNode.LogicNode);
                        }
                    }
                }

                if (LogicChanged != null)
                {
                    LogicChanged(this, new LogicChangedEventArgs(_Template.SelectedLogicTemplate, changed));
                }
            }

            this.UpdateContextMenu(true);
        }

        /// <summary>
        /// Turns the Very hedge on or off for each affected node. Turning Very on also removes
        /// Somewhat, which mirrors _mnuSomewhat_Click.
        /// </summary>
        private void _mnuVery_Click(object sender, EventArgs e)
        {
            if (_Template != null)
            {
                List<LogicNode> changed = new List<LogicNode>();
                lock (_Template)
                {
                    foreach (NodeGraphNode node in this.SelectedNodes)
                    {
                        if (node is ILogicNodeContainer)
                        {
                            ILogicNodeContainer logicNode = (ILogicNodeContainer)node;
                            // Example: a node with Somewhat only becomes Very only when Very is
                            // checked.
                            if (_mnuVery.Checked)
                            {
                                logicNode.HedgeOperation = logicNode.HedgeOperation.Include(EFuzzyHedge.Very);
                                logicNode.HedgeOperation = logicNode.HedgeOperation.Remove(EFuzzyHedge.Somewhat);
                            }
                            else
                            {
                                logicNode.HedgeOperation = logicNode.HedgeOperation.Remove(EFuzzyHedge.Very);
                            }

                            changed.Add(logicNode.LogicNode);
                        }
                    }
                }

                if (LogicChanged != null)
                {
                    LogicChanged(this, new LogicChangedEventArgs(_Template.SelectedLogicTemplate, changed));
                }
            }
            this.UpdateContextMenu(true);
        }

        /// <summary>
        /// Repaints the selected-node slider and the graph so an edited value shows at once.
        /// OnPropertyChanged, subscribed in the constructor, also handles this same grid event.
        /// </summary>
        private void _pgSolverProperties_PropertyValueChanged(object sender, PropertyValueChangedEventArgs e)
        {
            _weightSelectedNode.Refresh();
            _crtNodes.Refresh();
        }

        /// <summary>
        /// Collapses or restores the sidebar panel of the split container and swaps the button
        /// image to match.
        /// </summary>
        private void _tsbShowSidebar_Click(object sender, EventArgs e)
        {
            if (_splitContainer.Panel2Collapsed)
            {
                _splitContainer.Panel2Collapsed = false;
                _tsbShowSidebar.Image = Resources.arrow_state_visible;
            }
            else
            {
                _splitContainer.Panel2Collapsed = true;
                _tsbShowSidebar.Image = Resources.arrow_state_blue_hidden;
            }
        }

        /// <summary>
        /// Passes null to DeleteSelected. The template is updated through the NodeDeleted and
        /// LinkDestroyed events the panel raises, not here.
        /// </summary>
        private void _tsDelete_Click(object sender, EventArgs e)
        {
            _crtNodes.DeleteSelected(null);
        }

        /// <summary>
        /// CheckOnClick has already toggled the button, so its Checked state is passed straight to
        /// the panel's PanMode.
        /// </summary>
        private void _tsPanningMode_Click(object sender, EventArgs e)
        {
            _crtNodes.PanMode = _tsPanningMode.Checked;
        }

        /// <summary>
        /// Writes the description into the item selected in the combo. It raises no LogicChanged,
        /// and it also runs when Rebuild sets the text, which writes back the same value.
        /// </summary>
        private void _txtDescription_TextChanged(object sender, EventArgs e)
        {
            lock (_Template)
            {
                if (_cmbName.SelectedIndex != -1)
                {
                    // The combo's selected item is used rather than SelectedLogicTemplate; in
                    // normal use both refer to the same logic template.
                    LogicTemplate logic = (LogicTemplate)_cmbName.SelectedItem;
                    logic.Description = _txtDescription.Text;
                }
            }
        }

        /// <summary>
        /// Stores the compare ratio on the selected logic template. LogicChanged is not raised
        /// while Rebuild is loading the spinner.
        /// </summary>
        private void _updnCompareRatio_ValueChanged(object sender, EventArgs e)
        {
            lock (_Template)
            {
                if (_Template.SelectedLogicTemplate != null)
                {
                    _Template.SelectedLogicTemplate.ConfidenceCompareRatio = (double)_updnCompareRatio.Value;
                }
            }

            if (LogicChanged != null && !_bRebuilding)
            {
                LogicChanged(this, new LogicChangedEventArgs(_Template.SelectedLogicTemplate));
            }
        }

        /// <summary>
        /// Stores the long threshold. When the lock checkbox is checked, the short threshold is
        /// also set to the same value.
        /// </summary>
        private void _updnLongThreshold_ValueChanged(object sender, EventArgs e)
        {
            lock (_Template)
            {
                if (_Template.SelectedLogicTemplate != null)
                {
                    _Template.SelectedLogicTemplate.LongThreshold = (double)_updnLongThreshold.Value;
                    // Example, with the lock on: the long value is set to 0.40. The short spinner
                    // is set to 0.40 with the flag raised, so its handler stores ShortThreshold
                    // without copying back. LogicChanged is then raised twice, once from the
                    // nested handler and once here.
                    if (_chkLockShortLongThreshold.Checked && !_bShortLongChange)
                    {
                        // Without this flag the two handlers would keep assigning each other's
                        // value back and forth; the flag stops the copy after one step.
                        _bShortLongChange = true;
                        _updnShortThreshold.Value = _updnLongThreshold.Value;
                        _bShortLongChange = false;
                    }
                }
            }

            // Raised after the lock sync, so listeners see both thresholds already updated.
            if (LogicChanged != null && !_bRebuilding)
            {
                LogicChanged(this, new LogicChangedEventArgs(_Template.SelectedLogicTemplate));
            }
        }


        /// <summary>
        /// Mirrors _updnLongThreshold_ValueChanged with the roles of the two spinners swapped.
        /// </summary>
        private void _updnShortThreshold_ValueChanged(object sender, EventArgs e)
        {
            lock (_Template)
            {
                if (_Template.SelectedLogicTemplate != null)
                {
                    _Template.SelectedLogicTemplate.ShortThreshold = (double)_updnShortThreshold.Value;
                    if (_chkLockShortLongThreshold.Checked && !_bShortLongChange)
                    {
                        _bShortLongChange = true;
                        _updnLongThreshold.Value = _updnShortThreshold.Value;
                        _bShortLongChange = false;
                    }
                }
            }

            if (LogicChanged != null && !_bRebuilding)
            {
                LogicChanged(this, new LogicChangedEventArgs(_Template.SelectedLogicTemplate));
            }
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Adds a slider for one logic node to the sidebar's scrolling panel, wired to the same
        /// WeightChanged and SolverPropertyChanged handlers as the selected-node slider.
        /// </summary>
        private void AddWeightSlider(ILogicNodeContainer logicNode)
        {
            WeightSliderControl newSlider = new WeightSliderControl(_Template, logicNode);
            // Repainting and layout are held off while the slider is configured and added, so it
            // is drawn once, in its final size and place.
            newSlider.EnableRepaint(false);
            newSlider.SuspendLayout();
            newSlider.Dock = DockStyle.Top;
            newSlider.AutoSize = true;
            newSlider.WeightChanged += OnWeightChanged;
            newSlider.SolverPropertyChanged += OnPropertyChanged;
            // The slider is docked to the top. Callers then move the title label to the last child
            // index, because docking works from the last child to the first, so the label takes
            // the top edge above the sliders.
            _pnlSubContent.Controls.Add(newSlider);
            newSlider.ResumeLayout();
            newSlider.EnableRepaint(true);
        }

        /// <summary>
        /// Chooses where a node added from a menu is placed, in graph (view) coordinates. Items
        /// directly on the context menu use the point where the menu opened. Any other item,
        /// including those in context submenus (whose Owner is their dropdown), uses the centre of
        /// the panel.
        /// </summary>
        private Point CalculateNodePlacementFromMenuClick(ToolStripItem item)
        {
            Point placement;
            // Only top-level context items match: the operation copies made by InitContextMenu,
            // and the solver items added straight to the context menu when a single timeframe is
            // shown.
            if (item.Owner == _mnuContextMenu)
            {
                placement = _crtNodes.ControlToView(_crtNodes.PointToClient(_mnuContextMenu.Location));
            }
            else
            {
                // Example: a 735 by 543 panel gives the control point (367, 271), which
                // ControlToView turns into view coordinates.
                placement = _crtNodes.ControlToView(new Point(_crtNodes.Width / 2, _crtNodes.Height / 2));
            }

            return placement;
        }

        /// <summary>
        /// Sets one operation type on every operational node in SelectedNodes, ignoring other node
        /// kinds, then raises LogicChanged with the changed nodes and refreshes the menu checks.
        /// </summary>
        private void ChangeSelectedOperationalNodesTo(ELogicOperationType newLogicType)
        {
            if (_Template != null)
            {
                List<LogicNode> changed = new List<LogicNode>();
                lock (_Template)
                {
                    foreach (NodeGraphNode selectedItem in this.SelectedNodes)
                    {
                        // Only operational nodes carry an operation type; solver, function and
                        // programmer nodes in the same selection are left alone.
                        if (selectedItem is NodeBHOperationalNode)
                        {
                            NodeBHOperationalNode operational = (NodeBHOperationalNode)selectedItem;
                            operational.LogicOperationType = newLogicType;
                            changed.Add(operational.LogicNode);
                        }
                    }
                }

                if (LogicChanged != null)
                {
                    LogicChanged(this, new LogicChangedEventArgs(_Template.SelectedLogicTemplate, changed));
                }

                this.UpdateContextMenu(true);
            }
        }

        /// <summary>
        /// Resets the sidebar to its empty state: it hides the selected-node panel and property
        /// grid, removes all sliders, and shows the "no node selected" title.
        /// </summary>
        private void ClearSidebar()
        {
            // Locks window redraw and suspends layout, so the changes appear at once; the finally
            // block always resumes layout and releases the lock.
            WinUtils.LockWindowUpdate(_splitContainer.Panel2);
            _splitContainer.Panel2.SuspendLayout();
            try
            {
                _pnlCurrentlySelected.Visible = false;
                this.EnableSidePanel(false);
                this.RemoveWeightSliders();
                _pgSolverProperties.Visible = false;

                _lblSidePanelTitle.Visible = true;
                _lblSidePanelTitle.Text = Resources.NoNodeSelected;
            }
            catch (Exception)
            {
            }
            finally
            {
                _splitContainer.Panel2.ResumeLayout();
                WinUtils.UnlockWindowUpdate(_splitContainer.Panel2);
                _pnlSubContent.Invalidate();
            }
        }

        /// <summary>
        /// Applies the colour picked in the Plot Color dropdown to every logic node SelectedNodes
        /// returns. No LogicChanged is raised for the change.
        /// </summary>
        private void colorPalette_Click(object sender, ColorPickerEventArgs e)
        {
            if (_Template != null)
            {
                lock (_Template)
                {
                    foreach (NodeGraphNode selectedItem in this.SelectedNodes)
                    {
                        if (selectedItem is ILogicNodeContainer)
                        {
                            ILogicNodeContainer selectedLogic = (ILogicNodeContainer)selectedItem;
                            selectedLogic.PlotColor = e.Value;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Enables or disables both sidebar areas, the selected-node panel and the scrolling panel,
        /// together.
        /// </summary>
        private void EnableSidePanel(bool enabled)
        {
            _pnlCurrentlySelected.Enabled = enabled;
            _pnlSubContent.Enabled = enabled;
        }

        /// <summary>
        /// Enables or disables the editing controls in one call. It does not touch _btnNew or
        /// _chkOverrideThreshold, so Rebuild adjusts _btnNew and the combo itself afterwards.
        /// </summary>
        private void EnableUI(bool bEnable)
        {
            _btnCopy.Enabled = bEnable;
            _btnRemove.Enabled = bEnable;
            _txtDescription.Enabled = bEnable;
            _updnCompareRatio.Enabled = bEnable;
            _updnLongThreshold.Enabled = bEnable;
            _updnShortThreshold.Enabled = bEnable;
            _chkCompareLongShort.Enabled = bEnable;

            this.EnableSidePanel(bEnable);

            // The combo is included as well, so callers that need it enabled on the empty layout
            // set it again afterwards, as Rebuild does.
            _cmbName.Enabled = bEnable;
            _tsLogic.Enabled = bEnable;
            _tbSolvers.Enabled = bEnable;
            _crtNodes.Enabled = bEnable;
            _tsFunction.Enabled = bEnable;
        }

        /// <summary>
        /// Adds the operation add-node items and the plot-colour dropdown to the context menu at
        /// run time. It runs once, from the constructor.
        /// </summary>
        private void InitContextMenu()
        {
            // add separator
            _mnuContextMenu.Items.Add(new ToolStripSeparator());

            // duplicate the menu items
            for (int i = 0; i < _tsLogic.DropDownItems.Count; i++)
            {
                // Only items whose Tag is an ELogicOperationType are copied; the separator and the
                // programmer-node items, which are tagged with a Type, are not.
                ToolStripItem item = _tsLogic.DropDownItems[i];
                if (item.Tag is ELogicOperationType)
                {
                    // Each copy keeps the operation Tag, which OnAddLogicNode reads, and its Tag
                    // is not a bool, so UpdateContextMenu shows it only in graph mode.
                    ToolStripItem newItem = new ToolStripMenuItem(item.Text, item.Image, this.OnAddLogicNode) { Tag = item.Tag };
                    _mnuContextMenu.Items.Add(newItem);
                }
            }

            // add separator
            _mnuContextMenu.Items.Add(new ToolStripSeparator());

            // The Plot Color item gets a colour dropdown. colorPalette_Click receives its picks
            // and applies them to the affected nodes.
            ColorDropDown colorDropDown = new ColorDropDown();
            colorDropDown.ColorPalette.DefaultPalette = Palette.Dark;
            _mnuColorPlot.DropDown = colorDropDown;
            colorDropDown.ColorPalette.Click += colorPalette_Click;
        }

        /// <summary>
        /// Creates and lays out all child controls and attaches most event handlers. Context items
        /// tagged true are the node-level entries; the three add submenus carry the string "False",
        /// which is not a bool, so UpdateContextMenu treats them as graph-level. The combo's
        /// LostFocus reuses the SelectionChangeCommitted handler, and the sidebar title's Click
        /// reuses the expand-sliders handler.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(LogicTemplateEditorControl));
            this._pnlTop = new Panel();
            this._pnlBottom = new Panel();
            this.groupBox2 = new GroupBox();
            this._chkOverrideThreshold = new CheckBox();
            this._updnCompareRatio = new NumericUpDown();
            this._chkCompareLongShort = new CheckBox();
            this._chkLockShortLongThreshold = new CheckBox();
            this.label4 = new Label();
            this._updnShortThreshold = new NumericUpDown();
            this.label3 = new Label();
            this._updnLongThreshold = new NumericUpDown();
            this._txtDescription = new TextBox();
            this.label2 = new Label();
            this._pnlInnerTop = new Panel();
            this._btnNew = new Button();
            this._btnHideDescription = new Button();
            this._cmbName = new ComboBox();
            this._btnRemove = new Button();
            this.label1 = new Label();
            this._btnCopy = new Button();
            this._splitContainer = new SplitContainer();
            this._crtNodes = new NodeBHGraphPanel();
            this._mnuContextMenu = new ContextMenuStrip(this.components);
            this._mnuEnabled = new ToolStripMenuItem();
            this._mnuNot = new ToolStripMenuItem();
            this._mnuHedge = new ToolStripMenuItem();
            this._mnuVery = new ToolStripMenuItem();
            this._mnuSomewhat = new ToolStripMenuItem();
            this._mnuColorPlot = new ToolStripMenuItem();
            this._mnuChange = new ToolStripMenuItem();
            this._mnuChangeAdditive = new ToolStripMenuItem();
            this._mnuChangeRatio = new ToolStripMenuItem();
            this._menuChangeAnd = new ToolStripMenuItem();
            this._mnuChangeOr = new ToolStripMenuItem();
            this._mnuChangeXOr = new ToolStripMenuItem();
            this._miCMExistingSolvers = new ToolStripMenuItem();
            this._miCMFunctionNodes = new ToolStripMenuItem();
            this._miCMLogicNodes = new ToolStripMenuItem();
            this._tlsLogicMenu = new ToolStrip();
            this._tbSolvers = new ToolStripDropDownButton();
            this._miExisting = new ToolStripMenuItem();
            this._tsFunction = new ToolStripDropDownButton();
            this._tsLogic = new ToolStripDropDownButton();
            this._mnuRatio = new ToolStripMenuItem();
            this._mnuAdditive = new ToolStripMenuItem();
            this._mnuAnd = new ToolStripMenuItem();
            this._mnuOr = new ToolStripMenuItem();
            this._mnuXOr = new ToolStripMenuItem();
            this.toolStripSeparator1 = new ToolStripSeparator();
            this.toolStripSeparator2 = new ToolStripSeparator();
            this._tsPanningMode = new ToolStripButton();
            this._tsDelete = new ToolStripButton();
            this._tsbShowSidebar = new ToolStripButton();
            this._pnlSubContent = new Panel();
            this._pgSolverProperties = new PropertyGrid();
            this._lblSidePanelTitle = new Label();
            this._pnlCurrentlySelected = new Panel();
            this._weightSelectedNode = new WeightSliderControl();
            this.label5 = new Label();
            this._btnExpandSliders = new Button();
            this._pnlTop.SuspendLayout();
            this._pnlBottom.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this._updnCompareRatio.BeginInit();
            this._updnShortThreshold.BeginInit();
            this._updnLongThreshold.BeginInit();
            this._pnlInnerTop.SuspendLayout();
            this._splitContainer.Panel1.SuspendLayout();
            this._splitContainer.Panel2.SuspendLayout();
            this._splitContainer.SuspendLayout();
            this._mnuContextMenu.SuspendLayout();
            this._tlsLogicMenu.SuspendLayout();
            this._pnlSubContent.SuspendLayout();
            this._pnlCurrentlySelected.SuspendLayout();
            this.SuspendLayout();
            // 
            // _pnlTop
            // 
            this._pnlTop.AutoSize = true;
            this._pnlTop.Controls.Add(this._pnlBottom);
            this._pnlTop.Controls.Add(this._pnlInnerTop);
            this._pnlTop.Dock = DockStyle.Top;
            this._pnlTop.Location = new Point(0, 0);
            this._pnlTop.Name = "_pnlTop";
            this._pnlTop.Size = new Size(1012, 130);
            this._pnlTop.TabIndex = 0;
            // 
            // _pnlBottom
            // 
            this._pnlBottom.AutoSize = true;
            this._pnlBottom.Controls.Add(this.groupBox2);
            this._pnlBottom.Controls.Add(this._txtDescription);
            this._pnlBottom.Controls.Add(this.label2);
            this._pnlBottom.Dock = DockStyle.Fill;
            this._pnlBottom.Location = new Point(0, 39);
            this._pnlBottom.Name = "_pnlBottom";
            this._pnlBottom.Padding = new Padding(0, 3, 0, 5);
            this._pnlBottom.Size = new Size(1012, 91);
            this._pnlBottom.TabIndex = 18;
            // 
            // groupBox2
            // 
            this.groupBox2.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
            this.groupBox2.Controls.Add(this._chkOverrideThreshold);
            this.groupBox2.Controls.Add(this._updnCompareRatio);
            this.groupBox2.Controls.Add(this._chkCompareLongShort);
            this.groupBox2.Controls.Add(this._chkLockShortLongThreshold);
            this.groupBox2.Controls.Add(this.label4);
            this.groupBox2.Controls.Add(this._updnShortThreshold);
            this.groupBox2.Controls.Add(this.label3);
            this.groupBox2.Controls.Add(this._updnLongThreshold);
            this.groupBox2.Location = new Point(768, 0);
            this.groupBox2.Margin = new Padding(3, 5, 3, 3);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Padding = new Padding(3, 5, 3, 3);
            this.groupBox2.Size = new Size(237, 83);
            this.groupBox2.TabIndex = 19;
            this.groupBox2.TabStop = false;
            // 
            // _chkOverrideThreshold
            // 
            this._chkOverrideThreshold.AutoSize = true;
            this._chkOverrideThreshold.Location = new Point(8, 1);
            this._chkOverrideThreshold.Name = "_chkOverrideThreshold";
            this._chkOverrideThreshold.Padding = new Padding(5, 0, 0, 0);
            this._chkOverrideThreshold.Size = new Size(178, 17);
            this._chkOverrideThreshold.TabIndex = 23;
            this._chkOverrideThreshold.Text = "Override Confidence Threshold";
            this._chkOverrideThreshold.UseVisualStyleBackColor = true;
            this._chkOverrideThreshold.CheckedChanged += this._chkOverrideThreshold_CheckedChanged;
            // 
            // _updnCompareRatio
            // 
            this._updnCompareRatio.DecimalPlaces = 1;
            this._updnCompareRatio.Increment = new decimal(new int[4] { 1, 0, 0, 65536 });
            this._updnCompareRatio.Location = new Point(144, 53);
            this._updnCompareRatio.Maximum = new decimal(new int[4] { 15, 0, 0, 0 });
            this._updnCompareRatio.Minimum = new decimal(new int[4] { 1, 0, 0, 65536 });
            this._updnCompareRatio.Name = "_updnCompareRatio";
            this._updnCompareRatio.Size = new Size(52, 20);
            this._updnCompareRatio.TabIndex = 22;
            this._updnCompareRatio.Value = new decimal(new int[4] { 1, 0, 0, 65536 });
            this._updnCompareRatio.ValueChanged += this._updnCompareRatio_ValueChanged;
            // 
            // _chkCompareLongShort
            // 
            this._chkCompareLongShort.AutoSize = true;
            this._chkCompareLongShort.Location = new Point(45, 55);
            this._chkCompareLongShort.Name = "_chkCompareLongShort";
            this._chkCompareLongShort.Size = new Size(96, 17);
            this._chkCompareLongShort.TabIndex = 21;
            this._chkCompareLongShort.Text = "Compare Ratio";
            this._chkCompareLongShort.UseVisualStyleBackColor = true;
            this._chkCompareLongShort.CheckedChanged += this._chkCompareLongShort_CheckedChanged;
            // 
            // _chkLockShortLongThreshold
            // 
            this._chkLockShortLongThreshold.Appearance = Appearance.Button;
            this._chkLockShortLongThreshold.AutoSize = true;
            this._chkLockShortLongThreshold.Image = Resources.sync;
            this._chkLockShortLongThreshold.Location = new Point(105, 23);
            this._chkLockShortLongThreshold.Name = "_chkLockShortLongThreshold";
            this._chkLockShortLongThreshold.Size = new Size(22, 22);
            this._chkLockShortLongThreshold.TabIndex = 20;
            this._chkLockShortLongThreshold.UseVisualStyleBackColor = true;
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new Point(135, 28);
            this.label4.Name = "label4";
            this.label4.Size = new Size(32, 13);
            this.label4.TabIndex = 19;
            this.label4.Text = "Short";
            // 
            // _updnShortThreshold
            // 
            this._updnShortThreshold.DecimalPlaces = 2;
            this._updnShortThreshold.Increment = new decimal(new int[4] { 1, 0, 0, 131072 });
            this._updnShortThreshold.Location = new Point(170, 24);
            this._updnShortThreshold.Maximum = new decimal(new int[4] { 1, 0, 0, 0 });
            this._updnShortThreshold.Name = "_updnShortThreshold";
            this._updnShortThreshold.Size = new Size(52, 20);
            this._updnShortThreshold.TabIndex = 18;
            this._updnShortThreshold.ValueChanged += this._updnShortThreshold_ValueChanged;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new Point(10, 28);
            this.label3.Name = "label3";
            this.label3.Size = new Size(31, 13);
            this.label3.TabIndex = 16;
            this.label3.Text = "Long";
            // 
            // _updnLongThreshold
            // 
            this._updnLongThreshold.DecimalPlaces = 2;
            this._updnLongThreshold.Increment = new decimal(new int[4] { 1, 0, 0, 131072 });
            this._updnLongThreshold.Location = new Point(44, 24);
            this._updnLongThreshold.Maximum = new decimal(new int[4] { 1, 0, 0, 0 });
            this._updnLongThreshold.Name = "_updnLongThreshold";
            this._updnLongThreshold.Size = new Size(52, 20);
            this._updnLongThreshold.TabIndex = 17;
            this._updnLongThreshold.ValueChanged += this._updnLongThreshold_ValueChanged;
            // 
            // _txtDescription
            // 
            this._txtDescription.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right)));
            this._txtDescription.Location = new Point(73, 6);
            this._txtDescription.Multiline = true;
            this._txtDescription.Name = "_txtDescription";
            this._txtDescription.ScrollBars = ScrollBars.Vertical;
            this._txtDescription.Size = new Size(678, 77);
            this._txtDescription.TabIndex = 1;
            this._txtDescription.TextChanged += this._txtDescription_TextChanged;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new Point(7, 6);
            this.label2.Name = "label2";
            this.label2.Size = new Size(60, 13);
            this.label2.TabIndex = 15;
            this.label2.Text = "Description";
            this.label2.TextAlign = ContentAlignment.TopRight;
            // 
            // _pnlInnerTop
            // 
            this._pnlInnerTop.Controls.Add(this._btnNew);
            this._pnlInnerTop.Controls.Add(this._btnHideDescription);
            this._pnlInnerTop.Controls.Add(this._cmbName);
            this._pnlInnerTop.Controls.Add(this._btnRemove);
            this._pnlInnerTop.Controls.Add(this.label1);
            this._pnlInnerTop.Controls.Add(this._btnCopy);
            this._pnlInnerTop.Dock = DockStyle.Top;
            this._pnlInnerTop.Location = new Point(0, 0);
            this._pnlInnerTop.Name = "_pnlInnerTop";
            this._pnlInnerTop.Size = new Size(1012, 39);
            this._pnlInnerTop.TabIndex = 17;
            // 
            // _btnNew
            // 
            this._btnNew.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
            this._btnNew.Image = Resources.asterisk_yellow;
            this._btnNew.Location = new Point(768, 5);
            this._btnNew.Name = "_btnNew";
            this._btnNew.Size = new Size(75, 25);
            this._btnNew.TabIndex = 4;
            this._btnNew.Text = "&New";
            this._btnNew.TextAlign = ContentAlignment.MiddleLeft;
            this._btnNew.TextImageRelation = TextImageRelation.ImageBeforeText;
            this._btnNew.UseVisualStyleBackColor = true;
            this._btnNew.Click += this._btnNew_Click;
            // 
            // _btnHideDescription
            // 
            this._btnHideDescription.FlatAppearance.BorderColor = SystemColors.MenuHighlight;
            this._btnHideDescription.FlatAppearance.BorderSize = 0;
            this._btnHideDescription.FlatAppearance.MouseDownBackColor = SystemColors.MenuHighlight;
            this._btnHideDescription.FlatAppearance.MouseOverBackColor = SystemColors.MenuHighlight;
            this._btnHideDescription.FlatStyle = FlatStyle.Flat;
            this._btnHideDescription.Image = Resources.arrow_state_blue_collapsed;
            this._btnHideDescription.Location = new Point(3, 5);
            this._btnHideDescription.Name = "_btnHideDescription";
            this._btnHideDescription.Size = new Size(23, 23);
            this._btnHideDescription.TabIndex = 16;
            this._btnHideDescription.UseVisualStyleBackColor = true;
            this._btnHideDescription.Click += new System.EventHandler(_btnHideDescription_Click);
            // 
            // _cmbName
            // 
            this._cmbName.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right)));
            this._cmbName.FormattingEnabled = true;
            this._cmbName.Location = new Point(73, 7);
            this._cmbName.Name = "_cmbName";
            this._cmbName.Size = new Size(678, 21);
            this._cmbName.TabIndex = 0;
            this._cmbName.SelectedIndexChanged += new System.EventHandler(_cmbName_SelectedIndexChanged);
            this._cmbName.SelectionChangeCommitted += this._cmbName_SelectionChangeCommitted;
            this._cmbName.TextUpdate += this._cmbName_TextUpdate;
            this._cmbName.TextChanged += this._cmbName_TextChanged;
            this._cmbName.LostFocus += this._cmbName_SelectionChangeCommitted;
            // 
            // _btnRemove
            // 
            this._btnRemove.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
            this._btnRemove.Image = Resources.Trash;
            this._btnRemove.Location = new Point(930, 5);
            this._btnRemove.Name = "_btnRemove";
            this._btnRemove.Size = new Size(75, 25);
            this._btnRemove.TabIndex = 6;
            this._btnRemove.Text = "&Delete";
            this._btnRemove.TextAlign = ContentAlignment.MiddleLeft;
            this._btnRemove.TextImageRelation = TextImageRelation.ImageBeforeText;
            this._btnRemove.UseVisualStyleBackColor = true;
            this._btnRemove.Click += new System.EventHandler(_btnRemove_Click);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new Point(32, 10);
            this.label1.Name = "label1";
            this.label1.Size = new Size(35, 13);
            this.label1.TabIndex = 14;
            this.label1.Text = "Name";
            this.label1.TextAlign = ContentAlignment.TopRight;
            // 
            // _btnCopy
            // 
            this._btnCopy.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
            this._btnCopy.Image = Resources.Copy;
            this._btnCopy.Location = new Point(849, 5);
            this._btnCopy.Name = "_btnCopy";
            this._btnCopy.Size = new Size(75, 25);
            this._btnCopy.TabIndex = 5;
            this._btnCopy.Text = "&Copy";
            this._btnCopy.TextAlign = ContentAlignment.MiddleLeft;
            this._btnCopy.TextImageRelation = TextImageRelation.ImageBeforeText;
            this._btnCopy.UseVisualStyleBackColor = true;
            this._btnCopy.Click += new System.EventHandler(_btnCopy_Click);
            // 
            // _splitContainer
            // 
            this._splitContainer.Dock = DockStyle.Fill;
            this._splitContainer.FixedPanel = FixedPanel.Panel2;
            this._splitContainer.Location = new Point(0, 130);
            this._splitContainer.Name = "_splitContainer";
            // 
            // _splitContainer.Panel1
            // 
            this._splitContainer.Panel1.Controls.Add(this._crtNodes);
            this._splitContainer.Panel1.Controls.Add(this._tlsLogicMenu);
            this._splitContainer.Panel1MinSize = 0;
            // 
            // _splitContainer.Panel2
            // 
            this._splitContainer.Panel2.Controls.Add(this._pnlSubContent);
            this._splitContainer.Panel2.Controls.Add(this._pnlCurrentlySelected);
            this._splitContainer.Panel2MinSize = 0;
            this._splitContainer.Size = new Size(1012, 568);
            this._splitContainer.SplitterDistance = 735;
            this._splitContainer.TabIndex = 2;
            // 
            // _crtNodes
            // 
            this._crtNodes.AdditiveNodeFillColor = Color.FromArgb(120, 17, 17);
            this._crtNodes.AndNodeFillColor = Color.FromArgb(255, 174, 0);
            this._crtNodes.BackColor = Color.FromArgb(15, 44, 30);
            this._crtNodes.BorderStyle = BorderStyle.Fixed3D;
            this._crtNodes.ConnectorFillActivatedColor = Color.Green;
            this._crtNodes.ConnectorFillColor = Color.SlateGray;
            this._crtNodes.ConnectorHitZoneBleed = 3;
            this._crtNodes.ConnectorOutlineActivatedColor = Color.AntiqueWhite;
            this._crtNodes.ConnectorOutlineColor = Color.FromArgb(255, 255, 192);
            this._crtNodes.ConnectorTextColor = Color.FloralWhite;
            this._crtNodes.ContextMenuStrip = this._mnuContextMenu;
            this._crtNodes.DebugFont = new Font("Tahoma", 8F);
            this._crtNodes.DisabledFillColor = Color.Gainsboro;
            this._crtNodes.DisabledTextColor = Color.Gray;
            this._crtNodes.Dock = DockStyle.Fill;
            this._crtNodes.DrawShadow = true;
            this._crtNodes.EnableDrawDebug = false;
            this._crtNodes.FunctionNodeFillColor = Color.FromArgb(50, 60, 64);
            this._crtNodes.GridAlpha = ((byte)(32));
            this._crtNodes.GridPadding = 256;
            this._crtNodes.IfThenNodeFillColor = Color.White;
            this._crtNodes.LinkColor = Color.FromArgb(180, 180, 180);
            this._crtNodes.LinkEditableColor = Color.FromArgb(64, 255, 0);
            this._crtNodes.LinkHardness = 2F;
            this._crtNodes.LinkingCursor = Cursors.Cross;
            this._crtNodes.LinkVisualStyle = LinkVisualStyle.Bezier;
            this._crtNodes.Location = new Point(0, 25);
            this._crtNodes.MaxDistanceForLinking = 75D;
            this._crtNodes.MoveCursor = Cursors.SizeAll;
            this._crtNodes.Name = "_crtNodes";
            this._crtNodes.NodeConnectorFont = new Font("Tahoma", 7F);
            this._crtNodes.NodeConnectorTextZoomTreshold = 0.8F;
            this._crtNodes.NodeFillColor = Color.CadetBlue;
            this._crtNodes.NodeFillSelectedColor = Color.PowderBlue;
            this._crtNodes.NodeHeaderColor = Color.FromArgb(128, 0, 0, 0);
            this._crtNodes.NodeHeaderSize = 24;
            this._crtNodes.NodeOutlineColor = Color.FromArgb(180, 180, 180);
            this._crtNodes.NodeOutlineSelectedColor = Color.FromArgb(192, 160, 128);
            this._crtNodes.NodeScaledConnectorFont = new Font("Tahoma", 7F);
            this._crtNodes.NodeScaledTitleFont = new Font("Tahoma", 8F);
            this._crtNodes.NodeSignalInvalidColor = Color.FromArgb(255, 0, 0);
            this._crtNodes.NodeSignalValidColor = Color.FromArgb(0, 255, 0);
            this._crtNodes.NodeTextColor = Color.BurlyWood;
            this._crtNodes.NodeTextShadowColor = Color.FromArgb(64, 64, 64);
            this._crtNodes.NodeTitleFont = new Font("Tahoma", 8F);
            this._crtNodes.NodeTitleZoomThreshold = 0.5F;
            this._crtNodes.OrNodeFillColor = Color.FromArgb(0, 128, 42);
            this._crtNodes.PanMode = false;
            this._crtNodes.RatioNodeFillColor = Color.FromArgb(73, 66, 221);
            this._crtNodes.RelationalNodeFillColor = Color.Yellow;
            this._crtNodes.ScrollingCursor = Cursors.NoMove2D;
            this._crtNodes.SelectionFillColor = Color.FromArgb(64, 128, 90, 30);
            this._crtNodes.SelectionOutlineColor = Color.FromArgb(192, 255, 180, 60);
            this._crtNodes.ShowGrid = true;
            this._crtNodes.Size = new Size(735, 543);
            this._crtNodes.SmoothBehavior = true;
            this._crtNodes.TabIndex = 1;
            this._crtNodes.TruthTableFillColor = Color.LightSlateGray;
            this._crtNodes.XOrNodeFillColor = Color.Purple;
            // 
            // _mnuContextMenu
            // 
            this._mnuContextMenu.Items.AddRange(new ToolStripItem[8] { 
            this._mnuEnabled,
            this._mnuNot,
            this._mnuHedge,
            this._mnuColorPlot,
            this._mnuChange,
            this._miCMExistingSolvers,
            this._miCMFunctionNodes,
            this._miCMLogicNodes});
            this._mnuContextMenu.Name = "_mnuIcon";
            this._mnuContextMenu.Size = new Size(164, 180);
            // 
            // _mnuEnabled
            // 
            this._mnuEnabled.Checked = true;
            this._mnuEnabled.CheckOnClick = true;
            this._mnuEnabled.CheckState = CheckState.Checked;
            this._mnuEnabled.Name = "_mnuEnabled";
            this._mnuEnabled.Size = new Size(163, 22);
            this._mnuEnabled.Tag = true;
            this._mnuEnabled.Text = "&Enabled";
            this._mnuEnabled.Click += new System.EventHandler(_mnuEnabled_Click);
            // 
            // _mnuNot
            // 
            this._mnuNot.CheckOnClick = true;
            this._mnuNot.Image = Resources.invert;
            this._mnuNot.Name = "_mnuNot";
            this._mnuNot.Size = new Size(163, 22);
            this._mnuNot.Tag = true;
            this._mnuNot.Text = "\"Not\" (Invert)";
            this._mnuNot.Click += new System.EventHandler(_mnuNot_Click);
            // 
            // _mnuHedge
            // 
            this._mnuHedge.DropDownItems.AddRange(new ToolStripItem[2] { this._mnuVery, this._mnuSomewhat });
            this._mnuHedge.Image = ((Image)(resources.GetObject("_mnuHedge.Image")));
            this._mnuHedge.Name = "_mnuHedge";
            this._mnuHedge.Size = new Size(163, 22);
            this._mnuHedge.Tag = true;
            this._mnuHedge.Text = "&Hedge";
            // 
            // _mnuVery
            // 
            this._mnuVery.CheckOnClick = true;
            this._mnuVery.Name = "_mnuVery";
            this._mnuVery.Size = new Size(227, 22);
            this._mnuVery.Tag = true;
            this._mnuVery.Text = "\"Very\" (Squared)";
            this._mnuVery.Click += new System.EventHandler(_mnuVery_Click);
            // 
            // _mnuSomewhat
            // 
            this._mnuSomewhat.CheckOnClick = true;
            this._mnuSomewhat.Name = "_mnuSomewhat";
            this._mnuSomewhat.Size = new Size(227, 22);
            this._mnuSomewhat.Tag = true;
            this._mnuSomewhat.Text = "\"Somewhat\" (Square-rooted)";
            this._mnuSomewhat.Click += new System.EventHandler(_mnuSomewhat_Click);
            // 
            // _mnuColorPlot
            // 
            this._mnuColorPlot.Image = ((Image)(resources.GetObject("_mnuColorPlot.Image")));
            this._mnuColorPlot.Name = "_mnuColorPlot";
            this._mnuColorPlot.Size = new Size(163, 22);
            this._mnuColorPlot.Tag = true;
            this._mnuColorPlot.Text = "Plot &Color";
            // 
            // _mnuChange
            // 
            this._mnuChange.DropDownItems.AddRange(new ToolStripItem[5] { 
            this._mnuChangeAdditive,
            this._mnuChangeRatio,
            this._menuChangeAnd,
            this._mnuChangeOr,
            this._mnuChangeXOr});
            this._mnuChange.Image = Resources.arrow_circle_double;
            this._mnuChange.Name = "_mnuChange";
            this._mnuChange.ShowShortcutKeys = false;
            this._mnuChange.Size = new Size(163, 22);
            this._mnuChange.Tag = true;
            this._mnuChange.Text = "Change";
            // 
            // _mnuChangeAdditive
            // 
            this._mnuChangeAdditive.Image = Resources.Add16;
            this._mnuChangeAdditive.Name = "_mnuChangeAdditive";
            this._mnuChangeAdditive.Size = new Size(128, 22);
            this._mnuChangeAdditive.Tag = true;
            this._mnuChangeAdditive.Text = "Additive";
            this._mnuChangeAdditive.Click += new System.EventHandler(_mnuChangeAdditive_Click);
            // 
            // _mnuChangeRatio
            // 
            this._mnuChangeRatio.Image = Resources.RatioPie16;
            this._mnuChangeRatio.Name = "_mnuChangeRatio";
            this._mnuChangeRatio.Size = new Size(128, 22);
            this._mnuChangeRatio.Tag = true;
            this._mnuChangeRatio.Text = "Ratio";
            this._mnuChangeRatio.Click += new System.EventHandler(_mnuChangeRatio_Click);
            // 
            // _menuChangeAnd
            // 
            this._menuChangeAnd.Image = Resources.And16;
            this._menuChangeAnd.Name = "_menuChangeAnd";
            this._menuChangeAnd.Size = new Size(128, 22);
            this._menuChangeAnd.Tag = true;
            this._menuChangeAnd.Text = "And (Min)";
            this._menuChangeAnd.Click += new System.EventHandler(_menuChangeAnd_Click);
            // 
            // _mnuChangeOr
            // 
            this._mnuChangeOr.Image = Resources.Or16;
            this._mnuChangeOr.Name = "_mnuChangeOr";
            this._mnuChangeOr.Size = new Size(128, 22);
            this._mnuChangeOr.Tag = true;
            this._mnuChangeOr.Text = "Or (Max)";
            this._mnuChangeOr.Click += new System.EventHandler(_mnuChangeOr_Click);
            // 
            // _mnuChangeXOr
            // 
            this._mnuChangeXOr.Name = "_mnuChangeXOr";
            this._mnuChangeXOr.Size = new Size(128, 22);
            this._mnuChangeXOr.Text = "XOr";
            this._mnuChangeXOr.Click += new System.EventHandler(_mnuChangeXOr_Click);
            // 
            // _miCMExistingSolvers
            // 
            this._miCMExistingSolvers.Image = Resources.AddCircle;
            this._miCMExistingSolvers.Name = "_miCMExistingSolvers";
            this._miCMExistingSolvers.Size = new Size(163, 22);
            this._miCMExistingSolvers.Tag = "False";
            this._miCMExistingSolvers.Text = "&Existing Solvers";
            // 
            // _miCMFunctionNodes
            // 
            this._miCMFunctionNodes.Image = Resources.two_gears;
            this._miCMFunctionNodes.Name = "_miCMFunctionNodes";
            this._miCMFunctionNodes.Size = new Size(163, 22);
            this._miCMFunctionNodes.Tag = "False";
            this._miCMFunctionNodes.Text = "&Functions Nodes";
            // 
            // _miCMLogicNodes
            // 
            this._miCMLogicNodes.Image = Resources.chart_organisation;
            this._miCMLogicNodes.Name = "_miCMLogicNodes";
            this._miCMLogicNodes.Size = new Size(163, 22);
            this._miCMLogicNodes.Tag = "False";
            this._miCMLogicNodes.Text = "&Logic Nodes";
            // 
            // _tlsLogicMenu
            // 
            this._tlsLogicMenu.BackColor = SystemColors.ControlLight;
            this._tlsLogicMenu.GripStyle = ToolStripGripStyle.Hidden;
            this._tlsLogicMenu.Items.AddRange(new ToolStripItem[7] { 
            this._tbSolvers,
            this._tsFunction,
            this._tsLogic,
            this.toolStripSeparator2,
            this._tsPanningMode,
            this._tsDelete,
            this._tsbShowSidebar});
            this._tlsLogicMenu.Location = new Point(0, 0);
            this._tlsLogicMenu.Name = "_tlsLogicMenu";
            this._tlsLogicMenu.Size = new Size(735, 25);
            this._tlsLogicMenu.TabIndex = 2;
            this._tlsLogicMenu.Text = "toolStrip1";
            // 
            // _tbSolvers
            // 
            this._tbSolvers.DropDownItems.AddRange(new ToolStripItem[1] { this._miExisting });
            this._tbSolvers.Image = ((Image)(resources.GetObject("_tbSolvers.Image")));
            this._tbSolvers.ImageTransparentColor = Color.Magenta;
            this._tbSolvers.Name = "_tbSolvers";
            this._tbSolvers.Size = new Size(105, 22);
            this._tbSolvers.Text = "Solver Nodes";
            this._tbSolvers.ToolTipText = "Select confidence solver to add to node graph.";
            // 
            // _miExisting
            // 
            this._miExisting.Image = Resources.AddCircle;
            this._miExisting.Name = "_miExisting";
            this._miExisting.Size = new Size(151, 22);
            this._miExisting.Text = "&Existing Nodes";
            // 
            // _tsFunction
            // 
            this._tsFunction.Image = Resources.two_gears;
            this._tsFunction.ImageTransparentColor = Color.Magenta;
            this._tsFunction.Name = "_tsFunction";
            this._tsFunction.Size = new Size(120, 22);
            this._tsFunction.Text = "Function Nodes";
            this._tsFunction.ToolTipText = "Select function nodes to add to the graph";
            // 
            // _tsLogic
            // 
            this._tsLogic.DropDownItems.AddRange(new ToolStripItem[6] { 
            this._mnuRatio,
            this._mnuAdditive,
            this._mnuAnd,
            this._mnuOr,
            this._mnuXOr,
            this.toolStripSeparator1});
            this._tsLogic.Image = Resources.chart_organisation;
            this._tsLogic.ImageTransparentColor = Color.Magenta;
            this._tsLogic.Name = "_tsLogic";
            this._tsLogic.Size = new Size(102, 22);
            this._tsLogic.Text = "Logic Nodes";
            this._tsLogic.ToolTipText = "Select logic node to add to node graph";
            // 
            // _mnuRatio
            // 
            this._mnuRatio.Image = Resources.RatioPie16;
            this._mnuRatio.Name = "_mnuRatio";
            this._mnuRatio.ShortcutKeys = ((Keys)((Keys.Control | Keys.R)));
            this._mnuRatio.Size = new Size(203, 22);
            this._mnuRatio.Tag = ELogicOperationType.Ratio;
            this._mnuRatio.Text = "Ratio Node";
            this._mnuRatio.Click += this.OnAddLogicNode;
            // 
            // _mnuAdditive
            // 
            this._mnuAdditive.Image = Resources.Add16;
            this._mnuAdditive.Name = "_mnuAdditive";
            this._mnuAdditive.ShortcutKeys = ((Keys)((Keys.Control | Keys.A)));
            this._mnuAdditive.Size = new Size(203, 22);
            this._mnuAdditive.Tag = ELogicOperationType.Additive;
            this._mnuAdditive.Text = "Additive Node";
            this._mnuAdditive.Click += this.OnAddLogicNode;
            // 
            // _mnuAnd
            // 
            this._mnuAnd.Image = Resources.And16;
            this._mnuAnd.Name = "_mnuAnd";
            this._mnuAnd.ShortcutKeys = ((Keys)((Keys.Control | Keys.N)));
            this._mnuAnd.Size = new Size(203, 22);
            this._mnuAnd.Tag = ELogicOperationType.And;
            this._mnuAnd.Text = "And (Min) Node";
            this._mnuAnd.Click += this.OnAddLogicNode;
            // 
            // _mnuOr
            // 
            this._mnuOr.Image = Resources.Or16;
            this._mnuOr.Name = "_mnuOr";
            this._mnuOr.ShortcutKeys = ((Keys)((Keys.Control | Keys.O)));
            this._mnuOr.Size = new Size(203, 22);
            this._mnuOr.Tag = ELogicOperationType.Or;
            this._mnuOr.Text = "Or (Max) Node";
            this._mnuOr.Click += this.OnAddLogicNode;
            // 
            // _mnuXOr
            // 
            this._mnuXOr.Image = Resources.XOr16;
            this._mnuXOr.Name = "_mnuXOr";
            this._mnuXOr.ShortcutKeys = ((Keys)((Keys.Control | Keys.E)));
            this._mnuXOr.Size = new Size(203, 22);
            this._mnuXOr.Tag = ELogicOperationType.XOr;
            this._mnuXOr.Text = "XOr Node";
            this._mnuXOr.Click += this.OnAddLogicNode;
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new Size(200, 6);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new Size(6, 25);
            // 
            // _tsPanningMode
            // 
            this._tsPanningMode.CheckOnClick = true;
            this._tsPanningMode.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this._tsPanningMode.Image = Resources.handtool;
            this._tsPanningMode.ImageTransparentColor = Color.Magenta;
            this._tsPanningMode.Name = "_tsPanningMode";
            this._tsPanningMode.Size = new Size(23, 22);
            this._tsPanningMode.Text = "Pan";
            this._tsPanningMode.ToolTipText = "Toggle panning mode";
            this._tsPanningMode.Click += new System.EventHandler(_tsPanningMode_Click);
            // 
            // _tsDelete
            // 
            this._tsDelete.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this._tsDelete.Image = Resources.Trash;
            this._tsDelete.ImageTransparentColor = Color.Magenta;
            this._tsDelete.Name = "_tsDelete";
            this._tsDelete.Size = new Size(23, 22);
            this._tsDelete.Text = "Delete";
            this._tsDelete.ToolTipText = "Delete selected nodes.";
            this._tsDelete.Click += new System.EventHandler(_tsDelete_Click);
            // 
            // _tsbShowSidebar
            // 
            this._tsbShowSidebar.Alignment = ToolStripItemAlignment.Right;
            this._tsbShowSidebar.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this._tsbShowSidebar.Image = Resources.arrow_state_visible;
            this._tsbShowSidebar.ImageTransparentColor = Color.Magenta;
            this._tsbShowSidebar.Name = "_tsbShowSidebar";
            this._tsbShowSidebar.Size = new Size(23, 22);
            this._tsbShowSidebar.Text = "Expand / Collapse Sidebar";
            this._tsbShowSidebar.Click += new System.EventHandler(_tsbShowSidebar_Click);
            // 
            // _pnlSubContent
            // 
            this._pnlSubContent.AutoScroll = true;
            this._pnlSubContent.BackColor = SystemColors.Control;
            this._pnlSubContent.BorderStyle = BorderStyle.FixedSingle;
            this._pnlSubContent.Controls.Add(this._btnExpandSliders);
            this._pnlSubContent.Controls.Add(this._pgSolverProperties);
            this._pnlSubContent.Controls.Add(this._lblSidePanelTitle);
            this._pnlSubContent.Dock = DockStyle.Fill;
            this._pnlSubContent.Location = new Point(0, 96);
            this._pnlSubContent.Name = "_pnlSubContent";
            this._pnlSubContent.Padding = new Padding(10, 10, 10, 3);
            this._pnlSubContent.Size = new Size(273, 472);
            this._pnlSubContent.TabIndex = 11;
            // 
            // _pgSolverProperties
            // 
            this._pgSolverProperties.BackColor = SystemColors.Control;
            this._pgSolverProperties.Dock = DockStyle.Fill;
            this._pgSolverProperties.LineColor = SystemColors.InactiveCaption;
            this._pgSolverProperties.Location = new Point(10, 27);
            this._pgSolverProperties.Name = "_pgSolverProperties";
            this._pgSolverProperties.Size = new Size(251, 440);
            this._pgSolverProperties.TabIndex = 0;
            this._pgSolverProperties.ToolbarVisible = false;
            this._pgSolverProperties.Visible = false;
            this._pgSolverProperties.PropertyValueChanged += this._pgSolverProperties_PropertyValueChanged;
            // 
            // _lblSidePanelTitle
            // 
            this._lblSidePanelTitle.BackColor = Color.AliceBlue;
            this._lblSidePanelTitle.BorderStyle = BorderStyle.FixedSingle;
            this._lblSidePanelTitle.Cursor = Cursors.Hand;
            this._lblSidePanelTitle.Dock = DockStyle.Top;
            this._lblSidePanelTitle.ForeColor = Color.MidnightBlue;
            this._lblSidePanelTitle.Location = new Point(10, 10);
            this._lblSidePanelTitle.Name = "_lblSidePanelTitle";
            this._lblSidePanelTitle.Size = new Size(251, 17);
            this._lblSidePanelTitle.TabIndex = 1;
            this._lblSidePanelTitle.Text = "No Node Selected";
            this._lblSidePanelTitle.TextAlign = ContentAlignment.MiddleCenter;
            this._lblSidePanelTitle.Click += new System.EventHandler(_btnExpandSliders_Click);
            // 
            // _pnlCurrentlySelected
            // 
            this._pnlCurrentlySelected.AutoSize = true;
            this._pnlCurrentlySelected.BackColor = Color.LightSlateGray;
            this._pnlCurrentlySelected.BorderStyle = BorderStyle.Fixed3D;
            this._pnlCurrentlySelected.Controls.Add(this._weightSelectedNode);
            this._pnlCurrentlySelected.Controls.Add(this.label5);
            this._pnlCurrentlySelected.Dock = DockStyle.Top;
            this._pnlCurrentlySelected.Location = new Point(0, 0);
            this._pnlCurrentlySelected.Name = "_pnlCurrentlySelected";
            this._pnlCurrentlySelected.Padding = new Padding(5, 5, 5, 10);
            this._pnlCurrentlySelected.Size = new Size(273, 96);
            this._pnlCurrentlySelected.TabIndex = 1;
            this._pnlCurrentlySelected.Visible = false;
            // 
            // _weightSelectedNode
            // 
            this._weightSelectedNode.AutoSize = true;
            this._weightSelectedNode.BackColor = SystemColors.Control;
            this._weightSelectedNode.BorderStyle = BorderStyle.FixedSingle;
            this._weightSelectedNode.Dock = DockStyle.Top;
            this._weightSelectedNode.ForeColor = SystemColors.ControlText;
            this._weightSelectedNode.Location = new Point(5, 22);
            this._weightSelectedNode.MaximumSize = new Size(2800, 60);
            this._weightSelectedNode.MinimumSize = new Size(100, 60);
            this._weightSelectedNode.Name = "_weightSelectedNode";
            this._weightSelectedNode.Node = null;
            this._weightSelectedNode.Padding = new Padding(2);
            this._weightSelectedNode.Size = new Size(259, 60);
            this._weightSelectedNode.TabIndex = 10;
            this._weightSelectedNode.Template = null;
            // 
            // label5
            // 
            this.label5.BackColor = Color.AliceBlue;
            this.label5.BorderStyle = BorderStyle.FixedSingle;
            this.label5.Dock = DockStyle.Top;
            this.label5.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((System.Byte)(0)));
            this.label5.ForeColor = Color.MidnightBlue;
            this.label5.Location = new Point(5, 5);
            this.label5.Margin = new Padding(3, 0, 3, 5);
            this.label5.Name = "label5";
            this.label5.Size = new Size(259, 17);
            this.label5.TabIndex = 11;
            this.label5.Text = "Selected Node";
            this.label5.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // _btnExpandSliders
            // 
            this._btnExpandSliders.BackColor = Color.AliceBlue;
            this._btnExpandSliders.Cursor = Cursors.Hand;
            this._btnExpandSliders.FlatAppearance.BorderColor = SystemColors.MenuHighlight;
            this._btnExpandSliders.FlatAppearance.BorderSize = 0;
            this._btnExpandSliders.FlatAppearance.MouseDownBackColor = SystemColors.MenuHighlight;
            this._btnExpandSliders.FlatAppearance.MouseOverBackColor = SystemColors.MenuHighlight;
            this._btnExpandSliders.FlatStyle = FlatStyle.Flat;
            this._btnExpandSliders.Image = Resources.arrow_state_blue_collapsed;
            this._btnExpandSliders.Location = new Point(13, 13);
            this._btnExpandSliders.Name = "_btnExpandSliders";
            this._btnExpandSliders.Size = new Size(20, 11);
            this._btnExpandSliders.TabIndex = 17;
            this._btnExpandSliders.UseVisualStyleBackColor = false;
            this._btnExpandSliders.Click += new System.EventHandler(_btnExpandSliders_Click);
            // 
            // LogicTemplateEditorControl
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this._splitContainer);
            this.Controls.Add(this._pnlTop);
            this.Name = "LogicTemplateEditorControl";
            this.Size = new Size(1012, 698);
            this._pnlTop.ResumeLayout(false);
            this._pnlTop.PerformLayout();
            this._pnlBottom.ResumeLayout(false);
            this._pnlBottom.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this._updnCompareRatio.EndInit();
            this._updnShortThreshold.EndInit();
            this._updnLongThreshold.EndInit();
            this._pnlInnerTop.ResumeLayout(false);
            this._pnlInnerTop.PerformLayout();
            this._splitContainer.Panel1.ResumeLayout(false);
            this._splitContainer.Panel1.PerformLayout();
            this._splitContainer.Panel2.ResumeLayout(false);
            this._splitContainer.Panel2.PerformLayout();
            this._splitContainer.ResumeLayout(false);
            this._mnuContextMenu.ResumeLayout(false);
            this._tlsLogicMenu.ResumeLayout(false);
            this._tlsLogicMenu.PerformLayout();
            this._pnlSubContent.ResumeLayout(false);
            this._pnlCurrentlySelected.ResumeLayout(false);
            this._pnlCurrentlySelected.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        /// <summary>
        /// Checks the validity of the currently loaded template.
        /// </summary>
        private void IntegrityCheck()
        {
            // Holds the template lock for the whole check, including any repair made by the
            // exception handler.
            lock (_Template)
            {
                // An empty issue list means the template passed, and the method returns without
                // doing anything.
                List<IIntegrityIssue> listIssues = _Template.CheckIntegrity(out string strMessage);
                if (listIssues.Count > 0)
                {
                    BloodHoundTemplateIntegrityException integrityException = new BloodHoundTemplateIntegrityException(listIssues);

                    // The handler gets a chance to deal with the issues. If it reports success,
                    // the template is checked again, and any issues that remain are thrown as a
                    // new exception.
                    if (BloodHoundExceptionHandler.HandleException(integrityException, _Template, this, false))
                    {
                        listIssues = _Template.CheckIntegrity(out strMessage);
                        if (listIssues.Count > 0)
                        {
                            throw new BloodHoundTemplateIntegrityException(listIssues);
                        }
                    }
                    else
                    {
                        // The handler did not deal with the issues, so the original exception is
                        // thrown to the caller.
                        throw integrityException;
                    }
                }
            }
        }

        /// <summary>
        /// Collects into ids the ID of every non-null descendant of l, going down through
        /// ChildNodes recursively.
        /// </summary>
        private void IntegrityCheckAddChildNodes(LogicNode l, HashSet<int> ids)
        {
            if (l.HasChildren && l.ChildNodes != null)
            {
                foreach (LogicNode child in l.ChildNodes)
                {
                    if (child != null)
                    {
                        if (!ids.Contains(child.ID))
                        {
                            ids.Add(child.ID);
                        }

                        // It recurses into each child whether or not the child's ID was already in
                        // the set.
                        IntegrityCheckAddChildNodes(child, ids);
                    }
                }
            }
        }

        /// <summary>
        /// Places a new graph node that reads the value of an existing solver, taken from the
        /// clicked item's Tag. The node starts as an orphan, not linked into the tree.
        /// </summary>
        private void OnAddExistingSolverNode(object sender, EventArgs e)
        {
            if (sender is ToolStripItem)
            {
                ToolStripItem item = (sender as ToolStripItem);
                ConfidenceSolver solver = item.Tag as ConfidenceSolver;

                Point placement = this.CalculateNodePlacementFromMenuClick(item);
                if (_Template != null)
                {
                    lock (_Template)
                    {
                        // The factory gets the LogicSolverValueNode type and the solver ID, so the
                        // new node reads that existing solver.
                        NodeBHNodeFactory factory = new NodeBHNodeFactory(typeof(LogicSolverValueNode), _Template.SelectedLogicTemplate, _Template, _crtNodes.View, solver.ID);
                        NodeBHSolverNode solverView = (NodeBHSolverNode)factory.Create(placement.X, placement.Y);
                        _crtNodes.AddNode(solverView);
                        // Every newly added node goes into Orphans; OnLinkCreated takes it out
                        // when the node is linked into the tree.
                        _Template.SelectedLogicTemplate.Orphans.Add(solverView.LogicNode);

                        this.IntegrityCheck();
                    }
                }
            }
        }
        /// <summary>
        /// Adds a node whose kind comes from the clicked item's Tag: an ELogicOperationType for
        /// operation items, or a node Type for function and programmer items.
        /// </summary>
        private void OnAddLogicNode(object sender, EventArgs e)
        {
            if (sender is ToolStripItem)
            {
                ToolStripItem item = (sender as ToolStripItem);
                Point placement = this.CalculateNodePlacementFromMenuClick(item);
                if (_Template != null)
                {
                    lock (_Template)
                    {
                        // The -1 tells the factory that no solver ID applies to this node.
                        NodeBHNode nodeView = new NodeBHNodeFactory(item.Tag, _Template.SelectedLogicTemplate, _Template, _crtNodes.View, -1).Create(placement.X, placement.Y);
                        _crtNodes.AddNode(nodeView);

                        // Only NodeBHLogicNode results are recorded in Orphans; any other kind the
                        // factory makes is only added to the panel.
                        if (nodeView is NodeBHLogicNode)
                        {
                            NodeBHLogicNode newLogicNode = (NodeBHLogicNode)nodeView;
                            _Template.SelectedLogicTemplate.Orphans.Add(newLogicNode.LogicNode);
                        }

                        this.IntegrityCheck();
                    }
                }
            }
        }

        /// <summary>
        /// Creates a solver of the Type stored in the clicked item's Tag, adds it to the template,
        /// announces it through SolverAdded, and places a value node for it on the graph.
        /// </summary>
        private void OnAddNewSolver(object sender, EventArgs e)
        {
            if (sender is ToolStripItem)
            {
                ToolStripItem item = (sender as ToolStripItem);
                Type solverType = item.Tag as Type;
                Point placement = this.CalculateNodePlacementFromMenuClick(item);
                if (_Template != null)
                {
                    lock (_Template)
                    {
                        // Activator.CreateInstance needs a public parameterless constructor on the
                        // solver type.
                        ConfidenceSolver solver = Activator.CreateInstance(solverType) as ConfidenceSolver;
                        // Under multiple timeframes the item sits under a timeframe item whose Tag
                        // is that timeframe's index. With a single timeframe there is no such
                        // parent, and BarsIndex keeps the solver's default.
                        if (item.OwnerItem != null && item.OwnerItem.Tag != null && item.OwnerItem.Tag is int)
                        {
                            solver.BarsIndex = (int)item.OwnerItem.Tag;
                        }

                        // The solver must be in the template before the factory runs, because the
                        // factory receives only its ID.
                        _Template.AddSolver(solver);
                        if (SolverAdded != null)
                        {
                            SolverAdded(this, new SolverListChangedArgs(solver));
                        }

                        // now that we have a solver added, let's add a node for its value pin
                        NodeBHNodeFactory factory = new NodeBHNodeFactory(typeof(LogicSolverValueNode), _Template.SelectedLogicTemplate, _Template, _crtNodes.View, solver.ID);
                        NodeBHSolverNode solverView = (NodeBHSolverNode)factory.Create(placement.X, placement.Y);
                        _crtNodes.AddNode(solverView);
                        _Template.SelectedLogicTemplate.Orphans.Add(solverView.LogicNode);

                        this.IntegrityCheck();
                    }
                }

                // Rebuilt after the lock is released, so the new solver appears under Existing in
                // both menus.
                this.RebuildSolverMenus();
            }
        }

        /// <summary>
        /// Writes user-drawn links into the template. The Output side of a link is the consuming
        /// node and the Input side is the node feeding it. A link into the root node makes the
        /// feeding node the template's top Node, and any linked node is taken out of Orphans.
        /// </summary>
        private void OnLinkCreated(object sender, NodeGraphPanelLinkEventArgs e)
        {
            // During Rebuild, links come from RestoreNode re-creating the template's own tree, so
            // there is nothing to write back.
            if (!_bRebuilding)
            {
                List<LogicNode> changed = new List<LogicNode>();
                lock (_Template)
                {
                    foreach (NodeGraphLink link in e.Links)
                    {
                        ILogicNodeContainer nodeInput = link.Input.Parent as ILogicNodeContainer;

                        if (link.Output.Parent is ILogicNodeContainer)
                        {
                            ILogicNodeContainer nodeOutput = link.Output.Parent as ILogicNodeContainer;

                            // If the sidebar is showing the consuming node, a slider is added at
                            // once for the new input instead of rebuilding the whole sidebar.
                            if (_weightSelectedNode.Node != null && _weightSelectedNode.Node is NodeBHLogicNode && (_weightSelectedNode.Node == nodeOutput))
                            {
                                this.AddWeightSlider(nodeInput);
                                _lblSidePanelTitle.Text = Resources.ConnectedNodes;
                                // Moves the title label to the last child index, so it docks first
                                // and stays above the newly added slider.
                                _pnlSubContent.Controls.SetChildIndex(_lblSidePanelTitle, _pnlSubContent.Controls.Count - 1);
                                _pnlSubContent.Refresh();
                            }

                            // The consuming node's logic node is reported as changed, because its
                            // inputs changed.
                            changed.Add(nodeOutput.LogicNode);
                        }
                        else if (link.Output.Parent is NodeBHRootNode)
                        {
                            // A link into the result node sets the template's top logic node,
                            // which Rebuild later restores under the root.
                            _Template.SelectedLogicTemplate.Node = nodeInput.LogicNode;
                        }

                        // Runs for every link, so a node that had been an orphan leaves Orphans as
                        // soon as it is linked.
                        _Template.SelectedLogicTemplate.Orphans.Remove(nodeInput.LogicNode);
                    }
                }

                if (LogicChanged != null)
                {
                    LogicChanged(this, new LogicChangedEventArgs(_Template.SelectedLogicTemplate, changed));
                }

                // Runs after LogicChanged, so listeners are notified before the check can throw.
                this.IntegrityCheck();
            }
        }

        /// <summary>
        /// Reverses OnLinkCreated for each removed link. Unlinking from the root clears the
        /// template's top Node; otherwise the consuming node is reported as changed. The feeding
        /// node goes back into Orphans when it has no Output-type connection left.
        /// </summary>
        private void OnLinkDestroyed(object sender, NodeGraphPanelLinkEventArgs e)
        {
            if (!_bRebuilding)
            {
                List<LogicNode> changed = new List<LogicNode>();
                lock (_Template)
                {
                    foreach (NodeGraphLink link in e.Links)
                    {
                        ILogicNodeContainer nodeInput = link.Input.Parent as ILogicNodeContainer;
                        // Cutting the link into the result node leaves the template without a top
                        // logic node until a new link is drawn.
                        if (link.Output.Parent is NodeBHRootNode)
                        {
                            _Template.SelectedLogicTemplate.Node = null;
                        }
                        else
                        {
                            ILogicNodeContainer nodeOutput = link.Output.Parent as ILogicNodeContainer;
                            changed.Add(nodeOutput.LogicNode);
                        }

                        // A node that still has an Output-type connection, such as a second link,
                        // stays out of Orphans.
                        if (!link.Input.Parent.HasConnections(ConnectorType.Output))
                        {
                            _Template.SelectedLogicTemplate.Orphans.Add(nodeInput.LogicNode);
                        }
                    }
                }

                // Rebuilt fully here, because the removed input's slider has to go.
                this.RebuildSidebar();

                if (LogicChanged != null)
                {
                    LogicChanged(this, new LogicChangedEventArgs(_Template.SelectedLogicTemplate, changed));
                }

                this.IntegrityCheck();
            }
        }

        /// <summary>
        /// Records only the first node entered; later enters are ignored until OnMouseExitNode
        /// clears the field. Showing node mode makes the context menu act on this node.
        /// </summary>
        private void OnMouseEnteredNode(object sender, NodeGraphPanelNodeEventArgs e)
        {
            if (_nodeHovered == null)
            {
                _nodeHovered = e.Node;
                this.UpdateContextMenu(true);
            }
        }

        private void OnMouseExitNode(object sender, NodeGraphPanelNodeEventArgs e)
        {
            // Any exit clears the hovered node and returns the menu to graph mode, whichever node
            // was left.
            _nodeHovered = null;
            this.UpdateContextMenu(false);
        }
        /// <summary>
        /// A deleted node is removed from the orphans. Nodes that are still linked are expected to
        /// be removed from the tree through OnLinkDestroyed. The result node holds no logic node.
        /// </summary>
        private void OnNodeDeleted(object sender, NodeGraphPanelNodeEventArgs e)
        {
            if (!_bRebuilding && e.Node is ILogicNodeContainer)
            {
                lock (_Template)
                {
                    _Template.SelectedLogicTemplate.Orphans.Remove(((ILogicNodeContainer)e.Node).LogicNode);

                    this.IntegrityCheck();
                }

                if (LogicChanged != null)
                {
                    LogicChanged(this, new LogicChangedEventArgs(_Template.SelectedLogicTemplate));
                }
                // Rebuilt last, so the sidebar no longer shows the deleted node or its slider.
                this.RebuildSidebar();
            }
        }

        /// <summary>
        /// Passes property changes from the grid and from the sliders on to
        /// LogicNodePropertyChanged. The solver menus are rebuilt when a solver's Name changes, so
        /// their item text follows the new name.
        /// </summary>
        private void OnPropertyChanged(object sender, PropertyValueChangedEventArgs e)
        {
            if (this.LogicNodePropertyChanged != null)
            {
                this.LogicNodePropertyChanged(this, e);
            }
            // A slider's plot colour comes with null arguments: no grid item changed.
            if (e != null && e.ChangedItem.PropertyDescriptor.ComponentType == typeof(ConfidenceSolver) && e.ChangedItem.PropertyDescriptor.Name == nameof(ConfidenceSolver.Name))
            {
                this.RebuildSolverMenus();
            }
        }

        /// <summary>
        /// Saves the graph's position and zoom into the selected logic template, so Rebuild can
        /// restore the same view the next time the template is loaded.
        /// </summary>
        private void OnScrolling(object sender, NodeGraphPanelScrollingArgs e)
        {
            lock (_Template)
            {
                if (_Template.SelectedLogicTemplate != null)
                {
                    _Template.SelectedLogicTemplate.ViewX = e.ViewX;
                    _Template.SelectedLogicTemplate.ViewY = e.ViewY;
                    _Template.SelectedLogicTemplate.Zoom = e.Zoom;
                }
            }
        }

        /// <summary>
        /// Any selection change rebuilds the sidebar for the new selection.
        /// </summary>
        private void OnSelectionChanged(object sender, NodeGraphPanelSelectionEventArgs e)
        {
            this.RebuildSidebar();
        }

        /// <summary>
        /// An empty selection resets the sidebar to its no-node layout.
        /// </summary>
        private void OnSelectionCleared(object sender, NodeGraphPanelSelectionEventArgs e)
        {
            this.ClearSidebar();
        }

        /// <summary>
        /// Reports a slider weight change as a change to that slider's node. Nothing is raised
        /// while RebuildSidebar is creating sliders.
        /// </summary>
        private void OnWeightChanged(object sender, WeightChangedEventArgs e)
        {
            // Slider set-up inside RebuildSidebar can raise WeightChanged; the flag keeps those
            // events from reaching listeners.
            if (!_bRebuildingSidebar && LogicChanged != null)
            {
                LogicChanged(this, new LogicChangedEventArgs(_Template.SelectedLogicTemplate, e.Node.LogicNode));
            }
        }

        /// <summary>
        /// Fills each given menu collection with one item per creatable subclass of menuType, each
        /// tagged with its Type and wired to evHandler. Items from an earlier call are removed
        /// first, so calling it again does not duplicate entries.
        /// </summary>
        private void PopulateMenus(Type menuType, ToolStripItemCollection[] toolStripMenus, EventHandler evHandler)
        {
            // first remove duplicates
            List<ToolStripItem> toBeRemoved = new List<ToolStripItem>();
            // Removes any item whose Type tag is menuType or derives from it, in each collection.
            // Items tagged otherwise, such as the operation items, are kept.
            foreach (ToolStripItemCollection toolStripMenu in toolStripMenus)
            {
                toBeRemoved.Clear();
                foreach (ToolStripItem item in toolStripMenu)
                {
                    if (item.Tag is Type)
                    {
                        Type type = (Type)item.Tag;
                        // Items are collected first and removed after the loop, because a
                        // collection cannot be changed while it is being enumerated.
                        if (menuType.IsAssignableFrom(type))
                        {
                            toBeRemoved.Add(item);
                        }
                    }
                }

                foreach (ToolStripItem remove in toBeRemoved)
                {
                    toolStripMenu.Remove(remove);
                }
            }

            // now find new functions
            foreach (Type type in Assembly.GetAssembly(menuType).GetTypes().Where(s => s.IsSubclassOf(menuType) && !s.IsAbstract && s.IsPublic && s.IsVisible && BloodHoundLicense.FeatureSet.CanIncludeLogicNodeType(s)).OrderBy(s => s.GetDisplayNameFromAttributes()))
            {
                // The types come from the assembly that declares menuType: public, visible,
                // non-abstract subclasses allowed by the license feature set, sorted by display
                // name. Each type gets one item in every collection; passing two collections gives
                // two items per type, sharing the same Tag, handler and icon.
                ToolStripItem newItem = null;
                string name = type.GetDisplayNameFromAttributes();
                Image icon = Resources.ResourceManager.GetNodeIconFromResource(type.Name, 16, true);

                foreach (ToolStripItemCollection toolStripMenu in toolStripMenus)
                {
                    // The same display name, Tag, handler and icon are added to every collection,
                    // so the toolbar and context-menu entries behave the same.
                    newItem = toolStripMenu.Add(name);
                    if (newItem != null)
                    {
                        newItem.Tag = type;
                        newItem.Click += evHandler;

                        if (icon != null)
                        {
                            newItem.Image = icon;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Rebuilds the function-node entries in the toolbar dropdown and the context submenu. Both
        /// are shown only when the license allows function nodes.
        /// </summary>
        private void RebuildFunctionNodeMenus()
        {
            this._tsFunction.Visible = BloodHoundLicense.FeatureSet.UseFunctionNodes;

            // The context submenu is cleared completely. In the toolbar dropdown, only Type-tagged
            // items are replaced, by PopulateMenus.
            this._miCMFunctionNodes.DropDownItems.Clear();
            this._miCMFunctionNodes.Visible = BloodHoundLicense.FeatureSet.UseFunctionNodes;

            this.PopulateMenus(typeof(LogicFunctionNode), new ToolStripItemCollection[] { _tsFunction.DropDownItems, _miCMFunctionNodes.DropDownItems }, this.OnAddLogicNode);
        }

        /// <summary>
        /// Rebuilds the programmer-node entries under the toolbar's Logic Nodes dropdown and the
        /// context submenu. The five operation items in that dropdown stay, because PopulateMenus
        /// removes only Type-tagged items.
        /// </summary>
        private void RebuildProgrammerNodeMenus()
        {
            this.toolStripSeparator1.Visible = BloodHoundLicense.FeatureSet.UseProgrammerNodes;

            this._miCMLogicNodes.DropDownItems.Clear();
            this._miCMLogicNodes.Visible = BloodHoundLicense.FeatureSet.UseProgrammerNodes;

            this.PopulateMenus(typeof(LogicProgrammerNode), new ToolStripItemCollection[] { _tsLogic.DropDownItems, _miCMLogicNodes.DropDownItems }, this.OnAddLogicNode);
        }

        /// <summary>
        /// Fills the sidebar according to the graph selection. With none, or with only the root, it
        /// clears it. With one other node, it shows that node in the selected-node panel, the
        /// property grid where it applies, and a slider per input. With several, it shows one
        /// slider per selected logic node.
        /// </summary>
        private void RebuildSidebar()
        {
            // Set for the whole rebuild, so slider construction does not raise LogicChanged
            // through OnWeightChanged.
            _bRebuildingSidebar = true;

            if (_crtNodes.View.SelectedItems.Count == 0)
            {
                this.ClearSidebar();
            }
            else if (_crtNodes.View.SelectedItems.Count == 1)
            {
                NodeGraphNode selected = _crtNodes.View.SelectedItems[0];
                // The result node has no weight or properties, so it gets the empty sidebar.
                if (selected is NodeBHRootNode)
                {
                    this.ClearSidebar();
                }
                else
                {
                    // Locks redraw and suspends layout while many child controls change, so the
                    // panel repaints once at the end.
                    WinUtils.LockWindowUpdate(_splitContainer.Panel2);
                    _splitContainer.Panel2.SuspendLayout();
                    try
                    {
                        _pnlCurrentlySelected.Visible = true;
                        this.EnableSidePanel(true);
                        // Operational nodes show only sliders. Solver nodes show their solver in
                        // the property grid, and any other node shows its logic node.
                        if (selected is NodeBHOperationalNode)
                        {
                            _pgSolverProperties.Visible = false;
                        }
                        else
                        {
                            _pgSolverProperties.Visible = true;
                            if (selected is NodeBHSolverNode)
                            {
                                NodeBHSolverNode node = (NodeBHSolverNode)selected;
                                _pgSolverProperties.SelectedObject = node.Solver;
                            }
                            else
                            {
                                // Any single selection that is neither the root, an operational
                                // node nor a solver node is assumed to be a NodeBHLogicNode.
                                NodeBHLogicNode node = (NodeBHLogicNode)selected;
                                _pgSolverProperties.SelectedObject = node.LogicNode;
                            }
                        }

                        // The top slider always shows the selected node; the sliders below it show
                        // its inputs.
                        _weightSelectedNode.Node = (ILogicNodeContainer)selected;
                        // Removes only the sliders in the scrolling panel; the selected-node
                        // slider sits in another panel and stays.
                        this.RemoveWeightSliders();

                        bool bVisibleShown = false;

                        // A link whose Output side is the selected node comes from one of its
                        // inputs, so each such input gets a slider.
                        for (int i = _crtNodes.View.Links.Count - 1; i >= 0; i--)
                        {
                            if (_crtNodes.View.Links[i].Output.Parent == selected && _crtNodes.View.Links[i].Input.Parent is ILogicNodeContainer)
                            {
                                this.AddWeightSlider((ILogicNodeContainer)_crtNodes.View.Links[i].Input.Parent);
                                bVisibleShown = true;
                            }
                        }

                        // The title and the expand button appear only when at least one input
                        // slider was added.
                        _lblSidePanelTitle.Visible = bVisibleShown;
                        _btnExpandSliders.Visible = bVisibleShown;
                        _btnExpandSliders.Image = Resources.arrow_state_blue_expanded;
                        _lblSidePanelTitle.Text = Resources.ConnectedNodes;
                        // Moving the title to the last child index makes it dock first, above the
                        // sliders.
                        _pnlSubContent.Controls.SetChildIndex(_lblSidePanelTitle, _pnlSubContent.Controls.Count - 1);
                    }
                    catch (Exception)
                    {
                    }
                    finally
                    {
                        _pnlSubContent.Refresh();
                        _splitContainer.Panel2.ResumeLayout();
                        WinUtils.UnlockWindowUpdate(_splitContainer.Panel2);
                    }
                }
            }
            else if (_crtNodes.View.SelectedItems.Count > 1)
            {
                // Several nodes are selected: the single-node panel and the property grid are
                // hidden, and each selected logic node gets its own slider.
                WinUtils.LockWindowUpdate(_splitContainer.Panel2);
                _splitContainer.Panel2.SuspendLayout();
                try
                {
                    _pnlCurrentlySelected.Visible = false;
                    this.EnableSidePanel(true);
                    _pgSolverProperties.Visible = false;
                    this.RemoveWeightSliders();

                    // Non-logic selections, such as the result node, are skipped and get no
                    // slider.
                    for (int i = _crtNodes.View.SelectedItems.Count - 1; i >= 0; i--)
                    {
                        if (_crtNodes.View.SelectedItems[i] is ILogicNodeContainer)
                        {
                            ILogicNodeContainer container = (ILogicNodeContainer)_crtNodes.View.SelectedItems[i];
                            this.AddWeightSlider(container);
                        }
                    }

                    _lblSidePanelTitle.Visible = true;
                    _lblSidePanelTitle.Text = Resources.MultipleNodesSelected;

                    _pnlSubContent.Controls.SetChildIndex(_lblSidePanelTitle, _pnlSubContent.Controls.Count - 1);
                }
                catch (Exception)
                {
                }
                finally
                {
                    _pnlSubContent.Refresh();
                    _splitContainer.Panel2.ResumeLayout();
                    WinUtils.UnlockWindowUpdate(_splitContainer.Panel2);
                }
            }

            _bRebuildingSidebar = false;
        }
        /// <summary>
        /// Rebuilds the solver menus in the toolbar and the context menu. With several timeframes,
        /// which the license must allow, solver types and existing solvers are grouped under one
        /// item per timeframe. Otherwise they are listed flat.
        /// </summary>
        private void RebuildSolverMenus()
        {
            // _miExisting is kept as the first toolbar entry; its own dropdown is cleared and
            // refilled below.
            _tbSolvers.DropDownItems.Clear();
            _tbSolvers.DropDownItems.Add(_miExisting);
            _miExisting.DropDownItems.Clear();

            List<ToolStripItem> toRemove = new List<ToolStripItem>();
            // Removes context items tagged with a timeframe index, and items whose Type tag is
            // ConfidenceSolver or a base type of it. Items for derived solver types are removed by
            // the duplicate step in PopulateMenus when it runs on the context menu.
            foreach (ToolStripItem item in _mnuContextMenu.Items)
            {
                if ((item.Tag is Type && ((Type)item.Tag).IsAssignableFrom(typeof(ConfidenceSolver))) || item.Tag is int)
                {
                    toRemove.Add(item);
                }
            }

            foreach (ToolStripItem remove in toRemove)
            {
                _mnuContextMenu.Items.Remove(remove);
            }

            _miCMExistingSolvers.DropDownItems.Clear();

            // Each timeframe gets an item tagged with its index b in the toolbar and in the
            // context menu, each listing the solver types to create. OnAddNewSolver reads that
            // index into the new solver's BarsIndex.
            if (_Template.Timeframes.Count > 1 && BloodHoundLicense.FeatureSet.MultipleTimeframes)
            {
                for (int b = 0; b < _Template.Timeframes.Count; b++)
                {
                    SolverBarsPeriod period = _Template.Timeframes[b];
                    ToolStripMenuItem item = (ToolStripMenuItem)_tbSolvers.DropDownItems.Add(period.ToString(), Resources.chart_curve);
                    item.Tag = b;

                    ToolStripMenuItem newItem = (ToolStripMenuItem)_mnuContextMenu.Items.Add(period.ToString(), Resources.chart_curve);
                    newItem.Tag = b;

                    // populate the new menus
                    this.PopulateMenus(typeof(ConfidenceSolver), new ToolStripItemCollection[] { item.DropDownItems, newItem.DropDownItems }, this.OnAddNewSolver);

                    // Matching index-tagged items under both Existing menus receive that
                    // timeframe's existing solvers in the loop below.
                    _miExisting.DropDownItems.Add(period.ToString(), Resources.chart_curve).Tag = b;
                    _miCMExistingSolvers.DropDownItems.Add(period.ToString(), Resources.chart_curve).Tag = b;
                }
            }

            // iterate through the existing BH solvers and add them to the menu
            foreach (ConfidenceSolver solver in _Template.Solvers)
            {
                // Solvers whose type is not allowed by the license are left out of both Existing
                // menus.
                if (BloodHoundLicense.FeatureSet.Solvers.Has(solver.SolverType))
                {
                    ToolStripItem newExistItem = null;
                    ToolStripItem newCMItem = null;
                    // Under multiple timeframes each solver is placed under the Existing item
                    // whose index equals its BarsIndex. Example: with two timeframes, a solver
                    // with BarsIndex 1 goes under the second. With zero timeframes no such items
                    // exist, so nothing is added.
                    if (_Template.Timeframes.Count != 1 && BloodHoundLicense.FeatureSet.MultipleTimeframes)
                    {
                        foreach (ToolStripItem item in _miExisting.DropDownItems)
                        {
                            if (item.Tag is int && item is ToolStripMenuItem)
                            {
                                int iTag = (int)item.Tag;
                                if (iTag == solver.BarsIndex)
                                {
                                    ToolStripMenuItem menuItem = item as ToolStripMenuItem;
                                    newExistItem = menuItem.DropDownItems.Add(solver.Name);
                                }
                            }
                        }

                        foreach (ToolStripItem item in _miCMExistingSolvers.DropDownItems)
                        {
                            if (item.Tag is int && item is ToolStripMenuItem)
                            {
                                int iTag = (int)item.Tag;
                                if (iTag == solver.BarsIndex)
                                {
                                    ToolStripMenuItem menuItem = item as ToolStripMenuItem;
                                    newCMItem = menuItem.DropDownItems.Add(solver.Name);
                                }
                            }
                        }
                    }
                    else
                    {
                        // Single timeframe, or multiple timeframes not allowed: solvers are listed
                        // flat under both Existing menus.
                        newExistItem = _miExisting.DropDownItems.Add(solver.Name);
                        newCMItem = _miCMExistingSolvers.DropDownItems.Add(solver.Name);
                    }

                    if (newExistItem != null)
                    {
                        newExistItem.Tag = solver;
                        newExistItem.Click += new EventHandler(OnAddExistingSolverNode);
                    }

                    if (newCMItem != null)
                    {
                        newCMItem.Tag = solver;
                        newCMItem.Click += new EventHandler(OnAddExistingSolverNode);
                    }
                }
            }

            // In flat mode, the new-solver types go directly into the toolbar dropdown and the
            // context menu's top level, so they are placed where the menu was opened.
            if (_Template.Timeframes.Count == 1 || !BloodHoundLicense.FeatureSet.MultipleTimeframes)
            {
                this.PopulateMenus(typeof(ConfidenceSolver), new[] { _tbSolvers.DropDownItems, _mnuContextMenu.Items }, this.OnAddNewSolver);
            }
        }

        /// <summary>
        /// Enables the threshold and compare controls only while the override box is checked.
        /// </summary>
        private void RebuildThresholdOverrideControls()
        {
            bool bOverride = _chkOverrideThreshold.Checked;

            _updnLongThreshold.Enabled = bOverride;
            _updnShortThreshold.Enabled = bOverride;
            _chkCompareLongShort.Enabled = bOverride;
            _updnCompareRatio.Enabled = bOverride;
        }

        /// <summary>
        /// Removes and disposes every slider in the scrolling panel; the selected-node slider lives
        /// in another panel and is not touched.
        /// </summary>
        private void RemoveWeightSliders()
        {
            // Sliders are collected first, because Controls cannot be changed while it is being
            // enumerated.
            List<WeightSliderControl> toRemove = new List<WeightSliderControl>();

            foreach (Control control in _pnlSubContent.Controls)
            {
                if (control is WeightSliderControl)
                {
                    toRemove.Add(control as WeightSliderControl);
                }
            }

            foreach (WeightSliderControl crt in toRemove)
            {
                _pnlSubContent.Controls.Remove(crt);
                crt.Dispose();
            }
        }

        /// <summary>
        /// Recreates the graph view of one logic node and, recursively, of its children, linking
        /// each to its parent at input index iInputConnectionIndex. dicExisting makes a logic node
        /// reached more than once share one view.
        /// </summary>
        private void RestoreNode(int iInputConnectionIndex, LogicNode logicNode, NodeGraphNode parent, Dictionary<int, ILogicNodeContainer> dicExisting)
        {
            // The label shown on the parent's input. Fixed inputs keep an empty label; variable
            // inputs take their name from VariableChildNames.
            string strInputTitle = string.Empty;
            if (parent != null && parent is ILogicNodeContainer)
            {
                ILogicNodeContainer logicParent = parent as ILogicNodeContainer;
                // Variable inputs follow the fixed ones. Example: with 2 fixed children, input 3
                // is variable input 1 and takes VariableChildNames[1]; input 1 gives -1 and keeps
                // the empty label.
                int iVariableIndex = iInputConnectionIndex - logicParent.LogicNode.NumberFixedChildren;
                if (logicParent.LogicNode.VariableChildNames != null && iVariableIndex >= 0)
                {
                    strInputTitle = logicParent.LogicNode.VariableChildNames[iVariableIndex];
                }
            }

            // Already drawn: only the extra link is added, and its subtree is not walked again.
            if (dicExisting.ContainsKey(logicNode.ID))
            {
                if (parent != null)
                {
                    _crtNodes.AddLink(false, dicExisting[logicNode.ID] as NodeGraphNode, parent, iInputConnectionIndex, strInputTitle);
                }
            }
            else
            {
                // The view class is chosen from the logic node's type: operation, function,
                // programmer or solver value.
                ILogicNodeContainer expanded = null;
                if (logicNode is LogicOperationNode)
                {
                    LogicOperationNode node = (LogicOperationNode)logicNode;
                    expanded = new NodeBHOperationalNode(_crtNodes.View, node);
                }
                else if (logicNode is LogicFunctionNode)
                {
                    LogicFunctionNode node = (LogicFunctionNode)logicNode;
                    expanded = new NodeBHFunctionNode(_crtNodes.View, node);
                }
                else if (logicNode is LogicProgrammerNode)
                {
                    LogicProgrammerNode node = (LogicProgrammerNode)logicNode;
                    expanded = new NodeBHProgrammerNode(_crtNodes.View, node);
                }
                else if (logicNode is LogicSolverValueNode)
                {
                    expanded = new NodeBHSolverNode(_crtNodes.View, (LogicSolverValueNode)logicNode, _Template);
                }

                // Variable input connectors must exist before the children are linked to them.
                // Example: 5 children with 2 fixed gives 3 variable inputs.
                if (expanded is NodeBHLogicNode)
                {
                    ((NodeBHLogicNode)expanded).AllocateVariableInputs(logicNode.ChildNodes.Count - logicNode.NumberFixedChildren);
                }

                // The view is added to the panel before any of its links are created.
                _crtNodes.AddNode((NodeGraphNode)expanded);

                // The node is registered before its children are restored, so a later reference to
                // it, from a sibling subtree or an orphan, only adds a link.
                dicExisting.Add(logicNode.ID, expanded);

                if (parent != null)
                {
                    _crtNodes.AddLink(false, (NodeGraphNode)expanded, parent, iInputConnectionIndex, strInputTitle);
                }

                // The children are restored in order and each is linked at its own index i.
                if (logicNode.HasChildren && logicNode.ChildNodes != null)
                {
                    int iChildCount = logicNode.ChildNodes.Count;
                    for (int i = 0; i < iChildCount; ++i)
                    {
                        LogicNode crt = logicNode.ChildNodes[i];
                        // Null children are skipped but their index is still counted, so later
                        // children stay on their own input slots.
                        if (crt != null)
                        {
                            this.RestoreNode(i, crt, (NodeGraphNode)expanded, dicExisting);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Selects the combo item whose ID equals the template's SelectedLogicID. Both callers are
        /// in Rebuild, where _bRebuilding or a pending rename keeps the resulting
        /// SelectedIndexChanged from doing anything.
        /// </summary>
        private void SelectCurrentlySelectedLogicTemplate()
        {
            foreach (LogicTemplate logic in _cmbName.Items)
            {
                if (logic.ID == _Template.SelectedLogicID)
                {
                    // If no item matches, the combo selection is left as it was.
                    _cmbName.SelectedIndex = _cmbName.Items.IndexOf(logic);
                }
            }
        }

        /// <summary>
        /// Switches the context menu between graph mode (add-node and solver items) and node mode
        /// (Enabled, Not, Hedge, Plot Color and Change, the items whose Tag is a bool). In node
        /// mode it also sets check marks from the affected nodes, using Indeterminate when they
        /// disagree.
        /// </summary>
        private void UpdateContextMenu(bool bNodeMenu)
        {
            // Graph mode shows every item not tagged with a bool: separators, the operation
            // copies, the add submenus tagged with the string "False", and the solver items.
            if (!bNodeMenu)
            {
                foreach (ToolStripItem item in _mnuContextMenu.Items)
                {
                    item.Visible = !(item.Tag is bool);
                }
            }
            else
            {
                // Node mode shows only the items tagged with a bool; Change and Plot Color are
                // then hidden again unless a matching node kind is found.
                foreach (ToolStripItem item in _mnuContextMenu.Items)
                {
                    item.Visible = item.Tag is bool;
                }

                // Change shows only when an operational node is among the affected nodes, and Plot
                // Color only when a solver node is.
                _mnuChange.Visible = false;
                _mnuColorPlot.Visible = false;

                bool bLogicSet = false;
                bool bEnableSet = false;

                bool bNotSet = false;
                bool bSomewhatSet = false;
                bool bVerySet = false;

                // The first node sets each check mark; every later node turns a disagreeing mark
                // into Indeterminate. Example: an And node then an Or node gives And Checked then
                // Indeterminate, and Or Unchecked then Indeterminate.
                foreach (NodeGraphNode selectedItem in this.SelectedNodes)
                {
                    if (selectedItem is NodeBHOperationalNode)
                    {
                        // hovering over a logic node, make the change items visible
                        _mnuChange.Visible = true;

                        NodeBHOperationalNode operational = (NodeBHOperationalNode)selectedItem;
                        // These check marks are set on the toolbar's add-node operation items,
                        // such as _mnuAdditive, not on the Change submenu items.
                        if (!bLogicSet)
                        {
                            switch (operational.LogicOperationType)
                            {
                                case ELogicOperationType.Additive:
                                    _mnuAdditive.CheckState = CheckState.Checked;
                                    _mnuRatio.CheckState = CheckState.Unchecked;
                                    _mnuAnd.CheckState = CheckState.Unchecked;
                                    _mnuOr.CheckState = CheckState.Unchecked;
                                    _mnuXOr.CheckState = CheckState.Unchecked;
                                    break;
                                case ELogicOperationType.Ratio:
                                    _mnuAdditive.CheckState = CheckState.Unchecked;
                                    _mnuRatio.CheckState = CheckState.Checked;
                                    _mnuAnd.CheckState = CheckState.Unchecked;
                                    _mnuOr.CheckState = CheckState.Unchecked;
                                    _mnuXOr.CheckState = CheckState.Unchecked;
                                    break;
                                case ELogicOperationType.And:
                                    _mnuAdditive.CheckState = CheckState.Unchecked;
                                    _mnuRatio.CheckState = CheckState.Unchecked;
                                    _mnuAnd.CheckState = CheckState.Checked;
                                    _mnuOr.CheckState = CheckState.Unchecked;
                                    _mnuXOr.CheckState = CheckState.Unchecked;
                                    break;
                                case ELogicOperationType.Or:
                                    _mnuAdditive.CheckState = CheckState.Unchecked;
                                    _mnuRatio.CheckState = CheckState.Unchecked;
                                    _mnuAnd.CheckState = CheckState.Unchecked;
                                    _mnuOr.CheckState = CheckState.Checked;
                                    _mnuXOr.CheckState = CheckState.Unchecked;
                                    break;
                                case ELogicOperationType.XOr:
                                    _mnuAdditive.CheckState = CheckState.Unchecked;
                                    _mnuRatio.CheckState = CheckState.Unchecked;
                                    _mnuAnd.CheckState = CheckState.Unchecked;
                                    _mnuOr.CheckState = CheckState.Unchecked;
                                    _mnuXOr.CheckState = CheckState.Checked;
                                    break;
                            }
                            bLogicSet = true;
                        }
                        else
                        {
                            // A later operational node turns its own type's item from Unchecked to
                            // Indeterminate and any other Checked item to Indeterminate. Items
                            // that are already Indeterminate stay so.
                            switch (operational.LogicOperationType)
                            {
                                case ELogicOperationType.Additive:
                                    if (_mnuAdditive.CheckState == CheckState.Unchecked)
                                    {
                                        _mnuAdditive.CheckState = CheckState.Indeterminate;
                                    }
                                    if (_mnuRatio.CheckState == CheckState.Checked)
                                    {
                                        _mnuRatio.CheckState = CheckState.Indeterminate;
                                    }
                                    if (_mnuAnd.CheckState == CheckState.Checked)
                                    {
                                        _mnuAnd.CheckState = CheckState.Indeterminate;
                                    }
                                    if (_mnuOr.CheckState == CheckState.Checked)
                                    {
                                        _mnuOr.CheckState = CheckState.Indeterminate;
                                    }
                                    if (_mnuXOr.CheckState == CheckState.Checked)
                                    {
                                        _mnuXOr.CheckState = CheckState.Indeterminate;
                                    }
                                    break;
                                case ELogicOperationType.Ratio:
                                    if (_mnuAdditive.CheckState == CheckState.Checked)
                                    {
                                        _mnuAdditive.CheckState = CheckState.Indeterminate;
                                    }
                                    if (_mnuRatio.CheckState == CheckState.Unchecked)
                                    {
                                        _mnuRatio.CheckState = CheckState.Indeterminate;
                                    }
                                    if (_mnuAnd.CheckState == CheckState.Checked)
                                    {
                                        _mnuAnd.CheckState = CheckState.Indeterminate;
                                    }
                                    if (_mnuOr.CheckState == CheckState.Checked)
                                    {
                                        _mnuOr.CheckState = CheckState.Indeterminate;
                                    }
                                    if (_mnuXOr.CheckState == CheckState.Checked)
                                    {
                                        _mnuXOr.CheckState = CheckState.Indeterminate;
                                    }
                                    break;
                                case ELogicOperationType.And:
                                    if (_mnuAdditive.CheckState == CheckState.Checked)
                                    {
                                        _mnuAdditive.CheckState = CheckState.Indeterminate;
                                    }
                                    if (_mnuRatio.CheckState == CheckState.Checked)
                                    {
                                        _mnuRatio.CheckState = CheckState.Indeterminate;
                                    }
                                    if (_mnuAnd.CheckState == CheckState.Unchecked)
                                    {
                                        _mnuAnd.CheckState = CheckState.Indeterminate;
                                    }
                                    if (_mnuOr.CheckState == CheckState.Checked)
                                    {
                                        _mnuOr.CheckState = CheckState.Indeterminate;
                                    }
                                    if (_mnuXOr.CheckState == CheckState.Checked)
                                    {
                                        _mnuXOr.CheckState = CheckState.Indeterminate;
                                    }
                                    break;
                                case ELogicOperationType.Or:
                                    if (_mnuAdditive.CheckState == CheckState.Checked)
                                    {
                                        _mnuAdditive.CheckState = CheckState.Indeterminate;
                                    }
                                    if (_mnuRatio.CheckState == CheckState.Checked)
                                    {
                                        _mnuRatio.CheckState = CheckState.Indeterminate;
                                    }
                                    if (_mnuAnd.CheckState == CheckState.Checked)
                                    {
                                        _mnuAnd.CheckState = CheckState.Indeterminate;
                                    }
                                    if (_mnuOr.CheckState == CheckState.Unchecked)
                                    {
                                        _mnuOr.CheckState = CheckState.Indeterminate;
                                    }
                                    if (_mnuXOr.CheckState == CheckState.Checked)
                                    {
                                        _mnuXOr.CheckState = CheckState.Indeterminate;
                                    }
                                    break;
                                case ELogicOperationType.XOr:
                                    if (_mnuAdditive.CheckState == CheckState.Checked)
                                    {
                                        _mnuAdditive.CheckState = CheckState.Indeterminate;
                                    }
                                    if (_mnuRatio.CheckState == CheckState.Checked)
                                    {
                                        _mnuRatio.CheckState = CheckState.Indeterminate;
                                    }
                                    if (_mnuAnd.CheckState == CheckState.Checked)
                                    {
                                        _mnuAnd.CheckState = CheckState.Indeterminate;
                                    }
                                    if (_mnuOr.CheckState == CheckState.Checked)
                                    {
                                        _mnuOr.CheckState = CheckState.Indeterminate;
                                    }
                                    if (_mnuXOr.CheckState == CheckState.Unchecked)
                                    {
                                        _mnuXOr.CheckState = CheckState.Indeterminate;
                                    }
                                    break;
                            }
                        }
                    }
                    else if (selectedItem is NodeBHSolverNode)
                    {
                        _mnuColorPlot.Visible = true;
                    }

                    // Enabled, Not, Somewhat and Very are compared across every logic node: the
                    // first node sets each item, and any later disagreement marks it
                    // Indeterminate.
                    if (selectedItem is ILogicNodeContainer)
                    {
                        ILogicNodeContainer logicNode = (ILogicNodeContainer)selectedItem;
                        // The first node only sets Checked; a later node that differs switches the
                        // item to Indeterminate.
                        if (!bEnableSet)
                        {
                            _mnuEnabled.Checked = logicNode.Enabled;
                            bEnableSet = true;
                        }
                        else
                        {
                            if (_mnuEnabled.Checked != logicNode.Enabled)
                            {
                                _mnuEnabled.CheckState = CheckState.Indeterminate;
                            }
                        }
                        if (!bNotSet)
                        {
                            _mnuNot.Checked = logicNode.HedgeOperation.Has(EFuzzyHedge.Not);
                            bNotSet = true;
                        }
                        else
                        {
                            if (_mnuNot.Checked != logicNode.HedgeOperation.Has(EFuzzyHedge.Not))
                            {
                                _mnuNot.CheckState = CheckState.Indeterminate;
                            }
                        }
                        if (!bSomewhatSet)
                        {
                            _mnuSomewhat.Checked = logicNode.HedgeOperation.Has(EFuzzyHedge.Somewhat);
                            bSomewhatSet = true;
                        }
                        else
                        {
                            if (_mnuSomewhat.Checked != logicNode.HedgeOperation.Has(EFuzzyHedge.Somewhat))
                            {
                                _mnuSomewhat.CheckState = CheckState.Indeterminate;
                            }
                        }
                        if (!bVerySet)
                        {
                            _mnuVery.Checked = logicNode.HedgeOperation.Has(EFuzzyHedge.Very);
                            bVerySet = true;
                        }
                        else
                        {
                            if (_mnuVery.Checked != logicNode.HedgeOperation.Has(EFuzzyHedge.Very))
                            {
                                _mnuVery.CheckState = CheckState.Indeterminate;
                            }
                        }
                    }
                }
            }
        }
        #endregion
    }
}
