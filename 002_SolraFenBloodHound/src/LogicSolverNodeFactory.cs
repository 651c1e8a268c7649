namespace SolraFen.BloodHound
{
	/// <summary>
	/// Factory object used to create LogicTemplateChild derived objects (mainly LogicNodes).
	/// </summary>
	public class LogicSolverNodeFactory : ILogicTemplateChildFactory
	{
		/// <summary>
		/// Constructs a new <see cref="LogicSolverNodeFactory"/> instance.
		/// </summary>
		/// <param name="parentTemplate">The parent this factory belongs to.</param>
		/// <param name="iSolverID">The solver id this factory is meant to create a LogicSolverValueNode with.</param>
		public LogicSolverNodeFactory(int iSolverID, LogicTemplate parentTemplate)
		{
			_iSolverID = iSolverID;
			_ParentTemplate = parentTemplate;
		}

		#region ILogicTemplateChildFactory Members

		/// <summary>
		/// See <see cref="ILogicTemplateChildFactory.Create"/>.
		/// </summary>
		/// <returns>A new LogicTemplateChild derivative (not necessarily a LogicNode derivative).</returns>
		public LogicTemplateChild Create()
		{
			var logicTemplateChild = new LogicSolverValueNode(_iSolverID) { LogicTemplate = _ParentTemplate };

			return (logicTemplateChild);
		}

		#endregion

		#region Internal members

		private readonly int _iSolverID;
		private readonly LogicTemplate _ParentTemplate;

		#endregion
	}
}
