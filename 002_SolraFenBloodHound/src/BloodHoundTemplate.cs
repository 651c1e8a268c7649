/*
 * Holds one analysis template: a list of confidence solvers, a list of bar periods (timeframes)
 * whose first entry is kept as a DefaultPeriod, and a dictionary of logic templates keyed by ID,
 * plus the ID of the selected logic template. Loading reads XML, unwraps the encrypted
 * "BlackboxTemplate" form when present, runs the file through a chain of version upgrade steps and
 * then deserializes it with XmlSerializer; saving serializes and stamps the current version.
 * Solvers point at timeframes by list index (BarsIndex), so timeframe removal must delete or
 * re-index solvers, and solver removal raises a list event that purges the solver from every logic
 * template and disposes it. Nested type converters and modal editors let a property grid display a
 * template or a selected logic ID as text and edit it through a form. At run time the host's
 * services object is passed to Startup, Initialize and Update, which each walk the solver list.
 */
#region NameSpaces

using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Xml;
using System.Xml.Linq;
using NinjaTrader.Cbi;
using NinjaTrader.Data;
using NinjaTrader.Gui.Chart;
using NinjaTrader.Indicator;
using NinjaTrader.Strategy;
using NinjaTrader.Utils;
using SolraFen.PlatformServices;
using SolraFen.Utils;
using SolraFen.Utils.Reflection;

using System.Xml.Serialization;

using SolraFen.BloodHound.PlatformServices;


#endregion

namespace SolraFen.BloodHound
{
    /// <summary>
    /// XmlSerializer reads and writes the public read/write properties; those marked XmlIgnore are
    /// computed or restored by other means, such as IsBlackBox, which LoadFromFile sets after
    /// deserializing.
    /// </summary>
    [Serializable]
    public class BloodHoundTemplate : DynamicPropertyClass, ICloneable, IDeserializationCallback
    {
        #region Public Properties

        /// <summary>
        /// Casts entry 0 of the timeframe list, relying on AddDefaultTimeframe having put a
        /// DefaultPeriod there; if the list were replaced through the Timeframes setter with
        /// something else first, the cast throws InvalidCastException.
        /// </summary>
        [Browsable(false)]
        public DefaultPeriod DefaultTimeframe
        {
            get
            {
                return (DefaultPeriod)_lstTimeframes[0];
            }
        }


        [Browsable(false)]
        public string Description
        {
            get
            {
                return (_strDescription);
            }
            set
            {
                // The negative lookbehind matches only a line feed not already preceded by a
                // carriage return, so "a\nb\r\nc" becomes "a\r\nb\r\nc"; running it again on its
                // own output changes nothing.
                _strDescription = new Regex("(?<!\r)\n").Replace(value, "\r\n");
            }
        }

        /// <summary>
        /// This number is written as the "version" attribute on save and is the highest version
        /// LoadFromFile accepts; raising it needs a matching upgrade step at the end of the
        /// transform list.
        /// </summary>
        [Browsable(false)]
        [XmlIgnore]
        public static int FileVersion { get { return 12; } }

        /// <summary>
        /// Lets a grid show a logic ID, held as a string with "-1" meaning none, as a readable name
        /// and turn the chosen name back into an ID string.
        /// </summary>
        public class BloodHoundLogicDropDownSelectorTypeConverter : TypeConverter
        {
            public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
            {
                return sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);
            }
            public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
            {
                return destinationType == typeof(string) || base.CanConvertTo(destinationType);
            }

            /// <summary>
            /// Maps a displayed name back to an ID string; "(None)", an unknown name, a missing
            /// container or a null template all give "-1".
            /// </summary>
            public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
            {
                if (!(value is string))
                    return base.ConvertFrom(context, culture, value);

                string strValue = (string)value;
                if (strValue != "(None)")
                {
                    // Attempt to find logic by name
                    if (context == null || !(context.Instance is IBloodHoundTemplateContainer))
                        return "-1";
                    IBloodHoundTemplateContainer container = (IBloodHoundTemplateContainer)context.Instance;
                    BloodHoundTemplate template = container.BloodHoundTemplate;
                    if (template == null)
                        return "-1";

                    // build dictionary of unique names
                    var dicUnique = CreateUniqueNames(template.LogicTemplates);
                    if (dicUnique.ContainsKey(strValue))
                    {
                        var id = dicUnique[strValue];
                        return id.ToString();
                    }
                }
                return "-1";
            }
            /// <summary>
            /// Parses the incoming value as an int ID; a non-string destination or text that is not
            /// an integer goes to the base converter.
            /// </summary>
            public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
            {
                int i = -1;

                if (destinationType != typeof(string) || !int.TryParse((string)value, out i))
                    return base.ConvertTo(context, culture, value, destinationType);

                if (i == -1)
                    return "(None)";

                if (context == null || !(context.Instance is IBloodHoundTemplateContainer))
                    return "!Error - Strategy not a IIndicatorServicesStrategy";
                
                var container = (IBloodHoundTemplateContainer)context.Instance;
				BloodHoundTemplate template = container.BloodHoundTemplate;
				if (template == null)
                    return "<Empty BloodHoundTemplate>";

                // The logic selector editor copies results into the same template under this lock,
                // so name lookup does not run while the dictionary is being rewritten.
                lock (template)
                {
                    // build dictionary of unique names
                    var dicUnique = CreateUniqueNames(template.LogicTemplates);

                    // search for unique name for logic id
                    if (dicUnique.ContainsValue(i))
                    {
                        foreach (var pair in dicUnique)
                        {
                            if (pair.Value == i)
                                return pair.Key; // Returns UNIQUE display name since no longer the same as LogicTemplate.Name
                        }
                    }
                    return "(None)";
                }
            }

            /// <summary>
            /// Gives each logic template a distinct key by appending " (n)" with the smallest free
            /// n. Three templates all named "Entry" with IDs 5, 7 and 9, in that order, map to
            /// "Entry"→5, "Entry (1)"→7 and "Entry (2)"→9. Which duplicate keeps the plain name
            /// depends on the enumeration order of LogicTemplates.
            /// </summary>
            private static Dictionary<string, int> CreateUniqueNames(IEnumerable<LogicTemplate> templates)
            {
                var dic = new Dictionary<string, int>();
                foreach (var logicTemplate in templates)
                {
                    int i = 0;
                    string name = logicTemplate.Name;
                    while (dic.ContainsKey(name))
                    { 
                        ++i;
                        name = string.Format("{0} ({1})", logicTemplate.Name, i);
                    }

                    dic.Add(name, logicTemplate.ID);
                }
                return dic;
            }

            /// <summary>
            /// Offers "-1" first and then every logic ID as a string; ConvertTo turns each into the
            /// name the drop-down shows.
            /// </summary>
            public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
            {
                if (!(context.Instance is IBloodHoundTemplateContainer))
                    return null;

                var container = (IBloodHoundTemplateContainer)context.Instance;
                var template = container.BloodHoundTemplate;

                ArrayList alTemplateIDs = new ArrayList();
                alTemplateIDs.Add("-1");

                // Only user the known logic templates, not all the stuff in _dicLogicTemplates
                foreach (var updatedLogicTemplate in template.LogicTemplates)
                {
                    alTemplateIDs.Add(updatedLogicTemplate.ID.ToString());
                }
                return new StandardValuesCollection(alTemplateIDs);
            }

            /// <summary>
            /// Exclusive, so the grid only accepts one of the listed IDs and not free text.
            /// </summary>
            public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
            {
                return true;
            }

            public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
            {
                return true;
            }
        }

        /// <summary>
        /// Modal editor for an int logic ID: opens the editing form on the container's template
        /// with the current ID preselected and, on OK, writes the edited content back into that
        /// same template object and returns the form's selected logic template.
        /// </summary>
        public class BloodHoundLogicSelectorEditor : UITypeEditor
        {
            public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
            {
                // get indicator
                if (!(context.Instance is IBloodHoundTemplateContainer))
                    return value;
                var container = (IBloodHoundTemplateContainer)context.Instance;
                var template = container.BloodHoundTemplate;

                // create edit control
                using (var editor = new BloodHoundForm(template, (int)value))
                {
                    if (provider == null)
                        return value;

                    // show UI
                    IWindowsFormsEditorService edSvc = provider.GetService(typeof(IWindowsFormsEditorService)) as IWindowsFormsEditorService;
                    // Cancelling, a missing editor service or a non-OK result returns the old
                    // value and leaves the template untouched.
                    if (edSvc == null || edSvc.ShowDialog(editor) != DialogResult.OK)
                        return value;

                    // copy results
                    lock (template)
                        editor.CopyResultsTo(template, true);
                    return editor.SelectedLogicTemplate;
                }
            }
            
			public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
            {
                return UITypeEditorEditStyle.Modal;
            }
        }

        /// <summary>
        /// Shows "template name : logic name". With a template file named "Trend" and ID 42 naming
        /// logic "Breakout" the text is "Trend : Breakout"; an ID that is neither found nor -1
        /// gives "Trend : !&lt;Logic Template Not Found&gt;!"; an empty template name gives
        /// "&lt;Empty Template&gt;" whatever the ID.
        /// </summary>
        public class BloodHoundLogicSelectorTypeConverter : TypeConverter
        {
            public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
            {
                return destinationType == typeof(string) || base.CanConvertTo(destinationType);
            }
            public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
            {
                if (destinationType != typeof(string))
                    return base.ConvertTo(context, culture, value, destinationType);

				if (!(context.Instance is IBloodHoundTemplateContainer))
                    return value.ToString();

                var container = (IBloodHoundTemplateContainer)context.Instance;
                var template = container.BloodHoundTemplate;

                if (template != null)
                {
                    lock (template)
                    {
                        string strEnabled = string.Empty;
                        var logic = template.GetLogicTemplate((int)value);
                        if (logic != null)
                            strEnabled = " : " + logic.Name;
                        else if ((int)value != -1)
                            strEnabled = " : !<Logic Template Not Found>!";

                        if (template.Name != string.Empty)
                            return string.Format("{0}{1}", template.Name, strEnabled);
                        else
                            return "<Empty Template>";
                    }
                }
                else
                {
                    if ((int)value != -1)
                        return "BloodHound Template Not Loaded!";
                    else
                        return "";
                }
            }
        }

        /// <summary>
        /// Edits a whole template value. On OK it builds a new template and copies the form's
        /// results into it, so the grid receives a different object reference; on cancel it returns
        /// the original object unchanged.
        /// </summary>
        public class BloodHoundTemplateEditor : UITypeEditor
        {
            public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
            {
                // create edit control
                using (BloodHoundForm editor = new BloodHoundForm((BloodHoundTemplate)value, false))
                {
                    // show UI
                    if (provider != null)
                    {
                        IWindowsFormsEditorService edSvc = provider.GetService(typeof(IWindowsFormsEditorService)) as IWindowsFormsEditorService;
                        if (edSvc != null && edSvc.ShowDialog(editor) == DialogResult.OK)
                        {
                            // copy results
                            BloodHoundTemplate btNewValue = new BloodHoundTemplate();
                            editor.CopyResultsTo(btNewValue, false);
                            return btNewValue;
                        }
                    }
                    return value;
                }
            }
            public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
            {
                return UITypeEditorEditStyle.Modal;
            }
        }

        /// <summary>
        /// Implemented by the object being edited when it needs to hide the " : logic name" suffix
        /// in the template's display text.
        /// </summary>
        public interface IBloodHoundTemplateTypeConverterOptions
        {
            bool ShowSelectedTemplate { get; }
        }

        /// <summary>
        /// Shows "name : selected logic name", or just the name when the owning object turns the
        /// suffix off; a null value shows "&lt;No Template Loaded&gt;" and an empty name shows
        /// "&lt;Unnamed&gt;".
        /// </summary>
        public class BloodHoundTemplateTypeConverter : TypeConverter
        {
            public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
            {
                return destinationType == typeof(string) || base.CanConvertTo(destinationType);
            }
            public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
            {
                if (destinationType != typeof(string))
                    return base.ConvertTo(context, culture, value, destinationType);

                BloodHoundTemplate template = value as BloodHoundTemplate;
                if (template == null)
                    return "<No Template Loaded>";

                lock (template)
                {
                    bool bShowSelectedTemplate = true;
                    if (context != null && context.Instance is IBloodHoundTemplateTypeConverterOptions)
                    {
                        var opts = (IBloodHoundTemplateTypeConverterOptions)context.Instance;
                        bShowSelectedTemplate = opts.ShowSelectedTemplate;
                    }

                    string strEnabled = string.Empty;
                    if (bShowSelectedTemplate && template.SelectedLogicTemplate != null)
                        strEnabled = " : " + template.SelectedLogicTemplate.Name;

                    if (template.Name != string.Empty)
                        return string.Format("{0}{1}", template.Name, strEnabled);
                    else
                        return "<Unnamed>";
                }
            }
        }

        /// <summary>
        /// Counts dictionary entries, including ones not yet saved to a file.
        /// </summary>
        [Browsable(false)]
        [XmlIgnore]
        public bool HasLogicTemplates
        {
            get
            {
                return _dicLogicTemplates.Count > 0;
            }
        }

        [Browsable(false)]
        [XmlIgnore]
        public bool IsBlackBox { get { return _bIsBlackBox; } set { _bIsBlackBox = value; } }

        /// <summary>
        /// True only for the state left by the default constructor or Clear: no solvers, no file
        /// name, no logic templates and just the default timeframe. Name comes from TemplatesFile,
        /// so setting any file path makes this false.
        /// </summary>
        [Browsable(false)]
        [XmlIgnore]
        public bool IsEmpty
        {
            get
            {
                return _lstSolvers.Count == 0 && string.IsNullOrEmpty(this.Name)
                     && _dicLogicTemplates.Count == 0
                     && _lstTimeframes.Count == 1 && IsDefaultTimeframe(_lstTimeframes[0]);
            }
        }

        /// <summary>
        /// Live view of the dictionary values in its enumeration order; the XML form goes through
        /// LogicTemplatesSerialize.
        /// </summary>
        [XmlIgnore]
        public IEnumerable<LogicTemplate> LogicTemplates
        {
            get
            {
                return _dicLogicTemplates.Values;
            }
        }

        /// <summary>
        /// The getter builds a fresh list snapshot on each call. The setter rebuilds the dictionary
        /// keyed by each template's ID, so two templates with the same ID make Dictionary.Add throw
        /// ArgumentException.
        /// </summary>
        [XmlElement("LogicTemplates")]
        public SerializableList<LogicTemplate> LogicTemplatesSerialize
        {
            get
            {
                return new SerializableList<LogicTemplate>(LogicTemplates);
            }
            set
            {
                if (_dicLogicTemplates == null)
                    _dicLogicTemplates = new Dictionary<int, LogicTemplate>();
                else
                    _dicLogicTemplates.Clear();
                foreach (var logic in value)
                {
                    _dicLogicTemplates.Add(logic.ID, logic);
                }
            }
        }

        /// <summary>
        /// Derived from TemplatesFile: "Trend.xml" gives "Trend", and an empty path gives an empty
        /// name.
        /// </summary>
        [Browsable(false)]
        [XmlIgnore]
        public string Name { get { return Path.GetFileNameWithoutExtension(TemplatesFile); } }

        /// <summary>
        /// The getter checks the stored ID against the dictionary, so once the selected logic
        /// template is removed it reads -1 without any cleanup. The setter quietly ignores IDs that
        /// are neither present nor -1.
        /// </summary>
        [XmlIgnore]
        public int SelectedLogicID
        {
            get
            {
                if (_dicLogicTemplates.ContainsKey(_iSelectedLogicID))
                    return _iSelectedLogicID;
                else
                    return -1;
            }
            set
            {
                if (_dicLogicTemplates.ContainsKey(value) || value == -1)
                    _iSelectedLogicID = value;
            }
        }

        /// <summary>
        /// Assigning null clears the selection; a template whose ID is not in the dictionary is
        /// ignored, leaving the previous selection in place.
        /// </summary>
        [XmlIgnore]
        public LogicTemplate SelectedLogicTemplate
        {
            get
            {
                if (_dicLogicTemplates != null && _dicLogicTemplates.ContainsKey(_iSelectedLogicID))
                    return _dicLogicTemplates[_iSelectedLogicID];
                return null;
            }
            set
            {
                if (value == null)
                    _iSelectedLogicID = -1;
                else if (_dicLogicTemplates.ContainsKey(value.ID))
                    _iSelectedLogicID = value.ID;
            }
        }

        [Browsable(false)]
        public ConfidenceSolverList Solvers
        {
            get
            {
				return _lstSolvers;
            }
            set
            {
                // This clears the old list in place before replacing it, and the handlers from
                // InitEventHandlers are attached to the new one.
                _lstSolvers.Clear();
                _lstSolvers = value;
                InitEventHandlers();
            }
        }
        /// <summary>
        /// Both the stored and the returned path pass through StripWorkingDirectory against the
        /// templates folder.
        /// </summary>
        [Browsable(false)]
        public string TemplatesFile
        {
            get
            {
                return WorkingDirectory.StripWorkingDirectory(_strTemplatesFile);
            }
            set
            {
                _strTemplatesFile = WorkingDirectory.StripWorkingDirectory(value);
            }
        }

        /// <summary>
        /// The setter replaces the list without running AddDefaultTimeframe again, so whatever list
        /// is assigned decides what sits at index 0.
        /// </summary>
        [Browsable(false)]
        public SolverBarsPeriodList Timeframes
        {
            get
            {
                return _lstTimeframes;
            }
            set
            {
                _lstTimeframes = value;
            }
        }

        /// <summary>
        /// Concatenation assumes UserDataDir ends with a path separator. Each read creates the
        /// folder if it is missing.
        /// </summary>
        [XmlIgnore]
        [Browsable(false)]
        public static string WorkingDirectory
        {
            get
            {
                string strDir = Core.UserDataDir + @"Templates\BloodHound\";
                if (!Directory.Exists(strDir))
                    Directory.CreateDirectory(strDir); // create the folder if it does not exist...
                return strDir;
            }
        }

        /// <summary>
        /// Upgrade steps, chained in this order by HandleVersioningTransform. Each step's
        /// HandleVersionTransform decides which steps actually apply to a file's version.
        /// </summary>
        private static BloodHoundVersionTransform[] _BloodHoundVersionTransformList = new BloodHoundVersionTransform[]{
                                                                            new Version1To2(),
                                                                            new Version2To3(),
                                                                            new Version3To4(),
                                                                            new Version4To5(),
                                                                            new Version5To6(),
                                                                            new Version6To7(),
                                                                            new Version7To8(),
                                                                            new Version8To9(),
                                                                            new Version9To10(),
                                                                            new Version10To11(),
                                                                            new Version11To12(),
                                                                            };
        /// <summary>
        /// Head of the upgrade chain; it is static, shared by all loads, and set along with the
        /// Successor links on the first load.
        /// </summary>
        static BloodHoundVersionTransform _FileTransform = null;

        #endregion

        #region Public Methods


        #region Constructor

        /// <summary>
        /// Every field is given a non-null value before InitEventHandlers subscribes to the solver
        /// list and a default timeframe is added.
        /// </summary>
        public BloodHoundTemplate()
        {
            _strName = string.Empty;
            _strDescription = string.Empty;
            _iSelectedLogicID = -1;
            _strTemplatesFile = string.Empty;

            _lstSolvers = new ConfidenceSolverList();
            _dicLogicTemplates = new Dictionary<int, LogicTemplate>();
            _lstTimeframes = new SolverBarsPeriodList();

            InitEventHandlers();
            AddDefaultTimeframe();
        }

        /// <summary>
        /// Used by Clone; it copies the given collections into new containers but keeps the item
        /// objects it is handed, so callers pass copies when they need independence.
        /// </summary>
        protected BloodHoundTemplate(string name, string descr, string templatesfile, int iSelectedLogicID,
                                     IList<ConfidenceSolver> solvers,
                                     IDictionary<int, LogicTemplate> dicLogicTemplate,
                                     IList<SolverBarsPeriod> periods)
        {
            _strName = name;
            _strDescription = descr;
            _strTemplatesFile = templatesfile;
            _iSelectedLogicID = iSelectedLogicID;

            _lstSolvers = new ConfidenceSolverList(solvers);
            _dicLogicTemplates = new Dictionary<int, LogicTemplate>(dicLogicTemplate);
            _lstTimeframes = new SolverBarsPeriodList(periods);

            InitEventHandlers();
            AddDefaultTimeframe();
        }        
        #endregion

        /// <summary>
        /// Only additions are handled here; removals arrive through the list's SolverRemoved event
        /// wired in InitEventHandlers.
        /// </summary>
        void _lstSolvers_ListChanged(object sender, ListChangedEventArgs e)
        {
            if (e.ListChangedType == ListChangedType.ItemAdded)
            {
                ConfidenceSolver cs = this._lstSolvers[e.NewIndex];
                OnSolverAdded(cs);
            }
        }

        /// <summary>
        /// Keeps a DefaultPeriod at index 0: it adds one to an empty list, or inserts one ahead of
        /// a list that lacks it, which moves each existing period up by one index.
        /// </summary>
        protected void AddDefaultTimeframe()
        {
            if (_lstTimeframes.Count == 0)
            {
                // Create default timeframe
                var dt = new DefaultPeriod();
                _lstTimeframes.Add(dt);
            }
            else
            {
                // Temporary conversion, timeframe now always exist
                if (!(_lstTimeframes[0] is DefaultPeriod))
                {
                    _lstTimeframes.Insert(0, new DefaultPeriod());
                }
            }
        }

        /// <summary>
        /// The ID comes from MathUtils.GenerateUniqueID; if it collides with an existing key,
        /// Dictionary.Add throws.
        /// </summary>
        public LogicTemplate AddLogicTemplate(string name, string desc)
        {
            var lt = new LogicTemplate(MathUtils.GenerateUniqueID(), name, desc);
            _dicLogicTemplates.Add(lt.ID, lt);
            return lt;
        }

        /// <summary>
        /// Returns IndexOf after adding, which is the first occurrence, so adding an instance
        /// already in the list returns its earlier position.
        /// </summary>
        public int AddSolver(ConfidenceSolver s)
        {
            _lstSolvers.Add(s);
            int iIndex = _lstSolvers.IndexOf(s);
            return iIndex;
        }

        public void AddTimeframe(SolverBarsPeriod p)
        {
            _lstTimeframes.Add(p);
        }

        /// <summary>
        /// A DefaultPeriod is never removable; any other period is looked up by Equals and gives
        /// false when it is not found.
        /// </summary>
        public bool CanRemoveTimeframe(SolverBarsPeriod tf)
        {
            // Special case first
            if (IsDefaultTimeframe(tf))
                return false;
            int iBarsIndex = GetBarsIndexFromTimeframe(tf);
            return iBarsIndex != -1 && CanRemoveTimeframe(iBarsIndex);
        }

        /// <summary>
        /// Index 0 is the default timeframe; any solver whose BarsIndex equals the index blocks
        /// removal.
        /// </summary>
        public bool CanRemoveTimeframe(int index)
        {
            // Special case first
            if (index == 0)
                return false;

            // Can't remove if any item has Timeframe index referencing it
            foreach (ConfidenceSolver cs in this._lstSolvers)
            {
                if (cs.BarsIndex == index)
                    return false;
            }
            return true;
        }

        /// <summary>
        /// A wrapped file is recognised only by its root element name.
        /// </summary>
        static bool CheckForBlackBox(XElement xtemplate)
        {
            return xtemplate.Name == "BlackboxTemplate";
        }

        /// <summary>
        /// Collects problems without changing anything: duplicate solver IDs, nodes with too few
        /// fixed children, broken template or parent links, one node ID used by different node
        /// objects, and solver-value nodes pointing at unknown solvers. A single duplicate-check
        /// dictionary is shared across all logic templates, so the same node ID in two templates is
        /// also reported.
        /// </summary>
        public List<IIntegrityIssue> CheckIntegrity(out string templateContents)
        {
            List<IIntegrityIssue> listIntegrityProbs = new List<IIntegrityIssue>();

            var mapSolvers = new HashSet<int>();
            foreach (var s in _lstSolvers)
            {
                if (mapSolvers.Contains(s.ID))
                    listIntegrityProbs.Add(new IntegrityDuplicateSolverID(s));
                else
                    mapSolvers.Add(s.ID);
            }

            // Declared as null first so the anonymous method can call itself by this name when
            // recursing into child nodes.
            Action<LogicTemplate, LogicNode, Dictionary<int, LogicNode>> CheckIntegrityNode = null;
            CheckIntegrityNode = new Action<LogicTemplate, LogicNode, Dictionary<int, LogicNode>>(delegate(LogicTemplate template, LogicNode node, Dictionary<int, LogicNode> dicDupCheck)
                {
                    // A node needing a fixed number of children is flagged when it has none or
                    // fewer than that count; null child slots still count toward ChildNodes.Count.
                    if (node.NumberFixedChildren > 0 && (!node.HasChildren || node.ChildNodes.Count < node.NumberFixedChildren))
                        listIntegrityProbs.Add(new IntegrityLogicNodeInsufficientChildren(node));

                    if (node.LogicTemplate != template)
                        listIntegrityProbs.Add(new IntegrityMissingTemplateLink(node, template));

                    if (node.HasChildren)
                    {
                        foreach (var child in node.ChildNodes)
                        {
                            if (child != null)
                            {
                                // Child links must point both ways: each non-null child must list
                                // this node among its parents.
                                if (!child.ParentNodes.Contains(node))
                                    listIntegrityProbs.Add(new IntegrityMissingParentLink(node, child));
                                CheckIntegrityNode(template, child, dicDupCheck);
                            }
                        }
                    }

                    // Reaching the same node object twice, for example a child shared by two
                    // parents, is not an issue; only a different object with an already-seen ID is
                    // reported.
                    if (dicDupCheck.ContainsKey(node.ID))
                    {
                        if (dicDupCheck[node.ID] != node)
                            listIntegrityProbs.Add(new IntegrityLogicNodeMultipleInstances(template, dicDupCheck[node.ID], node));
                    }
                    else
                        dicDupCheck.Add(node.ID, node);

                    if (node is LogicSolverValueNode)
                    {
                        var by = (LogicSolverValueNode)node;
                        // A solver-value node is valid only if its SolverID is not -1 and appears
                        // in the solver ID set built above.
                        if (by.SolverID == -1 || !mapSolvers.Contains(by.SolverID))
                            listIntegrityProbs.Add(new IntegrityLogicSolverReferencingMissingSolver(template, by));
                    }
                });

            Dictionary<int, LogicNode> dicDupCheck = new Dictionary<int, LogicNode>();

            foreach (var template in _dicLogicTemplates.Values)
            {
                // Check main node
                if (template.Node != null)
                    CheckIntegrityNode(template, template.Node, dicDupCheck);

                // Also need to check orphans
                if (template.Orphans != null)
                {
                    foreach (var orphan in template.Orphans)
                    {
                        CheckIntegrityNode(template, orphan, dicDupCheck);
                    }
                }

            }

            // The out parameter is assigned an empty string.
            templateContents = string.Empty;
            return listIntegrityProbs;
        }

        /// <summary>
        /// Keeps TemplatesFile, Description and the stored selected ID; SelectedLogicID still reads
        /// -1 because the dictionary is now empty.
        /// </summary>
        public void Clear()
        {
            IsBlackBox = false;
            _dicLogicTemplates.Clear();
            _lstSolvers.Clear();
            _lstTimeframes.Clear();
            AddDefaultTimeframe();
        }

        /// <summary>
        /// Deep copy: logic templates, solvers and non-default periods are cloned, and each
        /// DefaultPeriod is recreated. The selected ID is read through SelectedLogicID, so a stale
        /// ID becomes -1, and the new instance subscribes to its own solver list.
        /// </summary>
        public object Clone()
        {
            var dicNew = new Dictionary<int, LogicTemplate>();
            if (_dicLogicTemplates != null)
            {

                foreach (var s in _dicLogicTemplates.Values)
                {
                    dicNew.Add(s.ID, (LogicTemplate)s.Clone());
                }
            }

            var lstSolvers = new List<ConfidenceSolver>();
            if (_lstSolvers != null)
            {
                foreach (var s in _lstSolvers)
                {
                    lstSolvers.Add((ConfidenceSolver)s.Clone());
                }
            }

            var lstTimeframes = new List<SolverBarsPeriod>();
            if (_lstTimeframes != null)
            {
                foreach (var p in _lstTimeframes)
                {
                    if (p is DefaultPeriod)
                        lstTimeframes.Add(new DefaultPeriod());
                    else
                        lstTimeframes.Add((SolverBarsPeriod)p.Clone());
                }
            }

            var o = new BloodHoundTemplate((string)_strName.Clone(), (string)_strDescription.Clone(),
                                            (string)TemplatesFile.Clone(), this.SelectedLogicID,
                                            lstSolvers,
                                            dicNew, lstTimeframes);

            o.IsBlackBox = this.IsBlackBox;
            return o;
        }

        /// <summary>
        /// Reads the text of the Contents element, decrypts it with the same constant key
        /// SaveToBlackBox uses, and parses the result as the template root, which then goes through
        /// the normal version upgrade.
        /// </summary>
        private static XElement ConvertFromBlackbox(XElement xtemplate)
        {
            var xcontents = xtemplate.Element("Contents").Value;

            var contents = XElement.Parse(Crypto.DecryptStringAES(xcontents, "BLACKBOX_TEMPLATE_PASSPHRASE"));

            return contents;
        }

        // THIS IS A SPECIAL CASE OF CLONE
        public void CopyTo(BloodHoundTemplate dest, bool bPreserveOriginalSelectedLogicID)
        {
            dest.Description = this.Description;

            dest._lstSolvers.Clear();
            foreach (var s in this._lstSolvers)
            {
                ConfidenceSolver sNew = s.Clone() as ConfidenceSolver;
                dest._lstSolvers.Add(sNew);
            }

            dest._dicLogicTemplates.Clear();
            foreach (var s in this._dicLogicTemplates.Values)
            {
                dest._dicLogicTemplates.Add(s.ID, (LogicTemplate)s.Clone());
            }

            // Logic templates are copied first so the SelectedLogicID setter finds the new IDs;
            // when the original ID is kept and is missing from the new set, the getter reads -1.
            if (!bPreserveOriginalSelectedLogicID)
                dest.SelectedLogicID = this.SelectedLogicID;

            dest.TemplatesFile = this.TemplatesFile;

            dest._lstTimeframes.Clear();
            dest._lstTimeframes.AddRange(this._lstTimeframes);

            // Cloning from in-memory copies to "disk" may violate BlackBox rules, but still force it here.
            dest.IsBlackBox = this.IsBlackBox;
        }

        public void Dispose()
        {
        }

        /// <summary>
        /// The dictionary key is the ID read after AssignUniqueLogicIDs runs, and Add throws if
        /// that ID is already present.
        /// </summary>
        public LogicTemplate DuplicateLogicTemplate(string newName, LogicTemplate templateOrig)
        {
            var newLogicTemplate = (LogicTemplate)templateOrig.Clone();
            newLogicTemplate.Name = newName;
            newLogicTemplate.AssignUniqueLogicIDs();
            _dicLogicTemplates.Add(newLogicTemplate.ID, newLogicTemplate);
            return newLogicTemplate;
        }

        /// <summary>
        /// Any DefaultPeriod maps to 0; other periods are matched with Equals from index 1 and the
        /// first match wins. With [Default, 5-minute, 60-minute], an equal 60-minute period gives 2
        /// and an absent one gives -1.
        /// </summary>
        public int GetBarsIndexFromTimeframe(SolverBarsPeriod p)
        {
            // Handle the special case here
            if (IsDefaultTimeframe(p))
                return 0;

            for (int i = 1; i < this._lstTimeframes.Count; i++)
            {
                if (p.Equals(this._lstTimeframes[i]))
                    return i;
            }
            return -1;
        }

        public LogicTemplate GetLogicTemplate(int id)
        {
            if (_dicLogicTemplates != null && _dicLogicTemplates.ContainsKey(id))
                return _dicLogicTemplates[id];
            return null;
        }

        /// <summary>
        /// Linear search over the list; the first solver with the ID is returned, or null.
        /// </summary>
        public ConfidenceSolver GetSolverFromID(int iSolverID)
        {
            foreach (var s in _lstSolvers)
            {
                if (s.ID == iSolverID)
                    return s;
            }
            return null;
        }

        /// <summary>
        /// IsSubclassOf also matches indirect subclasses, and abstract ones are skipped. Only the
        /// assembly that defines ConfidenceSolver is searched, and Assembly.GetTypes can throw
        /// ReflectionTypeLoadException if some type fails to load.
        /// </summary>
        public static Type[] GetSolverTypes()
        {
            List<Type> lstSolvers = new List<Type>();
            Type t = typeof(ConfidenceSolver);
            var types = t.Assembly.GetTypes();
            foreach (Type type in types)
            {
                if (type.IsSubclassOf(t) && !type.IsAbstract)
                    lstSolvers.Add(type);
            }
            return lstSolvers.ToArray();
        }

        public SolverBarsPeriod GetTimeframe(int index)
        {
            return this._lstTimeframes[index];
        }

        /// <summary>
        /// A root with no "version" attribute counts as version 1, and anything above FileVersion
        /// is rejected. On the first call each step is linked to the next as its Successor, the
        /// last one keeping none; the head then gets the file's version and the target, and the
        /// steps decide which of them apply.
        /// </summary>
        private static void HandleVersioningTransform(XElement sourceData)
        {
            int iVersion = sourceData.Attribute("version") != null ?
                 (int)sourceData.Attribute("version") : 1;
            if (iVersion > FileVersion)
                throw new FileFormatException("IIndicatorServices cannot open this file because it is for a later version of BloodHound. "
                                              + "Please download the latest update to open this template file.");
            if (_FileTransform == null)
            {
                _FileTransform = _BloodHoundVersionTransformList[0];

                // First, make the declared chain (not the actual processing chain, which the next method figures out)
                for (int i = 0; i < _BloodHoundVersionTransformList.Length;++i)
                {
                    if (i + 1 < _BloodHoundVersionTransformList.Length)
                        _BloodHoundVersionTransformList[i].Successor = _BloodHoundVersionTransformList[i + 1];
                    
                }
            }
            _FileTransform.HandleVersionTransform(sourceData, iVersion, FileVersion);
        }

        /// <summary>
        /// Each call adds one more subscription, so it should run once per list instance, as the
        /// constructors and the Solvers setter do.
        /// </summary>
        private void InitEventHandlers()
        {
            this._lstSolvers.ListChanged += new ListChangedEventHandler(_lstSolvers_ListChanged);
            this._lstSolvers.SolverRemoved += new Action<ConfidenceSolver, int>(OnSolverRemoved);
        }

        /// <summary>
        /// For each solver, reads the bar-close override of its timeframe: Strategy copies the
        /// host's IIndicatorState setting, Always forces true, and other values leave the solver
        /// unchanged.
        /// </summary>
        public void Initialize(IIndicatorServices parent)
        {
            if (_lstSolvers != null)
            {
                foreach (var cs in _lstSolvers)
                {
                    switch (GetTimeframe(cs.BarsIndex).CalculateOnBarClose)
                    {
                        case ECalculateOnBarCloseOverride.Strategy:
                            cs.SetCalcOnBarClose(parent, parent.GetService<IIndicatorState>().CalculateOnBarClose );
                            break;
                        case ECalculateOnBarCloseOverride.Always:
                            cs.SetCalcOnBarClose(parent, true );
                            break;
                        default: // Never; nothing to do
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Notifies OnSolverAdded directly after inserting, unlike AddSolver, which relies on the
        /// ListChanged event.
        /// </summary>
        public void InsertSolver(int index, ConfidenceSolver s)
        {
            _lstSolvers.Insert(index, s);
            OnSolverAdded(s);
        }

        /// <summary>
        /// A type test, so every DefaultPeriod instance counts as the default timeframe, whatever
        /// its settings.
        /// </summary>
        protected bool IsDefaultTimeframe(SolverBarsPeriod p)
        {
            return p is DefaultPeriod;
        }

        /// <summary>
        /// Loads (deserializes) a template XML file and returns the contents as an object
        /// </summary>
        public static BloodHoundTemplate LoadFromFile(string filename)
        {
            bool bBlackBox;

            XElement xtemplate;
            // DTDs are prohibited and no resolver is set, so a DOCTYPE raises XmlException and no
            // external resources are fetched.
            var readerSettings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null };
            using (XmlReader fileReader = XmlReader.Create(filename, readerSettings))
            {
                xtemplate = XElement.Load(fileReader);
            }
            // The assignment inside the condition records whether the file was wrapped, for use
            // after deserialization.
            if (bBlackBox = CheckForBlackBox(xtemplate))
            {
                xtemplate = ConvertFromBlackbox(xtemplate);
            }
            HandleVersioningTransform(xtemplate);
            XmlSerializer serializer = new XmlSerializer(typeof(BloodHoundTemplate));
            using (XmlReader xmlReader = xtemplate.CreateReader())
            {
                var bt = (BloodHoundTemplate)serializer.Deserialize(xmlReader);
                bt.OnDeserialization(serializer);
                bt.IsBlackBox = bBlackBox;

                return bt;
            }
        }

        /// <summary>
        /// Marks the node dirty before notifying it; a null node does nothing.
        /// </summary>
        public void LogicNodePropertyChanged(IIndicatorServices parent, LogicNode node, string name, object oldValue)
        {
            if (node != null)
            {
                node.SetDirty(parent);
                node.OnLogicNodePropertyChanged(parent, name, oldValue);
            }
        }

        /// <summary>
        /// Runs after LogicTemplatesSerialize has filled the dictionary, forwarding to each logic
        /// template.
        /// </summary>
        public void OnDeserialization(object sender)
        {
            foreach (var template in this.LogicTemplates)
            {
                template.OnDeserialization(sender);
            }
        }

        private void OnSolverAdded(ConfidenceSolver s)
        {
        }
        /// <summary>
        /// Handles the list's SolverRemoved event: the solver's ID is stripped from every logic
        /// template first, and the solver is disposed only afterwards.
        /// </summary>
        private void OnSolverRemoved(ConfidenceSolver s, int iIndex)
        {
            int iSolverID = s.ID;

            // First remove throughout the logictemplate memory
            foreach (var template in _dicLogicTemplates.Values)
            {
                template.RemoveSolver(iSolverID); // this should handle node removal
            }

            // Then clean-up here
            s.Dispose(); // Frees DataSeries for the NinjaTrader API
        }

        /// <summary>
        /// Removal by ID; an absent ID is a no-op, and a removed selected template makes
        /// SelectedLogicID read -1.
        /// </summary>
        public void RemoveLogicTemplate(LogicTemplate item)
        {
            _dicLogicTemplates.Remove(item.ID);
        }

        public void RemoveLogicTemplate(int id)
        {
            _dicLogicTemplates.Remove(id);
        }

        /// <summary>
        /// Removing through the list raises its removal event, which drives OnSolverRemoved
        /// cleanup.
        /// </summary>
        public void RemoveSolver(ConfidenceSolver s)
        {
            int iIndex = _lstSolvers.IndexOf(s);
            _lstSolvers.Remove(s);
        }

        public void RemoveSolverAt(int index)
        {
            ConfidenceSolver s = _lstSolvers[index];

            _lstSolvers.RemoveAt(index);
        }

        public void RemoveTimeframeAndChildren(SolverBarsPeriod tf)
        {
            RemoveTimeframeAndChildren(GetBarsIndexFromTimeframe(tf));
        }

        /// <summary>
        /// Solvers on the removed index are deleted first, with --i so the element that slides into
        /// position i is not skipped; then the period is removed and every BarsIndex above it is
        /// lowered by one. With [Default, A, B] and solvers on 1, 2 and 2, removing 1 deletes the
        /// first solver and the other two then point at index 1, which is B.
        /// </summary>
        public void RemoveTimeframeAndChildren(int index)
        {
            // Need to remove solvers that reference missing index
            for (int i = 0; i < this._lstSolvers.Count; i++)
            {
                var cs = this._lstSolvers[i];
                if (cs.BarsIndex == index)
                {
                    this._lstSolvers.RemoveAt(i);
                    --i;
                }
            }

            // Remove from timeframes, and correct indexes

            this._lstTimeframes.RemoveAt(index);
            foreach (var cs in this._lstSolvers)
            {
                if (cs.BarsIndex > index)
                    cs.BarsIndex--;
            }
        }

        /// <summary>
        /// Saves a BloodHoundTemplate into an encrypted black box file.
        /// </summary>
        /// <param name="filename">Filename to save the object to</param>
        public void SaveToBlackBox(string filename)
        {
            using (var sw = new Utf8StringWriter()) // NT saves everything in UTF-8
            using (XmlWriter xmlWriter = XmlWriter.Create(sw))
            {
                SaveToXmlWriter(xmlWriter);
                // Both writers are flushed before ToString so all buffered output is in the string
                // that gets encrypted.
                xmlWriter.Flush();
                sw.Flush();

                // Encrypt
                var encrypted = Crypto.EncryptStringAES(sw.ToString(), "BLACKBOX_TEMPLATE_PASSPHRASE");
                var xBlackbox = 
                    new XElement("BlackboxTemplate", 
                        new XElement("Contents", new XCData(encrypted)));

                using (var file = XmlWriter.Create(filename))
                {
                    xBlackbox.WriteTo(file);
                }
            }
        }

        /// <summary>
        /// Saves a BloodHoundTemplate into a filename. 
        /// </summary>
        /// <param name="filename">Filename to save the object to</param>
        public void SaveToFile(string filename)
        {
            // NoTE: Caller is repsonible for any exceptions
            using (XmlWriter xmlWriter = XmlWriter.Create(filename))
            {
                SaveToXmlWriter(xmlWriter);
            }
        }

        /// <summary>
        /// Saves a BloodHoundTemplate into an XmlWriter. 
        /// </summary>
        /// <param name="xmlWriter">Writer to save the object to</param>
        public void SaveToXmlWriter(XmlWriter xmlWriter)
        {
            // NoTE: Caller is repsonible for any exceptions
            using (MemoryStream outStream = new MemoryStream())
            {
                XmlSerializer serializer = new XmlSerializer(typeof(BloodHoundTemplate));
                serializer.Serialize(outStream, this);
                outStream.Flush();
                outStream.Seek(0, SeekOrigin.Begin);
                using (XmlReader xmlReader = XmlReader.Create(outStream))
                {
                    XElement xTemplateContents = XElement.Load(xmlReader);
                    xTemplateContents.Add(new XAttribute("version", FileVersion));
                    xTemplateContents.WriteTo(xmlWriter);
                }
            }
        }

        /// <summary>
        /// For one solver property change, the solver's recoverable error state is cleared, then
        /// the solver is notified, then each logic template; a null solver does nothing.
        /// </summary>
        public void SolverPropertyChanged(IIndicatorServices parent, ConfidenceSolver solver, string name, object oldValue)
        {
            if (solver != null)
            {
                // Forcibly clear any recoverable exceptions on all property changes
                // You get 1 free error, 2 in a row is an error
                parent.GetService<IBloodHound>().ClearRecoverableException(solver.ID);

                // First notify the affected solver (if it actually exists)
                solver.OnSolverPropertyChanged(parent, name, oldValue);

                // Then notify templates and maybe generate BloodHoundTemplateChartMarkers
                foreach (var logicTemplate in this.LogicTemplates)
                {
                    logicTemplate.OnSolverPropertyChanged(parent, solver, name, oldValue);
                }
            }
        }

        /// <summary>
        /// Registers each solver's state data with the host, then applies the same bar-close
        /// override rules as Initialize.
        /// </summary>
        public void Startup(IIndicatorServices parent)
        {
            if (_lstSolvers != null)
            {
                foreach (var cs in _lstSolvers)
                {
                    cs.RegisterStateData(parent);

                    switch (GetTimeframe(cs.BarsIndex).CalculateOnBarClose)
                    {
                        case ECalculateOnBarCloseOverride.Strategy:
                            cs.SetCalcOnBarClose(parent, parent.GetService<IIndicatorState>().CalculateOnBarClose );
                            break;
                        case ECalculateOnBarCloseOverride.Always:
                            cs.SetCalcOnBarClose(parent, true );
                            break;
                        default: // Never; nothing to do
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Updates each solver once, in list order.
        /// </summary>
        public void Update(IIndicatorServices parent)
        {
            if (_lstSolvers != null)
            {
                foreach (var cs in _lstSolvers)
                {
                    cs.Update(parent);
                }
            }
        }
        #endregion

        #region Private Members
        /// <summary>
        /// Set by LoadFromFile, Clone and CopyTo and not written to XML; it is what marks a
        /// template as loaded from the encrypted form.
        /// </summary>
        private bool _bIsBlackBox;
        /// <summary>
        /// Keyed by LogicTemplate.ID; every add path throws on a duplicate key.
        /// </summary>
        private Dictionary<int, LogicTemplate> _dicLogicTemplates;
        /// <summary>
        /// May hold an ID no longer present; the accessors map that case to -1 or null.
        /// </summary>
        private int _iSelectedLogicID;
        private ConfidenceSolverList _lstSolvers;
        /// <summary>
        /// Index 0 holds the DefaultPeriod, and each solver's BarsIndex is a position in this list.
        /// </summary>
        private SolverBarsPeriodList _lstTimeframes;
        private string _strDescription;
        private string _strName;
        private string _strTemplatesFile;
        
        #endregion
    }

}
