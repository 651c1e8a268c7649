using System;
using System.ComponentModel;

namespace SolraFen.Utils.Reflection
{
    /// <summary>
    /// Shows another property descriptor's property under a new display name and, optionally, a
    /// new category. Values are read and written through the original descriptor.
    /// </summary>
    public class RenamablePropertyDescriptor : PropertyDescriptor
    {
        private readonly PropertyDescriptor _original;
        private readonly string _strCategory;
        private readonly string _strDisplayName;

        /// <summary>
        /// An empty or null <paramref name="category"/> or <paramref name="displayName"/> keeps the
        /// original's.
        /// </summary>
        public RenamablePropertyDescriptor(PropertyDescriptor original, string category, string displayName)
            : base(CheckOriginal(original))
        {
            _original = original;
            _strCategory = category;
            _strDisplayName = displayName;
        }

        /// <summary>
        /// Fills the {0}-style placeholders in the display name of the property called
        /// <paramref name="name"/> with <paramref name="args"/>, replacing its descriptor in the
        /// collection at the same place. Nothing happens if the collection has no such property or
        /// its display name is not a valid format string.
        /// </summary>
        public static void StringFormatProperty(PropertyDescriptorCollection col, string name, params object[] args)
        {
            if (col == null)
                throw new ArgumentNullException("col");
            if (name == null)
                return;

            // Looked up by position: Find keeps a lookup cache that adding and removing do not
            // refresh, so it can return a descriptor that was already replaced.
            int iIndex = -1;
            for (int i = 0; i < col.Count; i++)
            {
                if (col[i].Name == name)
                {
                    iIndex = i;
                    break;
                }
            }
            if (iIndex < 0)
                return;
            PropertyDescriptor pd = col[iIndex];

            string strDisplayName;
            try
            {
                strDisplayName = string.Format(pd.DisplayName, args ?? new object[0]);
            }
            catch (FormatException)
            {
                return;
            }

            col.RemoveAt(iIndex);
            col.Insert(iIndex, new RenamablePropertyDescriptor(pd, string.Empty, strDisplayName));
        }

        public override string Category
        {
            get { return string.IsNullOrEmpty(_strCategory) ? _original.Category : _strCategory; }
        }

        public override string DisplayName
        {
            get { return string.IsNullOrEmpty(_strDisplayName) ? _original.DisplayName : _strDisplayName; }
        }

        public override string Description
        {
            get { return _original.Description; }
        }

        public override bool IsBrowsable
        {
            get { return _original.IsBrowsable; }
        }

        public override Type ComponentType
        {
            get { return _original.ComponentType; }
        }

        public override bool IsReadOnly
        {
            get { return _original.IsReadOnly; }
        }

        public override Type PropertyType
        {
            get { return _original.PropertyType; }
        }

        public override TypeConverter Converter
        {
            get { return _original.Converter; }
        }

        public override bool SupportsChangeEvents
        {
            get { return _original.SupportsChangeEvents; }
        }

        public override object GetEditor(Type editorBaseType)
        {
            return _original.GetEditor(editorBaseType);
        }

        public override bool CanResetValue(object component)
        {
            return _original.CanResetValue(component);
        }

        public override object GetValue(object component)
        {
            return _original.GetValue(component);
        }

        public override void ResetValue(object component)
        {
            _original.ResetValue(component);
        }

        public override void SetValue(object component, object value)
        {
            _original.SetValue(component, value);
        }

        public override bool ShouldSerializeValue(object component)
        {
            return _original.ShouldSerializeValue(component);
        }

        public override void AddValueChanged(object component, EventHandler handler)
        {
            _original.AddValueChanged(component, handler);
        }

        public override void RemoveValueChanged(object component, EventHandler handler)
        {
            _original.RemoveValueChanged(component, handler);
        }

        private static PropertyDescriptor CheckOriginal(PropertyDescriptor original)
        {
            if (original == null)
                throw new ArgumentNullException("original");
            return original;
        }
    }
}
