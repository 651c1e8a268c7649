namespace SolraFen.BloodHound
{
	using System;

	/// <summary>
	/// Factory object used to create LogicTemplateChild derived objects (mainly LogicNodes).
	/// </summary>
	public class LogicNodeFactory : ILogicTemplateChildFactory
	{
		/// <summary>
		/// Constructs a new <see cref="LogicNodeFactory"/> instance.
		/// </summary>
		/// <param name="parentTemplate">The parent this factory belongs to.</param>
		/// <param name="nodeType">The type of node to create.</param>
		public LogicNodeFactory(LogicTemplate parentTemplate, Type nodeType)
		{
			_ParentTemplate = parentTemplate;
			_NodeType = nodeType;

			if ((!_NodeType.IsSubclassOf(typeof(LogicNode))) || 
				_NodeType == typeof(LogicSolverValueNode) ||
				_NodeType == typeof(LogicOperationNode))
			{
				throw (
					new InvalidOperationException(
						"Type must be a derivative of LogicTemplateChild and not a LogicSolverValueNode or LogicOperationNode"
						)
					);
			}
		}

		#region ILogicTemplateChildFactory Members

		/// <summary>
		/// See <see cref="ILogicTemplateChildFactory.Create"/>.
		/// </summary>
		/// <returns>A new LogicTemplateChild derivative (not necessarily a LogicNode derivative).</returns>
		public LogicTemplateChild Create()
		{
			// Each call builds a new instance attached to the same template.
			var logicTemplateChild = (LogicTemplateChild)Activator.CreateInstance(_NodeType);

			logicTemplateChild.LogicTemplate = _ParentTemplate;
			
			return (logicTemplateChild);
		}

		#endregion

		#region Internal members

		private readonly Type _NodeType;
		private readonly LogicTemplate _ParentTemplate;

		#endregion
	}
}
