/*
 * Shows a solver value node from the logic graph as a drawable graph node, pairing the logic-side
 * data node with the parent template that owns the ConfidenceSolver it refers to. Most properties
 * forward to the data node or to the solver, which the template looks up by the data node's
 * SolverID. Setters that change what is drawn call Invalidate, and name changes also call
 * AutoResize. When the data node holds a recoverable exception, a notification handler refreshes
 * the panel and the pre-draw handler paints the outline red. Disabled nodes take their fill and
 * text brushes from the panel when it is a NodeBHGraphPanel.
 */
namespace SolraFen.BloodHound.NodeGraph
{
    using System;
    using System.Drawing;
    using System.Windows.Forms;

    using SolraFen.BloodHound;
    using SolraFen.NodeGraph;
    using SolraFen.Properties;
    using SolraFen.Utils;

    public class NodeBHSolverNode : NodeBHNode, ILogicNodeContainer
    {
        #region Members

        /// <summary>
        /// Logic node that holds this node's persistent state: position, Enabled, hedge, weight,
        /// range transforms and the solver ID.
        /// </summary>
        private readonly LogicSolverValueNode _lDataNode;
        /// <summary>
        /// Template used to resolve the solver from its ID and to turn a bars index into timeframe
        /// text for Comment.
        /// </summary>
        private readonly BloodHoundTemplate _ParentTemplate;

        #endregion

        #region Constructors

        /// <summary>
        /// The base call reads solverNode.X and Y, so the node opens at the data node's stored
        /// position, and a null solverNode throws there. Both fields are set before the event
        /// subscription, because LogicNode on that line returns _lDataNode. The node gets exactly
        /// one output connector and no inputs here.
        /// </summary>
        public NodeBHSolverNode(NodeGraphView p_View, LogicSolverValueNode solverNode, BloodHoundTemplate parentTemplate)
            : base(solverNode.X, solverNode.Y, p_View, true)
        {
            _lDataNode = solverNode;
            _ParentTemplate = parentTemplate;

            OutputConnectors.Add(
                new NodeGraphConnector(
                Resources.Output,
                this,
                ConnectorType.Output));

            LogicNode.NotifyLogicRecoverableException += LogicNode_NotifyEvaluationExceptionChanged;
            onPreDraw += NodeConfidenceOperationalNode_onPreDraw;
            AutoResize(false);
        }

        #endregion

        #region Methods

        #region interface

        #region ILogicNodeContainer

        /// <summary>
        /// Returns null for every size; this node has no icon of its own.
        /// </summary>
        public Image GetIcon(int iSize)
        {
            Image image = null;
            return image;
        }

        public bool IsConnectedTo(int id)
        {
            bool valid = _lDataNode.IsConnectedTo(id);
            return valid;
        }

        #endregion

        #endregion

        /// <summary>
        /// Refreshes the whole parent panel so the next draw runs the pre-draw handler and picks up
        /// the new exception state. It does nothing when the node has no view or the view has no
        /// panel.
        /// </summary>
        private void LogicNode_NotifyEvaluationExceptionChanged(object sender, UnhandledExceptionEventArgs e)
        {
            if ((m_oView != null) && (m_oView.ParentPanel != null))
            {
                m_oView.ParentPanel.Refresh();
            }
        }

        /// <summary>
        /// Runs before each draw: while the data node holds a RecoverableException both outline
        /// colors are red, and once it is cleared they are reset to null.
        /// </summary>
        private void NodeConfidenceOperationalNode_onPreDraw(object sender, PaintEventArgs e)
        {
            if ((null != _lDataNode) && (null != _lDataNode.RecoverableException))
            {
                NodeOutlineColor = Color.Red;
                NodeOutlineSelectedColor = Color.Red;
            }
            else
            {
                NodeOutlineColor = null;
                NodeOutlineSelectedColor = null;
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// Text is computed from the solver's BarsIndex: 0 gives an empty string, and for example 2
        /// gives GetTimeframe(2).ToString(). An assigned value goes to the base property and is not
        /// what this getter returns.
        /// </summary>
        public override string Comment
        {
            get
            {
                int iTimeFrame = Solver.BarsIndex;
                var returnValue = iTimeFrame == 0
                                      ? string.Empty
                                      : _ParentTemplate.GetTimeframe(iTimeFrame).ToString();
                return returnValue;
            }
            set { base.Comment = value; }
        }

        /// <summary>
        /// Stored on the data node; Invalidate is needed because the fill and text brushes below
        /// depend on it.
        /// </summary>
        public bool Enabled
        {
            get
            {
                bool returnValue = _lDataNode.Enabled;
                return returnValue;
            }
            set
            {
                _lDataNode.Enabled = value;
                Invalidate();
            }
        }

        /// <summary>
        /// Stored on the data node; Invalidate is needed because Name prefixes hedge words from
        /// this value.
        /// </summary>
        public EFuzzyHedge HedgeOperation
        {
            get
            {
                EFuzzyHedge hedge = _lDataNode.HedgeOperation;
                return hedge;
            }
            set
            {
                _lDataNode.HedgeOperation = value;
                Invalidate();
            }
        }

        public LogicNode LogicNode
        {
            get
            {
                LogicNode lNode = _lDataNode;
                return lNode;
            }
        }

        public int LogicNodeID
        {
            get
            {
               int iValue = _lDataNode.ID;
               return iValue;
            }
        }

        /// <summary>
        /// The range transform setters here and below write to the data node without redrawing.
        /// </summary>
        public double MaxRangeTransform
        {
            get
            {
               double fMax = _lDataNode.MaxRangeTransform;
               return fMax;
            }
            set { _lDataNode.MaxRangeTransform = value; }
        }

        public double MinRangeTransform
        {
            get 
            {
                double fMin = _lDataNode.MinRangeTransform;
               return fMin;
            }
            set { _lDataNode.MinRangeTransform = value; }
        }

        /// <summary>
        /// Display name is the hedge words followed by the solver name: Not comes first, then
        /// Somewhat or Very, with Somewhat winning when both flags are set. For example, Not and
        /// Very on solver "Trend" give Resources.Not + " " + Resources.Very + " Trend". The setter
        /// stores the value unchanged as the solver name, so it must be given the bare name, not
        /// this prefixed text.
        /// </summary>
        public override string Name
        {
            get
            {
                var returnValue = string.Empty;
                if (HedgeOperation.Has(EFuzzyHedge.Not))
                {
                    returnValue = returnValue + Resources.Not + " ";
                }
                if (HedgeOperation.Has(EFuzzyHedge.Somewhat))
                {
                    returnValue = returnValue + Resources.Somewhat + " ";
                }
                else if (HedgeOperation.Has(EFuzzyHedge.Very))
                {
                    returnValue = returnValue + Resources.Very + " ";
                }
                returnValue = returnValue + Solver.Name;
                return returnValue;
            }
            set
            {
                Solver.Name = value;
                AutoResize(false);
                Invalidate();
            }
        }

        protected override DrawOptions NodeDrawOptions
        {
            get
            {
                const DrawOptions returnValue = DrawOptions.Draw3DStyle | DrawOptions.DrawGradient | DrawOptions.DrawOutline | DrawOptions.DrawTextCentered;
                return returnValue;
            }
        }

        /// <summary>
        /// A disabled node uses the panel's DisabledFill; otherwise, or on any other kind of panel,
        /// it uses the base fill.
        /// </summary>
        protected override SolidBrush NodeFill
        {
            get
            {
                SolidBrush returnValue;
                if (m_oView.ParentPanel is NodeBHGraphPanel)
                {
                    var parentPanel = (NodeBHGraphPanel)m_oView.ParentPanel;
                    if (!Enabled)
                    {
                        returnValue = parentPanel.DisabledFill;
                    }
                    else
                    {
                        returnValue = base.NodeFill;
                    }
                }
                else
                {
                    returnValue = base.NodeFill;
                }
                return returnValue;
            }
        }

        /// <summary>
        /// Uses the same rule as NodeFill, so a disabled node looks the same selected or not.
        /// </summary>
        public override SolidBrush NodeFillSelected
        {
            get
            {
                SolidBrush returnValue;
                if (m_oView.ParentPanel is NodeBHGraphPanel)
                {
                    var parentPanel = (NodeBHGraphPanel)m_oView.ParentPanel;
                    if (!Enabled) 
                    {
                        returnValue = parentPanel.DisabledFill;
                    }
                    else
                    {
                        returnValue = base.NodeFillSelected;    
                    }
                }
                else
                {
                    returnValue = base.NodeFillSelected;
                }
                return returnValue;
            }
        }

        /// <summary>
        /// A disabled node on a NodeBHGraphPanel uses its DisabledText brush; all other cases use
        /// the base text brush.
        /// </summary>
        protected override SolidBrush NodeText
        {
            get
            {
                SolidBrush returnValue;
                if (m_oView.ParentPanel is NodeBHGraphPanel)
                {
                    var parentPanel = (NodeBHGraphPanel)m_oView.ParentPanel;
                    if (!Enabled)
                    {
                        returnValue = parentPanel.DisabledText;
                    }
                    else
                    {
                        returnValue = base.NodeText;
                    }
                }
                else
                {
                    returnValue = base.NodeText;
                }
                return returnValue;
            }
        }

        public Color PlotColor
        {
            get
            {
                Color plotColor = Solver.PlotColor;
                return plotColor;
            }
            set
            {
                Solver.PlotColor = value;
                Invalidate();
            }
        }

        /// <summary>
        /// Interface view of the name: returns the bare solver name with no hedge prefixes, unlike
        /// the public Name.
        /// </summary>
        string ILogicNodeContainer.Name
        {
            get
            {
                var name = Solver.Name;
                return name;
            }
            set
            {
                Solver.Name = value;
                AutoResize(false);
                Invalidate();
            }
        }

        /// <summary>
        /// Looked up through the template on every access instead of being cached, so a change to
        /// the data node's SolverID takes effect at once.
        /// </summary>
        public ConfidenceSolver Solver
        {
            get
            {
                ConfidenceSolver solver = _ParentTemplate.GetSolverFromID(_lDataNode.SolverID);
                return solver;
            }
        }

        /// <summary>
        /// An error tooltip carrying the exception message while one is held, and null otherwise.
        /// </summary>
        public override ToolTipData ToolTip
        {
            get
            {
                var evaluationResult = _lDataNode.RecoverableException == null
                    ? null
                    : new ToolTipData("Error", _lDataNode.RecoverableException.Message, ToolTipIcon.Error);
                return evaluationResult;
            }
        }

        public double Weight
        {
            get
            {
               double weight = _lDataNode.Weight;
               return weight;
            }
            set { _lDataNode.Weight = value; }
        }

        /// <summary>
        /// Writes the position to the data node before the base, so it is kept with the logic node.
        /// The null check covers the case where the base constructor sets the position through this
        /// override before _lDataNode is assigned; Y below follows the same rule.
        /// </summary>
        public override int X
        {
            get { return base.X; }
            set
            {
                if (null != _lDataNode)
                {
                    _lDataNode.X = value;
                }
                base.X = value;
            }
        }

        public override int Y
        {
            get { return base.Y; }
            set
            {
                if (null != _lDataNode)
                {
                    _lDataNode.Y = value;
                }
                base.Y = value;
            }
        }

        #endregion
    }
}
