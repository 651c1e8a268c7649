/*
 * Compares the values of its two fixed inputs A and B, both read for the same direction and bar.
 * The comparison modes return the configurable ValueIfTrue or ValueIfFalse, 1 and 0 by default.
 * The difference modes return the constrained difference itself, and ModifyPropertyCollection
 * hides the two output properties for those modes. Mode and both outputs are copied in
 * OnMemberwiseClone.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using NinjaTrader.Cbi;
using NinjaTrader.Data;
using SolraFen.PlatformServices;
using SolraFen.Utils.Reflection;

namespace SolraFen.BloodHound
{
    [Description("Allows comparison betweeen two inputs")]
    [LogicProgrammerNodeType(EProgrammerNodes.RelationalNode)]
    [DisplayName("Relational")]
    public class LogicRelationalNode : LogicProgrammerNode
    {
        private readonly string[] FIXEDCHILDNAMES = new string[] { "A", "B" };
        private double _dValueIfFalse = 0;
        private double _dValueIfTrue = 1.0;
        /// <summary>
        /// Until set, Mode holds the enum's default value.
        /// </summary>
        private ERelationalMode _eRelationalMode;

        public LogicRelationalNode()
            : base()
        {
        }

        public override bool AllowConnection(int iIdx, LogicNode proposedChild)
        {
            return !ContainsChild(proposedChild);
        }

        /// <summary>
        /// Index 0 and index 1 follow the fixed names A and B; a null slot is allowed and handled
        /// in OnEvaluate.
        /// </summary>
        protected LogicNode A
        {
            get
            {
                return ChildNodes[0];
            }
        }

        protected LogicNode B
        {
            get
            {
                return ChildNodes[1];
            }
        }

        public override string[] FixedChildNames
        {
            get
            {
                return FIXEDCHILDNAMES;
            }
        }

        [Description("How to compare inputs A and B")]
        [DisplayName("Compare Mode")]
        [GridCategory("\r\rOptions")]
        public ERelationalMode Mode
        {
            get
            {
                return _eRelationalMode;
            }
            set
            {
                _eRelationalMode = value;
            }
        }

        protected override void ModifyPropertyCollection(PropertyDescriptorCollection col)
        {
            base.ModifyPropertyCollection(col);

            // The difference modes ignore the output values, so those properties are taken off the
            // grid, and changing Mode changes which properties show.
            if (Mode == ERelationalMode.AbsDifference || Mode == ERelationalMode.DifferenceAB || Mode == ERelationalMode.DifferenceBA)
            {
                col.Remove("ValueIfTrue");
                col.Remove("ValueIfFalse");
            }
        }

        protected override double OnEvaluate(IIndicatorServices parent, object stateData, MarketPosition direction, int iBarsAgo)
        {
            // If either input is unconnected the node returns 0, not ValueIfFalse.
            if (A != null && B != null)
            {
                double a = A.GetValue(parent, direction, iBarsAgo);
                double b = B.GetValue(parent, direction, iBarsAgo);

                switch (Mode)
                {
                    case ERelationalMode.GreaterThan:
                        {
                            return a > b ? ValueIfTrue : ValueIfFalse;
                        }
                    case ERelationalMode.LessThan:
                        {
                            return a < b ? ValueIfTrue : ValueIfFalse;
                        }
                    case ERelationalMode.EqualTo:
                        {
                            // Exact floating-point equality, so values differing only by rounding
                            // compare unequal.
                            return a == b ? ValueIfTrue : ValueIfFalse;
                        }
                    case ERelationalMode.GreaterThanEqualTo:
                        {
                            return a >= b ? ValueIfTrue : ValueIfFalse;
                        }
                    case ERelationalMode.LessThanEqualTo:
                        {
                            return a <= b ? ValueIfTrue : ValueIfFalse;
                        }
                    case ERelationalMode.NotEqualTo:
                        {
                            return a != b ? ValueIfTrue : ValueIfFalse;
                        }
                    case ERelationalMode.DifferenceAB:
                        {
                            // Signed, so order matters: a = 0.3 and b = 0.7 give Constrain(-0.4)
                            // here but Constrain(0.4) for DifferenceBA.
                            return LogicNode.Constrain(a - b);
                        }
                    case ERelationalMode.DifferenceBA:
                        {
                            return LogicNode.Constrain(b - a);
                        }
                    case ERelationalMode.AbsDifference:
                        {
                            // Order-free variant: both orders of the example above give
                            // Constrain(0.4).
                            return LogicNode.Constrain(Math.Abs(a - b));
                        }
                }
            }

            // Reached when an input is missing or Mode matches no case.
            return 0.0;
        }

        /// <summary>
        /// Copies the mode and both outputs onto the node given as the copy; the cast requires it
        /// to be a LogicRelationalNode.
        /// </summary>
        protected override object OnMemberwiseClone(LogicNode node)
        {
            LogicRelationalNode logicRelationalNode = (LogicRelationalNode)node;
            logicRelationalNode.Mode = Mode;
            logicRelationalNode.ValueIfFalse = ValueIfFalse;
            logicRelationalNode.ValueIfTrue = ValueIfTrue;
            return logicRelationalNode;
        }

        [Description("Value if Condition is false")]
        [GridCategory("\rOutput")]
        [DisplayName("Output If False")]
        public double ValueIfFalse
        {
            get
            {
                return _dValueIfFalse;
            }
            set
            {
                _dValueIfFalse = value;
            }
        }

        [Description("Value if condition is true")]
        [DisplayName("\rOutput If True")]
        [GridCategory("\rOutput")]
        public double ValueIfTrue
        {
            get
            {
                return _dValueIfTrue;
            }
            set
            {
                _dValueIfTrue = value;
            }
        }
    }
}
