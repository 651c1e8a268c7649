using System;

namespace SolraFen.NodeGraph
{
    /// <summary>
    /// Side of a node a connector belongs to: inputs sit on the left edge, outputs on the right.
    /// </summary>
    public enum ConnectorType
    {
        Input,
        Output
    }

    /// <summary>
    /// What a point of the panel falls on.
    /// </summary>
    public enum HitType
    {
        /// <summary>Empty canvas.</summary>
        Nothing,
        /// <summary>The delete button in a node's header.</summary>
        DeleteButton,
        /// <summary>A node's header.</summary>
        Title,
        /// <summary>Any other part of a node.</summary>
        Content,
        InputConnector,
        OutputConnector,
        /// <summary>A link between two connectors; HitInfo.Link names it.</summary>
        Link
    }

    /// <summary>
    /// What the current mouse drag in the panel does.
    /// </summary>
    public enum NodeGraphEditMode
    {
        None,
        /// <summary>Dragging a selection box over empty canvas.</summary>
        Selecting,
        /// <summary>Dragging the selected nodes.</summary>
        MovingSelection,
        /// <summary>Dragging a new link from an output connector.</summary>
        LinkConnecting,
        /// <summary>Panning the view.</summary>
        Scrolling
    }

    /// <summary>
    /// Shape of the links between connectors.
    /// </summary>
    public enum LinkVisualStyle
    {
        /// <summary>A straight line.</summary>
        Direct,
        /// <summary>A curve that leaves and enters the connectors horizontally.</summary>
        Bezier
    }

    /// <summary>
    /// Parts and styles a node is drawn with (NodeGraphNode.NodeDrawOptions).
    /// </summary>
    [Flags]
    public enum DrawOptions
    {
        None = 0,
        /// <summary>Flat fill of the node body.</summary>
        BackGround = 1,
        /// <summary>Outline, thicker when selected, and the hot-tracked look.</summary>
        Highlight = 2,
        /// <summary>The node's Icon at the left of the header.</summary>
        StandardImages = 4,
        /// <summary>Connectors and their names.</summary>
        Connectors = 8,
        /// <summary>The Comment on a line under the header.</summary>
        Comment = 16,
        /// <summary>Light top-left and dark bottom-right bevel.</summary>
        Draw3DStyle = 32,
        /// <summary>Vertical gradient fill of the node body, lighter at the top.</summary>
        DrawGradient = 64,
        /// <summary>Plain outline, in the selected outline colour when selected.</summary>
        DrawOutline = 128,
        /// <summary>Title centred in the header, and the Comment, if any, centred in the body.</summary>
        DrawTextCentered = 256
    }
}
