/*
 * Reduces past values of the input child to one number over a window of bars. Displacement shifts
 * the window back from the evaluated bar, which acts as a delay, and LookbackPeriod sets how many
 * bars it spans. Bars where the child has no value are skipped. The first value found seeds the
 * result, and later values are either summed and averaged or folded with Max or Min, depending on
 * Mode.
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
    /// A node that performs calculations over a lookback period.
    /// </summary>
    [DisplayName("Lookback")]
    [Description("Examine the past confidence values using a displacement and/or lookback period. Optionally calculate the average, min or max of a past number of bars.")]
    [LogicFunctionNodeType(EFunctionNodes.LookbackNode)]
    public class LogicLookbackNode : LogicFunctionNode
    {
        /// <summary>
        /// Modify the property collection according to the settings
        /// </summary>
        protected override void ModifyPropertyCollection(PropertyDescriptorCollection col)
        {
            // With a one-bar window every mode returns that bar's value, so Mode is hidden;
            // LookbackPeriod's RefreshProperties attribute makes the grid re-query the collection
            // after each change.
            if (LookbackPeriod == 1)
                col.Remove("Mode");
        }

        /// <summary>
        /// On evaluation, determine what to do
        /// </summary>
        protected override double OnEvaluate(	IIndicatorServices parent, 
                                                object stateData, 
                                                MarketPosition direction, 
                                                int iBarsAgo)
        {
            // With no input child there is nothing to look back over, so the node outputs 0.
            if (null == ChildNodes || ChildNodes.Count < 1)
                return 0;

            if (ChildNodes[0] == null)
                return 0;

            IIndicatorState state = parent.GetService<IIndicatorState>();
            // The window end is exclusive and capped at CurrentBar - 1. Example: iBarsAgo 0,
            // Displacement 1 and LookbackPeriod 3 on bar 100 give iLookBack 4, which reads bars 1,
            // 2 and 3 back. On bar 3 the cap gives 2, so only bar 1 back is read. On bar 2 or
            // earlier no bar is read.
            int iLookBack = Math.Min(state.CurrentBar - 1, iBarsAgo + LookbackPeriod + Displacement);
            // -1 marks that no value has been taken yet; in Max or Min mode it is returned as is
            // when no bar in the window had a value.
            double dResult = -1;
            int iCount = 0;

            // look back in time
            for (int i = iBarsAgo + Displacement; i < iLookBack; ++i)
            {
                if (!ChildNodes[0].HasValue(parent, direction, i))
                    continue;

                double dValue = ChildNodes[0].GetValue(parent, direction, i);

                // init
                if (dResult == -1)
                {
                    // The first value seeds the result in every mode, so Average counts it once
                    // and Max or Min compare later values against it.
                    dResult = dValue;
                    iCount = 1; // important, set to 1st element
                    continue;
                }

                // Any Mode other than Average or Max is handled as Min.
                if (Mode == ELBMode.Average)
                {
                    dResult += dValue;
                    ++iCount;
                    continue;
                }
                else if (Mode == ELBMode.Max)
                    dResult = Math.Max(dResult, dValue);
                else
                    dResult = Math.Min(dResult, dValue);
            }

            // The sum is divided by the number of bars that had a value, not by LookbackPeriod:
            // values 0.2, 0.4 and 0.9 give 0.5 even if other bars in the window were skipped.
            if (Mode == ELBMode.Average)
                return dResult / iCount;

            return dResult;
        }

        /// <summary>
        /// On clone, clone
        /// </summary>
        protected override object OnMemberwiseClone(LogicNode node)
        {
            // The node handed in must be a LogicLookbackNode; the settings are copied onto it and
            // that same object is returned.
            LogicLookbackNode log = (LogicLookbackNode)node;
            log.LookbackPeriod = LookbackPeriod;
            log.Mode = Mode;
            log.Displacement = Displacement;
            return log;
        }

        #region Properties
        /// <summary>
        /// How many bars back to start the lookback from
        /// </summary>
        [Description("Begin the lookback this many bars back. Setting this value is effectively creating a delay of this many bars.")]
        [DisplayName("\r\rDisplacement"), GridCategory("Options")]
        public int Displacement
        {
            get { return _iDisplacement; }
            // Negative input becomes 0; with the default of 1 the evaluated bar itself is left out
            // of the window unless this is set to 0.
            set { _iDisplacement = Math.Max(0, value); }
        } private int _iDisplacement = 1;

        /// <summary>
        /// The children node name
        /// </summary>
        public override string[] FixedChildNames
        {
            get { return INPUTNAMES; }
        }
        private readonly string[] INPUTNAMES = new string[] { "Input" };

        /// <summary>
        /// The lookback period
        /// </summary>
        [Description("Examine this many bars")]
        [DisplayName("\rLookback Period"), GridCategory("Options")]
        [RefreshProperties(RefreshProperties.All)]
        public int LookbackPeriod
        {
            get { return _iLookbackPeriod; }
            // Clamped to at least 1, so the configured window length is never zero or negative.
            set { _iLookbackPeriod = Math.Max(1, value); }
        } private int _iLookbackPeriod = 1;

        /// <summary>
        /// The lookback mode
        /// </summary>
        [Description("Calculate the Average, Min or Max of the lookback period"), DisplayName("Lookback Mode"), GridCategory("Options")]
        public ELBMode Mode
        {
            get { return _eMode; }
            set { _eMode = value; }
        } private ELBMode _eMode = ELBMode.Average;
        #endregion
    }
}
