/*
 * Edits a BloodHoundTemplate held in _Data through three views: solvers grouped by timeframe in a
 * collection editor, logic templates in a logic editor, and, for black-box templates, a timeframe
 * tree with a property grid. Init builds the controls, hands _Data to the child editors and either
 * shares the caller's template or works on a clone, while Refresh rebuilds the tab set and header
 * from _Data after every load, save or clear. Menu handlers load, save and export through
 * BloodHoundTemplate's file methods, resolving names against its WorkingDirectory. Edits made in
 * the child controls are relayed outward through this form's events, each raised while holding a
 * lock on _Data, which is the object every handler here locks. The form subscribes to license
 * updates in Load and unsubscribes in FormClosed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using com.garravan.Client.Utils;
using NinjaTrader.Utils;
using SolraFen.Controls;
using SolraFen.PlatformServices;
using SolraFen.Properties;
using SolraFen.GarraVan;
using SolraFen.Utils;

namespace SolraFen.BloodHound
{
	/// <summary>
	/// Settings dialog for one template. Every read or write of _Data goes through lock(_Data), and
	/// since C# locks are reentrant, nested calls such as Refresh from a locked handler on the UI
	/// thread do not deadlock.
	/// </summary>
	public class BloodHoundForm : Form
	{
		#region Events

		/// <summary>
		/// Raised in live mode when the solver editor adds or inserts a timeframe group, and by
		/// LoadTemplates with null args when the loaded timeframe list differs and is not shorter
		/// than the old one.
		/// </summary>
		public event EventHandler<BarsPeriodListChangedArgs> BarsPeriodAdded;

		/// <summary>
		/// Raised in live mode when a timeframe group is removed, and by LoadTemplates with null
		/// args when the loaded template has fewer timeframes than before.
		/// </summary>
		public event EventHandler<BarsPeriodListChangedArgs> BarsPeriodRemoved;

		/// <summary>
		/// Relayed from both the logic template editor and, in player mode, the player control.
		/// </summary>
		public event EventHandler<LogicChangedEventArgs> LogicChanged;

		public event EventHandler<LogicChangedEventArgs> LogicTemplateAdded;

		public event EventHandler<LogicChangedEventArgs> LogicTemplateRemoved;

		/// <summary>
		/// Raised only while _bSendNotification is true; SetFilename raises it with null args, so
		/// handlers must accept a null argument.
		/// </summary>
		public event PropertyValueChangedEventHandler PropertyChanged;

		/// <summary>
		/// Raised from the solver editor in live mode with this form as sender, and forwarded from
		/// the logic editor with that editor as sender.
		/// </summary>
		public event EventHandler<SolverListChangedArgs> SolverAdded;

		public event EventHandler<SolverListChangedArgs> SolverMoved;

		public event EventHandler<SolverListChangedArgs> SolverRemoved;

		#endregion

		#region Private Constants

		private const string DEFAULT_BHT = ".bht";

		private const string DEFAULT_BLK = ".blk";

		private const string EXPORT_FILTER_BLK = "BloodHound Black Box (*.blk)|*.blk";

		/// <summary>
		/// Shared by the Open menu item and the player control's open button.
		/// </summary>
		private const string LOAD_FILTER_ALL = "BloodHound File (*.xml, *.bht, *.blk)|*.xml;*.bht;*.blk";

		/// <summary>
		/// The File menu lists at most this many template files, newest by last write time first.
		/// </summary>
		private const int MAX_DIRECTRY_FILES_IN_MENU = 20;

		private const string SAVE_FILTER_BHT = "BloodHound Template (*.xml, *.bht)|*.xml;*.bht";

		#endregion

		#region Private Methods property

		/// <summary>
		/// Every set writes the settings store at once through Save.
		/// </summary>
		private static bool AutoCheckUpdate
		{
			get => SiBloodHoundSettings.Default.AutoCheckUpdate;

			set
			{
				SiBloodHoundSettings.Default.AutoCheckUpdate = value;
				SiBloodHoundSettings.Default.Save();
			}
		}

		/// <summary>
		/// License feature set; it limits which solver types are offered, whether the full editor
		/// or the player control is shown, and whether export is visible.
		/// </summary>
		private static BloodHoundFeatureSet FeatureSet => BloodHoundLicense.FeatureSet;

		/// <summary>
		/// Gets the instantiation types.
		/// </summary>
		/// <value>The instantiation types.</value>
		private static IList<RuntimeGroupEditorInstantiationType> InstantiationTypes
		{
			get
			{
				// Built afresh on each get, so a license change is reflected the next time
				// UpdateUIFeatures reads it.
				var unsortedTypes = from s in BloodHoundTemplate.GetSolverTypes() where FeatureSet.CanIncludeLogicNodeType(s) select s;
				// Sorted by the type's Name, not by its display name, so the list the user sees
				// may not read alphabetically.
				var types = from s in unsortedTypes orderby s.Name select s;
				var i = new List<RuntimeGroupEditorInstantiationType>();
				foreach (var type in types)
				{
					var attributes = type.GetCustomAttributes(false);
					var displayName = type.Name;
					var description = "";
					// Display name falls back to the type name and description to an empty string;
					// when several matching attributes exist, the last one enumerated wins.
					foreach (var attribute in attributes)
					{
						if (attribute is DisplayNameAttribute displayNameAttribute)
							displayName = displayNameAttribute.DisplayName;
						else if (attribute is NinjaTrader.Gui.Design.DisplayNameAttribute ninjaTraderDisplayNameAttribute)
							displayName = ninjaTraderDisplayNameAttribute.Name;
						else if (attribute is DescriptionAttribute descriptionAttribute)
							description = descriptionAttribute.Description;
					}

					i.Add(new RuntimeGroupEditorInstantiationType(type, displayName, description));
				}

				return i;
			}
		}

		/// <summary>
		/// Gets or sets the last check for an update to BloodHound.
		/// </summary>
		private static DateTime LastUpdateCheck
		{
			get => SiBloodHoundSettings.Default.LastUpdateCheck;

			set
			{
				// Like AutoCheckUpdate, each assignment persists the settings immediately.
				SiBloodHoundSettings.Default.LastUpdateCheck = value;
				SiBloodHoundSettings.Default.Save();
			}
		}

		#endregion

		#region Private Delegates

		/// <summary>
		/// Matches UpdateUIFeaturesMethod so LM_NotifyLicenseUpdate can queue it with BeginInvoke.
		/// </summary>
		private delegate void UpdateUIFeaturesDelegate();

		#endregion

		#region Public Properties

		public object SelectedLogicTemplate
		{
			// Boxes an int; -1 when there is no template.
			[SuppressMessage("ReSharper", "ConditionIsAlwaysTrueOrFalse")]
			get => _Data != null ? _Data.SelectedLogicID : -1;
		}

		#endregion

		private BloodHoundPlayerControl _BHPlayer;

		/// <summary>
		/// Decides whether OK or closing does the saving, and whether solver editor changes are
		/// raised as this form's events.
		/// </summary>
		private bool _bRunningLiveMode;

		/// <summary>
		/// Cleared while a tab page rebuilds so property changes caused by the rebuild are not
		/// relayed to PropertyChanged subscribers.
		/// </summary>
		private bool _bSendNotification = true;

		private Button _btnCancel;

		private Button _btnOk;

		private RuntimeGroupCollectionEditor _ceSolvers;

		private LogicTemplateEditorControl _crtLogicTemplateEditor;

		/// <summary>
		/// In live mode this is the caller's own template; otherwise it is a clone that reaches the
		/// caller only through CopyResultsTo.
		/// </summary>
		private BloodHoundTemplate _Data;

		private OpenFileDialog _dlgOpenFile;

		private SaveFileDialog _dlgSaveAs;

		private ImageList _imgListTabs;

		private ImageList _imgListTimeframes;

		private ToolStripMenuItem _miAbout;

		private ToolStripMenuItem _miClear;

		private ToolStripMenuItem _miDocumentation;

		private ToolStripMenuItem _miExportBlackBox;

		private ToolStripSeparator _miFileSeperator;

		private ToolStripMenuItem _miOpen;

		private ToolStripMenuItem _miSave;

		private ToolStripMenuItem _miSaveAs;

		private ToolStripMenuItem _miSupport;

		private ToolStripMenuItem _miUpdate;

		private MenuStrip _mnuMain;

		private ToolStripMenuItem _mnuShowDebugWindow;

		private PropertyGrid _pgExposedParams;

		private Panel _pnlCloseButtons;

		private Panel _pnlHeader;

		private Panel _pnlMain;

		private TabPage _tabBlackBox;

		private TabPage _tabConfidenceSolvers;

		private TabPage _tabEditLogicTemplates;

		private TabControl _tbComponents;

		private Timer _timerRemoveToolTip;

		private ToolTip _toolTip;

		private TreeView _treeTimeframes;

		private ToolStripMenuItem _tsEdit;

		private ToolStripMenuItem _tsFile;

		private TextBox _txtDescription;

		private TextBox _txtName;

		/// <summary>
		/// Extensions matched, in lower case, when AddDirectoryToMenu scans the working directory.
		/// </summary>
		private readonly string[] ALL_EXT;

		private Button buttonChangeName;

		private ToolStripMenuItem buyNowToolStripMenuItem;

		private IContainer components;

		private FlowLayoutPanel flowLayoutPanel1;

		private ToolStripMenuItem helpToolStripMenuItem;

		private Label label1;

		private Label label2;

		private ToolStripMenuItem manageLicenseToolStripMenuItem;

		private SplitContainer splitContainer1;

		private ToolStripMenuItem videoTutorialsToolStripMenuItem;


		/// <summary>
		/// Opens the editor without overriding the template's selected logic ID.
		/// </summary>
		public BloodHoundForm(BloodHoundTemplate source, bool bRunningLiveMode)
		{
			// Must be assigned before Init, because Init calls AddDirectoryToMenu, which filters
			// files by these extensions.
			ALL_EXT = new[] { DEFAULT_BHT, DEFAULT_BLK, ".xml" };
			_bSendNotification = true;
			Init(source, bRunningLiveMode, false, -1);
		}

		/// <summary>
		/// Opens the editor and sets the template's SelectedLogicID to iSelectedLogicTemplate
		/// before the views are built.
		/// </summary>
		public BloodHoundForm(BloodHoundTemplate source, int iSelectedLogicTemplate)
		{
			ALL_EXT = new[] { DEFAULT_BHT, DEFAULT_BLK, ".xml" };
			_bSendNotification = true;
			Init(source, false, true, iSelectedLogicTemplate);
		}

		#region Protected Methods

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
				components.Dispose();

			base.Dispose(disposing);
		}

		/// <summary>
		/// Loads into the existing _Data with CopyTo rather than replacing it, so the child editors
		/// that hold _Data keep working on the new contents. Errors are reported in a message box,
		/// leaving the form open.
		/// </summary>
		protected void LoadTemplates(string filename)
		{
			try
			{
				// Snapshot of the old timeframes, taken before CopyTo overwrites them, for the
				// comparison below.
				var barsIndices = new List<SolverBarsPeriod>(_Data.Timeframes);
				var template = BloodHoundTemplate.LoadFromFile(NTExtensions.AddWorkingDirectory(BloodHoundTemplate.WorkingDirectory, filename));
				lock (_Data)
				{
					// Lists match only if counts are equal and each position matches: old [A,B]
					// and new [A,C] differ at index 1, and with equal counts BarsPeriodAdded
					// fires; old [A,B,C] and new [A,B] fire BarsPeriodRemoved.
					var bSameBars = barsIndices.Count == template.Timeframes.Count;
					if (bSameBars)
					{
						for (var i = 0; i < barsIndices.Count; i++)
						{
							if (barsIndices[i] != template.Timeframes[i])
							{
								bSameBars = false;
								break;
							}
						}
					}

					template.CopyTo(_Data, true);
					// Fires only when both events have subscribers, and the args are null, so no
					// index is reported.
					if (!bSameBars && BarsPeriodAdded != null && BarsPeriodRemoved != null)
					{
						if (barsIndices.Count > template.Timeframes.Count)
							BarsPeriodRemoved(this, null);
						else
							BarsPeriodAdded(this, null);
					}

					// Stores the name as passed, which may be relative when it comes from the
					// recent-files menu; SaveTemplates resolves it against the working directory
					// again.
					SetFilename(filename);
				}

				Refresh();
			}
			catch (Exception e)
			{
				// Appends each inner exception's message, outermost first, using the RNDetailsX0
				// format, after the outer message.
				var sb = new StringBuilder();
				var inner = e.InnerException;
				while (inner != null)
				{
					sb.AppendFormat(Resources.RNDetailsX0, inner.Message);
					inner = inner.InnerException;
				}

				MessageBox.Show(this, Resources.ThereWasAProblemOpeningTheFile + " " + filename + "\r\n" + e.Message + sb, Resources.ErrorOnFileOpen, MessageBoxButtons.OK, MessageBoxIcon.Hand);
			}
		}

		/// <summary>
		/// Black-box templates are silently skipped, so Save and Save As write nothing for them;
		/// failures are shown like load errors.
		/// </summary>
		protected void SaveTemplates(string filename)
		{
			try
			{
				lock (_Data)
				{
					if (!_Data.IsBlackBox)
						_Data.SaveToFile(NTExtensions.AddWorkingDirectory(BloodHoundTemplate.WorkingDirectory, filename));
				}
			}
			catch (Exception e)
			{
				var sb = new StringBuilder();
				var inner = e.InnerException;
				while (inner != null)
				{
					sb.AppendFormat(Resources.RNDetailsX0, inner.Message);
					inner = inner.InnerException;
				}

				MessageBox.Show(this, Resources.ThereWasAProblemSavingTheFile + " " + filename + "\r\n" + e.Message + sb, Resources.ErrorOnFileSave, MessageBoxButtons.OK, MessageBoxIcon.Hand);
			}
		}

		#endregion

		#region Public Methods

		public void AppendDebugMessage(string strMessage)
		{
		}

		public void ClearDebugMessage()
		{
		}

		/// <summary>
		/// In non-live mode this is how the caller receives the edits made on the clone.
		/// </summary>
		public void CopyResultsTo(BloodHoundTemplate dest, bool bPreserveOriginalSelectedLogicID)
		{
			_Data.CopyTo(dest, bPreserveOriginalSelectedLogicID);
		}

		public void SetDebugMessage(string strMessage)
		{
		}

		#endregion

		#region Private Methods

		private void _btnOk_Click(object sender, EventArgs e)
		{
			// OK saves without asking once a file name is set; an empty template is never saved or
			// prompted for. In live mode closing saves that way, so OK leaves it to closing.
			if (!_bRunningLiveMode && !_Data.IsEmpty && (!string.IsNullOrEmpty(_Data.TemplatesFile) || MessageBox.Show(this, Resources.WouldYouLikeToSaveYourBloodHoundTemplate, Resources.SaveTemplate, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1) == DialogResult.Yes))
				_miSave_Click(sender, e);
			// Set after any save attempt; SaveTemplates shows its own errors, so the result is OK
			// even when saving failed.
			DialogResult = DialogResult.OK;
			// Setting DialogResult closes only a modal form, so a form shown modeless is closed
			// explicitly.
			if (!Modal)
				Close();
		}

		/// <summary>
		/// Only in live mode, and only for the editor's own event args, are changes translated into
		/// this form's events: solver add, insert, remove and move, and timeframe group add, insert
		/// and remove.
		/// </summary>
		private void _ceSolvers_CollectionChanged(object sender, EventArgs e)
		{
			lock (_Data)
			{
				RuntimeGroupCollectionEditor.RuntimeGroupCollectionEditorEventArgs args;
				if (_bRunningLiveMode && (args = e as RuntimeGroupCollectionEditor.RuntimeGroupCollectionEditorEventArgs) != null)
				{
					if (args.Type == RuntimeGroupCollectionEditor.ERuntimeGroupCollectionEditorItemType.NODE_ITEM)
					{
						// The cast assumes node items are always ConfidenceSolver; any other item
						// type throws here.
						var solver = (ConfidenceSolver)args.Item;
						if (args.Action == RuntimeGroupCollectionEditor.ERuntimeGroupCollectionEditorAction.ADD_NODE || args.Action == RuntimeGroupCollectionEditor.ERuntimeGroupCollectionEditorAction.INSERT_NODE)
						{
							if (SolverAdded != null) SolverAdded(this, new SolverListChangedArgs(solver));
						}
						else
						{
							if (args.Action == RuntimeGroupCollectionEditor.ERuntimeGroupCollectionEditorAction.REMOVE_NODE)
							{
								if (SolverRemoved != null) SolverRemoved(this, new SolverListChangedArgs(solver));
							}
							else
							{
								if (args.Action == RuntimeGroupCollectionEditor.ERuntimeGroupCollectionEditorAction.MOVE_NODE)
								{
									if (SolverMoved != null) SolverMoved(this, new SolverListChangedArgs(solver));
								}
							}
						}
					}
					else
					{
						if (args.Type == RuntimeGroupCollectionEditor.ERuntimeGroupCollectionEditorItemType.GROUP_ITEM)
						{
							// Groups are identified to subscribers by their BarsIndex.
							var group = (SolverBarsPeriod)args.Item;
							if (args.Action == RuntimeGroupCollectionEditor.ERuntimeGroupCollectionEditorAction.ADD_NODE || args.Action == RuntimeGroupCollectionEditor.ERuntimeGroupCollectionEditorAction.INSERT_NODE)
							{
								if (BarsPeriodAdded != null)
									BarsPeriodAdded(this, new BarsPeriodListChangedArgs(group.BarsIndex));
							}
							else if (args.Action == RuntimeGroupCollectionEditor.ERuntimeGroupCollectionEditorAction.REMOVE_NODE && BarsPeriodRemoved != null)
								BarsPeriodRemoved(this, new BarsPeriodListChangedArgs(group.BarsIndex));
						}
					}
				}
			}
		}

		private void _ceSolvers_SelectionChanged(object sender, EventArgs e)
		{
		}

		private void _miClear_Click(object sender, EventArgs e)
		{
			// After confirmation, resets the file name, selected logic ID and description before
			// clearing the template's contents.
			if (MessageBox.Show(this, Resources.AreYouSureYouWantToClearAllTheData, Resources.ClearData, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
			{
				lock (_Data)
				{
					_Data.TemplatesFile = string.Empty;
					_Data.SelectedLogicID = -1;
					_Data.Description = string.Empty;
					_Data.Clear();
				}

				Refresh();
			}
		}

		private void _miDocumentation_Click(object sender, EventArgs e)
		{
			var psiDoc = new ProcessStartInfo("http://www.vendor.example/documentation/");
			Process.Start(psiDoc);
		}

		private void _miExportBlackBox_Click(object sender, EventArgs e)
		{
			// The save dialog is shared with Save and Save As, so filter and extension are reset
			// on each use.
			_dlgSaveAs.Filter = EXPORT_FILTER_BLK;
			_dlgSaveAs.DefaultExt = DEFAULT_BLK;
			if (_dlgSaveAs.ShowDialog() == DialogResult.OK)
				_Data.SaveToBlackBox(_dlgSaveAs.FileName);
		}

		private void _miOpen_Click(object sender, EventArgs e)
		{
			_dlgOpenFile.Filter = LOAD_FILTER_ALL;
			_dlgOpenFile.DefaultExt = DEFAULT_BHT;
			if (_dlgOpenFile.ShowDialog() == DialogResult.OK)
				LoadTemplates(_dlgOpenFile.FileName);
		}

		/// <summary>
		/// Three cases: a known file is overwritten without asking; an unnamed, non-empty,
		/// non-black-box template prompts for a name; otherwise nothing happens.
		/// </summary>
		private void _miSave_Click(object sender, EventArgs e)
		{
			if (!string.IsNullOrEmpty(_Data.TemplatesFile))
				SaveTemplates(_Data.TemplatesFile);
			else if (!_Data.IsEmpty && !_Data.IsBlackBox)
			{
				_dlgSaveAs.Filter = SAVE_FILTER_BHT;
				_dlgSaveAs.DefaultExt = DEFAULT_BHT;
				if (_dlgSaveAs.ShowDialog() == DialogResult.OK)
				{
					// The name is recorded before saving, so the title changes even if the save
					// then fails.
					SetFilename(_dlgSaveAs.FileName);
					SaveTemplates(_dlgSaveAs.FileName);
					Refresh();
				}
			}
		}

		/// <summary>
		/// Also wired to the header's Change button. For black-box templates the dialog is never
		/// shown, since the IsBlackBox test short-circuits.
		/// </summary>
		private void _miSaveAs_Click(object sender, EventArgs e)
		{
			_dlgSaveAs.Filter = SAVE_FILTER_BHT;
			_dlgSaveAs.DefaultExt = DEFAULT_BHT;
			if (!_Data.IsBlackBox && _dlgSaveAs.ShowDialog() == DialogResult.OK)
			{
				SetFilename(_dlgSaveAs.FileName);
				SaveTemplates(_dlgSaveAs.FileName);
				Refresh();
			}
		}

		private void _miUpdate_Click(object sender, EventArgs e)
		{
			CheckForUpdate(true);
		}

		private void _mnuShowDebugWindow_Click(object sender, EventArgs e)
		{
		}

		private void _pgExposedParams_PropertyValueChanged(object sender, PropertyValueChangedEventArgs e)
		{
			NotifyPropertyChanged(e);
		}

		private void _tbComponents_Selected(object sender, TabControlEventArgs e)
		{
			// Suppressing notifications around the rebuild keeps refresh-driven property changes
			// from reaching PropertyChanged.
			_bSendNotification = false;
			if (e.TabPage == _tabConfidenceSolvers)
				_ceSolvers.Refresh();
			else if (e.TabPage == _tabEditLogicTemplates && _crtLogicTemplateEditor != null)
				_crtLogicTemplateEditor.Rebuild();

			_bSendNotification = true;
		}

		private void _timerRemoveToolTip_Tick(object sender, EventArgs e)
		{
			// Stopping on the first tick makes the timer one-shot: the tooltip disappears after
			// the 5000 ms interval.
			_timerRemoveToolTip.Stop();
			_toolTip.Hide(this);
		}

		private void _treeTimeframes_AfterSelect(object sender, TreeViewEventArgs e)
		{
			// The default timeframe is not editable, and the root node's Tag is null, so both
			// leave the grid empty.
			if (e.Node.Tag is DefaultPeriod)
				_pgExposedParams.SelectedObject = null;
			else
				_pgExposedParams.SelectedObject = e.Node.Tag;
		}

		private void _txtDescription_TextChanged(object sender, EventArgs e)
		{
			// Refresh sets this text from _Data, which raises this handler and writes the same
			// value back under the reentrant lock.
			if (_Data != null)
				lock (_Data)
				{
					_Data.Description = _txtDescription.Text;
				}
		}

		private void aboutToolStripMenuItem_Click(object sender, EventArgs e)
		{
			var l = new AboutBox();
			l.ShowDialog(this);
		}

		/// <summary>
		/// Recursively scans workingdir and appends up to 20 template files, newest first, below
		/// the File menu's separator.
		/// </summary>
		private void AddDirectoryToMenu(string workingdir)
		{
			// Each file is paired with the three extensions and kept where its lower-cased
			// extension matches; the extensions are distinct, so a file appears at most once.
			var n = Directory.GetFiles(workingdir, "*.*", SearchOption.AllDirectories).SelectMany(file => ALL_EXT, (file, ext) => new { file, ext }).Where(a => Path.GetExtension(a.file).ToLower() == a.ext).Select(a => a.file);

			var orderByDescending = n.OrderByDescending(file => File.GetLastWriteTime(file));
			var x = orderByDescending.Take(MAX_DIRECTRY_FILES_IN_MENU);
			foreach (var filename in x)
			{
				// The item name holds the path with the working directory removed, and
				// LoadTemplates adds the directory back when it opens the file. Under Mono the
				// files come back with a separator after the directory's own, which goes too.
				var item_name = filename.Replace(workingdir, "").TrimStart('/', '\\');
				var MenuDir = new ToolStripButton(item_name, null, OnOpenDirectoryFile)
				{ Name = item_name };
				_tsFile.DropDownItems.Add(MenuDir);
			}
		}

		private void BloodHoundForm_Click(object sender, EventArgs e)
		{
		}

		private void BloodHoundForm_FormClosed(object sender, FormClosedEventArgs e)
		{
			// Matches the subscription made in BloodHoundForm_Load.
			BloodHoundLicense.LicenseManager.NotifyLicenseUpdate -= LM_NotifyLicenseUpdate;
		}

		private void BloodHoundForm_FormClosing(object sender, FormClosingEventArgs e)
		{
			// In live mode closing is never cancelled: a known file is overwritten, otherwise a
			// non-empty template prompts, and answering No or cancelling the dialog closes without
			// saving.
			if (_bRunningLiveMode)
				if (!string.IsNullOrEmpty(_Data.TemplatesFile))
					SaveTemplates(_Data.TemplatesFile);
				else if (!_Data.IsEmpty && MessageBox.Show(this, Resources.WouldYouLikeToSaveYourBloodHoundTemplate, Resources.SaveTemplate, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1) == DialogResult.Yes && _dlgSaveAs.ShowDialog() == DialogResult.OK)
				{
					SetFilename(_dlgSaveAs.FileName);
					SaveTemplates(_dlgSaveAs.FileName);
				}
		}

		private void BloodHoundForm_Load(object sender, EventArgs e)
		{
			// Subscribed once the form has a window, which LM_NotifyLicenseUpdate invokes on.
			BloodHoundLicense.LicenseManager.NotifyLicenseUpdate += LM_NotifyLicenseUpdate;
			// Also keeps the feature state current for the time between construction and showing.
			UpdateUIFeatures();
		}

		private void BloodHoundForm_MouseClick(object sender, MouseEventArgs e)
		{
		}

		private void BloodHoundForm_MouseDown(object sender, MouseEventArgs e)
		{
		}

		private void BloodHoundForm_MouseUp(object sender, MouseEventArgs e)
		{
		}

		private void BloodHoundForm_Shown(object sender, EventArgs e)
		{
		}

		private void buyNowToolStripMenuItem_Click(object sender, EventArgs e)
		{
			var psiBuy = new ProcessStartInfo(BloodHoundLicense.LicenseManager.Configuration.BuyNowLink);
			Process.Start(psiBuy);
		}

		private static void CheckForUpdate(bool bNotifyNoUpdate)
		{
			// Stamps LastUpdateCheck with local time, which its setter persists.
			var sLocalVersion = IOHelper.GetAssemblyFileVersion(Assembly.GetAssembly(typeof(BloodHoundTemplate)));
			LastUpdateCheck = DateTime.Now;
		}

		private void Init(BloodHoundTemplate source, bool bRunningLiveMode, bool bOverrideLogicTemplateSelection, int iLogicTemplate)
		{
			// Controls must exist before any wiring below touches them.
			InitializeComponent();
			_bRunningLiveMode = bRunningLiveMode = true;
			if (bRunningLiveMode)
			{
				_Data = source;
				// The solver editor receives the shared template as its SyncObject.
				_ceSolvers.SyncObject = _Data;
				FormBorderStyle = FormBorderStyle.SizableToolWindow;
			}
			else
			{
				lock (source)
				{
					_Data = source.Clone() as BloodHoundTemplate;
				}
			}

			// Used by the constructor that selects a logic template.
			if (bOverrideLogicTemplateSelection)
				_Data.SelectedLogicID = iLogicTemplate;

			// Offers the licensed solver types and makes SolverBarsPeriod the folder type for new
			// timeframe groups.
			_ceSolvers.InitNewTypes(InstantiationTypes);
			_ceSolvers.InitNewFolderType(typeof(SolverBarsPeriod));
			// Callbacks are attached before Data and Folders are assigned. Default timeframe nodes
			// cannot be deleted, copied, moved or have nodes inserted before them, and solvers
			// used by logic templates cannot be deleted.
			_ceSolvers.CanDeleteNodeCallback += OnCanDeleteNodeSolvers;
			_ceSolvers.CanCopyNodeCallback += OnSpecialHandlerForDefaultTimeframeCallback;
			_ceSolvers.CanInsertBeforeNodeCallback += OnSpecialHandlerForDefaultTimeframeCallback;
			_ceSolvers.CanMoveNodeCallback += OnSpecialHandlerForDefaultTimeframeCallback;
			_ceSolvers.CloneDataItemCallback += OnCloneDataItemCallback;
			_ceSolvers.CanAddFolderCallback += OnCanAddChartCallback;
			AddDirectoryToMenu(BloodHoundTemplate.WorkingDirectory);
			// The editor works on the template's own solver and timeframe lists; the IList casts
			// throw if those collections do not implement IList.
			_ceSolvers.Data = (IList)_Data.Solvers;
			_ceSolvers.Folders = (IList)_Data.Timeframes;

			// The logic editor works on the same _Data instance as the solver editor.
			_crtLogicTemplateEditor = new LogicTemplateEditorControl(_Data);
			_tabEditLogicTemplates.Controls.Add(_crtLogicTemplateEditor);
			_crtLogicTemplateEditor.AutoSize = true;
			_crtLogicTemplateEditor.Dock = DockStyle.Fill;
			_crtLogicTemplateEditor.LogicChanged += OnLogicChanged;
			_crtLogicTemplateEditor.LogicNodePropertyChanged += OnSolverPropertyChanged;
			_crtLogicTemplateEditor.LogicTemplateAdded += OnLogicTemplateAdded;
			_crtLogicTemplateEditor.LogicTemplateRemoved += OnLogicTemplateRemoved;
			_crtLogicTemplateEditor.SolverAdded += OnSolverAdded;

			_dlgSaveAs.InitialDirectory = BloodHoundTemplate.WorkingDirectory;
			_dlgSaveAs.DefaultExt = DEFAULT_BHT;
			_dlgSaveAs.Filter = SAVE_FILTER_BHT;
			_dlgSaveAs.AddExtension = true;
			_dlgOpenFile.InitialDirectory = BloodHoundTemplate.WorkingDirectory;
			_dlgOpenFile.DefaultExt = DEFAULT_BHT;
			_dlgOpenFile.Filter = LOAD_FILTER_ALL;
			_dlgOpenFile.AddExtension = true;

			// Without the full interface, the header, main panel, save items and Edit menu give
			// way to a player control loaded from an image file under the user data directory; its
			// open button reuses the Open handler.
			if (!FeatureSet.UseBHInterface)
			{
				SuspendLayout();
				_pnlHeader.Visible = false;
				_pnlMain.Visible = false;
				_miSave.Visible = false;
				_miSaveAs.Visible = false;
				_tsEdit.Visible = false;
				_BHPlayer = new BloodHoundPlayerControl(Path.Combine(NinjaTrader.Cbi.Core.UserDataDir, "bin\\Custom\\SolraFen.BloodHoundPlayer.img"));
				_BHPlayer.LogicChanged += OnLogicChanged;
				_BHPlayer.OpenClicked += _miOpen_Click;
				_BHPlayer.Data = _Data;
				Controls.Remove(_pnlMain);
				Controls.Remove(_pnlHeader);
				_BHPlayer.Dock = DockStyle.Fill;
				Controls.Add(_BHPlayer);
				// WinForms docks controls from the highest child index down, so putting the button
				// panel at 1 and the player at 0 docks the buttons at the bottom first and lets
				// the player fill the rest.
				Controls.SetChildIndex(_BHPlayer, 0);
				Controls.SetChildIndex(_pnlCloseButtons, 1);
				// A fixed size, not auto-sized: under Mono an auto-sized form leaves its docked
				// controls where the designer put them.
				Size = new Size(535, 320);
				ResumeLayout();
			}

			if (!FeatureSet.ExportModules)
				_miExportBlackBox.Visible = false;

			UpdateUIFeatures();
			// Uses the caller's file name, which also sets the window title and raises
			// PropertyChanged with null args before the first Refresh.
			SetFilename(source.TemplatesFile);
			Refresh();
		}

		/// <summary>
		/// Docking follows the order of Form.Controls: _mnuMain, added last, docks first at the
		/// top, then the header, then the button panel at the bottom, and _pnlMain fills what
		/// remains.
		/// </summary>
		private void InitializeComponent()
		{
			components = new Container();

			var treeNode1 = new TreeNode("Timeframes");
			var resources = new ComponentResourceManager(typeof(BloodHoundForm));
			_pnlHeader = new Panel();
			buttonChangeName = new Button();
			_txtName = new TextBox();
			label2 = new Label();
			label1 = new Label();
			_txtDescription = new TextBox();
			_tbComponents = new TabControl();
			_tabConfidenceSolvers = new TabPage();
			_ceSolvers = new RuntimeGroupCollectionEditor();
			_tabEditLogicTemplates = new TabPage();
			_tabBlackBox = new TabPage();
			splitContainer1 = new SplitContainer();
			_treeTimeframes = new TreeView();
			_imgListTimeframes = new ImageList(components);
			_pgExposedParams = new PropertyGrid();
			_imgListTabs = new ImageList(components);
			_pnlCloseButtons = new Panel();
			flowLayoutPanel1 = new FlowLayoutPanel();
			_btnCancel = new Button();
			_btnOk = new Button();
			_mnuMain = new MenuStrip();
			_tsFile = new ToolStripMenuItem();
			_miOpen = new ToolStripMenuItem();
			_miSave = new ToolStripMenuItem();
			_miSaveAs = new ToolStripMenuItem();
			_miExportBlackBox = new ToolStripMenuItem();
			_miFileSeperator = new ToolStripSeparator();
			_tsEdit = new ToolStripMenuItem();
			_miClear = new ToolStripMenuItem();
			_mnuShowDebugWindow = new ToolStripMenuItem();
			helpToolStripMenuItem = new ToolStripMenuItem();
			_miSupport = new ToolStripMenuItem();
			_miDocumentation = new ToolStripMenuItem();
			videoTutorialsToolStripMenuItem = new ToolStripMenuItem();
			manageLicenseToolStripMenuItem = new ToolStripMenuItem();
			buyNowToolStripMenuItem = new ToolStripMenuItem();
			_miUpdate = new ToolStripMenuItem();
			_miAbout = new ToolStripMenuItem();
			_pnlMain = new Panel();
			_dlgOpenFile = new OpenFileDialog();
			_dlgSaveAs = new SaveFileDialog();
			_toolTip = new ToolTip(components);
			_timerRemoveToolTip = new Timer(components);
			_pnlHeader.SuspendLayout();
			_tbComponents.SuspendLayout();
			_tabConfidenceSolvers.SuspendLayout();
			_tabBlackBox.SuspendLayout();
			splitContainer1.Panel1.SuspendLayout();
			splitContainer1.Panel2.SuspendLayout();
			splitContainer1.SuspendLayout();
			_pnlCloseButtons.SuspendLayout();
			flowLayoutPanel1.SuspendLayout();
			_mnuMain.SuspendLayout();
			_pnlMain.SuspendLayout();
			SuspendLayout();
			//
			// _pnlHeader
			//
			_pnlHeader.BackColor = SystemColors.ControlLight;
			_pnlHeader.BorderStyle = BorderStyle.FixedSingle;
			_pnlHeader.Controls.Add(buttonChangeName);
			_pnlHeader.Controls.Add(_txtName);
			_pnlHeader.Controls.Add(label2);
			_pnlHeader.Controls.Add(label1);
			_pnlHeader.Controls.Add(_txtDescription);
			_pnlHeader.Dock = DockStyle.Top;
			_pnlHeader.Location = new Point(0, 24);
			_pnlHeader.Name = "_pnlHeader";
			_pnlHeader.Size = new Size(678, 89);
			_pnlHeader.TabIndex = 1;
			//
			// buttonChangeName
			//
			buttonChangeName.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			buttonChangeName.Location = new Point(577, 6);
			buttonChangeName.Name = "buttonChangeName";
			buttonChangeName.Size = new Size(88, 23);
			buttonChangeName.TabIndex = 7;
			buttonChangeName.Text = "&Change";
			buttonChangeName.UseVisualStyleBackColor = true;
			buttonChangeName.Click += _miSaveAs_Click;
			//
			// _txtName
			//
			_txtName.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			_txtName.Location = new Point(103, 8);
			_txtName.Name = "_txtName";
			_txtName.ReadOnly = true;
			_txtName.Size = new Size(464, 20);
			_txtName.TabIndex = 1;
			//
			// label2
			//
			label2.AutoSize = true;
			label2.Location = new Point(22, 37);
			label2.Name = "label2";
			label2.Size = new Size(60, 13);
			label2.TabIndex = 6;
			label2.Text = "Description";
			label2.TextAlign = ContentAlignment.TopRight;
			//
			// label1
			//
			label1.AutoSize = true;
			label1.Location = new Point(47, 11);
			label1.Name = "label1";
			label1.Size = new Size(35, 13);
			label1.TabIndex = 5;
			label1.Text = "Name";
			label1.TextAlign = ContentAlignment.TopRight;
			//
			// _txtDescription
			//
			_txtDescription.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			_txtDescription.Location = new Point(103, 34);
			_txtDescription.Multiline = true;
			_txtDescription.Name = "_txtDescription";
			_txtDescription.ScrollBars = ScrollBars.Vertical;
			_txtDescription.Size = new Size(563, 42);
			_txtDescription.TabIndex = 2;
			_txtDescription.TextChanged += _txtDescription_TextChanged;
			//
			// _tbComponents
			//
			_tbComponents.Controls.Add(_tabConfidenceSolvers);
			_tbComponents.Controls.Add(_tabEditLogicTemplates);
			_tbComponents.Controls.Add(_tabBlackBox);
			_tbComponents.Dock = DockStyle.Fill;
			_tbComponents.ImageList = _imgListTabs;
			_tbComponents.Location = new Point(3, 10);
			_tbComponents.Margin = new Padding(3, 10, 3, 3);
			_tbComponents.Name = "_tbComponents";
			_tbComponents.SelectedIndex = 0;
			_tbComponents.Size = new Size(672, 460);
			_tbComponents.TabIndex = 2;
			_tbComponents.Selected += _tbComponents_Selected;
			//
			// _tabConfidenceSolvers
			//
			_tabConfidenceSolvers.BackColor = SystemColors.Control;
			_tabConfidenceSolvers.Controls.Add(_ceSolvers);
			_tabConfidenceSolvers.ImageIndex = 1;
			_tabConfidenceSolvers.Location = new Point(4, 23);
			_tabConfidenceSolvers.Name = "_tabConfidenceSolvers";
			_tabConfidenceSolvers.Padding = new Padding(8);
			_tabConfidenceSolvers.Size = new Size(664, 433);
			_tabConfidenceSolvers.TabIndex = 1;
			_tabConfidenceSolvers.Text = "Solvers";
			_tabConfidenceSolvers.ToolTipText = "Select the solvers (criteria) to compose the signal";
			//
			// _ceSolvers
			//
			_ceSolvers.AllowCollectionChange = true;
			_ceSolvers.AllowFolderEditing = false;
			_ceSolvers.Data = null;
			_ceSolvers.Dock = DockStyle.Fill;
			_ceSolvers.FolderDisplayMember = "";
			_ceSolvers.FolderName = "Chart";
			_ceSolvers.Folders = null;
			_ceSolvers.GroupIDMember = "BarsIndex";
			_ceSolvers.ItemsDisplayMember = "Name";
			_ceSolvers.ItemsEnabledMember = "Enabled";
			_ceSolvers.Location = new Point(8, 8);
			_ceSolvers.Margin = new Padding(4);
			_ceSolvers.Name = "_ceSolvers";
			_ceSolvers.PropertiesReadOnly = false;
			_ceSolvers.Size = new Size(648, 417);
			_ceSolvers.SyncObject = null;
			_ceSolvers.TabIndex = 0;
			_ceSolvers.CollectionChanged += _ceSolvers_CollectionChanged;
			_ceSolvers.PropertyValueChanged += OnSolverPropertyChanged;
			_ceSolvers.SelectionChanged += _ceSolvers_SelectionChanged;
			//
			// _tabEditLogicTemplates
			//
			_tabEditLogicTemplates.BackColor = SystemColors.Control;
			_tabEditLogicTemplates.ImageIndex = 2;
			_tabEditLogicTemplates.Location = new Point(4, 23);
			_tabEditLogicTemplates.Name = "_tabEditLogicTemplates";
			_tabEditLogicTemplates.Padding = new Padding(8);
			_tabEditLogicTemplates.Size = new Size(664, 433);
			_tabEditLogicTemplates.TabIndex = 0;
			_tabEditLogicTemplates.Text = "Logic";
			_tabEditLogicTemplates.ToolTipText = "Apply advance fuzzy logic to the confidence solvers";
			//
			// _tabBlackBox
			//
			_tabBlackBox.BackColor = SystemColors.Control;
			_tabBlackBox.Controls.Add(splitContainer1);
			_tabBlackBox.ImageIndex = 2;
			_tabBlackBox.Location = new Point(4, 23);
			_tabBlackBox.Margin = new Padding(2);
			_tabBlackBox.Name = "_tabBlackBox";
			_tabBlackBox.Size = new Size(664, 433);
			_tabBlackBox.TabIndex = 2;
			_tabBlackBox.Text = "Boxed Algorithm";
			//
			// splitContainer1
			//
			splitContainer1.Dock = DockStyle.Fill;
			splitContainer1.Location = new Point(0, 0);
			splitContainer1.Name = "splitContainer1";
			//
			// splitContainer1.Panel1
			//
			splitContainer1.Panel1.Controls.Add(_treeTimeframes);
			splitContainer1.Panel1.Padding = new Padding(0, 26, 0, 0);
			//
			// splitContainer1.Panel2
			//
			splitContainer1.Panel2.Controls.Add(_pgExposedParams);
			splitContainer1.Size = new Size(664, 433);
			splitContainer1.SplitterDistance = 221;
			splitContainer1.TabIndex = 1;
			//
			// _treeTimeframes
			//
			_treeTimeframes.Dock = DockStyle.Fill;
			_treeTimeframes.FullRowSelect = true;
			_treeTimeframes.HideSelection = false;
			_treeTimeframes.HotTracking = true;
			_treeTimeframes.ImageIndex = 0;
			_treeTimeframes.ImageList = _imgListTimeframes;
			_treeTimeframes.Location = new Point(0, 26);
			_treeTimeframes.Name = "_treeTimeframes";
			treeNode1.ImageIndex = 0;
			treeNode1.Name = "Timeframes";
			treeNode1.Text = "Timeframes";
			_treeTimeframes.Nodes.AddRange(new[] { treeNode1 });
			_treeTimeframes.SelectedImageIndex = 0;
			_treeTimeframes.ShowNodeToolTips = true;
			_treeTimeframes.ShowPlusMinus = false;
			_treeTimeframes.ShowRootLines = false;
			_treeTimeframes.Size = new Size(221, 407);
			_treeTimeframes.TabIndex = 0;
			_treeTimeframes.AfterSelect += _treeTimeframes_AfterSelect;
			//
			// _imgListTimeframes
			//
			_imgListTimeframes.ImageStream = (ImageListStreamer)resources.GetObject("_imgListTimeframes.ImageStream");
			_imgListTimeframes.TransparentColor = Color.Transparent;
			_imgListTimeframes.Images.SetKeyName(0, "chart16x16.png");
			_imgListTimeframes.Images.SetKeyName(1, "chart_edit16x16.png");
			_imgListTimeframes.Images.SetKeyName(2, "chart_locked16x16.png");
			//
			// _pgExposedParams
			//
			_pgExposedParams.Dock = DockStyle.Fill;
			_pgExposedParams.Location = new Point(0, 0);
			_pgExposedParams.Margin = new Padding(2);
			_pgExposedParams.Name = "_pgExposedParams";
			_pgExposedParams.Size = new Size(439, 433);
			_pgExposedParams.TabIndex = 0;
			_pgExposedParams.PropertyValueChanged += _pgExposedParams_PropertyValueChanged;
			//
			// _imgListTabs
			//
			_imgListTabs.ImageStream = (ImageListStreamer)resources.GetObject("_imgListTabs.ImageStream");
			_imgListTabs.TransparentColor = Color.Transparent;
			_imgListTabs.Images.SetKeyName(0, "Tick.png");
			_imgListTabs.Images.SetKeyName(1, "BarChart.png");
			_imgListTabs.Images.SetKeyName(2, "Logic.png");
			//
			// _pnlCloseButtons
			//
			_pnlCloseButtons.Controls.Add(flowLayoutPanel1);
			_pnlCloseButtons.Dock = DockStyle.Bottom;
			_pnlCloseButtons.Location = new Point(0, 586);
			_pnlCloseButtons.MaximumSize = new Size(0, 41);
			_pnlCloseButtons.MinimumSize = new Size(375, 41);
			_pnlCloseButtons.Name = "_pnlCloseButtons";
			_pnlCloseButtons.Size = new Size(678, 41);
			_pnlCloseButtons.TabIndex = 3;
			//
			// flowLayoutPanel1
			//
			flowLayoutPanel1.Controls.Add(_btnCancel);
			flowLayoutPanel1.Controls.Add(_btnOk);
			flowLayoutPanel1.Dock = DockStyle.Fill;
			flowLayoutPanel1.FlowDirection = FlowDirection.RightToLeft;
			flowLayoutPanel1.Location = new Point(0, 0);
			flowLayoutPanel1.Margin = new Padding(2);
			flowLayoutPanel1.Name = "flowLayoutPanel1";
			flowLayoutPanel1.Padding = new Padding(2);
			flowLayoutPanel1.Size = new Size(678, 41);
			flowLayoutPanel1.TabIndex = 5;
			//
			// _btnCancel
			//
			_btnCancel.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			_btnCancel.Location = new Point(585, 5);
			_btnCancel.Name = "_btnCancel";
			_btnCancel.Size = new Size(86, 23);
			_btnCancel.TabIndex = 4;
			_btnCancel.Text = "C&ancel";
			_btnCancel.UseVisualStyleBackColor = true;
			//
			// _btnOk
			//
			_btnOk.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			_btnOk.Location = new Point(484, 5);
			_btnOk.Margin = new Padding(3, 3, 10, 3);
			_btnOk.Name = "_btnOk";
			_btnOk.Size = new Size(88, 23);
			_btnOk.TabIndex = 3;
			_btnOk.Text = "&Ok";
			_btnOk.UseVisualStyleBackColor = true;
			_btnOk.Click += _btnOk_Click;
			//
			// _mnuMain
			//
			_mnuMain.Items.AddRange(new ToolStripItem[]
			{
				_tsFile,
				_tsEdit,
				helpToolStripMenuItem
			});
			_mnuMain.Location = new Point(0, 0);
			_mnuMain.Name = "_mnuMain";
			_mnuMain.Size = new Size(678, 24);
			_mnuMain.TabIndex = 0;
			_mnuMain.Text = "menuStrip1";
			//
			// _tsFile
			//
			_tsFile.DropDownItems.AddRange(new ToolStripItem[]
			{
				_miOpen,
				_miSave,
				_miSaveAs,
				_miExportBlackBox,
				_miFileSeperator
			});
			_tsFile.Name = "_tsFile";
			_tsFile.Size = new Size(37, 20);
			_tsFile.Text = "&File";
			//
			// _miOpen
			//
			_miOpen.Image = Resources.Open2;
			_miOpen.Name = "_miOpen";
			_miOpen.Size = new Size(172, 22);
			_miOpen.Text = "&Open";
			_miOpen.Click += _miOpen_Click;
			//
			// _miSave
			//
			_miSave.Image = Resources.filesave;
			_miSave.Name = "_miSave";
			_miSave.Size = new Size(172, 22);
			_miSave.Text = "&Save";
			_miSave.Click += _miSave_Click;
			//
			// _miSaveAs
			//
			_miSaveAs.Image = Resources.filesaveas;
			_miSaveAs.Name = "_miSaveAs";
			_miSaveAs.Size = new Size(172, 22);
			_miSaveAs.Text = "Save &As ...";
			_miSaveAs.Click += _miSaveAs_Click;
			//
			// _miExportBlackBox
			//
			_miExportBlackBox.Image = Resources.export;
			_miExportBlackBox.Name = "_miExportBlackBox";
			_miExportBlackBox.Size = new Size(172, 22);
			_miExportBlackBox.Text = "Export Black Box ...";
			_miExportBlackBox.Click += _miExportBlackBox_Click;
			//
			// _miFileSeperator
			//
			_miFileSeperator.Name = "_miFileSeperator";
			_miFileSeperator.Size = new Size(169, 6);
			//
			// _tsEdit
			//
			_tsEdit.DropDownItems.AddRange(new ToolStripItem[]
			{
				_miClear,
				_mnuShowDebugWindow
			});
			_tsEdit.Name = "_tsEdit";
			_tsEdit.Size = new Size(39, 20);
			_tsEdit.Text = "&Edit";
			//
			// _miClear
			//
			_miClear.Image = (Image)resources.GetObject("_miClear.Image");
			_miClear.Name = "_miClear";
			_miClear.Size = new Size(156, 22);
			_miClear.Text = "&Clear";
			_miClear.Click += _miClear_Click;
			//
			// _mnuShowDebugWindow
			//
			_mnuShowDebugWindow.Name = "_mnuShowDebugWindow";
			_mnuShowDebugWindow.Size = new Size(156, 22);
			_mnuShowDebugWindow.Text = "&Debug Window";
			_mnuShowDebugWindow.Visible = false;
			_mnuShowDebugWindow.Click += _mnuShowDebugWindow_Click;
			//
			// helpToolStripMenuItem
			//
			helpToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[]
			{
				_miSupport,
				_miDocumentation,
				videoTutorialsToolStripMenuItem,
				manageLicenseToolStripMenuItem,
				buyNowToolStripMenuItem,
				_miUpdate,
				_miAbout
			});
			helpToolStripMenuItem.Name = "helpToolStripMenuItem";
			helpToolStripMenuItem.Size = new Size(44, 20);
			helpToolStripMenuItem.Text = "&Help";
			//
			// _miSupport
			//
			_miSupport.Image = Resources.receptionist;
			_miSupport.Name = "_miSupport";
			_miSupport.Size = new Size(173, 22);
			_miSupport.Text = "Online &Support";
			_miSupport.Click += supportToolStripMenuItem_Click;
			//
			// _miDocumentation
			//
			_miDocumentation.Image = Resources.help_book;
			_miDocumentation.Name = "_miDocumentation";
			_miDocumentation.Size = new Size(173, 22);
			_miDocumentation.Text = "&Documentation";
			_miDocumentation.Click += _miDocumentation_Click;
			//
			// videoTutorialsToolStripMenuItem
			//
			videoTutorialsToolStripMenuItem.Image = Resources.Video;
			videoTutorialsToolStripMenuItem.Name = "videoTutorialsToolStripMenuItem";
			videoTutorialsToolStripMenuItem.Size = new Size(173, 22);
			videoTutorialsToolStripMenuItem.Text = "Video Tutorials";
			videoTutorialsToolStripMenuItem.Click += videoTutorialsToolStripMenuItem_Click;
			//
			// manageLicenseToolStripMenuItem
			//
			manageLicenseToolStripMenuItem.Image = Resources.license_manager;
			manageLicenseToolStripMenuItem.Name = "manageLicenseToolStripMenuItem";
			manageLicenseToolStripMenuItem.Size = new Size(173, 22);
			manageLicenseToolStripMenuItem.Text = "Manage &License";
			manageLicenseToolStripMenuItem.Click += manageLicenseToolStripMenuItem_Click;
			//
			// buyNowToolStripMenuItem
			//
			buyNowToolStripMenuItem.Image = Resources.GreenCircle;
			buyNowToolStripMenuItem.Name = "buyNowToolStripMenuItem";
			buyNowToolStripMenuItem.Size = new Size(173, 22);
			buyNowToolStripMenuItem.Text = "&Buy Now";
			buyNowToolStripMenuItem.Click += buyNowToolStripMenuItem_Click;
			//
			// _miUpdate
			//
			_miUpdate.Image = Resources.update;
			_miUpdate.Name = "_miUpdate";
			_miUpdate.Size = new Size(173, 22);
			_miUpdate.Text = "&Check For Updates";
			_miUpdate.Click += _miUpdate_Click;
			//
			// _miAbout
			//
			_miAbout.Image = Resources.question_frame;
			_miAbout.Name = "_miAbout";
			_miAbout.Size = new Size(173, 22);
			_miAbout.Text = "&About";
			_miAbout.Click += aboutToolStripMenuItem_Click;
			//
			// _pnlMain
			//
			_pnlMain.Controls.Add(_tbComponents);
			_pnlMain.Dock = DockStyle.Fill;
			_pnlMain.Location = new Point(0, 113);
			_pnlMain.Name = "_pnlMain";
			_pnlMain.Padding = new Padding(3, 10, 3, 3);
			_pnlMain.Size = new Size(678, 473);
			_pnlMain.TabIndex = 0;
			//
			// _dlgOpenFile
			//
			_dlgOpenFile.Title = "Open BloodHound Template";
			//
			// _toolTip
			//
			_toolTip.IsBalloon = true;
			_toolTip.ToolTipIcon = ToolTipIcon.Warning;
			_toolTip.ToolTipTitle = "Trial Version";
			//
			// _timerRemoveToolTip
			//
			_timerRemoveToolTip.Interval = 5000;
			_timerRemoveToolTip.Tick += _timerRemoveToolTip_Tick;
			//
			// BloodHoundForm
			//
			AutoScaleDimensions = new SizeF(6F, 13F);
			CancelButton = _btnCancel;
			ClientSize = new Size(678, 627);
			Controls.Add(_pnlMain);
			Controls.Add(_pnlCloseButtons);
			Controls.Add(_pnlHeader);
			Controls.Add(_mnuMain);
			DoubleBuffered = true;
			HelpButton = true;
			Icon = (Icon)resources.GetObject("$this.Icon");
			MainMenuStrip = _mnuMain;
			Name = "BloodHoundForm";
			Text = "Confidence Indicator Settings";
			FormClosing += BloodHoundForm_FormClosing;
			FormClosed += BloodHoundForm_FormClosed;
			Load += BloodHoundForm_Load;
			Shown += BloodHoundForm_Shown;
			Click += BloodHoundForm_Click;
			MouseClick += BloodHoundForm_MouseClick;
			MouseDown += BloodHoundForm_MouseDown;
			MouseUp += BloodHoundForm_MouseUp;
			_pnlHeader.ResumeLayout(false);
			_pnlHeader.PerformLayout();
			_tbComponents.ResumeLayout(false);
			_tabConfidenceSolvers.ResumeLayout(false);
			_tabBlackBox.ResumeLayout(false);
			splitContainer1.Panel1.ResumeLayout(false);
			splitContainer1.Panel2.ResumeLayout(false);
			splitContainer1.ResumeLayout(false);
			_pnlCloseButtons.ResumeLayout(false);
			flowLayoutPanel1.ResumeLayout(false);
			_mnuMain.ResumeLayout(false);
			_mnuMain.PerformLayout();
			_pnlMain.ResumeLayout(false);
			ResumeLayout(false);
			PerformLayout();
		}

		private void UpdateUIFeaturesMethod()
		{
			UpdateUIFeatures();
		}

		/// <summary>
		/// BeginInvoke queues the update on the form's UI thread and returns at once, so control
		/// updates never run on the thread raising the notification.
		/// </summary>
		private void LM_NotifyLicenseUpdate(SolraFenLicense obj)
		{
			BeginInvoke(new UpdateUIFeaturesDelegate(UpdateUIFeaturesMethod));
		}

		private void manageLicenseToolStripMenuItem_Click(object sender, EventArgs e)
		{
			BloodHoundLicense.LicenseManager.ShowLicenseManagementDialog(this);
		}

		/// <summary>
		/// The argument may be null when called from SetFilename.
		/// </summary>
		private void NotifyPropertyChanged(PropertyValueChangedEventArgs e)
		{
			if (_bSendNotification)
				lock (_Data)
				{
					{
						if (PropertyChanged != null)
							PropertyChanged(this, e);
					}
				}
		}

		private bool OnCanAddChartCallback(object sender, TreeNode node)
		{
			var b = true;
			return b;
		}

		/// <summary>
		/// Nodes with no Tag are deletable; the default timeframe never is; a solver is blocked
		/// while any logic template uses its ID. Example: a solver used by templates Long and Exit
		/// gives a message listing both names, one per line, and returns false.
		/// </summary>
		private bool OnCanDeleteNodeSolvers(object sender, TreeNode n)
		{
			var bReturn = true;
			if (n.Tag != null)
				if (n.Tag is DefaultPeriod)
					bReturn = false;
				else if (n.Tag is ConfidenceSolver)
				{
					var a = (ConfidenceSolver)n.Tag;
					var iID = a.ID;
					var sb = new StringBuilder();
					foreach (var l in _Data.LogicTemplates)
						if (l.UsesSolverID(iID))
							sb.AppendLine(l.Name);

					var s = sb.ToString();
					if (!string.IsNullOrEmpty(s))
					{
						MessageBox.Show(this, Resources.CannotDeleteSolverBecauseTheFollowingLogic + s, Resources.SolversInUse, MessageBoxButtons.OK, MessageBoxIcon.Hand);
						bReturn = false;
					}
				}

			return bReturn;
		}

		private object OnCloneDataItemCallback(object sender, object sourceDataItem)
		{
			// Copied solvers get a new unique ID, so logic templates that refer to the original's
			// ID stay bound to the original only.
			if (sourceDataItem is ConfidenceSolver)
			{
				var sourceSolver = (ConfidenceSolver)sourceDataItem;
				var cloned = (ConfidenceSolver)sourceSolver.Clone();
				cloned.ID = MathUtils.GenerateUniqueID();
				return cloned;
			}

			if (sourceDataItem is ICloneable)
			{
				return ((ICloneable)sourceDataItem).Clone();
			}

			// Items that are neither solvers nor ICloneable yield null.
			return null;
		}

		private void OnLogicChanged(object sender, LogicChangedEventArgs e)
		{
			if (LogicChanged != null)
				lock (_Data)
				{
					{
						LogicChanged(this, e);
					}
				}
		}

		private void OnLogicTemplateAdded(object sender, LogicChangedEventArgs e)
		{
			if (LogicTemplateAdded != null)
				lock (_Data)
				{
					{
						LogicTemplateAdded(this, e);
					}
				}
		}

		private void OnLogicTemplateRemoved(object sender, LogicChangedEventArgs e)
		{
			if (LogicTemplateRemoved != null)
				lock (_Data)
				{
					{
						LogicTemplateRemoved(this, e);
					}
				}
		}

		private void OnOpenDirectoryFile(object sender, EventArgs e)
		{
			if (sender is ToolStripItem)
			{
				var toolstripitem = sender as ToolStripItem;
				// The item's Name holds the path relative to the working directory, which
				// LoadTemplates adds back.
				LoadTemplates(toolstripitem.Name);
			}
		}

		private void OnSolverAdded(object sender, SolverListChangedArgs e)
		{
			// Forwards with the logic editor as sender, not this form.
			if (SolverAdded != null)
				SolverAdded(sender, e);
		}

		private void OnSolverPropertyChanged(object sender, PropertyValueChangedEventArgs e)
		{
			NotifyPropertyChanged(e);
		}

		private bool OnSpecialHandlerForDefaultTimeframeCallback(object sender, TreeNode n)
		{
			bool b;
			if (n.Tag != null && n.Tag is DefaultPeriod)
				b = false;
			else
				b = true;

			return b;
		}

		/// <summary>
		/// Rebuilds the timeframe children of the root node from _Data each time; only
		/// SelectedImageIndex is set, so unselected nodes use the tree's image 0, and a selected
		/// default timeframe shows image 2 while any other shows image 1.
		/// </summary>
		private void RebuildBoxedAlgorithmPage()
		{
			_treeTimeframes.Nodes[0].Nodes.Clear();
			foreach (var barsPeriod in _Data.Timeframes)
			{
				var node = new TreeNode(barsPeriod.ToString())
				{
					Tag = barsPeriod,
					SelectedImageIndex = barsPeriod is DefaultPeriod ? 2 : 1
				};
				_treeTimeframes.Nodes[0].Nodes.Add(node);
			}

			_treeTimeframes.ExpandAll();
		}

		public override void Refresh()
		{
			// In player mode the player is refreshed as well, before the hidden editors are
			// rebuilt from _Data.
			if (!FeatureSet.UseBHInterface)
				_BHPlayer.Refresh();

			lock (_Data)
			{
				_txtName.Text = _Data.Name;
				_txtDescription.Text = _Data.Description;
				// Black-box templates show only the Boxed Algorithm tab and disable Save, Save As
				// and Change, since SaveTemplates would not write them.
				if (_Data.IsBlackBox)
				{
					if (_tbComponents.TabPages.Contains(_tabConfidenceSolvers))
						_tbComponents.TabPages.Remove(_tabConfidenceSolvers);
					if (_tbComponents.TabPages.Contains(_tabEditLogicTemplates))
						_tbComponents.TabPages.Remove(_tabEditLogicTemplates);
					if (!_tbComponents.TabPages.Contains(_tabBlackBox))
						_tbComponents.TabPages.Add(_tabBlackBox);

					_miSave.Enabled = false;
					_miSaveAs.Enabled = false;
					buttonChangeName.Enabled = false;
					RebuildBoxedAlgorithmPage();
				}
				else
				{
					// Adding appends, so solvers then logic are re-added in that order before the
					// boxed tab is removed, restoring Solvers before Logic.
					if (!_tbComponents.TabPages.Contains(_tabConfidenceSolvers))
						_tbComponents.TabPages.Add(_tabConfidenceSolvers);
					if (!_tbComponents.TabPages.Contains(_tabEditLogicTemplates))
						_tbComponents.TabPages.Add(_tabEditLogicTemplates);
					if (_tbComponents.TabPages.Contains(_tabBlackBox))
						_tbComponents.TabPages.Remove(_tabBlackBox);
					_ceSolvers.Refresh();
					if (_crtLogicTemplateEditor != null)
						_crtLogicTemplateEditor.Rebuild();

					_miSave.Enabled = true;
					_miSaveAs.Enabled = true;
					buttonChangeName.Enabled = true;
				}
			}

			base.Refresh();
		}

		/// <summary>
		/// Keeps TemplatesFile and the window title in step, then notifies outside the lock with
		/// null args.
		/// </summary>
		private void SetFilename(string filename)
		{
			lock (_Data)
			{
				_Data.TemplatesFile = filename;
				Text = filename;
			}

			NotifyPropertyChanged(null);
		}

		private void supportToolStripMenuItem_Click(object sender, EventArgs e)
		{
			var psi = new ProcessStartInfo("http://support.vendor.example");
			Process.Start(psi);
		}

		/// <summary>
		/// Called at Load and after each license update: restores the Logic tab if it is missing,
		/// enables timeframe folder editing and re-reads the licensed solver types.
		/// </summary>
		private void UpdateUIFeatures()
		{
			lock (_Data)
			{
				if (!_tbComponents.TabPages.Contains(_tabEditLogicTemplates))
					_tbComponents.TabPages.Add(_tabEditLogicTemplates);
				if (_crtLogicTemplateEditor != null)
					_crtLogicTemplateEditor.Rebuild();

				_ceSolvers.AllowFolderEditing = true;
				_ceSolvers.InitNewTypes(InstantiationTypes);
			}
		}

		private void videoTutorialsToolStripMenuItem_Click(object sender, EventArgs e)
		{
			var psiVideo = new ProcessStartInfo("http://www.vendor.example/bloodhound-video-tutorials/");
			Process.Start(psiVideo);
		}

		#endregion
	}
}
