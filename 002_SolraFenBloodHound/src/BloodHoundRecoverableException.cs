/*
 * Exception that can carry the logic node and confidence solver involved in a failure. Both are
 * optional, default to null and can be replaced through their setters after construction. The
 * second constructor also wraps an inner exception.
 */
using System;

namespace SolraFen.BloodHound
{
	public class BloodHoundRecoverableException : Exception
	{
		private LogicNode _LogicNode;
		private ConfidenceSolver _Solver;
		public LogicNode LogicNode
		{
			get { return _LogicNode; }
			set { _LogicNode = value; }
		}
		public ConfidenceSolver Solver
		{
			get { return _Solver; }
			set { _Solver = value; }
		}
		public BloodHoundRecoverableException(string msg, LogicNode logicNode = null, ConfidenceSolver solver = null)
			: base(msg)
		{
			_LogicNode = logicNode;
			_Solver = solver;
		}
		public BloodHoundRecoverableException(string msg, Exception innerException, LogicNode logicNode = null, ConfidenceSolver solver = null)
			: base(msg, innerException)
		{
			_LogicNode = logicNode;
			_Solver = solver;
		}
	}
}
