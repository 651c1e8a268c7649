using System;
using System.ComponentModel;

namespace SolraFen.Utils.Reflection
{
    /// <summary>
    /// Shows another property descriptor's property with parts of its description overridden;
    /// values are read and written through the original descriptor.
    /// </summary>
    public class OverridablePropertyDescriptor : PropertyDescriptor
    {
        private readonly PropertyDescriptor _original;
        private string _strOverrideCategory;

        public OverridablePropertyDescriptor(PropertyDescriptor original)
            : base(CheckOriginal(original))
        {
            _original = original;
        }

        /// <summary>
        /// The category shown instead of the original's; null shows the original's.
        /// </summary>
        public string OverrideCategory
        {
            get { return _strOverrideCategory; }
            set { _strOverrideCategory = value; }
        }

        public override string Category
        {
            get { return _strOverrideCategory ?? _original.Category; }
        }

        public override string DisplayName
        {
            get { return _original.DisplayName; }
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
