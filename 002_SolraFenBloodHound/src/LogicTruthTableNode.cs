/*
 * A node with a variable number of inputs. Evaluation reads each connected child at the bar, keyed
 * by its variable name, then walks TruthTable rows in order. It returns the Output of the first
 * row whose Signaled set equals exactly the set of inputs at or above SignalThreshold. Row names
 * that match no connected input are collected and reported through SetRecoverableException, and
 * the result is then 0.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NinjaTrader.Cbi;
using NinjaTrader.Data;
using System.ComponentModel;
using SolraFen.Utils;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Design;
using SolraFen.PlatformServices;

namespace SolraFen.BloodHound
{
    [DisplayName("Truth Table")]
    [LogicProgrammerNodeType(EProgrammerNodes.TruthTableNode)]
    public class LogicTruthTableNode : LogicProgrammerNode
    {
        #region Methods
        /// <summary>
        /// Rejects a node that is already a child in any slot, so one node cannot feed two inputs.
        /// </summary>
        public override bool AllowConnection(int iIdx, LogicNode proposedChild)
        {
            return !ContainsChild(proposedChild);
        }
        public override void OnChildConnected(int iIdx, LogicNode child)
        {
        }
        public override void OnChildDisconnected(int iIdx, LogicNode child)
        {
        }
        protected override double OnEvaluate(IIndicatorServices parent, object stateData, MarketPosition direction, int iBarsAgo)
        {
            #region Variable Declaration
            double dResult;
            #endregion

            if (ChildNodes.Count != 0)
            {
                #region Variable Declaration
                var dSignaling = new Dictionary<string,double>();
                #endregion
                
                // Child index i maps to the variable name at i minus NumberFixedChildren. Names
                // must be unique, because Dictionary.Add throws on a duplicate key.
                for (int i = 0; i < ChildNodes.Count; i++)
                    if (ChildNodes[i] != null)
                        dSignaling.Add(VariableChildNames[i - NumberFixedChildren], ChildNodes[i].GetValue(parent, direction, iBarsAgo));

                #region Variable Declaration
                var sInputs = string.Empty;
                #endregion 

                foreach (var ttr in TruthTable)
                {
                    #region Variable Declaration
                    var bComplete = true;
                    #endregion 

                    // A name with no connected input is recorded and checking continues. A
                    // connected input below the threshold fails the row at once.
                    foreach (var s in ttr.Signaled)
                        if (!dSignaling.ContainsKey(s))
                        {
                            if (string.IsNullOrEmpty(sInputs))
                                sInputs = s;
                            else
                                sInputs += ", " + s;

                        } else if (dSignaling[s] < SignalThreshold)
                        {
                            bComplete = false;
                            break;
                        }

                    // Second pass: the row also fails if any signaled input is missing from its
                    // set. Example, threshold 0.8 with A=0.9 and B=0.3: row {A} matches, row {A,B}
                    // fails on B, and the empty row fails because A is signaled.
                    if (bComplete && string.IsNullOrEmpty(sInputs))
                        foreach (var si in dSignaling.Keys)
                            if (!ttr.Signaled.Contains(si) && dSignaling[si] >= SignalThreshold)
                            {
                                bComplete = false;
                                break;
                            }

                    // Once any row has named a missing input, sInputs stays non-empty, so no later
                    // row can match and evaluation falls through to 0.
                    if (bComplete && string.IsNullOrEmpty(sInputs))
                    {
                        dResult = ttr.Output;
                        return (dResult);
                    }
                }

                if (!string.IsNullOrEmpty(sInputs))
                    SetRecoverableException(parent, Properties.Resources.TruthTableContainsX0WhichIsNotConnectedToT, sInputs);

            }

            dResult = 0;

            return(dResult);
        }
        protected override object OnMemberwiseClone(LogicNode node)
        {
            #region Variable Declaration
            var nOut = (LogicTruthTableNode)node;
            #endregion

            nOut.SignalThreshold = this.SignalThreshold;
            // The table is deep-cloned, so editing the copy's rows leaves the original untouched.
            nOut.TruthTable = (TruthTable)this.TruthTable.Clone();
            nOut._szTruthTableSize = _szTruthTableSize;
            return (nOut); 
        }
        #endregion 

        #region Properties
        [DisplayName("Signal Threshold")]
        [GridCategory("\r\rOptions")]
        [Description("Input needs to be this number or higher to be considered signaled (ie: true)")]
        public double SignalThreshold
        {
            get { return _SignalThreshold; }
            set { _SignalThreshold = value; }
        }
        [GridCategory("\r\rOptions")]
        [DisplayName("Truth Table")]
        [Editor(typeof(TruthTableEditor), typeof(UITypeEditor))]
        [TypeConverter(typeof(TruthTypeConverter))]
        [Description("The truth table")]
        public TruthTable TruthTable
        {
            get { return _TruthTable; }
            set
            {
                if (_TruthTable != value)
                    _TruthTable = value;
            }
        }
        /// <summary>
        /// Remembers the editor dialog size between edits and is hidden from the grid.
        /// </summary>
        [Browsable(false)]
        public Size TruthTableSize
        {
            get { return _szTruthTableSize; }
            set { _szTruthTableSize = value; }
        }
        /// <summary>
        /// Returning true lets the node accept a variable number of named input slots.
        /// </summary>
        public override bool VariableChildren
        {
            get { return true; }
        }
        #endregion 

        #region Fields
        private double _SignalThreshold = 0.8;
        private Size _szTruthTableSize;
        private TruthTable _TruthTable = new TruthTable();
        #endregion 
    }
}
