/*
 * Turns the single child input of a logic tree into per-direction outputs. A Long request and any
 * other direction each pass through their own enable gate, then an optional swap of the direction
 * asked of the child, then an optional 1-x inversion. The five flags are plain settings read at
 * evaluation time and copied into clones by OnMemberwiseClone, so a new flag needs a matching line
 * there.
 */
using System;
using System.Linq;
using NinjaTrader.Cbi;
using SolraFen.PlatformServices;
using NinjaTrader.Data;
using System.ComponentModel;

namespace SolraFen.BloodHound
{
    [DisplayName("Inverter")]
    [LogicFunctionNodeType(EFunctionNodes.InvertNode)]
    public class LogicInvertNode : LogicFunctionNode
    {
        /// <summary>
        /// With these defaults a fresh node passes both sides through, inverted and unswapped.
        /// </summary>
        private bool _bEnableLong = true;
        private bool _bEnableShort = true;
        private bool _bInvertLong = true;
        private bool _bInvertShort = true;
        private bool _bSwapLongShort = false;
        /// <summary>
        /// One fixed child slot named Input, which OnEvaluate reads as ChildNodes[0].
        /// </summary>
        private readonly string[] FIXEDCHILDNAMES = new string[] { "Input" };

        public LogicInvertNode() : base()
        {
        }

        [GridCategory("\rLong Side")]
        [Description("Enable (or block) the long output")]
        [DisplayName("Enable")]
        public bool EnableLong
        {
            get
            {
                return _bEnableLong;
            }
            set
            {
                _bEnableLong = value;
            }
        }

        [GridCategory("\rShort Side")]
        [Description("Enable (or block) the long output")]
        [DisplayName("Enable")]
        public bool EnableShort
        {
            get
            {
                return _bEnableShort;
            }
            set
            {
                _bEnableShort = value;
            }
        }

        public override string[] FixedChildNames
        {
            get
            {
                return FIXEDCHILDNAMES;
            }
        }

        [GridCategory("\rLong Side")]
        [DisplayName("Invert")]
        [Description("Invert the long output value: 1-x")]
        public bool InvertLong
        {
            get
            {
                return _bInvertLong;
            }
            set
            {
                _bInvertLong = value;
            }
        }

        [DisplayName("Invert")]
        [Description("Invert the short output value: 1-x")]
        [GridCategory("\rShort Side")]
        public bool InvertShort
        {
            get
            {
                return _bInvertShort;
            }
            set
            {
                _bInvertShort = value;
            }
        }

        [GridCategory("\r\rOptions")]
        [Description("Replace the Long side with the Short side and vice versa")]
        [DisplayName("Swap Long Short")]
        public bool SwapLongShort
        {
            get
            {
                return _bSwapLongShort;
            }
            set
            {
                _bSwapLongShort = value;
            }
        }

        /// <summary>
        /// Any direction other than Long, Flat included, takes the short branch. Example: with
        /// SwapLongShort and InvertLong on and a child short value of 0.3, a Long request returns 1
        /// - 0.3 = 0.7.
        /// </summary>
        protected override double OnEvaluate(IIndicatorServices parent, object stateData, MarketPosition direction, int iBarsAgo)
        {
            // A missing, empty or null input slot yields 0 rather than evaluating anything.
            if (ChildNodes == null || ChildNodes.Count < 1 || ChildNodes[0] == null)
            {
                return 0.0;
            }

            if (direction == MarketPosition.Long)
            {
                // A disabled side returns 0 before the child is evaluated at all.
                if (!EnableLong)
                {
                    return 0.0;
                }

                // Swap asks the child for the opposite direction, so the long output is built from
                // the child's short value.
                double dLongOut = ChildNodes[0].GetValue(parent, SwapLongShort ? MarketPosition.Short : MarketPosition.Long, iBarsAgo);

                if (InvertLong)
                {
                    dLongOut = 1.0 - dLongOut;
                }

                return dLongOut;
            }
            else
            {
                if (!EnableShort)
                {
                    return 0.0;
                }

                double dShortOut = ChildNodes[0].GetValue(parent, SwapLongShort ? MarketPosition.Long : MarketPosition.Short, iBarsAgo);

                if (InvertShort)
                {
                    dShortOut = 1.0 - dShortOut;
                }

                return dShortOut;
            }
        }

        /// <summary>
        /// Copies every setting onto the node handed in as the copy and returns it; the cast
        /// requires that node to be a LogicInvertNode.
        /// </summary>
        protected override object OnMemberwiseClone(LogicNode node)
        {
            LogicInvertNode logicInvertNode = (LogicInvertNode)node;
            logicInvertNode.EnableLong = EnableLong;
            logicInvertNode.EnableShort = EnableShort;
            logicInvertNode.InvertLong = InvertLong;
            logicInvertNode.InvertShort = InvertShort;
            logicInvertNode.SwapLongShort = SwapLongShort;
            return logicInvertNode;
        }
    }
}
