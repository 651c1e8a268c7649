/*
 * Declares two graph-node contracts: one exposes a wrapped logic node with its display, weighting,
 * hedge and range-transform settings, and the other finds the input connector nearest a given
 * screen point.
 */
namespace SolraFen.BloodHound.NodeGraph
{
    public interface ILogicNodeContainer
    {
        System.Drawing.Image GetIcon(int iSize);
        bool IsConnectedTo(int iLogicId);
        bool Enabled { get; set; }
        EFuzzyHedge HedgeOperation { get; set; }
        BloodHound.LogicNode LogicNode { get; }
        int LogicNodeID { get; }
        double MaxRangeTransform { get; set; }
        double MinRangeTransform { get; set; }
        string Name { get; set; }
        System.Drawing.Color PlotColor { get; set; }
        double Weight { get; set; }
    }

    public interface INodeSnapToInput
    {
        SolraFen.NodeGraph.NodeGraphConnector GetInputConnectorClosestTo(System.Drawing.Point pt);
    }
}
