using System;
using System.ComponentModel;

namespace SolraFen.Utils.Reflection
{
    /// <summary>
    /// Shows another property descriptor's property with its category overridden; values are read
    /// and written through the original descriptor.
    /// </summary>
    public class OverridablePropertyDescriptor : RenamablePropertyDescriptor
    {
        private string _strOverrideCategory;

        public OverridablePropertyDescriptor(PropertyDescriptor original)
            : base(original, null, null)
        {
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
            get { return _strOverrideCategory ?? base.Category; }
        }
    }
}
