using System;
using NinjaTrader.Cbi;
using NinjaTrader.Data;
using SolraFen.PlatformServices;
using SolraFen.BloodHound.PlatformServices;

namespace SolraFen.BloodHound
{
    /// <summary>
    /// Leaf node that reads another solver's output by SolverID; it never has children.
    /// </summary>
    public class LogicSolverValueNode : LogicNode
    {
        private int _iSolverID;

        public LogicSolverValueNode()
        {
            // -1 means no solver is linked yet.
            SolverID = -1;
        }

        /// <summary>
        /// Never cached, so each read goes back to the linked solver.
        /// </summary>
        protected override bool CacheData
        {
            get
            {
                return false;
            }
        }

        public override LogicNodeCollection ChildNodes
        {
            get
            {
                // Always null and the setter discards assignments, which keeps this node a leaf
                // when a structure is restored.
                return null;
            }

            set
            {
            }
        }

        protected override BloodHoundRecoverableException GetRecoverableException(IIndicatorServices parent)
        {
            return parent.GetService<IBloodHound>().GetRecoverableException(SolverID) ?? base.GetRecoverableException(parent);
        }

        public override double GetValue(IIndicatorServices parent, MarketPosition direction, int iBarsAgo)
        {
            // Overrides GetValue to call Evaluate directly, bypassing whatever the base GetValue
            // does.
            return Evaluate(parent, direction, iBarsAgo);
        }

        public override bool HasChildren
        {
            get
            {
                return false;
            }
        }

        public override bool HasValue(IIndicatorServices parent, MarketPosition direction, int iBarsAgo)
        {
            // Answers whether the linked solver's series has a value at iBarsAgo for this
            // direction.
            return parent.GetService<IBloodHound>().GetSolverDataSeries(SolverID, direction).ContainsValue(iBarsAgo);
        }

        /// <summary>
        /// Initialize a Logic node with an initial solver ID
        /// </summary>
        /// <param name="iSolverID">initial linked Solver ID</param>
        public LogicSolverValueNode(int iSolverID)
        {
            SolverID = iSolverID;
        }

        /// <summary>
        /// Get the value of the linked solver
        /// </summary>
        /// <param name="parent">Indicator Services</param>
        /// <param name="stateData">state data</param>
        /// <param name="direction">direction to read</param>
        /// <param name="iBarsAgo">number of bars ago</param>
        /// <returns>the solver value</returns>
        protected override double OnEvaluate(IIndicatorServices parent, Object stateData, MarketPosition direction, int iBarsAgo)
        {
            return parent.GetService<IBloodHound>().GetSolverValue(SolverID, direction, iBarsAgo);
        }

        protected override object OnMemberwiseClone(LogicNode node)
        {
            LogicSolverValueNode solverNode = node as LogicSolverValueNode;
            solverNode.SolverID = SolverID;
            return solverNode;
        }

        /// <summary>
        /// Get and Set the Solver we are linked to for input values
        /// </summary>
        public int SolverID
        {
            get
            {
                return _iSolverID;
            }
            set
            {
                _iSolverID = value;
            }
        }
    }
}
