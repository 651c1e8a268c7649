using System;
using System.ComponentModel;
using System.Globalization;
using System.Reflection;

namespace SolraFen.Utils
{
    /// <summary>
    /// Shows each enum value as the text of its [Description], or its name when it has none, and
    /// turns that text back into the value.
    /// </summary>
    public class EnumDescriptionConverter : EnumConverter
    {
        public EnumDescriptionConverter(Type type)
            : base(type)
        {
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string) && value != null && EnumType.IsInstanceOfType(value))
            {
                FieldInfo field = EnumType.GetField(Enum.GetName(EnumType, value) ?? string.Empty, BindingFlags.Public | BindingFlags.Static);
                if (field != null)
                    return GetDescription(field);
            }
            // Values without a named member (and other target types) keep the enum's own text.
            return base.ConvertTo(context, culture, value, destinationType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            string strValue = value as string;
            if (strValue != null)
            {
                // Leading carriage returns only order the texts, so they are ignored here.
                string strWanted = strValue.TrimStart('\r').Trim();
                foreach (FieldInfo field in EnumType.GetFields(BindingFlags.Public | BindingFlags.Static))
                {
                    if (string.Equals(GetDescription(field).TrimStart('\r').Trim(), strWanted, StringComparison.Ordinal))
                        return field.GetValue(null);
                }
            }
            // Names, numbers and comma lists are read by the enum converter.
            return base.ConvertFrom(context, culture, value);
        }

        /// <summary>
        /// The [Description] text of an enum member, or its name.
        /// </summary>
        internal static string GetDescription(FieldInfo field)
        {
            DescriptionAttribute attr = (DescriptionAttribute)Attribute.GetCustomAttribute(field, typeof(DescriptionAttribute));
            return attr != null && attr.Description != null ? attr.Description : field.Name;
        }
    }
}
