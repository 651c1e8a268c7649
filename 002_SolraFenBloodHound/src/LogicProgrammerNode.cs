/*
 * An abstract node base that reports which programmer-node kind a subclass is. It reads
 * LogicProgrammerNodeTypeAttribute from the runtime type, inherited attributes included, and
 * returns None when none is present. The value is derived, so it is kept out of XML serialization
 * and the property grid.
 */
using System.Xml.Serialization;
using NinjaTrader.Cbi;
using System.ComponentModel;
using SolraFen.Utils;
using SolraFen.PlatformServices;

namespace SolraFen.BloodHound
{
    public abstract class LogicProgrammerNode : LogicNode
    {
        #region Properties
        [XmlIgnore]
        [Browsable(false)]
        public EProgrammerNodes ProgrammerNodeType
        {
            get
            {
                // Reflection runs on every read, and only the first attribute found is used.
                var attributeArray = GetType().GetCustomAttributes(typeof(LogicProgrammerNodeTypeAttribute), true);
                EProgrammerNodes result;

                if (attributeArray != null && attributeArray.Length >= 1)
                {
                    var attribute = (LogicProgrammerNodeTypeAttribute)attributeArray[0];
                    result = attribute.ProgrammerNodeType;
                }
                else
                    result = EProgrammerNodes.None;

                return result;
            }
        }
        #endregion 
    }
}
