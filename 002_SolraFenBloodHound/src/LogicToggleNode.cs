/*
 * Keeps an on/off state per direction across bars and outputs ValueIfOn or ValueIfOff for it. The
 * state is not held in a field. Each evaluation rebuilds it from this node's own output one bar
 * earlier, so every result depends on the result for the bar before. The Reset child is checked
 * first, and when it fires it alone decides the output. Otherwise the Input child may force the
 * state on, force it off or flip it. Each child is tested on the evaluated direction first and
 * then on the opposite one, and the opposite action applies only when the same-direction one did
 * not act.
 */
using System;
using System.Linq;
using SolraFen.PlatformServices;
using NinjaTrader.Cbi;
using NinjaTrader.Data;
using System.ComponentModel;
using SolraFen.Utils.Reflection;

namespace SolraFen.BloodHound
{
    /// <summary>
    /// Toggles an output from one state to another.
    /// </summary>
    [DisplayName("Toggle")]
    [Description("Toggles a value between an on and off state, switching when there's a signal.")]
    [LogicFunctionNodeType(EFunctionNodes.ToggleNode)]
    public class LogicToggleNode : LogicFunctionNode
    {
        /// <summary>
        /// Calculate the toggle
        /// </summary>
        protected override double OnEvaluate(	IIndicatorServices parent, 
                                                object stateData, 
                                                MarketPosition direction, 
                                                int iBarsAgo)
        {
            IIndicatorState _state = parent.GetService<IIndicatorState>();

            // Falls back to the starting state when there is no input child, on the first two bars
            // (CurrentBar 0 or 1), or when this node has no output one bar earlier to recover the
            // state from.
            if (null == ChildNodes || ChildNodes[0] == null ||
                _state.CurrentBar <= 1 || !HasValue(parent, direction, iBarsAgo + 1))
            {
                return (ToggleStart == EToggleStart.On ? ValueIfOn : ValueIfOff);
            }
            // off and on values are the same, return on - optimization ;)
            else if (AfterWeightsValue(ValueIfOff) == AfterWeightsValue(ValueIfOn))
            {
                // When ValueIfOff and ValueIfOn compare equal after AfterWeightsValue, the signal
                // checks are skipped and the raw ValueIfOn is returned whatever the state.
                return ValueIfOn;
            }

            // The opposite direction is Short for Long and Long for anything else.
            MarketPosition directionOpp = (direction == MarketPosition.Long) ? MarketPosition.Short : MarketPosition.Long;
            // The previous output counts as on unless it is 0 or equals
            // AfterWeightsValue(ValueIfOff). Example with the defaults, off 0 and on 1: a previous
            // output of 1 means on, and 0 means off.
            double dLastVal = GetValue(parent, direction, iBarsAgo + 1);
            bool bCurState = (dLastVal != 0 && dLastVal != AfterWeightsValue(ValueIfOff));

            // If there is a signal input
            if (ChildNodes[1] != null && ((ActionReset != ELTNAction.NoAction && 
                                            ChildNodes[1].GetValue(parent, direction, iBarsAgo) > SignalThreshold) ||
                                          (ActionResetOpposite != ELTNAction.NoAction &&
                                            ChildNodes[1].GetValue(parent, directionOpp, iBarsAgo) > SignalThreshold)))
            {
                // The reset conditions are tested again here; when the same-direction and opposite
                // resets both fire on one bar, only ActionReset is applied.
                if (ActionReset != ELTNAction.NoAction && ChildNodes[1].GetValue(parent, direction, iBarsAgo) > SignalThreshold)
                {
                    // NoAction has no case, but the guards above keep it from reaching either
                    // reset switch; ForceOn sets the state, ForecOff clears it and Toggle flips
                    // it.
                    switch (ActionReset)
                    {
                        case ELTNAction.ForceOn:
                            bCurState = true;
                            break;
                        case ELTNAction.ForecOff:
                            bCurState = false;
                            break;
                        case ELTNAction.Toggle:
                            bCurState = !bCurState;
                            break;
                    } // switch
                }
                else
                {
                    switch (ActionResetOpposite)
                    {
                        case ELTNAction.ForceOn:
                            bCurState = true;
                            break;
                        case ELTNAction.ForecOff:
                            bCurState = false;
                            break;
                        case ELTNAction.Toggle:
                            bCurState = !bCurState;
                            break;
                    } // switch
                }

                // Returning here means a bar with a reset ignores the Input child, even if the
                // input also crosses the threshold.
                return ReturnVal(bCurState);
            }
            else if (ActionSignal != ELTNAction.NoAction && ChildNodes[0].GetValue(parent, direction, iBarsAgo) > SignalThreshold)
            {
                // The threshold test is strict, so with the default 0.8 an input of exactly 0.8
                // does not act. Example with the defaults: state off and input 0.9 toggles on and
                // outputs 1, and another 0.9 on the next bar toggles back to 0.
                switch (ActionSignal)
                {
                    case ELTNAction.ForceOn:
                        bCurState = true;
                        break;
                    case ELTNAction.ForecOff:
                        bCurState = false;
                        break;
                    case ELTNAction.Toggle:
                        bCurState = !bCurState;
                        break;
                } // switch
            }
            else if (ActionSignalOpposite != ELTNAction.NoAction && ChildNodes[0].GetValue( parent, directionOpp, iBarsAgo) > SignalThreshold)
            {
                // Checked only when the same-direction input did not act; ActionSignalOpposite
                // defaults to NoAction, so by default the opposite side's input is ignored.
                switch (ActionSignalOpposite)
                {
                    case ELTNAction.ForceOn:
                        bCurState = true;
                        break;
                    case ELTNAction.ForecOff:
                        bCurState = false;
                        break;
                    case ELTNAction.Toggle:
                        bCurState = !bCurState;
                        break;
                }
            }

            // With no signal on either child, the recovered state is carried forward and the
            // previous on/off output repeats.
            return ReturnVal(bCurState);
        }

        #region Private methods
        /// <summary>
        /// Clone the object 
        /// </summary>
        protected override object OnMemberwiseClone(LogicNode node)
        {
            // The node handed in must be a LogicToggleNode; all eight settings are copied onto it
            // and that same object is returned.
            LogicToggleNode log = (LogicToggleNode)node;
            log.ToggleStart = ToggleStart;
            log.SignalThreshold = SignalThreshold;
            log.ValueIfOff = ValueIfOff;
            log.ValueIfOn = ValueIfOn;
            log.ActionReset = ActionReset;
            log.ActionResetOpposite = ActionResetOpposite;
            log.ActionSignal = ActionSignal;
            log.ActionSignalOpposite = ActionSignalOpposite;
            return log;
        }

        /// <summary>
        /// Return the on or off values based on bool
        /// </summary>
        private double ReturnVal(bool bCurState)
        {
            // Returns the configured values as they are, without passing them through
            // AfterWeightsValue.
            return (bCurState ? ValueIfOn : ValueIfOff);
        }
        #endregion

        #region Properties
        /// <summary>
        /// The action to perform when the reset signal is detected
        /// </summary>
        [Description("Action to perform with the toggle value when there is a reset signal")]
        [DisplayName("\rOn Signal"), GridCategory("\rReset")]
        public ELTNAction ActionReset
        {
            // By default, a reset signal on the evaluated direction forces the state off.
            get { return _eActionReset; }
            set { _eActionReset = value; }
        } private ELTNAction _eActionReset = ELTNAction.ForecOff;

        /// <summary>
        /// The action to perform when the opposite reset event is triggered
        /// </summary>
        [Description("Action to perform with the toggle value when the opposite direction (ie: Short side for Long, Long side for Short) reset is signaled.")]
        [DisplayName("On Opposite Signal"), GridCategory("\rReset")]
        public ELTNAction ActionResetOpposite
        {
            get { return _eActionResetOpposite; }
            set { _eActionResetOpposite = value; }
        } private ELTNAction _eActionResetOpposite = ELTNAction.NoAction;

        /// <summary>
        /// The action to perform when the input signal is detected
        /// </summary>
        [Description("Action to perform with the toggle value when signaled.")]
        [DisplayName("\r\r\rOn Signal"), GridCategory("\rInput")]
        public ELTNAction ActionSignal
        {
            // By default, each input signal above the threshold flips the state.
            get { return _eActionSignal; }
            set { _eActionSignal = value; }
        } private ELTNAction _eActionSignal = ELTNAction.Toggle;

        /// <summary>
        /// The action to perform when the opposite input signal is detected
        /// </summary>
        [Description("Action to perform with the toggle value when the opposite direction (ie: Short side for Long, Long side for Short) is signaled.")]
        [DisplayName("\r\rOn Opposite Signal"), GridCategory("\rInput")]
        public ELTNAction ActionSignalOpposite
        {
            get { return _eActionSignalOpposite; }
            set { _eActionSignalOpposite = value; }
        } private ELTNAction _eActionSignalOpposite = ELTNAction.NoAction;

        /// <summary>
        /// The children node name
        /// </summary>
        public override string[] FixedChildNames
        {
            get { return INPUTNAMES; }
        }
        /// <summary>
        /// ChildNodes[0] is the input and ChildNodes[1] the reset; a null reset slot skips the
        /// reset checks entirely.
        /// </summary>
        private readonly string[] INPUTNAMES = new string[] { "Input", "Reset" };

        /// <summary>
        /// The threshold to signal the input
        /// </summary>
        [Description("The input must be this high to be considered a signal.")]
        [DisplayName("\r\r\r\rSignal Threshold"), GridCategory("\r\r\rOptions")]
        public double SignalThreshold
        {
            get { return _dSignalThreshold; }
            set { _dSignalThreshold = value; }
        } private double _dSignalThreshold = .8;

        /// <summary>
        /// Toggle state when the bot is turned on
        /// </summary>
        [Description("Toggle's starting state: On or Off")]
        [DisplayName("Starting State"), GridCategory("\r\r\rOptions")]
        public EToggleStart ToggleStart
        {
            // Read only when there is no earlier output to recover the state from, as on the first
            // two bars.
            get { return _eToggleStart; }
            set { _eToggleStart = value; }
        } private EToggleStart _eToggleStart = EToggleStart.Off;
        
        /// <summary>
        /// The value to return when the state is off
        /// </summary>
        [Description("Output value if the toggle state is off")]
        [DisplayName("Value If Off"), GridCategory("Output")]
        public double ValueIfOff
        {
            get { return _dValueIfOff; }
            set { _dValueIfOff = value; }
        } private double _dValueIfOff = 0;

        /// <summary>
        /// The value once the toggle is on
        /// </summary>
        [Description("Output value if the toggle state is on")]
        [DisplayName("\rValue If On"), GridCategory("Output")]
        public double ValueIfOn
        {
            get { return _dValueIfOn; }
            set { _dValueIfOn = value; }
        } private double _dValueIfOn = 1;
        #endregion
    }
}
