using System;

namespace SolraFen.Utils
{
    /// <summary>
    /// Base of classes whose properties are edited in a property grid and saved with
    /// XmlSerializer. It adds no serialized state, so a derived class's XML holds only its own
    /// properties.
    /// </summary>
    [Serializable]
    public class DynamicPropertyClass
    {
    }
}
