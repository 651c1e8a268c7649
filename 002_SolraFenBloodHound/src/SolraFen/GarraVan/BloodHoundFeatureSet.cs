namespace SolraFen.GarraVan
{
    using SolraFen.BloodHound;
    using SolraFen.GarraVan.FeatureSets;
    using System;

    /// <summary>
    /// The features a BloodHound licence grants, kept as the licence's custom data.
    /// </summary>
    [Serializable]
    public class BloodHoundFeatureSet : IStrategyFeatureSet
    {
        /// <summary>
        /// Without a licence only the player is offered: no editor, no export, no solvers or
        /// nodes to add, one timeframe.
        /// </summary>
        public static BloodHoundFeatureSet UnlicensedFeatures
        {
            get { return new BloodHoundFeatureSet(); }
        }

        public bool UseBHInterface { get; set; }

        public bool ExportModules { get; set; }

        public bool UseFunctionNodes { get; set; }

        public bool UseProgrammerNodes { get; set; }

        public bool MultipleTimeframes { get; set; }

        public EConfidenceSolvers Solvers { get; set; } = EConfidenceSolvers.None;

        /// <summary>
        /// Whether the editor may add a node or solver of that type: a solver when its kind is
        /// among the Solvers, a function or programmer node when those are granted, and any other
        /// node when the editor is.
        /// </summary>
        public bool CanIncludeLogicNodeType(Type type)
        {
            if (!UseBHInterface)
                return false;
            var solverType = (ConfidenceSolverTypeAttribute)Attribute.GetCustomAttribute(type, typeof(ConfidenceSolverTypeAttribute));
            if (solverType != null)
                return (Solvers & solverType.SolverType) == solverType.SolverType;
            if (typeof(LogicFunctionNode).IsAssignableFrom(type))
                return UseFunctionNodes;
            if (typeof(LogicProgrammerNode).IsAssignableFrom(type))
                return UseProgrammerNodes;
            return true;
        }
    }
}
