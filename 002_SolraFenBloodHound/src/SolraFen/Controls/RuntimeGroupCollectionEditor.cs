/*
 * Keeps two caller-owned lists in step with a tree view: a flat item list and an optional folder
 * list, where an integer member on each item, read and written by reflection, decides which folder
 * node the item appears under. Each command runs in the same order. It checks the Allow flags and
 * asks the Can... callbacks. It builds any new objects or copies outside the lock. It then changes
 * the lists under SyncRoot, calls RebuildTree to refill the tree and reselect, and finally raises
 * CollectionChanged. ShiftGroups and RenumberFolders keep item group numbers and folder
 * self-numbers aligned with folder positions after folders are inserted, removed or swapped.
 * UpdateCommands recomputes the shared enabled state of toolbar and context-menu entries after
 * every rebuild and selection change.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

namespace SolraFen.Controls
{
    /// <summary>
    /// Edits a list of items grouped into folders. <see cref="Folders"/> holds the folders, and an
    /// item sits in the folder whose index equals the item's <see cref="GroupIDMember"/>. The tree
    /// shows folders and items; the property grid edits the selected one. The toolbar and the
    /// tree's context menu add items of the types given to <see cref="InitNewTypes"/>, add folders
    /// of the type given to <see cref="InitNewFolderType"/>, and insert, copy, delete and move
    /// items and folders. The lists are changed in place, under a lock on
    /// <see cref="SyncObject"/>: a removed item is removed from <see cref="Data"/>, and an item is
    /// moved by rewriting its group member (or, within a folder, by swapping list slots), never by
    /// taking it out of the list. The Can... callbacks may refuse an action; they are asked only
    /// when the user acts.
    /// </summary>
    public class RuntimeGroupCollectionEditor : UserControl
    {
        #region Nested types

        /// <summary>
        /// Whether a change concerns an item or a folder.
        /// </summary>
        public enum ERuntimeGroupCollectionEditorItemType
        {
            /// <summary>
            /// Reported for entries of Data.
            /// </summary>
            NODE_ITEM,
            /// <summary>
            /// Reported for entries of Folders.
            /// </summary>
            GROUP_ITEM
        }

        /// <summary>
        /// ADD_NODE is raised for added items and folders and also for copies. INSERT_NODE is
        /// raised only for new objects placed before the selection. REMOVE_NODE is raised once per
        /// removed object, including each item of a deleted folder. MOVE_NODE is raised for slot
        /// swaps, folder swaps and changes of an item's folder.
        /// </summary>
        public enum ERuntimeGroupCollectionEditorAction
        {
            ADD_NODE,
            INSERT_NODE,
            REMOVE_NODE,
            MOVE_NODE
        }

        /// <summary>
        /// Asks whether an action may be done on a tree node; the node's Tag is the item or folder.
        /// The node is null where nothing is selected.
        /// </summary>
        public delegate bool NodeCallback(object sender, TreeNode node);

        /// <summary>
        /// Returns a copy of an item or folder, or null when it cannot be copied.
        /// </summary>
        public delegate object CloneDataItemHandler(object sender, object sourceDataItem);

        /// <summary>
        /// The arguments of <see cref="CollectionChanged"/>: what changed, how, and the item or
        /// folder concerned.
        /// </summary>
        public class RuntimeGroupCollectionEditorEventArgs : EventArgs
        {
            private readonly ERuntimeGroupCollectionEditorItemType _type;
            private readonly ERuntimeGroupCollectionEditorAction _action;
            private readonly object _item;

            /// <summary>
            /// Holds the values unchanged; Item is the item or folder object itself, not its tree
            /// node.
            /// </summary>
            public RuntimeGroupCollectionEditorEventArgs(ERuntimeGroupCollectionEditorItemType type, ERuntimeGroupCollectionEditorAction action, object item)
            {
                _type = type;
                _action = action;
                _item = item;
            }

            public ERuntimeGroupCollectionEditorItemType Type
            {
                get { return _type; }
            }

            public ERuntimeGroupCollectionEditorAction Action
            {
                get { return _action; }
            }

            public object Item
            {
                get { return _item; }
            }
        }

        /// <summary>
        /// A folder's node; its Tag is the folder and FolderIndex its place in Folders.
        /// </summary>
        private sealed class FolderTreeNode : TreeNode
        {
            public FolderTreeNode(string text, object folder, int folderIndex)
                : base(text)
            {
                Tag = folder;
                FolderIndex = folderIndex;
                ImageIndex = IMAGE_FOLDER;
                SelectedImageIndex = IMAGE_FOLDER;
            }

            /// <summary>
            /// Set once when the node is built. RebuildTree discards and recreates every node after
            /// each change, so this matches the folder's position in Folders as of the last
            /// rebuild.
            /// </summary>
            public int FolderIndex { get; private set; }
        }

        /// <summary>
        /// Compares by reference, since items and folders may define value equality.
        /// </summary>
        private sealed class ReferenceComparer : IEqualityComparer<object>
        {
            /// <summary>
            /// Stateless, so one shared instance serves every HashSet that needs identity
            /// comparison.
            /// </summary>
            public static readonly ReferenceComparer Instance = new ReferenceComparer();

            /// <summary>
            /// The new modifier hides the static object.Equals(object, object) of the same
            /// signature; this instance method is the interface implementation.
            /// </summary>
            public new bool Equals(object x, object y)
            {
                return ReferenceEquals(x, y);
            }

            public int GetHashCode(object obj)
            {
                // RuntimeHelpers.GetHashCode gives the identity hash and ignores any overridden
                // GetHashCode, so it agrees with ReferenceEquals above.
                return RuntimeHelpers.GetHashCode(obj);
            }
        }

        /// <summary>
        /// Shows an object in the property grid with every property read-only.
        /// </summary>
        private sealed class ReadOnlyView : ICustomTypeDescriptor
        {
            /// <summary>
            /// The real item or folder; the grid only ever sees this wrapper.
            /// </summary>
            private readonly object _target;

            public ReadOnlyView(object target)
            {
                _target = target;
            }

            public object Target
            {
                get { return _target; }
            }

            public AttributeCollection GetAttributes()
            {
                return TypeDescriptor.GetAttributes(_target);
            }

            public string GetClassName()
            {
                return TypeDescriptor.GetClassName(_target);
            }

            public string GetComponentName()
            {
                return TypeDescriptor.GetComponentName(_target);
            }

            public TypeConverter GetConverter()
            {
                // A plain converter, so the grid asks this view for the properties.
                return new TypeConverter();
            }

            /// <summary>
            /// No default event, editor or events are exposed, so the grid shows only properties
            /// for the wrapped object.
            /// </summary>
            public EventDescriptor GetDefaultEvent()
            {
                return null;
            }

            public PropertyDescriptor GetDefaultProperty()
            {
                return null;
            }

            /// <summary>
            /// No type-level editor, so the grid offers no dialog for the object as a whole.
            /// </summary>
            public object GetEditor(Type editorBaseType)
            {
                return null;
            }

            public EventDescriptorCollection GetEvents()
            {
                return EventDescriptorCollection.Empty;
            }

            public EventDescriptorCollection GetEvents(Attribute[] attributes)
            {
                return EventDescriptorCollection.Empty;
            }

            public PropertyDescriptorCollection GetProperties()
            {
                // Forwards with no attribute filter, so both overloads return the same wrapped
                // set.
                return GetProperties(null);
            }

            public PropertyDescriptorCollection GetProperties(Attribute[] attributes)
            {
                // The target's converter may choose its properties, as it does in the grid.
                TypeConverter converter = TypeDescriptor.GetConverter(_target);
                PropertyDescriptorCollection source = converter.GetPropertiesSupported()
                    ? converter.GetProperties(null, _target, attributes)
                    : TypeDescriptor.GetProperties(_target, attributes);
                // Each descriptor is wrapped one for one, keeping the order the target's converter
                // or TypeDescriptor gave.
                var list = new PropertyDescriptor[source.Count];
                for (int i = 0; i < source.Count; i++)
                {
                    list[i] = new ReadOnlyPropertyDescriptor(source[i]);
                }

                // Passing true makes the returned collection itself read-only, so no descriptor
                // can be added to it afterwards.
                return new PropertyDescriptorCollection(list, true);
            }

            /// <summary>
            /// The grid may hand descriptors either this view or the target as the component;
            /// ReadOnlyPropertyDescriptor.GetValue unwraps the view, so both reach the same values.
            /// </summary>
            public object GetPropertyOwner(PropertyDescriptor pd)
            {
                return _target;
            }
        }

        /// <summary>
        /// Wraps one descriptor of the target. The base constructor copies the inner descriptor's
        /// name and attributes and adds ReadOnlyAttribute.Yes. Reads go to the inner descriptor,
        /// and writes and resets do nothing.
        /// </summary>
        private sealed class ReadOnlyPropertyDescriptor : PropertyDescriptor
        {
            private readonly PropertyDescriptor _inner;

            public ReadOnlyPropertyDescriptor(PropertyDescriptor inner)
                : base(inner, new Attribute[] { ReadOnlyAttribute.Yes })
            {
                _inner = inner;
            }

            public override Type ComponentType
            {
                get { return _inner.ComponentType; }
            }

            public override bool IsReadOnly
            {
                get { return true; }
            }

            public override Type PropertyType
            {
                get { return _inner.PropertyType; }
            }

            /// <summary>
            /// Keeps the inner converter so values are shown as they are shown when the object is
            /// editable.
            /// </summary>
            public override TypeConverter Converter
            {
                get { return _inner.Converter; }
            }

            public override bool CanResetValue(object component)
            {
                return false;
            }

            public override object GetValue(object component)
            {
                var view = component as ReadOnlyView;
                // Unwraps the view so the inner descriptor always reads from the real object it
                // was made for.
                return _inner.GetValue(view != null ? view.Target : component);
            }

            /// <summary>
            /// Does nothing, so a reset requested through the grid leaves the target as it is.
            /// </summary>
            public override void ResetValue(object component)
            {
            }

            /// <summary>
            /// Does nothing, so a value pushed through this descriptor never reaches the target.
            /// </summary>
            public override void SetValue(object component, object value)
            {
            }

            public override bool ShouldSerializeValue(object component)
            {
                return false;
            }

            /// <summary>
            /// No editor, so the grid offers neither a drop-down nor a dialog for the property.
            /// </summary>
            public override object GetEditor(Type editorBaseType)
            {
                return null;
            }
        }

        #endregion

        #region Private Constants

        /// <summary>
        /// Indices into _imgTree. They must match the order InitializeComponent adds the images:
        /// folder, then enabled item, then disabled item.
        /// </summary>
        private const int IMAGE_FOLDER = 0;
        private const int IMAGE_ITEM = 1;
        private const int IMAGE_ITEM_DISABLED = 2;

        /// <summary>Tag of the menu entries that add or insert a folder.</summary>
        private static readonly object FolderCommand = new object();

        #endregion

        #region Private Fields

        /// <summary>
        /// The caller's item list, changed in place by the commands; null disables every item
        /// command.
        /// </summary>
        private IList _data;
        /// <summary>
        /// The caller's folder list; an item's group value is an index into it.
        /// </summary>
        private IList _folders;
        /// <summary>
        /// Type created by the folder commands through its public parameterless constructor.
        /// </summary>
        private Type _folderType;
        /// <summary>
        /// Item types offered by the add and insert menus, in menu order.
        /// </summary>
        private readonly List<RuntimeGroupEditorInstantiationType> _newTypes = new List<RuntimeGroupEditorInstantiationType>();
        private bool _allowCollectionChange = true;
        private bool _allowFolderEditing = true;
        private bool _propertiesReadOnly;
        /// <summary>
        /// The member-name fields hold the empty string rather than null. GetMemberValue and
        /// SetMemberValue treat an empty name as "no such member".
        /// </summary>
        private string _folderDisplayMember = string.Empty;
        private string _folderName = "Folder";
        private string _groupIDMember = string.Empty;
        private string _itemsDisplayMember = string.Empty;
        private string _itemsEnabledMember = string.Empty;
        /// <summary>
        /// Caller-supplied lock object, read through SyncRoot at each lock.
        /// </summary>
        private object _syncObject;
        private readonly object _localSync = new object();
        /// <summary>
        /// True while RebuildTree refills the tree, so _tree_AfterSelect ignores the selection
        /// changes caused by clearing and reselecting. RebuildTree then raises SelectionChanged
        /// itself, at most once.
        /// </summary>
        private bool _rebuilding;
        /// <summary>
        /// Toolbar and menu bitmaps made in InitializeComponent through OwnImage; they belong to no
        /// container, so Dispose frees them.
        /// </summary>
        private readonly List<Image> _ownedImages = new List<Image>();

        /// <summary>
        /// Container owning the ImageList and the context menu, disposed in Dispose.
        /// </summary>
        private IContainer components;
        private Panel _pnlTree;
        private Splitter _splitter;
        private ToolStrip _toolStrip;
        private ToolStripDropDownButton _tsbAdd;
        private ToolStripDropDownButton _tsbInsert;
        private ToolStripButton _tsbCopy;
        private ToolStripButton _tsbDelete;
        private ToolStripButton _tsbMoveUp;
        private ToolStripButton _tsbMoveDown;
        private TreeView _tree;
        private ImageList _imgTree;
        private ContextMenuStrip _mnuTree;
        private ToolStripMenuItem _miAdd;
        private ToolStripMenuItem _miInsert;
        private ToolStripMenuItem _miCopy;
        private ToolStripMenuItem _miDelete;
        private ToolStripMenuItem _miMoveUp;
        private ToolStripMenuItem _miMoveDown;
        private PropertyGrid _propertyGrid;

        #endregion

        /// <summary>
        /// InitializeComponent must run first. RebuildTypeMenus and UpdateCommands return early
        /// while _toolStrip is null.
        /// </summary>
        public RuntimeGroupCollectionEditor()
        {
            InitializeComponent();
            // No types are set yet, so each menu gets only the separator and the folder entry.
            RebuildTypeMenus();
            // With no Data set, every item command starts disabled, and the folder commands stay
            // hidden until a folder type and Folders are set.
            UpdateCommands();
        }

        #region Events

        /// <summary>
        /// Raised after an item or folder is added, inserted, removed or moved, with a
        /// <see cref="RuntimeGroupCollectionEditorEventArgs"/>.
        /// </summary>
        public event EventHandler CollectionChanged;

        /// <summary>
        /// Raised when a property is changed in the property grid; the arguments are the grid's.
        /// </summary>
        public event PropertyValueChangedEventHandler PropertyValueChanged;

        /// <summary>
        /// Raised when the user selects another node.
        /// </summary>
        public event EventHandler SelectionChanged;

        /// <summary>
        /// Asked for the selected node before it is deleted. When a folder is deleted, it is asked
        /// again for each item node in that folder.
        /// </summary>
        public event NodeCallback CanDeleteNodeCallback;

        /// <summary>
        /// Asked for the selected item or folder before any copy is made.
        /// </summary>
        public event NodeCallback CanCopyNodeCallback;

        /// <summary>
        /// Asked for the selected node before a new item or folder is inserted in front of it.
        /// </summary>
        public event NodeCallback CanInsertBeforeNodeCallback;

        /// <summary>
        /// Asked for both nodes when an item or folder swaps places, and for the item alone when it
        /// changes folder by move or drop.
        /// </summary>
        public event NodeCallback CanMoveNodeCallback;

        /// <summary>
        /// Asked before a folder is added; the node is the selected one, or null.
        /// </summary>
        public event NodeCallback CanAddFolderCallback;

        /// <summary>
        /// Makes the copies for the copy command. Without it, or when it returns null, an
        /// <see cref="ICloneable"/> item is cloned; anything else cannot be copied.
        /// </summary>
        public event CloneDataItemHandler CloneDataItemCallback;

        #endregion

        #region Public Properties

        /// <summary>
        /// Whether items may be added, inserted, copied, deleted and moved.
        /// </summary>
        [DefaultValue(true)]
        public bool AllowCollectionChange
        {
            get { return _allowCollectionChange; }
            set
            {
                _allowCollectionChange = value;
                // Recomputes enabled commands at once for the current selection.
                UpdateCommands();
            }
        }

        /// <summary>
        /// Whether folders may be added, inserted, copied, deleted and moved, and their properties
        /// edited.
        /// </summary>
        [DefaultValue(true)]
        public bool AllowFolderEditing
        {
            get { return _allowFolderEditing; }
            set
            {
                _allowFolderEditing = value;
                UpdateCommands();
                // Re-shows the selected object so a folder is wrapped, or no longer wrapped, in
                // the read-only view.
                ShowProperties();
            }
        }

        /// <summary>
        /// Whether the property grid only shows values.
        /// </summary>
        [DefaultValue(false)]
        public bool PropertiesReadOnly
        {
            get { return _propertiesReadOnly; }
            set
            {
                _propertiesReadOnly = value;
                // Re-shows the selection so the grid switches between the object and its read-only
                // view.
                ShowProperties();
            }
        }

        /// <summary>
        /// The items edited.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public IList Data
        {
            get { return _data; }
            set
            {
                _data = value;
                // Passing null keeps the current selection if its object is still in the new list.
                RebuildTree(null);
            }
        }

        /// <summary>
        /// The folders; null shows the items without folders.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public IList Folders
        {
            get { return _folders; }
            set
            {
                _folders = value;
                // Rebuilt because every item's placement depends on the folder list.
                RebuildTree(null);
            }
        }

        /// <summary>
        /// The folder member shown as a folder's text; empty uses ToString.
        /// </summary>
        [DefaultValue("")]
        public string FolderDisplayMember
        {
            get { return _folderDisplayMember; }
            set
            {
                _folderDisplayMember = value ?? string.Empty;
                // Only texts change, so node texts are refreshed without rebuilding the tree.
                UpdateNodeTexts();
            }
        }

        /// <summary>
        /// What a folder is called in the add and insert menus.
        /// </summary>
        [DefaultValue("Folder")]
        public string FolderName
        {
            get { return _folderName; }
            set
            {
                // Null or empty falls back to "Folder", so the menu entry never has blank text.
                _folderName = string.IsNullOrEmpty(value) ? "Folder" : value;
                // Menu entry text is set when the menus are filled, so they are rebuilt to show
                // the new name.
                RebuildTypeMenus();
                UpdateCommands();
            }
        }

        /// <summary>
        /// The int item member holding the index of the item's folder. A folder that has a
        /// writable member of this name is kept at its own index.
        /// </summary>
        [DefaultValue("")]
        public string GroupIDMember
        {
            get { return _groupIDMember; }
            set
            {
                _groupIDMember = value ?? string.Empty;
                // A different group member can place every item differently, so the whole tree is
                // rebuilt.
                RebuildTree(null);
            }
        }

        /// <summary>
        /// The item member shown as an item's text; empty uses ToString.
        /// </summary>
        [DefaultValue("")]
        public string ItemsDisplayMember
        {
            get { return _itemsDisplayMember; }
            set
            {
                _itemsDisplayMember = value ?? string.Empty;
                UpdateNodeTexts();
            }
        }

        /// <summary>
        /// The bool item member telling whether an item is enabled; disabled items are greyed.
        /// Empty shows every item enabled.
        /// </summary>
        [DefaultValue("")]
        public string ItemsEnabledMember
        {
            get { return _itemsEnabledMember; }
            set
            {
                _itemsEnabledMember = value ?? string.Empty;
                UpdateNodeTexts();
            }
        }

        /// <summary>
        /// The object locked while the lists are read or changed; null uses a private one.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public object SyncObject
        {
            get { return _syncObject; }
            // Read at each lock through SyncRoot, so a change applies from the next command
            // onward.
            set { _syncObject = value; }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Sets the types offered by the add and insert menus, replacing any given before.
        /// </summary>
        public void InitNewTypes(IList<RuntimeGroupEditorInstantiationType> types)
        {
            // Clearing first means a null argument leaves no item types, which disables add and
            // insert for items.
            _newTypes.Clear();
            if (types != null)
            {
                _newTypes.AddRange(types);
            }

            // New menu entries are created enabled, so UpdateCommands runs after the rebuild to
            // set their state.
            RebuildTypeMenus();
            UpdateCommands();
        }

        /// <summary>
        /// Sets the type created by the add and insert folder commands; null removes them.
        /// </summary>
        public void InitNewFolderType(Type folderType)
        {
            // Null makes UpdateCommands hide the folder entries, since it bases their visibility
            // on a folder type and Folders being set.
            _folderType = folderType;
            RebuildTypeMenus();
            UpdateCommands();
        }

        /// <summary>
        /// Rebuilds the tree from the lists, keeping the selection where it still exists, and
        /// redraws.
        /// </summary>
        public override void Refresh()
        {
            // The tree is refilled before base.Refresh repaints, so the repaint shows current list
            // contents.
            RebuildTree(null);
            base.Refresh();
        }

        #endregion

        #region Protected Methods

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    // Disposes the ImageList and the context menu, which were created with this
                    // container.
                    components.Dispose();
                }

                // These bitmaps were registered by OwnImage for the toolbar and menu items and are
                // not owned by any control or container.
                foreach (Image image in _ownedImages)
                {
                    image.Dispose();
                }

                _ownedImages.Clear();
            }

            base.Dispose(disposing);
        }

        #endregion

        #region Tree

        private object SyncRoot
        {
            // Falls back to the private object, so every lock has a non-null target even when
            // SyncObject is unset.
            get { return _syncObject ?? _localSync; }
        }

        private object SelectedTag
        {
            // Null when nothing is selected; otherwise the folder or item object itself.
            get { return _tree.SelectedNode != null ? _tree.SelectedNode.Tag : null; }
        }

        /// <summary>
        /// Fills the tree from the lists and selects the node of <paramref name="select"/>, or
        /// else the node selected before. Collapsed folders stay collapsed.
        /// </summary>
        private void RebuildTree(object select)
        {
            // Returns when called before InitializeComponent has created the tree.
            if (_tree == null)
            {
                return;
            }

            // Remembered to decide afterwards whether SelectionChanged must be raised.
            object previous = SelectedTag;
            if (select == null)
            {
                select = previous;
            }

            // Keyed by reference so that folders that compare equal keep their own state. Only
            // folders with children are recorded: an empty folder is expanded after the rebuild,
            // so an item added to it later is visible.
            var collapsed = new HashSet<object>(ReferenceComparer.Instance);
            foreach (TreeNode node in _tree.Nodes)
            {
                if (node is FolderTreeNode && node.Nodes.Count > 0 && !node.IsExpanded)
                {
                    collapsed.Add(node.Tag);
                }
            }

            TreeNode toSelect = null;
            // Set before Clear, since clearing and reselecting nodes fire AfterSelect.
            _rebuilding = true;
            // Suppresses repainting while every node is removed and re-added.
            _tree.BeginUpdate();
            try
            {
                _tree.Nodes.Clear();
                var folderNodes = new List<FolderTreeNode>();
                // Held only while the lists are read. Expanding and selecting happen outside the
                // lock.
                lock (SyncRoot)
                {
                    if (_folders != null)
                    {
                        for (int i = 0; i < _folders.Count; i++)
                        {
                            object folder = _folders[i];
                            // The folder's node records i, its position now, which the commands
                            // later use as its group number.
                            var folderNode = new FolderTreeNode(MemberText(folder, _folderDisplayMember), folder, i);
                            _tree.Nodes.Add(folderNode);
                            folderNodes.Add(folderNode);
                            // Matched by reference, so an equal but different object is not
                            // selected in its place.
                            if (ReferenceEquals(folder, select))
                            {
                                toSelect = folderNode;
                            }
                        }
                    }

                    if (_data != null)
                    {
                        foreach (object item in _data)
                        {
                            var node = new TreeNode { Tag = item };
                            StyleItemNode(node);
                            // With no folder list every group counts as -1, so all items go to the
                            // top level.
                            int group = _folders != null ? GetGroupId(item) : -1;
                            // Out-of-range groups fall through to the top level. For example, with
                            // 3 folders, group 3 or -1 puts the item at the top level.
                            if (group >= 0 && group < folderNodes.Count)
                            {
                                folderNodes[group].Nodes.Add(node);
                            }
                            else
                            {
                                // Items with no folder of their index are shown at the top
                                // level, so they can still be seen and deleted.
                                _tree.Nodes.Add(node);
                            }

                            // Items are checked after folders, so if the same object were in both
                            // lists its item node would be selected.
                            if (ReferenceEquals(item, select))
                            {
                                toSelect = node;
                            }
                        }
                    }
                }

                // Expanded after all children are added; a folder recorded as collapsed before the
                // rebuild is left collapsed.
                foreach (FolderTreeNode folderNode in folderNodes)
                {
                    if (!collapsed.Contains(folderNode.Tag))
                    {
                        folderNode.Expand();
                    }
                }

                // Assigned while _rebuilding is still true, so AfterSelect does nothing. Null
                // clears the selection when the object is gone.
                _tree.SelectedNode = toSelect;
                if (toSelect != null)
                {
                    toSelect.EnsureVisible();
                }
            }
            finally
            {
                // Runs even if reading a list throws, so the tree is never left frozen and the
                // flag never stays set.
                _tree.EndUpdate();
                _rebuilding = false;
            }

            // The grid and commands are updated after the flag is cleared, for whatever node ended
            // up selected.
            ShowProperties();
            UpdateCommands();
            // Raised only when the selected object differs by reference. For example, deleting an
            // item moves the selection to its neighbour and raises the event, while re-selecting
            // the same object after an edit does not.
            if (!ReferenceEquals(previous, SelectedTag))
            {
                OnSelectionChanged();
            }
        }

        /// <summary>
        /// Sets an item node's text and look from its item.
        /// </summary>
        private void StyleItemNode(TreeNode node)
        {
            // Falls back to ToString when no display member is set or found.
            node.Text = MemberText(node.Tag, _itemsDisplayMember);
            bool enabled = IsItemEnabled(node.Tag);
            node.ImageIndex = enabled ? IMAGE_ITEM : IMAGE_ITEM_DISABLED;
            node.SelectedImageIndex = node.ImageIndex;
            // Color.Empty lets the node use the tree's own text colour; disabled items take the
            // system grey text colour.
            node.ForeColor = enabled ? Color.Empty : SystemColors.GrayText;
        }

        /// <summary>
        /// Refreshes every node's text, after a property may have changed it.
        /// </summary>
        private void UpdateNodeTexts()
        {
            if (_tree == null)
            {
                return;
            }

            lock (SyncRoot)
            {
                // Walks top-level nodes only; folder nodes recurse into their items in
                // UpdateNodeText.
                foreach (TreeNode node in _tree.Nodes)
                {
                    UpdateNodeText(node);
                }
            }
        }

        private void UpdateNodeText(TreeNode node)
        {
            if (node is FolderTreeNode)
            {
                string text = MemberText(node.Tag, _folderDisplayMember);
                // Set only when the text differs, so unchanged folders are not redrawn.
                if (node.Text != text)
                {
                    node.Text = text;
                }

                foreach (TreeNode child in node.Nodes)
                {
                    UpdateNodeText(child);
                }
            }
            else
            {
                // Items at either level get text, icon and colour together from StyleItemNode.
                StyleItemNode(node);
            }
        }

        /// <summary>
        /// True when every item node sits under the folder its group member names.
        /// </summary>
        private bool TreeMatchesGroups()
        {
            // Without folders every item is top level whatever its group says, so the tree always
            // matches.
            if (_folders == null)
            {
                return true;
            }

            foreach (TreeNode node in _tree.Nodes)
            {
                var folderNode = node as FolderTreeNode;
                if (folderNode == null)
                {
                    // A top-level item whose group now names an existing folder belongs inside
                    // that folder, so the tree is stale.
                    int group = GetGroupId(node.Tag);
                    if (group >= 0 && group < _folders.Count)
                    {
                        return false;
                    }

                    continue;
                }

                foreach (TreeNode child in folderNode.Nodes)
                {
                    // For example, an item under folder 1 whose group was edited to 2 makes this
                    // false, and the caller rebuilds instead of only renaming.
                    if (GetGroupId(child.Tag) != folderNode.FolderIndex)
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        private void ShowProperties()
        {
            // Returns when called before InitializeComponent has created the grid.
            if (_propertyGrid == null)
            {
                return;
            }

            TreeNode node = _tree.SelectedNode;
            if (node == null || node.Tag == null)
            {
                _propertyGrid.SelectedObject = null;
                return;
            }

            // Folders are shown read-only when folder editing is off, even if item properties are
            // editable.
            bool readOnly = _propertiesReadOnly || (node is FolderTreeNode && !_allowFolderEditing);
            // The read-only view wraps the object so the grid cannot write through it.
            _propertyGrid.SelectedObject = readOnly ? new ReadOnlyView(node.Tag) : node.Tag;
        }

        private void OnSelectionChanged()
        {
            if (SelectionChanged != null)
            {
                SelectionChanged(this, EventArgs.Empty);
            }
        }

        private void RaiseCollectionChanged(ERuntimeGroupCollectionEditorItemType type, ERuntimeGroupCollectionEditorAction action, object item)
        {
            if (CollectionChanged != null)
            {
                CollectionChanged(this, new RuntimeGroupCollectionEditorEventArgs(type, action, item));
            }
        }

        #endregion

        #region Commands

        private bool ItemsChangeable
        {
            // Every item command needs both permission and a list to change.
            get { return _allowCollectionChange && _data != null; }
        }

        private bool FoldersChangeable
        {
            // Every folder command needs both permission and a folder list.
            get { return _allowFolderEditing && _folders != null; }
        }

        /// <summary>
        /// Enables the toolbar and menu commands for the selection.
        /// </summary>
        private void UpdateCommands()
        {
            if (_toolStrip == null)
            {
                return;
            }

            TreeNode node = _tree.SelectedNode;
            var folderNode = node as FolderTreeNode;
            bool isItem = node != null && folderNode == null;
            bool hasTypes = _newTypes.Count > 0;
            // Decides whether the folder menu entries are shown at all, separately from whether
            // they are enabled.
            bool folderCommands = _folderType != null && _folders != null;

            bool addItem = ItemsChangeable && hasTypes;
            bool insertItem = ItemsChangeable && hasTypes && isItem;
            bool addFolder = folderCommands && FoldersChangeable;
            bool insertFolder = folderCommands && FoldersChangeable && folderNode != null;
            // Copying or deleting a folder also adds or removes its items in Data, so a non-empty
            // folder also requires item changes to be allowed.
            bool folderWithItemsChangeable = folderNode != null && FoldersChangeable && (folderNode.Nodes.Count == 0 || ItemsChangeable);
            bool copyDelete = isItem ? ItemsChangeable : folderWithItemsChangeable;
            // Items use the same sibling-or-next-folder rule as MoveSelected. A folder can move up
            // unless it is first.
            bool up = isItem ? ItemsChangeable && CanMoveItem(node, -1) : folderNode != null && FoldersChangeable && folderNode.FolderIndex > 0;
            // FoldersChangeable is tested before _folders.Count, so the count is read only when
            // the folder list exists.
            bool down = isItem ? ItemsChangeable && CanMoveItem(node, 1) : folderNode != null && FoldersChangeable && folderNode.FolderIndex < _folders.Count - 1;

            // The toolbar drop-downs and the context submenus are kept in the same state, so both
            // entry points always agree.
            EnableTypeMenu(_tsbAdd.DropDownItems, addItem, addFolder, folderCommands);
            EnableTypeMenu(_miAdd.DropDownItems, addItem, addFolder, folderCommands);
            EnableTypeMenu(_tsbInsert.DropDownItems, insertItem, insertFolder, folderCommands);
            EnableTypeMenu(_miInsert.DropDownItems, insertItem, insertFolder, folderCommands);
            // Each chained assignment sets the toolbar button and its menu twin to the same value.
            _tsbAdd.Enabled = _miAdd.Enabled = addItem || addFolder;
            _tsbInsert.Enabled = _miInsert.Enabled = insertItem || insertFolder;
            _tsbCopy.Enabled = _miCopy.Enabled = copyDelete;
            _tsbDelete.Enabled = _miDelete.Enabled = copyDelete;
            _tsbMoveUp.Enabled = _miMoveUp.Enabled = up;
            _tsbMoveDown.Enabled = _miMoveDown.Enabled = down;
        }

        private static void EnableTypeMenu(ToolStripItemCollection items, bool typesEnabled, bool folderEnabled, bool folderVisible)
        {
            foreach (ToolStripItem item in items)
            {
                // The folder entry is recognised by the identity of its Tag, not by its text,
                // which follows FolderName.
                if (item.Tag == FolderCommand)
                {
                    item.Enabled = folderEnabled;
                    item.Visible = folderVisible;
                }
                else if (item is ToolStripSeparator)
                {
                    // The separator shows only when it would sit between type entries and a
                    // visible folder entry. Count > 2 means at least one type besides the
                    // separator and folder entry: 2 types give 4 entries and a visible separator,
                    // while no types give 2 and hide it.
                    item.Visible = folderVisible && items.Count > 2;
                }
                else
                {
                    // Every other entry is an item type.
                    item.Enabled = typesEnabled;
                }
            }
        }

        /// <summary>
        /// Fills the add and insert menus with the item types, then the folder command.
        /// </summary>
        private void RebuildTypeMenus()
        {
            // Returns when called before InitializeComponent has created the toolbar.
            if (_toolStrip == null)
            {
                return;
            }

            // Each of the four menus gets its own entries, because a ToolStripItem belongs to one
            // collection at a time.
            FillTypeMenu(_tsbAdd.DropDownItems, OnAddClicked);
            FillTypeMenu(_miAdd.DropDownItems, OnAddClicked);
            FillTypeMenu(_tsbInsert.DropDownItems, OnInsertClicked);
            FillTypeMenu(_miInsert.DropDownItems, OnInsertClicked);
        }

        private void FillTypeMenu(ToolStripItemCollection items, EventHandler handler)
        {
            // Copied to an array before Clear so the removed entries can still be disposed
            // afterwards.
            var old = new ToolStripItem[items.Count];
            items.CopyTo(old, 0);
            items.Clear();
            foreach (ToolStripItem item in old)
            {
                item.Dispose();
            }

            foreach (RuntimeGroupEditorInstantiationType type in _newTypes)
            {
                // The Tag holds the Type that OnAddClicked and OnInsertClicked cast back and pass
                // on.
                items.Add(new ToolStripMenuItem(type.DisplayName, _imgTree.Images[IMAGE_ITEM], handler)
                {
                    Tag = type.Type,
                    ToolTipText = type.Description
                });
            }

            // The separator and folder entry are always added; EnableTypeMenu decides whether they
            // are shown.
            items.Add(new ToolStripSeparator());
            items.Add(new ToolStripMenuItem(_folderName, _imgTree.Images[IMAGE_FOLDER], handler) { Tag = FolderCommand });
        }

        private void OnAddClicked(object sender, EventArgs e)
        {
            // The Tag is either the FolderCommand marker or a Type set by FillTypeMenu.
            object tag = ((ToolStripItem)sender).Tag;
            if (tag == FolderCommand)
            {
                AddFolder();
            }
            else
            {
                // Any Tag other than the marker is a Type, since FillTypeMenu sets no other kind.
                AddItem((Type)tag);
            }
        }

        private void OnInsertClicked(object sender, EventArgs e)
        {
            object tag = ((ToolStripItem)sender).Tag;
            if (tag == FolderCommand)
            {
                InsertFolder();
            }
            else
            {
                InsertItem((Type)tag);
            }
        }

        /// <summary>
        /// Adds a new item at the end of the list, in the selected folder (or the folder of the
        /// selected item; the first folder when nothing is selected).
        /// </summary>
        private void AddItem(Type type)
        {
            // The add command may still be clicked from a menu opened earlier, so the permission
            // is checked again here.
            if (!ItemsChangeable)
            {
                return;
            }

            TreeNode node = _tree.SelectedNode;
            // The target folder is taken from the selection before the new object exists.
            int group = GroupOfNode(node);
            // A failed construction has already shown a message and returns null, which leaves the
            // lists untouched.
            object item = CreateInstance(type);
            if (item == null)
            {
                return;
            }

            lock (SyncRoot)
            {
                // A group of -1 leaves the new item's member as its constructor set it.
                if (group >= 0)
                {
                    SetGroupId(item, group);
                }

                // Appended at the end of Data, so it shows as the last item of its folder.
                _data.Add(item);
            }

            // Rebuilds and selects the new item so its properties show at once.
            RebuildTree(item);
            RaiseCollectionChanged(ERuntimeGroupCollectionEditorItemType.NODE_ITEM, ERuntimeGroupCollectionEditorAction.ADD_NODE, item);
        }

        /// <summary>
        /// Inserts a new item just before the selected item, in its folder.
        /// </summary>
        private void InsertItem(Type type)
        {
            TreeNode node = _tree.SelectedNode;
            // The callback is asked last, so it is called only for a valid item selection.
            if (!ItemsChangeable || node == null || node is FolderTreeNode || !Ask(CanInsertBeforeNodeCallback, node))
            {
                return;
            }

            object item = CreateInstance(type);
            if (item == null)
            {
                return;
            }

            lock (SyncRoot)
            {
                // The new item takes the selected item's group so it lands in the same folder.
                int group = GetGroupId(node.Tag);
                if (group >= 0)
                {
                    SetGroupId(item, group);
                }

                // If the selected item is no longer in Data (-1), the new item is appended
                // instead.
                int index = IndexOfReference(_data, node.Tag);
                // Inserting at the selected item's index puts the new item before it and moves the
                // selected item one slot on.
                _data.Insert(index < 0 ? _data.Count : index, item);
            }

            RebuildTree(item);
            RaiseCollectionChanged(ERuntimeGroupCollectionEditorItemType.NODE_ITEM, ERuntimeGroupCollectionEditorAction.INSERT_NODE, item);
        }

        /// <summary>
        /// Adds a new folder at the end.
        /// </summary>
        private void AddFolder()
        {
            // The callback is given the selected node, or null when nothing is selected.
            if (_folderType == null || !FoldersChangeable || !Ask(CanAddFolderCallback, _tree.SelectedNode))
            {
                return;
            }

            object folder = CreateInstance(_folderType);
            if (folder == null)
            {
                return;
            }

            lock (SyncRoot)
            {
                // Appended at the end, so no item's group changes. RenumberFolders writes the new
                // folder's own group member if it has one.
                _folders.Add(folder);
                RenumberFolders();
            }

            RebuildTree(folder);
            RaiseCollectionChanged(ERuntimeGroupCollectionEditorItemType.GROUP_ITEM, ERuntimeGroupCollectionEditorAction.ADD_NODE, folder);
        }

        /// <summary>
        /// Inserts a new folder before the selected folder; the items of that folder and those
        /// after it move up one index with their folders.
        /// </summary>
        private void InsertFolder()
        {
            var folderNode = _tree.SelectedNode as FolderTreeNode;
            if (_folderType == null || folderNode == null || !FoldersChangeable || !Ask(CanInsertBeforeNodeCallback, folderNode))
            {
                return;
            }

            object folder = CreateInstance(_folderType);
            if (folder == null)
            {
                return;
            }

            // The index is read from the node before the list changes.
            int index = folderNode.FolderIndex;
            lock (SyncRoot)
            {
                // The new folder takes this index and starts empty.
                _folders.Insert(index, folder);
                // For example, inserting before folder 1 of 3 moves items of folders 1 and 2 to
                // groups 2 and 3, so they stay with their folders.
                ShiftGroups(index, 1);
                // Rewrites every folder's own member after the shift.
                RenumberFolders();
            }

            RebuildTree(folder);
            RaiseCollectionChanged(ERuntimeGroupCollectionEditorItemType.GROUP_ITEM, ERuntimeGroupCollectionEditorAction.INSERT_NODE, folder);
        }

        /// <summary>
        /// Copies the selected item just after it, or the selected folder with its items at the
        /// end.
        /// </summary>
        private void CopySelected()
        {
            TreeNode node = _tree.SelectedNode;
            if (node == null || !Ask(CanCopyNodeCallback, node))
            {
                return;
            }

            var folderNode = node as FolderTreeNode;
            if (folderNode == null)
            {
                if (!ItemsChangeable)
                {
                    return;
                }

                // Cloned outside the lock; a null copy stops the command with a message.
                object copy = CloneObject(node.Tag);
                if (copy == null)
                {
                    ShowCannotCopy(node);
                    return;
                }

                lock (SyncRoot)
                {
                    // Done under the lock because naming reads every item's display text in Data.
                    NameCopy(copy, node.Tag);
                    int group = GetGroupId(node.Tag);
                    if (group >= 0)
                    {
                        SetGroupId(copy, group);
                    }

                    int index = IndexOfReference(_data, node.Tag);
                    // Inserted right after the source, for example source at index 4 gives the
                    // copy index 5. A source no longer in Data makes the copy go last.
                    _data.Insert(index < 0 ? _data.Count : index + 1, copy);
                }

                RebuildTree(copy);
                RaiseCollectionChanged(ERuntimeGroupCollectionEditorItemType.NODE_ITEM, ERuntimeGroupCollectionEditorAction.ADD_NODE, copy);
                return;
            }

            // A folder copy adds its item copies to Data too, so a non-empty folder also needs
            // item changes allowed.
            if (!FoldersChangeable || (folderNode.Nodes.Count > 0 && !ItemsChangeable))
            {
                return;
            }

            // Every copy is made before anything is added, so a refused copy changes nothing.
            object folderCopy = CloneObject(folderNode.Tag);
            if (folderCopy == null)
            {
                ShowCannotCopy(folderNode);
                return;
            }

            // Pairs each source item with its copy, so the copy can be named after its source
            // later.
            var itemCopies = new List<KeyValuePair<object, object>>();
            foreach (TreeNode child in folderNode.Nodes)
            {
                object copy = CloneObject(child.Tag);
                if (copy == null)
                {
                    ShowCannotCopy(child);
                    return;
                }

                itemCopies.Add(new KeyValuePair<object, object>(child.Tag, copy));
            }

            lock (SyncRoot)
            {
                // The copied folder goes last, so its index is Count - 1 once it is added.
                _folders.Add(folderCopy);
                int group = _folders.Count - 1;
                foreach (KeyValuePair<object, object> pair in itemCopies)
                {
                    NameCopy(pair.Value, pair.Key);
                    // Each item copy is moved to the new folder and appended to Data. The next
                    // copy's NameCopy sees it, so two sources both named "A" become "A Copy" and
                    // "A Copy(2)".
                    SetGroupId(pair.Value, group);
                    _data.Add(pair.Value);
                }

                RenumberFolders();
            }

            RebuildTree(folderCopy);
            // The folder is reported before its items.
            RaiseCollectionChanged(ERuntimeGroupCollectionEditorItemType.GROUP_ITEM, ERuntimeGroupCollectionEditorAction.ADD_NODE, folderCopy);
            foreach (KeyValuePair<object, object> pair in itemCopies)
            {
                RaiseCollectionChanged(ERuntimeGroupCollectionEditorItemType.NODE_ITEM, ERuntimeGroupCollectionEditorAction.ADD_NODE, pair.Value);
            }
        }

        /// <summary>
        /// Removes the selected item, or the selected folder with its items; the folders after it
        /// and their items move down one index. A folder is removed only if every one of its items
        /// may be.
        /// </summary>
        private void DeleteSelected()
        {
            TreeNode node = _tree.SelectedNode;
            if (node == null)
            {
                return;
            }

            var folderNode = node as FolderTreeNode;
            // A folder with items needs both permissions, as in UpdateCommands.
            bool allowed = folderNode == null ? ItemsChangeable : FoldersChangeable && (folderNode.Nodes.Count == 0 || ItemsChangeable);
            if (!allowed || !Ask(CanDeleteNodeCallback, node))
            {
                return;
            }

            // Read before the tree is rebuilt, while the node still has its neighbours.
            object next = NeighbourTag(node);
            if (folderNode == null)
            {
                lock (SyncRoot)
                {
                    int index = IndexOfReference(_data, node.Tag);
                    if (index >= 0)
                    {
                        // Removed at the index of this exact object, so another item that only
                        // compares equal is not removed.
                        _data.RemoveAt(index);
                    }
                }

                RebuildTree(next);
                // Reported after the rebuild, with the removed object.
                RaiseCollectionChanged(ERuntimeGroupCollectionEditorItemType.NODE_ITEM, ERuntimeGroupCollectionEditorAction.REMOVE_NODE, node.Tag);
                return;
            }

            // Each item of the folder is asked in turn; one refusal stops the delete before
            // anything is removed.
            var items = new List<object>();
            foreach (TreeNode child in folderNode.Nodes)
            {
                if (!Ask(CanDeleteNodeCallback, child))
                {
                    return;
                }

                items.Add(child.Tag);
            }

            // The index is read from the node before the folder list changes.
            int folderIndex = folderNode.FolderIndex;
            lock (SyncRoot)
            {
                foreach (object item in items)
                {
                    int index = IndexOfReference(_data, item);
                    if (index >= 0)
                    {
                        _data.RemoveAt(index);
                    }
                }

                // The folder's items were removed first, so only items of later folders still
                // refer to higher indices.
                _folders.RemoveAt(folderIndex);
                // For example, deleting folder 1 of 4 moves items of folders 2 and 3 to groups 1
                // and 2.
                ShiftGroups(folderIndex + 1, -1);
                RenumberFolders();
            }

            RebuildTree(next);
            // Items are reported first, then the folder.
            foreach (object item in items)
            {
                RaiseCollectionChanged(ERuntimeGroupCollectionEditorItemType.NODE_ITEM, ERuntimeGroupCollectionEditorAction.REMOVE_NODE, item);
            }

            RaiseCollectionChanged(ERuntimeGroupCollectionEditorItemType.GROUP_ITEM, ERuntimeGroupCollectionEditorAction.REMOVE_NODE, folderNode.Tag);
        }

        /// <summary>
        /// Moves the selection one place up (-1) or down (1). An item swaps places with the item
        /// beside it in its folder, or past the end of its folder goes into the next folder; a
        /// folder swaps places, and indices, with the folder beside it.
        /// </summary>
        private void MoveSelected(int direction)
        {
            TreeNode node = _tree.SelectedNode;
            var folderNode = node as FolderTreeNode;
            if (node == null)
            {
                return;
            }

            if (folderNode != null)
            {
                MoveFolder(folderNode, direction);
                return;
            }

            if (!ItemsChangeable)
            {
                return;
            }

            // Looks for an item under the same parent; folder nodes are skipped.
            TreeNode sibling = SiblingItem(node, direction);
            if (sibling != null)
            {
                // Both items change slots, so both must be allowed to move.
                if (!Ask(CanMoveNodeCallback, node) || !Ask(CanMoveNodeCallback, sibling))
                {
                    return;
                }

                lock (SyncRoot)
                {
                    // The two positions in Data are looked up by reference; if either item has
                    // gone, nothing changes.
                    int a = IndexOfReference(_data, node.Tag);
                    int b = IndexOfReference(_data, sibling.Tag);
                    if (a < 0 || b < 0)
                    {
                        return;
                    }

                    // Swapping slots keeps both items in the list throughout; removing one to
                    // put it back would count as a removal.
                    _data[a] = sibling.Tag;
                    // For example, Data [A, B, C] with A and C in folder 0 and B in folder 1:
                    // moving A down swaps with C, giving [C, B, A]. B is untouched.
                    _data[b] = node.Tag;
                }

                // Reselects the moved item so repeated clicks keep moving it.
                RebuildTree(node.Tag);
                RaiseCollectionChanged(ERuntimeGroupCollectionEditorItemType.NODE_ITEM, ERuntimeGroupCollectionEditorAction.MOVE_NODE, node.Tag);
                return;
            }

            // With no sibling, an item inside a folder moves to the next folder in that direction.
            // A top-level item has no folder parent and stays put.
            var parent = node.Parent as FolderTreeNode;
            if (parent != null)
            {
                // MoveItemToFolder rejects indices outside the folder list.
                MoveItemToFolder(node, parent.FolderIndex + direction);
            }
        }

        private void MoveFolder(FolderTreeNode folderNode, int direction)
        {
            int index = folderNode.FolderIndex;
            // The neighbour's index; out of range at either end means there is nothing to swap
            // with.
            int other = index + direction;
            if (!FoldersChangeable || other < 0 || other >= _folders.Count)
            {
                return;
            }

            // The neighbour's node is needed only to ask the callback; if it is not found, only
            // the moving folder is asked.
            FolderTreeNode otherNode = FindFolderNode(other);
            if (!Ask(CanMoveNodeCallback, folderNode) || (otherNode != null && !Ask(CanMoveNodeCallback, otherNode)))
            {
                return;
            }

            var movedItems = new List<object>();
            object otherFolder;
            lock (SyncRoot)
            {
                // The two folders swap list slots, so both stay in the list throughout.
                otherFolder = _folders[other];
                _folders[other] = folderNode.Tag;
                _folders[index] = otherFolder;
                if (_data != null)
                {
                    // Items follow their folders. For example, moving folder 2 up sends its items
                    // to group 1 and folder 1's items to group 2.
                    foreach (object item in _data)
                    {
                        int group = GetGroupId(item);
                        if (group == index || group == other)
                        {
                            SetGroupId(item, group == index ? other : index);
                            movedItems.Add(item);
                        }
                    }
                }

                // Rewrites the swapped folders' own members to match their new indices.
                RenumberFolders();
            }

            RebuildTree(folderNode.Tag);
            RaiseCollectionChanged(ERuntimeGroupCollectionEditorItemType.GROUP_ITEM, ERuntimeGroupCollectionEditorAction.MOVE_NODE, folderNode.Tag);
            // Both swapped folders are reported, then every item whose group changed.
            RaiseCollectionChanged(ERuntimeGroupCollectionEditorItemType.GROUP_ITEM, ERuntimeGroupCollectionEditorAction.MOVE_NODE, otherFolder);
            foreach (object item in movedItems)
            {
                RaiseCollectionChanged(ERuntimeGroupCollectionEditorItemType.NODE_ITEM, ERuntimeGroupCollectionEditorAction.MOVE_NODE, item);
            }
        }

        /// <summary>
        /// Puts an item into another folder by rewriting its group member.
        /// </summary>
        private void MoveItemToFolder(TreeNode node, int folderIndex)
        {
            // Skips a move to the folder the item is already in, which also covers dropping an
            // item on its own folder.
            if (!ItemsChangeable || _folders == null || folderIndex < 0 || folderIndex >= _folders.Count || GetGroupId(node.Tag) == folderIndex)
            {
                return;
            }

            if (!Ask(CanMoveNodeCallback, node))
            {
                return;
            }

            lock (SyncRoot)
            {
                // Returns when the item has no writable group member, so no rebuild or event
                // follows.
                if (!SetGroupId(node.Tag, folderIndex))
                {
                    return;
                }
            }

            // The item keeps its slot in Data, so within the new folder it sits by Data order, not
            // necessarily last.
            RebuildTree(node.Tag);
            RaiseCollectionChanged(ERuntimeGroupCollectionEditorItemType.NODE_ITEM, ERuntimeGroupCollectionEditorAction.MOVE_NODE, node.Tag);
        }

        private bool CanMoveItem(TreeNode node, int direction)
        {
            // Same rule as MoveSelected: a sibling item to swap with, or else a neighbouring
            // folder to move into.
            if (SiblingItem(node, direction) != null)
            {
                return true;
            }

            var parent = node.Parent as FolderTreeNode;
            // For example, the last item of folder 0 out of 2 folders can move down (0 + 1 < 2)
            // but not up (0 - 1 < 0).
            return parent != null && _folders != null && parent.FolderIndex + direction >= 0 && parent.FolderIndex + direction < _folders.Count;
        }

        /// <summary>
        /// The item node just before (-1) or after (1) an item node under the same parent.
        /// </summary>
        private TreeNode SiblingItem(TreeNode node, int direction)
        {
            // Top-level items share _tree.Nodes with folder nodes, so the loop skips folders. For
            // example, with top level [F0, F1, X], moving X up passes both folders and finds
            // nothing.
            TreeNodeCollection nodes = node.Parent != null ? node.Parent.Nodes : _tree.Nodes;
            for (int i = node.Index + direction; i >= 0 && i < nodes.Count; i += direction)
            {
                if (!(nodes[i] is FolderTreeNode))
                {
                    return nodes[i];
                }
            }

            return null;
        }

        private FolderTreeNode FindFolderNode(int folderIndex)
        {
            // Only top-level nodes are searched, since folder nodes are never nested.
            foreach (TreeNode node in _tree.Nodes)
            {
                var folderNode = node as FolderTreeNode;
                if (folderNode != null && folderNode.FolderIndex == folderIndex)
                {
                    return folderNode;
                }
            }

            return null;
        }

        /// <summary>
        /// The tag to select once a node is gone: the next node beside it, else the one before,
        /// else its parent.
        /// </summary>
        private static object NeighbourTag(TreeNode node)
        {
            // The next node is preferred, then the previous one.
            if (node.NextNode != null)
            {
                return node.NextNode.Tag;
            }

            if (node.PrevNode != null)
            {
                return node.PrevNode.Tag;
            }

            // The last remaining item of a folder hands the selection to that folder. A lone
            // top-level node yields null, which clears the selection.
            return node.Parent != null ? node.Parent.Tag : null;
        }

        /// <summary>
        /// The folder index new items go to for a node: the folder itself, or the item's folder.
        /// </summary>
        private int GroupOfNode(TreeNode node)
        {
            // Without folders new items get no group.
            if (_folders == null)
            {
                return -1;
            }

            var folderNode = node as FolderTreeNode;
            if (folderNode != null)
            {
                return folderNode.FolderIndex;
            }

            if (node != null)
            {
                // An item with a valid group passes it on; an item with -1 falls through to the
                // default below.
                int group = GetGroupId(node.Tag);
                if (group >= 0)
                {
                    return group;
                }
            }

            // Nothing selected, or an item without a group, defaults to the first folder. For
            // example, with 2 folders the result is 0; with none it is -1.
            return _folders.Count > 0 ? 0 : -1;
        }

        /// <summary>
        /// Adds <paramref name="delta"/> to the group of every item whose group is at least
        /// <paramref name="fromIndex"/>.
        /// </summary>
        private void ShiftGroups(int fromIndex, int delta)
        {
            if (_data == null)
            {
                return;
            }

            foreach (object item in _data)
            {
                int group = GetGroupId(item);
                // Groups of -1 never satisfy this for a non-negative fromIndex, so items without a
                // folder are not changed.
                if (group >= fromIndex)
                {
                    // The result of SetGroupId is ignored, so items without a writable member keep
                    // their value.
                    SetGroupId(item, group + delta);
                }
            }
        }

        /// <summary>
        /// Keeps each folder's own group member, where it has one, equal to its index.
        /// </summary>
        private void RenumberFolders()
        {
            for (int i = 0; i < _folders.Count; i++)
            {
                // Folders without a writable member of the group name are left as they are.
                SetGroupId(_folders[i], i);
            }
        }

        /// <summary>
        /// Asks every handler of a callback; any refusal refuses.
        /// </summary>
        private bool Ask(NodeCallback callback, TreeNode node)
        {
            if (callback == null)
            {
                return true;
            }

            // Each handler is called separately, because invoking the multicast delegate directly
            // would return only the last handler's answer.
            foreach (NodeCallback handler in callback.GetInvocationList())
            {
                // Stops at the first refusal, so later handlers are not asked.
                if (!handler(this, node))
                {
                    return false;
                }
            }

            return true;
        }

        private object CloneObject(object source)
        {
            if (CloneDataItemCallback != null)
            {
                // The first handler returning a copy wins; handlers returning null pass to the
                // next.
                foreach (CloneDataItemHandler handler in CloneDataItemCallback.GetInvocationList())
                {
                    object copy = handler(this, source);
                    if (copy != null)
                    {
                        return copy;
                    }
                }
            }

            var cloneable = source as ICloneable;
            // The ICloneable fallback is used only if no handler gave a copy. Null here makes the
            // callers show the cannot-copy message.
            return cloneable != null ? cloneable.Clone() : null;
        }

        /// <summary>
        /// Names a copy "Name Copy", or "Name Copy(n)" if that is taken, where the display member
        /// is a writable string.
        /// </summary>
        private void NameCopy(object copy, object source)
        {
            // Without a display member or a Data list there is nothing to name.
            if (string.IsNullOrEmpty(_itemsDisplayMember) || _data == null)
            {
                return;
            }

            bool found;
            // Only a string source name is used; non-string display members keep the cloned value.
            string name = GetMemberValue(source, _itemsDisplayMember, out found) as string;
            if (!found || name == null)
            {
                return;
            }

            // Names are collected from every item in Data, across all folders, using the same text
            // the tree shows.
            var taken = new HashSet<string>();
            foreach (object item in _data)
            {
                taken.Add(MemberText(item, _itemsDisplayMember));
            }

            string candidate = name + " Copy";
            // Numbering starts at 2. For example, "Pump" with "Pump Copy" taken gives "Pump
            // Copy(2)", or "Pump Copy(3)" if that is taken too.
            for (int n = 2; taken.Contains(candidate); n++)
            {
                candidate = name + " Copy(" + n + ")";
            }

            // The result is ignored, so a display member that cannot be written leaves the copy's
            // name unchanged.
            SetMemberValue(copy, _itemsDisplayMember, candidate);
        }

        private object CreateInstance(Type type)
        {
            try
            {
                // Needs a public parameterless constructor.
                return Activator.CreateInstance(type);
            }
            catch (Exception e)
            {
                // A constructor that throws arrives wrapped in TargetInvocationException, so the
                // inner exception's message is shown instead.
                Exception inner = e is TargetInvocationException && e.InnerException != null ? e.InnerException : e;
                MessageBox.Show(this, "Could not create " + type.Name + ":\r\n" + inner.Message, "Add", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return null;
            }
        }

        private void ShowCannotCopy(TreeNode node)
        {
            MessageBox.Show(this, "\"" + node.Text + "\" cannot be copied.", "Copy", MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        #endregion

        #region Members by name

        /// <summary>
        /// The text of a member, or ToString when the member is empty or missing.
        /// </summary>
        private static string MemberText(object obj, string member)
        {
            if (obj == null)
            {
                // A null object shows as empty text rather than throwing.
                return string.Empty;
            }

            bool found;
            object value = GetMemberValue(obj, member, out found);
            if (!found)
            {
                // Also covers an empty member name, since GetMemberValue then reports not found.
                return obj.ToString();
            }

            // A member that exists but holds null shows as empty text, not as the object's
            // ToString.
            return value != null ? value.ToString() : string.Empty;
        }

        private bool IsItemEnabled(object item)
        {
            bool found;
            object value = GetMemberValue(item, _itemsEnabledMember, out found);
            // An item counts as enabled unless the member exists and holds bool false; a missing
            // member or a non-bool value counts as enabled.
            return !found || !(value is bool) || (bool)value;
        }

        /// <summary>
        /// The item's folder index, or -1 when it has none.
        /// </summary>
        private int GetGroupId(object item)
        {
            bool found;
            object value = GetMemberValue(item, _groupIDMember, out found);
            // Both a missing member and a null value mean "no folder".
            if (!found || value == null)
            {
                return -1;
            }

            try
            {
                // Accepts any convertible value, such as a long, a short or a numeric string; a
                // double of 2.6 rounds to 3.
                return Convert.ToInt32(value);
            }
            catch (Exception)
            {
                // A value that cannot convert is treated as having no folder.
                return -1;
            }
        }

        private bool SetGroupId(object item, int group)
        {
            // False when the item has no writable member of that name.
            return SetMemberValue(item, _groupIDMember, group);
        }

        /// <summary>
        /// Reads a public instance property or field, the most derived one of that name.
        /// </summary>
        private static object GetMemberValue(object obj, string member, out bool found)
        {
            found = false;
            // Reset first, so every early return reports not found.
            if (obj == null || string.IsNullOrEmpty(member))
            {
                return null;
            }

            MemberInfo info = FindMember(obj.GetType(), member);
            var property = info as PropertyInfo;
            // A property that cannot be read counts as not found; no field is tried in its place.
            if (property != null && property.CanRead)
            {
                found = true;
                return property.GetValue(obj, null);
            }

            var field = info as FieldInfo;
            if (field != null)
            {
                found = true;
                return field.GetValue(obj);
            }

            return null;
        }

        /// <summary>
        /// Writes a public instance property or field, converting the value to its type. False
        /// when there is no such writable member.
        /// </summary>
        private static bool SetMemberValue(object obj, string member, object value)
        {
            // An empty member name writes nothing and reports false.
            if (obj == null || string.IsNullOrEmpty(member))
            {
                return false;
            }

            MemberInfo info = FindMember(obj.GetType(), member);
            var property = info as PropertyInfo;
            if (property != null && property.CanWrite)
            {
                // Converts the int group to the member's own type, so for example a long or short
                // member also works.
                property.SetValue(obj, Convert.ChangeType(value, property.PropertyType), null);
                return true;
            }

            var field = info as FieldInfo;
            // Readonly fields are not written and report false.
            if (field != null && !field.IsInitOnly)
            {
                field.SetValue(obj, Convert.ChangeType(value, field.FieldType));
                return true;
            }

            return false;
        }

        private static MemberInfo FindMember(Type type, string member)
        {
            // DeclaredOnly, together with walking one type at a time, finds the most derived
            // member first and avoids ambiguity with a member it hides.
            const BindingFlags flags = BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly;
            for (Type t = type; t != null; t = t.BaseType)
            {
                PropertyInfo property = t.GetProperty(member, flags);
                // Indexers are skipped, since they cannot be read without arguments.
                if (property != null && property.GetIndexParameters().Length == 0)
                {
                    return property;
                }

                FieldInfo field = t.GetField(member, flags);
                if (field != null)
                {
                    return field;
                }
            }

            return null;
        }

        private static int IndexOfReference(IList list, object item)
        {
            // Compares by reference, so an item equal to another is still found at its own slot.
            for (int i = 0; i < list.Count; i++)
            {
                if (ReferenceEquals(list[i], item))
                {
                    return i;
                }
            }

            return -1;
        }

        #endregion

        #region Control events

        private void _tree_AfterSelect(object sender, TreeViewEventArgs e)
        {
            // Selection changes made by RebuildTree are handled by RebuildTree itself.
            if (_rebuilding)
            {
                return;
            }

            ShowProperties();
            UpdateCommands();
            // Raised after the grid and commands are updated, so handlers see the new state.
            OnSelectionChanged();
        }

        private void _tree_NodeMouseClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            // A right-click selects the node first, so the context menu acts on it.
            if (e.Button == MouseButtons.Right && e.Node != null)
            {
                _tree.SelectedNode = e.Node;
            }
        }

        private void _tree_KeyDown(object sender, KeyEventArgs e)
        {
            // Tied to the delete button's enabled state, so the key works only when the button
            // would.
            if (e.KeyCode == Keys.Delete && _tsbDelete.Enabled)
            {
                DeleteSelected();
                e.Handled = true;
            }
        }

        private void _tree_ItemDrag(object sender, ItemDragEventArgs e)
        {
            var node = e.Item as TreeNode;
            // Only items are dragged, with the left button, and only when folders exist to drop
            // them on.
            if (node != null && !(node is FolderTreeNode) && ItemsChangeable && _folders != null && e.Button == MouseButtons.Left)
            {
                _tree.SelectedNode = node;
                // The node itself is the drag data; DragOver and DragDrop read it back by the
                // TreeNode type.
                _tree.DoDragDrop(node, DragDropEffects.Move);
            }
        }

        private void _tree_DragOver(object sender, DragEventArgs e)
        {
            // Data from elsewhere that is not a TreeNode gives null and no drop effect.
            var node = e.Data.GetData(typeof(TreeNode)) as TreeNode;
            FolderTreeNode target = DropTarget(e);
            // A move is offered only onto a folder other than the item's current one.
            e.Effect = node != null && target != null && GetGroupId(node.Tag) != target.FolderIndex ? DragDropEffects.Move : DragDropEffects.None;
        }

        private void _tree_DragDrop(object sender, DragEventArgs e)
        {
            var node = e.Data.GetData(typeof(TreeNode)) as TreeNode;
            FolderTreeNode target = DropTarget(e);
            if (node != null && target != null)
            {
                // MoveItemToFolder rechecks permissions and asks the move callback.
                MoveItemToFolder(node, target.FolderIndex);
            }
        }

        /// <summary>
        /// The folder under the mouse during a drag: the folder node, or an item's folder.
        /// </summary>
        private FolderTreeNode DropTarget(DragEventArgs e)
        {
            // DragEventArgs carries screen coordinates, so they are converted to tree coordinates
            // before hit-testing.
            TreeNode over = _tree.GetNodeAt(_tree.PointToClient(new Point(e.X, e.Y)));
            // Over an item inside a folder the target is that folder; a top-level item or empty
            // space gives null.
            return over as FolderTreeNode ?? (over != null ? over.Parent as FolderTreeNode : null);
        }

        private void _propertyGrid_PropertyValueChanged(object s, PropertyValueChangedEventArgs e)
        {
            // A changed property may rename a node or change an item's folder.
            if (TreeMatchesGroups())
            {
                // Cheap refresh when the tree still matches the groups; otherwise the tree is
                // rebuilt so the item appears under its new folder.
                UpdateNodeTexts();
            }
            else
            {
                RebuildTree(null);
            }

            // Forwarded after the tree is updated, with the grid's own arguments.
            if (PropertyValueChanged != null)
            {
                PropertyValueChanged(this, e);
            }
        }

        private void _mnuTree_Opening(object sender, CancelEventArgs e)
        {
            // Recomputed just before the menu opens, since the right-click may have changed the
            // selection.
            UpdateCommands();
        }

        #endregion

        #region Images

        private Bitmap OwnImage(Bitmap image)
        {
            // Registers the bitmap so Dispose frees it.
            _ownedImages.Add(image);
            return image;
        }

        private static Bitmap NewImage(out Graphics g)
        {
            // 16 by 16 to match the tree's ImageList size.
            var image = new Bitmap(16, 16);
            g = Graphics.FromImage(image);
            // Cleared to transparent so only the drawn shape shows on toolbar and tree
            // backgrounds.
            g.Clear(Color.Transparent);
            g.SmoothingMode = SmoothingMode.AntiAlias;
            return image;
        }

        private static Bitmap MakeFolderImage()
        {
            Graphics g;
            Bitmap image = NewImage(out g);
            using (g)
            using (var back = new SolidBrush(Color.FromArgb(222, 178, 72)))
            using (var front = new SolidBrush(Color.FromArgb(246, 208, 110)))
            using (var edge = new Pen(Color.FromArgb(160, 120, 40)))
            {
                // A short tab drawn above the folder body, then the body, a lighter front and an
                // outline.
                g.FillRectangle(back, 1, 3, 6, 3);
                g.FillRectangle(back, 1, 4, 14, 10);
                g.FillRectangle(front, 1, 6, 14, 8);
                g.DrawRectangle(edge, 1, 4, 13, 9);
            }

            return image;
        }

        private static Bitmap MakeItemImage(Color color)
        {
            Graphics g;
            Bitmap image = NewImage(out g);
            using (g)
            using (var fill = new SolidBrush(color))
            using (var edge = new Pen(ControlPaint.Dark(color)))
            {
                // Filled circle with a darker rim taken from the fill colour by ControlPaint.Dark.
                g.FillEllipse(fill, 3, 3, 10, 10);
                g.DrawEllipse(edge, 3, 3, 10, 10);
                // A small white spot as a highlight.
                g.FillEllipse(Brushes.White, 5, 5, 3, 3);
            }

            return image;
        }

        private static Bitmap MakeCopyImage()
        {
            Graphics g;
            Bitmap image = NewImage(out g);
            using (g)
            {
                // Antialiasing off so the one-pixel rectangle edges stay crisp.
                g.SmoothingMode = SmoothingMode.None;
                // Two overlapping sheets: the back one drawn first, the front one over it.
                g.FillRectangle(Brushes.White, 1, 1, 9, 10);
                g.DrawRectangle(Pens.DimGray, 1, 1, 9, 10);
                g.FillRectangle(Brushes.White, 5, 4, 9, 10);
                g.DrawRectangle(Pens.DimGray, 5, 4, 9, 10);
            }

            return image;
        }

        private static Bitmap MakeDeleteImage()
        {
            Graphics g;
            Bitmap image = NewImage(out g);
            using (g)
            using (var pen = new Pen(Color.Firebrick, 2.5f))
            {
                // Two crossing strokes form the delete cross.
                g.DrawLine(pen, 3, 3, 12, 12);
                g.DrawLine(pen, 12, 3, 3, 12);
            }

            return image;
        }

        private static Bitmap MakeArrowImage(bool up)
        {
            Graphics g;
            Bitmap image = NewImage(out g);
            using (g)
            using (var fill = new SolidBrush(Color.SteelBlue))
            {
                // The down arrow is the up arrow mirrored top to bottom.
                Point[] points = up
                    ? new[] { new Point(8, 2), new Point(14, 9), new Point(10, 9), new Point(10, 14), new Point(6, 14), new Point(6, 9), new Point(2, 9) }
                    : new[] { new Point(8, 14), new Point(14, 7), new Point(10, 7), new Point(10, 2), new Point(6, 2), new Point(6, 7), new Point(2, 7) };
                g.FillPolygon(fill, points);
            }

            return image;
        }

        private static Bitmap MakePlusImage()
        {
            Graphics g;
            Bitmap image = NewImage(out g);
            using (g)
            using (var pen = new Pen(Color.ForestGreen, 3f))
            {
                // Antialiasing off so the thick plus lines stay sharp.
                g.SmoothingMode = SmoothingMode.None;
                g.DrawLine(pen, 8, 2, 8, 14);
                g.DrawLine(pen, 2, 8, 14, 8);
            }

            return image;
        }

        #endregion

        /// <summary>
        /// Creates and wires the controls. The toolbar and context menu call the same command
        /// methods and share the same bitmaps, and UpdateCommands keeps them in step. The three
        /// tree images are added to the ImageList in the order of the IMAGE_ constants, while the
        /// toolbar bitmaps go through OwnImage so Dispose frees them. Controls are added with the
        /// grid first, because docking is laid out from the last added control: the tree panel
        /// takes the left, the splitter follows it, and the grid fills the rest.
        /// </summary>
        private void InitializeComponent()
        {
            components = new Container();
            _pnlTree = new Panel();
            _splitter = new Splitter();
            _toolStrip = new ToolStrip();
            _tsbAdd = new ToolStripDropDownButton();
            _tsbInsert = new ToolStripDropDownButton();
            _tsbCopy = new ToolStripButton();
            _tsbDelete = new ToolStripButton();
            _tsbMoveUp = new ToolStripButton();
            _tsbMoveDown = new ToolStripButton();
            _tree = new TreeView();
            _imgTree = new ImageList(components);
            _mnuTree = new ContextMenuStrip(components);
            _miAdd = new ToolStripMenuItem();
            _miInsert = new ToolStripMenuItem();
            _miCopy = new ToolStripMenuItem();
            _miDelete = new ToolStripMenuItem();
            _miMoveUp = new ToolStripMenuItem();
            _miMoveDown = new ToolStripMenuItem();
            _propertyGrid = new PropertyGrid();
            _pnlTree.SuspendLayout();
            _toolStrip.SuspendLayout();
            _mnuTree.SuspendLayout();
            SuspendLayout();

            Bitmap plus = OwnImage(MakePlusImage());
            Bitmap copy = OwnImage(MakeCopyImage());
            Bitmap delete = OwnImage(MakeDeleteImage());
            Bitmap up = OwnImage(MakeArrowImage(true));
            Bitmap down = OwnImage(MakeArrowImage(false));
            //
            // _imgTree
            //
            _imgTree.ColorDepth = ColorDepth.Depth32Bit;
            _imgTree.ImageSize = new Size(16, 16);
            _imgTree.Images.Add(MakeFolderImage());
            _imgTree.Images.Add(MakeItemImage(Color.SteelBlue));
            _imgTree.Images.Add(MakeItemImage(Color.Silver));
            //
            // _toolStrip
            //
            _toolStrip.GripStyle = ToolStripGripStyle.Hidden;
            _toolStrip.Dock = DockStyle.Top;
            _toolStrip.Name = "_toolStrip";
            _toolStrip.Items.AddRange(new ToolStripItem[] { _tsbAdd, _tsbInsert, new ToolStripSeparator(), _tsbCopy, _tsbDelete, new ToolStripSeparator(), _tsbMoveUp, _tsbMoveDown });
            _tsbAdd.Name = "_tsbAdd";
            _tsbAdd.Text = "&Add";
            _tsbAdd.Image = plus;
            _tsbAdd.ToolTipText = "Add a new item, or a new folder";
            _tsbInsert.Name = "_tsbInsert";
            _tsbInsert.Text = "&Insert";
            _tsbInsert.ToolTipText = "Insert before the selection";
            _tsbCopy.Name = "_tsbCopy";
            _tsbCopy.DisplayStyle = ToolStripItemDisplayStyle.Image;
            _tsbCopy.Image = copy;
            _tsbCopy.Text = "Copy";
            _tsbCopy.Click += (sender, e) => CopySelected();
            _tsbDelete.Name = "_tsbDelete";
            _tsbDelete.DisplayStyle = ToolStripItemDisplayStyle.Image;
            _tsbDelete.Image = delete;
            _tsbDelete.Text = "Delete";
            _tsbDelete.Click += (sender, e) => DeleteSelected();
            _tsbMoveUp.Name = "_tsbMoveUp";
            _tsbMoveUp.DisplayStyle = ToolStripItemDisplayStyle.Image;
            _tsbMoveUp.Image = up;
            _tsbMoveUp.Text = "Move Up";
            _tsbMoveUp.Click += (sender, e) => MoveSelected(-1);
            _tsbMoveDown.Name = "_tsbMoveDown";
            _tsbMoveDown.DisplayStyle = ToolStripItemDisplayStyle.Image;
            _tsbMoveDown.Image = down;
            _tsbMoveDown.Text = "Move Down";
            _tsbMoveDown.Click += (sender, e) => MoveSelected(1);
            //
            // _mnuTree
            //
            _mnuTree.Name = "_mnuTree";
            _mnuTree.Items.AddRange(new ToolStripItem[] { _miAdd, _miInsert, new ToolStripSeparator(), _miCopy, _miDelete, new ToolStripSeparator(), _miMoveUp, _miMoveDown });
            _mnuTree.Opening += _mnuTree_Opening;
            _miAdd.Text = "&Add";
            _miAdd.Image = plus;
            _miInsert.Text = "&Insert Before";
            _miCopy.Text = "&Copy";
            _miCopy.Image = copy;
            _miCopy.Click += (sender, e) => CopySelected();
            _miDelete.Text = "&Delete";
            _miDelete.Image = delete;
            _miDelete.Click += (sender, e) => DeleteSelected();
            _miMoveUp.Text = "Move &Up";
            _miMoveUp.Image = up;
            _miMoveUp.Click += (sender, e) => MoveSelected(-1);
            _miMoveDown.Text = "Move Do&wn";
            _miMoveDown.Image = down;
            _miMoveDown.Click += (sender, e) => MoveSelected(1);
            //
            // _tree
            //
            _tree.AllowDrop = true;
            _tree.ContextMenuStrip = _mnuTree;
            _tree.Dock = DockStyle.Fill;
            _tree.HideSelection = false;
            _tree.ImageList = _imgTree;
            _tree.Name = "_tree";
            _tree.AfterSelect += _tree_AfterSelect;
            _tree.NodeMouseClick += _tree_NodeMouseClick;
            _tree.KeyDown += _tree_KeyDown;
            _tree.ItemDrag += _tree_ItemDrag;
            _tree.DragOver += _tree_DragOver;
            _tree.DragDrop += _tree_DragDrop;
            //
            // _pnlTree
            //
            _pnlTree.Controls.Add(_tree);
            _pnlTree.Controls.Add(_toolStrip);
            _pnlTree.Dock = DockStyle.Left;
            _pnlTree.Name = "_pnlTree";
            _pnlTree.Width = 250;
            //
            // _splitter
            //
            _splitter.Dock = DockStyle.Left;
            _splitter.MinExtra = 120;
            _splitter.MinSize = 120;
            _splitter.Name = "_splitter";
            //
            // _propertyGrid
            //
            _propertyGrid.Dock = DockStyle.Fill;
            _propertyGrid.Name = "_propertyGrid";
            _propertyGrid.ToolbarVisible = false;
            _propertyGrid.PropertyValueChanged += _propertyGrid_PropertyValueChanged;
            //
            // RuntimeGroupCollectionEditor
            //
            // Docking runs from the last control added, so the tree panel goes left, then the
            // splitter, and the grid fills the rest.
            Controls.Add(_propertyGrid);
            Controls.Add(_splitter);
            Controls.Add(_pnlTree);
            Name = "RuntimeGroupCollectionEditor";
            Size = new Size(520, 320);
            _mnuTree.ResumeLayout(false);
            _toolStrip.ResumeLayout(false);
            _toolStrip.PerformLayout();
            _pnlTree.ResumeLayout(false);
            _pnlTree.PerformLayout();
            ResumeLayout(false);
        }
    }
}
