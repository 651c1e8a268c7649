/*
 * Holds LogicNode items in a SerializableList and reports, as its value types, the concrete node
 * classes found by reflection.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace SolraFen.BloodHound
{
    public class LogicNodeCollection : SolraFen.Utils.SerializableList<LogicNode>
    {
        public LogicNodeCollection() : base() { }
        public LogicNodeCollection(IEnumerable<LogicNode> list) : base(list) { }
        public LogicNodeCollection(int capacity) : base(capacity) { }
        protected LogicNodeCollection(SerializationInfo info, StreamingContext context) : base(info, context) { }

        public override System.Type[] ValueTypes
        {
            get
            {
                // Rescans the assembly that defines LogicNode on every read, keeping public,
                // visible, non-abstract subclasses. A value given to the setter goes to the base
                // and is not returned here.
                return  Assembly.GetAssembly(typeof(LogicNode)).GetTypes().Where(s =>
                            s.IsSubclassOf(typeof(LogicNode)) && !s.IsAbstract && s.IsPublic && s.IsVisible).ToArray();
            }
            set
            {
                base.ValueTypes = value;
            }
        }
    }
}
