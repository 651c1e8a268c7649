using System;
using System.ComponentModel;

namespace SolraFen.Utils.Reflection
{
    /// <summary>
    /// Name-based edits of a property descriptor collection, for hiding and relabelling
    /// properties in a property grid.
    /// </summary>
    public static class PropertyDescriptorExtensions
    {
        /// <summary>
        /// Removes every property called <paramref name="name"/> (case-sensitive); a name the
        /// collection does not hold is ignored.
        /// </summary>
        public static void Remove(this PropertyDescriptorCollection col, string name)
        {
            if (col == null)
                throw new ArgumentNullException("col");
            if (name == null)
                return;

            // The collection is walked by position: Find keeps a lookup cache that adding and
            // removing do not refresh, and descriptors compare equal by name and type alone.
            for (int i = col.Count - 1; i >= 0; i--)
            {
                if (col[i].Name == name)
                    col.RemoveAt(i);
            }
        }

        /// <summary>
        /// Fills the placeholders in the display name of the property called
        /// <paramref name="name"/>; see <see cref="RenamablePropertyDescriptor.StringFormatProperty"/>.
        /// </summary>
        public static void StringFormatProperty(this PropertyDescriptorCollection col, string name, params object[] args)
        {
            RenamablePropertyDescriptor.StringFormatProperty(col, name, args);
        }
    }
}
