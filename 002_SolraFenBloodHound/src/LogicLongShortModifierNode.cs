/*
 * Combines the long-side and short-side values of one input child into a single output for the
 * evaluated direction. Mode chooses the combination: swap, mirror one side, average, maximum,
 * minimum, product, sum, a clamped or absolute difference, or a ratio. Each evaluation reads the
 * child twice, once per side at the same bar offset. Direction matters only for the swap and
 * pass-through modes and for the per-side enable switches. Mode carries RefreshProperties.All, so
 * the property grid re-queries the collection whenever Mode changes and ModifyPropertyCollection
 * can hide the sub-mode options the current Mode does not use.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SolraFen.PlatformServices;
using NinjaTrader.Cbi;
using NinjaTrader.Data;
using System.ComponentModel;
using SolraFen.Utils.Reflection;

namespace SolraFen.BloodHound
{
    /// <summary>
    /// A node that allows the modification to both the long and short sides.
    /// </summary>
    [DisplayName("Long/Short Modifier")]
    [Description("Manipulate the long and short sides with various options.")]
    [LogicFunctionNodeType(EFunctionNodes.LongShortModifierNode)]
    public class LogicLongShortModifierNode : LogicFunctionNode
    {
        /// <summary>
        /// Modify the property collection according to the settings
        /// </summary>
        protected override void ModifyPropertyCollection(PropertyDescriptorCollection col)
        {
            // The sub-mode properties are only removed from the displayed collection, so their
            // stored values stay intact while hidden and come back when Mode selects them again.
            if (Mode != ELMNMode.Divide)
                col.Remove("DivideMode");

            if (Mode != ELMNMode.Difference)
                col.Remove("DifferenceMode");
        }

        /// <summary>
        /// On evaluation, modify the long and short sides according to the mode
        /// </summary>
        protected override double OnEvaluate(	IIndicatorServices parent, 
                                                object stateData, 
                                                MarketPosition direction, 
                                                int iBarsAgo)
        {
            // The null check on ChildNodes has to come before indexing it; on the first bar
            // (CurrentBar 0) the node outputs 0 without reading the child.
            if (null == ChildNodes || ChildNodes.Count < 1 || 
                null == ChildNodes[0] || parent.GetService<IIndicatorState>().CurrentBar < 1)
                return 0;
            
            // If the blockers are enabled, just return 0 since we should not be getting the event
            if ( (!EnableLongSide && MarketPosition.Long == direction) ||
                 (!EnableShortSide && MarketPosition.Short == direction))
                return 0;

            // Both sides are read regardless of the evaluated direction, so most modes give long
            // and short the same output; only Swap and None tell them apart.
            double dLongSide = ChildNodes[0].GetValue( parent, MarketPosition.Long, iBarsAgo);
            double dShortSide = ChildNodes[0].GetValue( parent, MarketPosition.Short, iBarsAgo );

            switch (Mode)
            {
                // A long evaluation gets the short value, and any other direction gets the long
                // value.
                case ELMNMode.Swap:
                    if (MarketPosition.Long == direction)
                        return dShortSide;
                    else
                        return dLongSide;
                case ELMNMode.MirrorLong:
                    return dLongSide;
                case ELMNMode.MirrorShort:
                    return dShortSide;
                // Example: long 0.6 and short 0.2 give 0.4 here, 0.6 for Maximum, 0.2 for Minimum,
                // 0.12 for Product and 0.8 for Addition.
                case ELMNMode.Average:
                    return (dLongSide + dShortSide) / 2;
                case ELMNMode.Maximum:
                    return Math.Max(dLongSide, dShortSide);
                case ELMNMode.Minimum:
                    return Math.Min(dLongSide, dShortSide);
                case ELMNMode.Product:
                    return dLongSide * dShortSide;
                case ELMNMode.Addition:
                    return dLongSide + dShortSide;
                // The one-sided differences are clamped at zero: long 0.3 and short 0.7 give 0 for
                // LongMinusShort, 0.4 for ShortMinusLong and 0.4 for Absolute.
                case ELMNMode.Difference:
                    switch (DifferenceMode)
                    {
                        case ELMNDiffMode.LongMinusShort:
                            return Math.Max( 0, dLongSide - dShortSide); 
                        case ELMNDiffMode.ShortMinusLong:
                            return Math.Max(0, dShortSide - dLongSide); 
                        case ELMNDiffMode.Absolute:
                            return Math.Abs(dShortSide - dLongSide); 
                    }
                    // Reached only when DifferenceMode holds a value not listed above; control
                    // then falls to the final return of 0.
                    break;
                // A zero denominator yields 1 instead of dividing; otherwise long 0.6 and short
                // 0.3 give 2 for LongOverShort and 0.5 for ShortOverLong.
                case ELMNMode.Divide:
                    switch (DivideMode)
                    {
                        case ELMNDivideMode.LongOverShort:
                            if(0 == dShortSide)
                                return 1;
                            else                            
                                return dLongSide / dShortSide;
                        case ELMNDivideMode.ShortOverLong:
                            if(0 == dLongSide)
                                return 1;
                            else
                                return dShortSide / dLongSide;
                    }
                    break;
                // None passes the input through unchanged for the evaluated side.
                case ELMNMode.None:
                    if (MarketPosition.Long == direction)
                        return dLongSide;
                    else
                        return dShortSide;
            }

            // Reached for a Mode value no case handles, or after either sub-mode switch breaks
            // without returning.
            return 0;
        }

        /// <summary>
        /// On clone, clone
        /// </summary>
        protected override object OnMemberwiseClone(LogicNode node)
        {
            // The node handed in must be a LogicLongShortModifierNode, or the cast throws
            // InvalidCastException; the settings are copied onto it and that same object is
            // returned.
            LogicLongShortModifierNode log = (LogicLongShortModifierNode)node;
            log.Mode = Mode;
            log.DifferenceMode = DifferenceMode;
            log.DivideMode = DivideMode;
            log.EnableLongSide = EnableLongSide;
            log.EnableShortSide = EnableShortSide;
            return log;
        }

        #region Properties

        /// <summary>
        /// Specify how to calculate the difference
        /// </summary>
        [Description("Specify how to calculate the difference between the long and short sides"), DisplayName("Difference Mode"), GridCategory("Options")]
        public ELMNDiffMode DifferenceMode
        {
            get { return _eDifferenceMode; }
            set { _eDifferenceMode = value; }
        } private ELMNDiffMode _eDifferenceMode = ELMNDiffMode.Absolute;

        /// <summary>
        /// Specify how to calculate the divide
        /// </summary>
        [Description("Specify how to calculate the divide between the long and short sides"), DisplayName("Divide Mode"), GridCategory("Options")]
        public ELMNDivideMode DivideMode
        {
            get { return _eDivideMode; }
            set { _eDivideMode = value; }
        } private ELMNDivideMode _eDivideMode = ELMNDivideMode.LongOverShort;

        /// <summary>
        /// If true, the long side is allowed to pass through at this node when on a long trade.
        /// </summary>
        [Description("Allow the long side to pass through"), DisplayName("Enable Long Side"), GridCategory("Options")]
        public bool EnableLongSide
        {
            // When false, long evaluations return 0 before the child is read, but short
            // evaluations still read the long side and can use it in the combination.
            get { return _bEnableLongSide; }
            set { _bEnableLongSide = value; }
        } private bool _bEnableLongSide = true;

        /// <summary>
        /// If true, the short side is allowed to pass through at this node when on a short trade.
        /// </summary>
        [Description("Allow the short side to pass through"), DisplayName("Enable Short Side"), GridCategory("Options")]
        public bool EnableShortSide
        {
            // When false, short evaluations return 0 early, while long evaluations still read the
            // short side.
            get { return _bEnableShortSide; }
            set { _bEnableShortSide = value; }
        } private bool _bEnableShortSide = true;

        /// <summary>
        /// The children node name
        /// </summary>
        public override string[] FixedChildNames
        {
            get { return INPUTNAMES; }
        }
        /// <summary>
        /// One fixed child slot; OnEvaluate only ever reads ChildNodes[0].
        /// </summary>
        private readonly string[] INPUTNAMES = new string[] { "Input" };

        /// <summary>
        /// The operation to modify long and short sides.
        /// </summary>
        [Description("Specify how to manipulate the long and short sides."), DisplayName("\rMode"), GridCategory("Options")]
        [RefreshProperties(RefreshProperties.All)]
        public ELMNMode Mode
        {
            // Defaults to Average, so a new node gives both directions the mean of the two sides.
            get { return _eMode; }
            set { _eMode = value; }
        } private ELMNMode _eMode = ELMNMode.Average;

        #endregion
    }
}
