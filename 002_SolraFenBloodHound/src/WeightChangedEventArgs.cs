/*
 * Event data naming the node container involved in a weight change; Node stays publicly settable
 * after construction.
 */
using System;

namespace SolraFen.BloodHound
{
	public class WeightChangedEventArgs : EventArgs
	{
		private NodeGraph.ILogicNodeContainer source;

        /// <summary>
        /// Node stays null until assigned.
        /// </summary>
        public WeightChangedEventArgs()
        {
        }

        public WeightChangedEventArgs(NodeGraph.ILogicNodeContainer Node)
        {
            this.Node = Node;
        }

        public NodeGraph.ILogicNodeContainer Node
        {
			get	{ return source; }
            set { source = value; }
		}

	}
}
