using System;

namespace SolraFen.Controls
{
    /// <summary>
    /// A type that a <see cref="RuntimeGroupCollectionEditor"/> offers in its add menu, with the
    /// name and tooltip shown for it. The type needs a public parameterless constructor.
    /// </summary>
    public class RuntimeGroupEditorInstantiationType
    {
        private readonly Type _type;
        private readonly string _displayName;
        private readonly string _description;

        public RuntimeGroupEditorInstantiationType(Type type, string displayName, string description)
        {
            if (type == null)
            {
                throw new ArgumentNullException("type");
            }

            _type = type;
            _displayName = string.IsNullOrEmpty(displayName) ? type.Name : displayName;
            _description = description ?? string.Empty;
        }

        /// <summary>
        /// The type created.
        /// </summary>
        public Type Type
        {
            get { return _type; }
        }

        /// <summary>
        /// The menu text.
        /// </summary>
        public string DisplayName
        {
            get { return _displayName; }
        }

        /// <summary>
        /// The menu tooltip.
        /// </summary>
        public string Description
        {
            get { return _description; }
        }

        public override string ToString()
        {
            return _displayName;
        }
    }
}
