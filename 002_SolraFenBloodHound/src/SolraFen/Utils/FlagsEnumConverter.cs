using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;

namespace SolraFen.Utils
{
    /// <summary>
    /// Lets a property grid edit a [Flags] enum as one check box (a true/false sub-property) per
    /// named flag. Each sub-property is labelled with the flag's [Description], or its name, so
    /// the grid's alphabetical sort follows those texts.
    /// </summary>
    public class FlagsEnumConverter : EnumConverter
    {
        public FlagsEnumConverter(Type type)
            : base(type)
        {
        }

        public override bool GetPropertiesSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
        {
            List<PropertyDescriptor> flags = new List<PropertyDescriptor>();
            foreach (FieldInfo field in EnumType.GetFields(BindingFlags.Public | BindingFlags.Static))
            {
                // A zero member (None) is every flag cleared and has no box of its own.
                ulong ulFlag = ToBits(field.GetValue(null));
                if (ulFlag != 0)
                    flags.Add(new FlagPropertyDescriptor(EnumType, field, ulFlag, context));
            }
            return new PropertyDescriptorCollection(flags.ToArray());
        }

        /// <summary>
        /// A single value from a list would replace every other flag, so the flags are edited
        /// through the sub-properties or as text instead.
        /// </summary>
        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            return false;
        }

        private static ulong ToBits(object value)
        {
            switch (Convert.GetTypeCode(value))
            {
                case TypeCode.Byte:
                case TypeCode.UInt16:
                case TypeCode.UInt32:
                case TypeCode.UInt64:
                    return Convert.ToUInt64(value);
                default:
                    return unchecked((ulong)Convert.ToInt64(value));
            }
        }

        /// <summary>
        /// True when the flag is set in the enum value the grid passes as component. Setting it
        /// writes the changed enum value back to the property being edited.
        /// </summary>
        private class FlagPropertyDescriptor : PropertyDescriptor
        {
            private readonly Type _enumType;
            private readonly ulong _ulFlag;
            private readonly ITypeDescriptorContext _context;
            private readonly string _strDisplayName;

            public FlagPropertyDescriptor(Type enumType, FieldInfo field, ulong ulFlag, ITypeDescriptorContext context)
                : base(field.Name, null)
            {
                _enumType = enumType;
                _ulFlag = ulFlag;
                _context = context;
                _strDisplayName = EnumDescriptionConverter.GetDescription(field);
            }

            public override string DisplayName
            {
                get { return _strDisplayName; }
            }

            public override Type ComponentType
            {
                get { return _enumType; }
            }

            public override bool IsReadOnly
            {
                get { return _context == null || _context.PropertyDescriptor == null || _context.PropertyDescriptor.IsReadOnly; }
            }

            public override Type PropertyType
            {
                get { return typeof(bool); }
            }

            public override object GetValue(object component)
            {
                return component != null && (ToBits(component) & _ulFlag) == _ulFlag;
            }

            public override void SetValue(object component, object value)
            {
                if (component == null || IsReadOnly)
                    return;

                ulong ulBits = ToBits(component);
                ulBits = (bool)value ? (ulBits | _ulFlag) : (ulBits & ~_ulFlag);
                object newValue = Enum.ToObject(_enumType, ulBits);

                // Several selected objects arrive as an array; each gets the new value.
                object[] instances = _context.Instance as object[];
                if (instances != null)
                {
                    foreach (object instance in instances)
                        _context.PropertyDescriptor.SetValue(instance, newValue);
                }
                else
                {
                    _context.PropertyDescriptor.SetValue(_context.Instance, newValue);
                }
            }

            /// <summary>
            /// A set flag can be reset, which clears it.
            /// </summary>
            public override bool CanResetValue(object component)
            {
                return !IsReadOnly && (bool)GetValue(component);
            }

            public override void ResetValue(object component)
            {
                SetValue(component, false);
            }

            /// <summary>
            /// The grid shows set flags in bold.
            /// </summary>
            public override bool ShouldSerializeValue(object component)
            {
                return (bool)GetValue(component);
            }
        }
    }
}
