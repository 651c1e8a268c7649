/*
 * Combines any number of child inputs into one value by the chosen operation. Ratio divides summed
 * values by summed weights, Additive sums and caps at 1, Or takes the maximum, And the minimum,
 * and XOr folds children pairwise with a fuzzy exclusive-or. Null and disabled children are
 * skipped in every named mode, and Or, And and XOr pass each child value through
 * LogicNode.Constrain first. The operation type is the only state; it is set by constructor or
 * property and copied in OnMemberwiseClone.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using NinjaTrader.Cbi;
using NinjaTrader.Data;
using SolraFen.PlatformServices;
using System.Xml.Serialization;
using SolraFen.Properties;

namespace SolraFen.BloodHound
{
    [DisplayName("")]
    public class LogicOperationNode : LogicNode
    {
        private ELogicOperationType _eLogicOperationType;

        public LogicOperationNode()
        {
            _eLogicOperationType = ELogicOperationType.Ratio;
        }

        /// <summary>
        /// The Ratio assignment is overwritten at once by the given type.
        /// </summary>
        public LogicOperationNode(ELogicOperationType etype)
        {
            _eLogicOperationType = ELogicOperationType.Ratio;
            _eLogicOperationType = etype;
        }

        /// <summary>
        /// Rejects a node already connected, so the same child cannot feed this node twice.
        /// </summary>
        public override bool AllowConnection(int iIdx, LogicNode proposedChild)
        {
            return !ContainsChild(proposedChild);
        }

        /// <summary>
        /// Every new input gets the same resource name, whatever names already exist.
        /// </summary>
        public override string GetNewVariableChildName(List<string> lstExistingNames)
        {
            return Resources.In;
        }

        protected override double OnEvaluate(IIndicatorServices parent, object stateData, MarketPosition direction, int iBarsAgo)
        {
            // With no child slots at all the result is 1.0, whereas slots that are all null or
            // disabled give 0.0 in each named mode.
            if (ChildNodes.Count == 0)
            {
                return 1.0;
            }
            else if (_eLogicOperationType == ELogicOperationType.Ratio)
            {
                // Example: enabled children with values 0.6 and 0.4 and weights 1 and 1 give 1.0 /
                // 2.0 = 0.5.
                double dSum = 0.0;
                double dTotalWeight = 0.0;
                foreach (LogicNode nodeChild in ChildNodes)
                {
                    if ((nodeChild != null) && nodeChild.Enabled)
                    {
                        dSum += nodeChild.GetValue(parent, direction, iBarsAgo);
                        dTotalWeight += nodeChild.Weight;
                    }
                }

                // Weights summing to exactly zero return 0 instead of dividing.
                if (dTotalWeight != 0.0)
                {
                    return dSum / dTotalWeight;
                }
                else
                {
                    return 0.0;
                }
            }
            else if (_eLogicOperationType == ELogicOperationType.Additive)
            {
                double dSum = 0.0;
                foreach (LogicNode nodeChild in ChildNodes)
                {
                    if ((nodeChild != null) && nodeChild.Enabled)
                    {
                        dSum += nodeChild.GetValue(parent, direction, iBarsAgo);
                    }
                }

                // Only the upper end is capped: 0.7 + 0.6 gives 1.0, while a negative sum passes
                // through unchanged.
                return Math.Min(1.0, dSum);

            }
            else if (_eLogicOperationType == ELogicOperationType.Or)
            {
                // -1 marks that no enabled child has been seen yet; the first such child seeds the
                // running maximum.
                double dMax = -1.0;
                foreach (LogicNode nodeChild in ChildNodes)
                {
                    if ((nodeChild != null) && nodeChild.Enabled)
                    {
                        if (dMax == -1.0)
                        {
                            dMax = LogicNode.Constrain(nodeChild.GetValue(parent, direction, iBarsAgo));
                        }
                        else
                        {
                            dMax = Math.Max(dMax, LogicNode.Constrain(nodeChild.GetValue(parent, direction, iBarsAgo)));
                        }
                    }
                }

                if (dMax == -1.0)
                {
                    return 0.0;
                }
                else
                {
                    return dMax;
                }
            }
            else if (_eLogicOperationType == ELogicOperationType.And)
            {
                // Same sentinel scheme as Or, but keeping the running minimum.
                double dMin = -1.0;
                foreach (LogicNode nodeChild in ChildNodes)
                {
                    if ((nodeChild != null) && nodeChild.Enabled)
                    {
                        if (dMin == -1.0)
                        {
                            dMin = LogicNode.Constrain(nodeChild.GetValue(parent, direction, iBarsAgo));
                        }
                        else
                        {
                            dMin = Math.Min(dMin, LogicNode.Constrain(nodeChild.GetValue(parent, direction, iBarsAgo)));
                        }
                    }
                }

                if (dMin == -1.0)
                {
                    return 0.0;
                }
                else
                {
                    return dMin;
                }
            }
            else if (_eLogicOperationType == ELogicOperationType.XOr)
            {
                double dMax = -1.0;
                foreach (LogicNode nodeChild in ChildNodes)
                {
                    if ((nodeChild != null) && nodeChild.Enabled)
                    {
                        if (dMax == -1.0)
                        {
                            dMax = LogicNode.Constrain(nodeChild.GetValue(parent, direction, iBarsAgo));
                        }
                        else
                        {
                            double dNewValue = LogicNode.Constrain(nodeChild.GetValue(parent, direction, iBarsAgo));
                            // Fuzzy exclusive-or of the running result and the new value. For
                            // constrained values 0.8 and 0.3 this is max(min(0.8, 0.7), min(0.2,
                            // 0.3)) = 0.7. With three or more children the result folds left to
                            // right.
                            double dCompInterim = (Math.Max(Math.Min(dMax, 1.0 - dNewValue), Math.Min(1.0 - dMax, dNewValue)));
                            dMax = dCompInterim;
                        }
                    }
                }

                if (dMax == -1.0)
                {
                    return 0.0;
                }
                else
                {
                    return dMax;
                }
            }
            else
            {
                // Any operation value not handled above evaluates to 1.0.
                return 1.0;
            }
        }

        /// <summary>
        /// Copies the operation type onto the node supplied as the copy and returns it.
        /// </summary>
        protected override object OnMemberwiseClone(LogicNode node)
        {
            LogicOperationNode opNode = node as LogicOperationNode;
            opNode.LogicOperationType = LogicOperationType;
            return opNode;
        }

        public ELogicOperationType LogicOperationType
        {
            get { return _eLogicOperationType; }
            set { _eLogicOperationType = value; }
        }

        /// <summary>
        /// Inputs are not fixed slots; they are added on demand, each named by
        /// GetNewVariableChildName.
        /// </summary>
        public override bool VariableChildren
        {
            get
            {
                return true;
            }
        }
    }
}
