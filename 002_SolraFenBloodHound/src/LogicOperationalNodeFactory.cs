namespace SolraFen.BloodHound
{
	/// <summary>
	/// Factory object used to create LogicTemplateChild derived objects (mainly LogicNodes).
	/// </summary>
	public class LogicOperationalNodeFactory : ILogicTemplateChildFactory
	{
		/// <summary>
		/// Constructs a new <see cref="LogicOperationalNodeFactory"/> instance.
		/// </summary>
		/// <param name="parentTemplate">The parent this factory belongs to.</param>
		/// <param name="operationType">The operation type this factory belongs to.</param>
		public LogicOperationalNodeFactory(LogicTemplate parentTemplate, ELogicOperationType operationType)
		{
			_ParentTemplate = parentTemplate;
			_OperationType = operationType;
		}

		#region ILogicTemplateChildFactory Members

		/// <summary>
		/// See <see cref="ILogicTemplateChildFactory.Create"/>.
		/// </summary>
		/// <returns>A new LogicOperationNode.</returns>
		public LogicTemplateChild Create()
		{
			var logicTemplateChild = new LogicOperationNode(_OperationType) { LogicTemplate = _ParentTemplate };

			return (logicTemplateChild);
		}

		#endregion

		#region Internal members

		private ELogicOperationType _OperationType;
		private readonly LogicTemplate _ParentTemplate;

		#endregion
	}
}
