using System;
using System.Linq;
using SolraFen.PlatformServices;
using NinjaTrader.Cbi;
using NinjaTrader.Data;
using SolraFen.Utils.Reflection;
using System.ComponentModel;

namespace SolraFen.BloodHound
{
    /// <summary>
    /// Blocks all directionaly similar events until a reset or input period.
    /// </summary>
    [DisplayName("Signal Blocker")]
    [Description("Eliminates duplicate signals in the same direciton. Allows all values to pass through initially until a signal is detected then blocks future values until the reset signal, or a number of bars have gone by")]
    [LogicFunctionNodeType(EFunctionNodes.SignalBlockerNode)]
    public class LogicSignalBlockerNode : LogicFunctionNode
    {
        /// <summary>
        /// Compute the function by checking for inputs and toggling it's state.
        /// </summary>
        protected override double OnEvaluate(	IIndicatorServices parent, 
                                                object stateData, 
                                                MarketPosition direction, 
                                                int iBarsAgo)
        {
            if (null == ChildNodes || ChildNodes.Count < 1 || 
                null == ChildNodes[0] || parent.GetService<IIndicatorState>().CurrentBar < 1)
                return 0;
            
            IIndicatorState _state = parent.GetService<IIndicatorState>();
            // The window starts one bar back and spans ResetAfterBars bars, capped at the oldest
            // usable bar. Example: iBarsAgo 0 and ResetAfterBars 5 scan bars 1 through 5.
            int iStopAfterXBars = Math.Min( iBarsAgo + ResetAfterBars + 1, _state.CurrentBar - 1);
            bool bBlocked = false;
            MarketPosition directionOpp = direction == MarketPosition.Long ? MarketPosition.Short : MarketPosition.Long;

            // start after the current bar to consider the input
            for (int iBarBack = iBarsAgo + 1; iBarBack < iStopAfterXBars; ++iBarBack)
            {
                // This reads this node's own earlier output, not the input, so an input bar that
                // was blocked does not extend the block.
                if (HasValue(parent, direction, iBarBack))
                {
                    // Check for resets at this state
                    if (IsReset(parent, direction, ResetOptions, SignalThreshold, 0, 1, iBarBack))
                    {
                        // Exit the for loop, we now know for sure that the signal should not be blocked
                        break;
                    }
                    else 
                    {
                        // Signals are any earlier output strictly above the threshold. A
                        // BlockedOutputValue above the threshold would keep the block going by
                        // itself.
                        if (GetValue(parent, direction, iBarBack) > SignalThreshold)
                        {
                            bBlocked = true;
                        }

                        // When opposite signals are not allowed, an earlier output on the other
                        // side blocks as well.
                        if (AllowSignalsOppositeDirection == false &&
                            GetValue(parent, directionOpp, iBarBack) > SignalThreshold)
                        {
                            bBlocked = true;
                        }
                    }
                } // if
            } // for

            if (bBlocked)                
                return BlockedOutputValue;

            // An input that is not blocked passes through unchanged.
            return ChildNodes[0].GetValue(parent, direction, iBarsAgo);
        }

        /// <summary>
        /// Every setting has to be copied; an omitted property reverts to its default in clones.
        /// </summary>
        protected override object OnMemberwiseClone(LogicNode node)
        {
            LogicSignalBlockerNode log = (LogicSignalBlockerNode)node;
            log.BlockedOutputValue = BlockedOutputValue;
            log.ResetAfterBars = ResetAfterBars;
            log.SignalThreshold = SignalThreshold;
            log.AllowSignalsOppositeDirection = AllowSignalsOppositeDirection;
            log.ResetOptions = ResetOptions;
            return log;
        }

        #region Properties
        /// <summary>
        /// When there is an opposite signal, allow the signal to pass through
        /// </summary>
        [Description("Do not block the opposite side if there is a signal on a particalar side."), DisplayName("Allow Opposite Signals"), GridCategory("\r\rOptions")]
        public bool AllowSignalsOppositeDirection
        {
            get { return _bAllowSignalsOppositeDirection; }
            set { _bAllowSignalsOppositeDirection = value; }
        } private bool _bAllowSignalsOppositeDirection = false;

        /// <summary>
        /// The blocked output value
        /// </summary>
        [Description("The output value when blocking the input."), DisplayName("Blocked Output"), GridCategory("Output")]
        public double BlockedOutputValue
        {
            get { return _dBlockedOutputValue; }
            set { _dBlockedOutputValue = value; }
        } private double _dBlockedOutputValue = 0;

        /// <summary>
        /// The children node name
        /// </summary>
        public override string[] FixedChildNames
        {
            get { return INPUTNAMES; }
        }
        private string[] INPUTNAMES = new string[] { "Input", "Reset" };

        /// <summary>
        /// How many bars to extend the signal
        /// </summary>
        [Description("After an input signal, allow future signals to pass through after this many bars."), DisplayName("Reset After"), GridCategory("\rReset")]
        public int ResetAfterBars
        {
            get { return _iResetAfter;  }
            // Values below 0 are raised to 0. At 0 the window is empty and nothing is blocked.
            set { _iResetAfter = Math.Max(0, value); }
        } private int _iResetAfter = 5;

        /// <summary>
        /// Reset on signal or after an input
        /// </summary>
        [Description("Reset the signal extender on the following conditions"), DisplayName("\rReset On"), GridCategory("\rReset")]
        public EFNResetOptions ResetOptions
        {
            get { return _eResetOptions; }
            set { _eResetOptions = value; }
        } private EFNResetOptions _eResetOptions = EFNResetOptions.ResetSignal | EFNResetOptions.InputOppositeSignal | EFNResetOptions.InputNoSignal;
    
        /// <summary>
        /// The threshold to signal the input
        /// </summary>
        [Description("The input must be this high to be considered a signal."), DisplayName("\r\rSignal Threshold"), GridCategory("\r\rOptions")]
        public double SignalThreshold
        {
            get { return _dSignalThreshold; }
            set { _dSignalThreshold = value; }
        } private double _dSignalThreshold = .8;
        #endregion
    }
}
