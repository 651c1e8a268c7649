using System;

namespace SolraFen.BloodHound
{
	/// <summary>
	/// This attribute is used to associate a logic function node class with its function node type.
	/// </summary>
	public class LogicFunctionNodeTypeAttribute : Attribute
	{
		/// <summary>
		/// Value that ties a function node class to its node type.
		/// </summary>
		private EFunctionNodes _FunctionNodeType;
		public LogicFunctionNodeTypeAttribute(EFunctionNodes nodeType)
		{
			_FunctionNodeType = nodeType;
		}
		public EFunctionNodes FunctionNodeType
		{
			get { return _FunctionNodeType; }
			set { _FunctionNodeType = value; }
		}
	}
}
