/*
 * Tags a node class with its EProgrammerNodes kind, as LogicRelationalNode does, and exposes that
 * kind through ProgrammerNodeType.
 */
using System;

namespace SolraFen.BloodHound
{
    public class LogicProgrammerNodeTypeAttribute : System.Attribute
    {
        private EProgrammerNodes _ProgrammerNodeType;

        public LogicProgrammerNodeTypeAttribute(EProgrammerNodes nodeType)
        {
            _ProgrammerNodeType = nodeType;
        }

        public EProgrammerNodes ProgrammerNodeType
        {
            get
            {
                return _ProgrammerNodeType;
            }
            set
            {
                _ProgrammerNodeType = value;
            }
        }
    }
}
