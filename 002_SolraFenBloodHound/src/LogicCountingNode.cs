/*
 * A logic node that counts, over a window of bars, how many readings from its Input child fall
 * into the chosen category: at or above SignalThreshold, below it, or every bar that has a value.
 * When the count reaches Count it outputs ValueCounted. Otherwise Analog style scales linearly
 * between ValueZeroCount and ValueCounted, and the other style gives ValueZeroCount. The Reset
 * child is checked through IsReset on each counted bar and zeroes the running tally. The Count and
 * LookbackPeriod setters keep the window at least as long as Count.
 */
using System;
using System.Linq;
using NinjaTrader.Cbi;
using NinjaTrader.Data;
using System.ComponentModel;
using SolraFen.Utils;
using System.Windows.Forms;
using SolraFen.PlatformServices;
using SolraFen.Common;

namespace SolraFen.BloodHound
{
    [DisplayName("Signal Counter")]
    [LogicFunctionNodeType(EFunctionNodes.CountingNode)]
    [Description("Counts the number of signals from the input above a threshold and fires a signal if there is at least COUNT signals within the lookback period")]
    public class LogicCountingNode : LogicFunctionNode
    {
        #region Constructors/Destructors
        public LogicCountingNode()
        {
        }
        #endregion 

        #region Properties
        /// <summary>
        /// Raising Count drags LookbackPeriod up with it: Count 5 with a lookback of 3 leaves a
        /// lookback of 5. Lowering Count leaves LookbackPeriod unchanged.
        /// </summary>
        [GridCategory("\r\rOptions")]
        [DisplayName("Counting Up To")]
        [Description("The number of input signals above the threshold to count before producing a signal")]
        public int Count
        {
            get { return _iCount; }
            set
            {
                _iCount = value;
                if (LookbackPeriod < _iCount)
                    LookbackPeriod = _iCount;
            }
        }

        [GridCategory("\r\rOptions")]
        [DisplayName("\rCounting What")]
        [Description("Count signals, non-signals or all bars.")]
        public ELCNCountMode CountMode
        {
            get { return _eCountMode; }
            set { _eCountMode = value; }
        }

        public override string[] FixedChildNames
        {
            get { return FIXEDCHILDNAMES; }
        }

        /// <summary>
        /// Child slots follow FIXEDCHILDNAMES, so slot 0 is Input and slot 1 is Reset.
        /// </summary>
        protected LogicNode InputNode
        {
            get { return ChildNodes[0]; }
        }
        /// <summary>
        /// Values below Count are clamped up to Count. Setting 2 while Count is 3 stores 3.
        /// </summary>
        [GridCategory("\r\rOptions")]
        [DisplayName("Lookback Period")]
        [Description("The lookback period to perform the count for signals (must be at least as high as the Counting Goal")]
        public int LookbackPeriod
        {
            get { return _iLookbackPeriod; }
            set
            {
                _iLookbackPeriod = value;
                if (_iLookbackPeriod < Count)
                {
                    _iLookbackPeriod = Count;
                }
            }
        }
        [DisplayName("\rOutput Style")]
        [GridCategory("Output")]
        [Description("Produce an output that gradually increases to the Value if Counted as more signals are counted towards the Counting Goal")]
        public ELCNOutputStyle OutputStyle
        {
            get { return _eFuzzy; }
            set { _eFuzzy = value; }
        }

        protected LogicNode ResetNode
        {
            get { return ChildNodes[1]; }
        }
        [Description("Reset the signal extender on the following conditions")]
        [GridCategory("\rReset")]
        [DisplayName("\rReset On")]
        public EFNResetOptions ResetOptions
        {
            get { return _eResetOptions; }
            set { _eResetOptions = value; }
        }
        [GridCategory("\r\rOptions")]
        [DisplayName("Signal Threshold")]
        [Description("The confidence value must be this value or more to be considered a signal to be counted")]
        public double SignalThreshold
        {
            get { return _dThreshold; }
            set { _dThreshold = value; }
        }
        [Description("The output value if the count is successful")]
        [DisplayName("Value if Counted")]
        [GridCategory("Output")]
        public double ValueCounted
        {
            get { return _iValueIfCounted; }
            set { _iValueIfCounted = value; }
        }
        [GridCategory("Output")]
        [Description("The output value if the count is not successful (in digital mode) or if there is no signals within the lookback period (analog mode)")]
        [DisplayName("Value At Zero Count")]
        public double ValueZeroCount
        {
            get { return _iValueIfNoCount; }
            set { _iValueIfNoCount = value; }
        }
        #endregion 

        #region Methods
        /// <summary>
        /// No per-node state is kept, and OnEvaluate ignores stateData.
        /// </summary>
        protected override object OnCreateStateData(IIndicatorServices parent)
        {
            return (null);
        }

        protected override double OnEvaluate(IIndicatorServices parent, object stateData, MarketPosition direction, int iBarsAgo)
        {
            #region Variable Declaration
            double dResult;
            var iCount = 0;
            int iBar;
            double dVal;
            bool bCount;
            IIndicatorState isState;
            #endregion

            if (InputNode != null)
            {
                isState = parent.GetService<IIndicatorState>();

                // The window spans iBarsAgo up to iBarsAgo+LookbackPeriod-1 and is capped by the
                // bars available. With lookback 3, iBarsAgo 0 and CurrentBar 100, it visits bars
                // 2, 1 and 0; with CurrentBar 2, only bar 0. Walking from oldest to newest means a
                // reset discards everything counted on older bars.
                for (iBar = Math.Min(LookbackPeriod + iBarsAgo, isState.CurrentBar - 1) - 1; iBar >= iBarsAgo; iBar--)
                {
                    // Bars where the input has no value are skipped entirely, including the reset
                    // check.
                    if (InputNode.HasValue(parent, direction, iBar))
                    {
                        dVal = InputNode.GetValue(parent, direction, iBar);
                        bCount = dVal >= SignalThreshold;

                        if (CountMode == ELCNCountMode.Signals && bCount ||
                            CountMode == ELCNCountMode.NonSignals && !bCount ||
                            CountMode == ELCNCountMode.AllBars)
                            ++iCount;

                        // The reset is tested after the increment, so a resetting bar's own count
                        // is discarded as well.
                        if (IsReset(parent, direction, ResetOptions, SignalThreshold, 0, 1, iBar))
                            iCount = 0;
                    }
                }

                // If Count is zero or negative, this test always passes, so the division below
                // never sees a zero divisor.
                if (iCount >= Count)
                    dResult = ValueCounted;
                else if (OutputStyle == ELCNOutputStyle.Analog)
                {
                    // Example: Count 3, two bars counted, ValueZeroCount 0 and ValueCounted 1 give
                    // 2/3, about 0.667.
                    double dFuzzyResult = ((double) iCount) / ((double) Count);

                    dResult = (dFuzzyResult * (ValueCounted - ValueZeroCount)) + ValueZeroCount;
                } else
                    dResult = ValueZeroCount;

            } else
                dResult = 0.0;

            return (dResult);
        }

        /// <summary>
        /// Threshold, count and lookback are copied through their fields, bypassing the setters, so
        /// the Count/LookbackPeriod clamp is not re-run on the copy.
        /// </summary>
        protected override object OnMemberwiseClone(LogicNode node)
        {
            #region Variable Declaration
            var rOut = (LogicCountingNode)node;
            #endregion


            rOut._dThreshold = _dThreshold;
            rOut._iCount = _iCount;
            rOut._iLookbackPeriod = _iLookbackPeriod;
            rOut.OutputStyle = this.OutputStyle;
            rOut.ValueCounted = this.ValueCounted;
            rOut.ValueZeroCount = this.ValueZeroCount;
            rOut.ResetOptions = this.ResetOptions;
            rOut.CountMode = this.CountMode;

            return (rOut);
        }
        #endregion

        #region Fields
        /// <summary>
        /// Defaults: threshold 0.8, count 3, lookback 3, ValueCounted 1.0 and ValueZeroCount 0.
        /// </summary>
        private double _dThreshold = 0.8;
        private ELCNCountMode _eCountMode;
        private ELCNOutputStyle _eFuzzy;
        private EFNResetOptions _eResetOptions = EFNResetOptions.ResetSignal;
        private int _iCount = 3;
        private int _iLookbackPeriod = 3;
        private double _iValueIfCounted = 1.0;
        private double _iValueIfNoCount;
        readonly string[] FIXEDCHILDNAMES = new string[] { "Input", "Reset" };
        #endregion
    }
}
