/*
 * A node that reads its If child at the requested bar and compares the value with SignalThreshold.
 * It returns the Then child's value when the threshold is met and the Else child's value
 * otherwise. Any missing child yields 0 in place of its value.
 */
using SolraFen.Utils;
using NinjaTrader.Cbi;
using NinjaTrader.Data;
using NinjaTrader.Gui.Chart;
using System.Windows.Forms;
using System.ComponentModel;
using SolraFen.PlatformServices;

namespace SolraFen.BloodHound
{
    [LogicProgrammerNodeType(EProgrammerNodes.IfThenNode)]
    [Description("Outputs Then if If is true (signaled), Else otherwise")]
    [DisplayName("If Then")]
    public class LogicIfThenNode : LogicProgrammerNode
    {
        #region Constructors/Destructors
        public LogicIfThenNode()
        {
        }
        #endregion 

        #region Properties
        /// <summary>
        /// Slot order follows FIXEDCHILDNAMES: If is 0, Then is 1, Else is 2.
        /// </summary>
        protected LogicNode ElseNode
        {
            get { return ChildNodes[2]; }
        }

        public override string[] FixedChildNames
        {
            get { return FIXEDCHILDNAMES; }
        }

        protected LogicNode IfNode
        {
            get { return ChildNodes[0]; }
        }

        /// <summary>
        /// OnEvaluate tests at-or-above (&gt;=), so a value exactly equal to the threshold selects
        /// Then.
        /// </summary>
        [Description("The threshold for the IF condition. If the input is greater than this value, Then is outputted, otherwise, Else")]
        [DisplayName("Signal Threshold")]
        [GridCategory("\r\r\rOptions")]
        #region Properties
        public double SignalThreshold
        {
            get { return _dSignalThreshold; }
            set { _dSignalThreshold = value; }
        }
        #endregion 

        protected LogicNode ThenNode
        {
            get { return ChildNodes[1]; }
        }
        #endregion 

        #region Methods
        protected override double OnEvaluate(IIndicatorServices parent, object stateData, MarketPosition direction, int iBarsAgo)
        {
            #region Variable Declaration
            double dResult;
            #endregion 
            
            switch (IfNode == null)
            {
                case true:
                    dResult = 0;
                    break;
                default:

                    // Only the chosen branch child is evaluated, so the other child is never
                    // queried for this bar.
                    if (IfNode.GetValue(parent, direction, iBarsAgo) >= SignalThreshold)
                    {
                        if (ThenNode == null)
                            dResult = 0;
                        else
                            dResult = ThenNode.GetValue(parent, direction, iBarsAgo);
                    }
                    else if (ElseNode == null)
                        dResult = 0;
                    else
                        dResult = ElseNode.GetValue(parent, direction, iBarsAgo);

                    break;
            }

            return (dResult); 
        }

        /// <summary>
        /// The node passed in is expected to be a LogicIfThenNode; only SignalThreshold is copied
        /// onto it.
        /// </summary>
        protected override object OnMemberwiseClone(LogicNode node)
        {
            #region Variable Declaration
            var nOut = node as LogicIfThenNode;
            #endregion

            nOut.SignalThreshold = this.SignalThreshold;
            return (nOut); 
        }
        #endregion 

        #region Fields
        private double _dSignalThreshold = 0.8;
        readonly string[] FIXEDCHILDNAMES = new string[] { "If", "Then", "Else" };
        #endregion 
    }
}
