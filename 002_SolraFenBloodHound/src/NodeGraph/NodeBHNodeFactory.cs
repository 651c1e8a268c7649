/*
 * Builds a graph-view node together with the logic node it wraps, choosing by what it was given: a
 * Type deriving from LogicFunctionNode or LogicProgrammerNode, the LogicSolverValueNode type
 * itself, or an ELogicOperationType value. Each case uses a matching ILogicTemplateChildFactory
 * bound to the logic template. The new logic node is placed at the requested coordinates and
 * wrapped in the corresponding NodeBH view node for the stored NodeGraphView. Any other input
 * throws InvalidOperationException.
 */
using System;
using NinjaTrader.Cbi;
using SolraFen.NodeGraph;

namespace SolraFen.BloodHound.NodeGraph
{
    public class NodeBHNodeFactory
    {
        /// <summary>
        /// Used only when building solver-value nodes; it defaults to -1.
        /// </summary>
        readonly int _iSolverID;
        readonly NodeGraphView _View;
        /// <summary>
        /// Held as object. Create checks whether it is a Type or an ELogicOperationType.
        /// </summary>
        object _underlyingLogicNodeType;
        LogicTemplate _parentLogicTemplate;
        BloodHoundTemplate _parentBHTemplate;

        public NodeBHNodeFactory(object underlyingLogicNodeType, LogicTemplate logicTemplate, 
            BloodHoundTemplate bhTemplate, NodeGraphView view, int iSolverID = -1)
        {
            _iSolverID = iSolverID; 
            _View = view;
            _parentLogicTemplate = logicTemplate;
            _parentBHTemplate = bhTemplate;
            _underlyingLogicNodeType = underlyingLogicNodeType; 
        }

        public NodeBHNode Create(int x, int y)
        {
            if (_underlyingLogicNodeType is Type)
            {
                var type = (Type)_underlyingLogicNodeType;
                // IsSubclassOf is false for the base type itself, so only derived types pass.
                // LogicSolverValueNode is matched by exact type, so its subclasses and any other
                // Type fall through to the exception.
                if (type.IsSubclassOf(typeof(LogicFunctionNode)))
                {
                    ILogicTemplateChildFactory factory = new LogicNodeFactory(_parentLogicTemplate, type);
                    LogicNode node = CreateInnerNode(x, y, factory);
                    return new NodeBHFunctionNode(_View, (LogicFunctionNode)node);
                }

                if (type.IsSubclassOf(typeof(LogicProgrammerNode)))
                {
                    ILogicTemplateChildFactory factory = new LogicNodeFactory(_parentLogicTemplate, type);
                    LogicNode node = CreateInnerNode(x, y, factory);
                    return new NodeBHProgrammerNode(_View, (LogicProgrammerNode)node);
                }

                if (type == typeof(LogicSolverValueNode))
                {
                    ILogicTemplateChildFactory factory = new LogicSolverNodeFactory(_iSolverID, _parentLogicTemplate);
                    LogicNode node = CreateInnerNode(x, y, factory);
                    return new NodeBHSolverNode(_View, (LogicSolverValueNode)node, _parentBHTemplate);
                }
            }
            else if(_underlyingLogicNodeType is ELogicOperationType)
            {
                var type = (ELogicOperationType)_underlyingLogicNodeType;
                ILogicTemplateChildFactory factory = new LogicOperationalNodeFactory(_parentLogicTemplate, type);
                LogicNode node = CreateInnerNode(x, y, factory);
                return new NodeBHOperationalNode(_View, (LogicOperationNode)node);
            }

            throw new InvalidOperationException("Invalid creation parameters passed to NodeBHNodeFactory");
        }

        /// <summary>
        /// Expects the factory to return a LogicNode; the as cast yields null for anything else.
        /// The coordinates are written onto the logic node, not the view node.
        /// </summary>
        static LogicNode CreateInnerNode(int x, int y, ILogicTemplateChildFactory innerFactory)
        {
            var node = innerFactory.Create() as LogicNode;
            node.X = x;
            node.Y = y;
            return node;
        }
    }
}
