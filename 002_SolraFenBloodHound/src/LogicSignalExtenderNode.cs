using System;
using System.ComponentModel;
using NinjaTrader.Cbi;
using NinjaTrader.Data;
using SolraFen.PlatformServices;

namespace SolraFen.BloodHound
{
    /// <summary>
    /// Extend a signal from 1 to many bars.
    /// </summary>
    [DisplayName("Signal Extender")]
    [Description("Extends a signal over several bars, optionally decay its value over time")]
    [LogicFunctionNodeType(EFunctionNodes.SignalExtenderNode)]
    public class LogicSignalExtenderNode : LogicFunctionNode
    {
        /// <summary>
        /// Function to calculate the extender.
        /// Idea and summary:
        /// iterate back in time until a reset condition is triggered, keep erasing the previously highest value and if the number of bars reset is passed, just use the highest value
        /// Otherwise, use the bar value as the multiplier of the out of N bars - the input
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
            // The scan covers at most ResetAfterBars bars and never reaches the oldest bar.
            // Example: at iBarsAgo 0, ResetAfterBars 5 and CurrentBar 100, the window runs from 4
            // back down to 0.
            int iStopAfterXBars = Math.Min( iBarsAgo + ResetAfterBars, _state.CurrentBar - 1);
            // Starting point of where we found the best signal
            int iBarStarted = -1;
            double dBestLatest = 0;

            // Find the maximum or minimum
            for (int iBarBack = iStopAfterXBars - 1; iBarBack >= iBarsAgo; --iBarBack)
            {
                // Only consider if there's a value
                if (!ChildNodes[0].HasValue(parent, direction, iBarBack))
                    continue;

                // This holds the input value despite the integer-style prefix.
                double iValue = ChildNodes[0].GetValue(parent, direction, iBarBack);

                // Check for resets at this state
                if (IsReset(parent, direction, ResetOptions, SignalThreshold, 0, 1, iBarBack))
                {
                    // Simply reset the start value, a later bar will restart the detection
                    iBarStarted = -1;
                    // A reset erases any signal found at older bars, because the loop walks from
                    // oldest to newest.
                    continue;
                }

                if (iValue > SignalThreshold)
                {
                    // iBarStarted is the distance from the evaluated bar, so the most recent
                    // qualifying signal wins. An input already above threshold on the current bar
                    // gives 0.
                    iBarStarted = iBarBack - iBarsAgo;
                    dBestLatest = iValue;
                }
            } // for

            // Manipulate if there is a signal
            double dOut = ChildNodes[0].GetValue(parent, direction, iBarsAgo);
            
            // With no signal in the window the input passes through unchanged.
            if (-1 == iBarStarted)
                return dOut;
            else
            {
                double dMult = dBestLatest;

                // Calculate the multiplier based on bar distance and best value
                if (DecayType == ELSEDecayType.Linear)
                {
                    // Linear decay. Example: best value 1.0, ResetAfterBars 5 and 2 bars in give
                    // 1.0 - 2*0.2 = 0.6.
                    double dBarsInto = (iBarStarted * (dBestLatest / ResetAfterBars));
                    dMult = dBestLatest - dBarsInto;
                }
                else if(DecayType == ELSEDecayType.Exponential || DecayType == ELSEDecayType.Logarithmic)
                {
                    double dA = -4.605170185988092; // Natural log of .01
                    // ResetAfterBars of 0 makes this divide produce an infinity. The loop runs no
                    // bars in that case, though, so this is not reached.
                    double dB = dA / ResetAfterBars;

                    if (DecayType == ELSEDecayType.Exponential)
                        dMult = dBestLatest * Math.Exp((iBarStarted + 1) * dB);
                    else
                        dMult = dBestLatest - Math.Exp((ResetAfterBars - (iBarStarted + 1)) * dB);
                }

                // Modify
                
                if (Mode == ELSEMode.Overwrite)
                    return dMult;
                else if (Mode == ELSEMode.Add)
                    return dMult + dOut;

                // Any other mode averages the extended value with the current input.
                return (dMult + dOut) / 2;
            }
        }

        /// <summary>
        /// Every setting has to be copied; an omitted property reverts to its default in clones.
        /// </summary>
        protected override object OnMemberwiseClone(LogicNode node)
        {
            LogicSignalExtenderNode log = (LogicSignalExtenderNode)node;
            log.DecayType = DecayType;
            log.ResetAfterBars = ResetAfterBars;
            log.SignalThreshold = SignalThreshold;
            log.Mode = Mode;
            log.ResetOptions = ResetOptions;
            return log;
        }

        #region Properties
        /// <summary>
        /// How to decay the signal over time
        /// </summary>
        [Description("Amount to decrease the signal per bar"), DisplayName("Decay Type"), GridCategory("Output")]
        public ELSEDecayType DecayType
        {
            get { return _eDecay; }
            set { _eDecay = value; }
        } private ELSEDecayType _eDecay = ELSEDecayType.None;

        /// <summary>
        /// Node's fixed child names
        /// </summary>
        public override string[] FixedChildNames
        {
            get { return INPUTNAMES; }
        }
        private string[] INPUTNAMES = new string[] { "Input", "Reset" };

        /// <summary>
        /// Calculation mode
        /// </summary>
        [Description("Overwrite, add to it or merge (average) the extended signal to the output."), DisplayName("Mode"), GridCategory("Output")]
        public ELSEMode Mode
        {
            get { return _eMode; }
            set { _eMode = value; }
        } private ELSEMode _eMode = ELSEMode.Overwrite;

        /// <summary>
        /// How many bars to extend the signal
        /// </summary>
        [Description("Extend the signal for these many bars."), DisplayName("Reset After"), GridCategory("\rReset")]
        public int ResetAfterBars
        {
            get { return _iExtendSignalFor; }
            // Values below 0 are raised to 0. At 0 nothing is ever extended.
            set { _iExtendSignalFor = Math.Max(0, value); }
        } private int _iExtendSignalFor = 5;

        /// <summary>
        /// Reset on signal or after an input
        /// </summary>
        [Description("Reset the signal extender on the following conditions"), DisplayName("\rReset On"), GridCategory("\rReset")]
        public EFNResetOptions ResetOptions
        {
            get { return _eResetOptions; }
            set { _eResetOptions = value; }
        } private EFNResetOptions _eResetOptions = EFNResetOptions.ResetSignal;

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
