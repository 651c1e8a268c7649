using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace SolraFen.NodeGraph
{
    /// <summary>
    /// Link from a source output connector (Input) to a target input connector (Output).
    /// </summary>
    public class NodeGraphLink
    {
        #region Members

        private readonly NodeGraphConnector m_oInput;
        private readonly NodeGraphConnector m_oOutput;

        /// <summary>Segments used to follow a Bezier link when hit testing.</summary>
        private const int HitTestSegments = 24;

        #endregion

        #region Constructors

        public NodeGraphLink(NodeGraphConnector p_Input, NodeGraphConnector p_Output)
        {
            m_oInput = p_Input;
            m_oOutput = p_Output;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Source: the output connector of the node that feeds the link.
        /// </summary>
        public NodeGraphConnector Input
        {
            get { return m_oInput; }
        }

        /// <summary>
        /// Target: the input connector of the node the link feeds.
        /// </summary>
        public NodeGraphConnector Output
        {
            get { return m_oOutput; }
        }

        #endregion

        #region Drawing

        /// <summary>
        /// Draws a link between two control-space points in the panel's LinkVisualStyle and
        /// LinkHardness. When arrowPen is not null an arrow head is drawn at the target end.
        /// </summary>
        public static void DrawLinkFromPoints(PaintEventArgs e, Point from, Point to, NodeGraphPanel panel, Pen pen, Pen arrowPen)
        {
            if (e == null || pen == null)
            {
                return;
            }

            Graphics g = e.Graphics;
            PointF[] pts = GetCurve(from, to, panel);
            if (pts.Length == 4)
            {
                g.DrawBezier(pen, pts[0], pts[1], pts[2], pts[3]);
            }
            else
            {
                g.DrawLine(pen, pts[0], pts[1]);
            }

            if (arrowPen != null)
            {
                // The head points along the curve's last tangent.
                PointF tail = pts[pts.Length - 2];
                DrawArrowHead(g, tail, to, arrowPen);
            }
        }

        internal void Draw(PaintEventArgs e, NodeGraphPanel panel, Pen pen)
        {
            if (m_oInput == null || m_oOutput == null)
            {
                return;
            }
            DrawLinkFromPoints(e, Centre(m_oInput.DrawAreaControlSpace), Centre(m_oOutput.DrawAreaControlSpace), panel, pen, null);
        }

        /// <summary>
        /// True when the control-space point lies within tolerance pixels of the drawn link.
        /// </summary>
        internal bool IsNear(Point ptControl, NodeGraphPanel panel, float tolerance)
        {
            if (m_oInput == null || m_oOutput == null)
            {
                return false;
            }

            PointF[] pts = GetCurve(Centre(m_oInput.DrawAreaControlSpace), Centre(m_oOutput.DrawAreaControlSpace), panel);
            PointF prev = pts[0];
            int segments = pts.Length == 4 ? HitTestSegments : 1;
            for (int i = 1; i <= segments; i++)
            {
                PointF next = pts.Length == 4 ? BezierPoint(pts, i / (float)segments) : pts[1];
                if (DistanceToSegment(ptControl, prev, next) <= tolerance)
                {
                    return true;
                }
                prev = next;
            }
            return false;
        }

        internal static Point Centre(Rectangle rc)
        {
            return new Point(rc.X + (int)Math.Round(rc.Width / 2f), rc.Y + (int)Math.Round(rc.Height / 2f));
        }

        /// <summary>
        /// Bezier: four points that leave the source and enter the target horizontally, with
        /// tangents of the horizontal distance divided by LinkHardness. Direct: the two end points.
        /// </summary>
        private static PointF[] GetCurve(Point from, Point to, NodeGraphPanel panel)
        {
            LinkVisualStyle style = panel != null ? panel.LinkVisualStyle : LinkVisualStyle.Bezier;
            if (style == LinkVisualStyle.Direct)
            {
                return new PointF[] { from, to };
            }

            float zoom = (panel != null && panel.View != null) ? panel.View.CurrentViewZoom : 1f;
            float hardness = panel != null ? Math.Max(panel.LinkHardness, 0.1f) : 2f;
            float tangent = Math.Max(Math.Abs(to.X - from.X), 60f * zoom) / hardness;
            return new PointF[]
            {
                from,
                new PointF(from.X + tangent, from.Y),
                new PointF(to.X - tangent, to.Y),
                to
            };
        }

        private static PointF BezierPoint(PointF[] p, float t)
        {
            float u = 1f - t;
            float a = u * u * u;
            float b = 3f * u * u * t;
            float c = 3f * u * t * t;
            float d = t * t * t;
            return new PointF(a * p[0].X + b * p[1].X + c * p[2].X + d * p[3].X,
                              a * p[0].Y + b * p[1].Y + c * p[2].Y + d * p[3].Y);
        }

        private static float DistanceToSegment(PointF p, PointF a, PointF b)
        {
            float dx = b.X - a.X;
            float dy = b.Y - a.Y;
            float len2 = dx * dx + dy * dy;
            float t = len2 > 0f ? ((p.X - a.X) * dx + (p.Y - a.Y) * dy) / len2 : 0f;
            t = Math.Max(0f, Math.Min(1f, t));
            float ex = a.X + t * dx - p.X;
            float ey = a.Y + t * dy - p.Y;
            return (float)Math.Sqrt(ex * ex + ey * ey);
        }

        private static void DrawArrowHead(Graphics g, PointF tail, PointF tip, Pen arrowPen)
        {
            float dx = tip.X - tail.X;
            float dy = tip.Y - tail.Y;
            float len = (float)Math.Sqrt(dx * dx + dy * dy);
            if (len < 0.001f)
            {
                dx = 1f;
                dy = 0f;
                len = 1f;
            }
            dx /= len;
            dy /= len;

            float size = 6f + 2f * arrowPen.Width;
            PointF back = new PointF(tip.X - dx * size, tip.Y - dy * size);
            PointF[] head =
            {
                tip,
                new PointF(back.X - dy * size / 2f, back.Y + dx * size / 2f),
                new PointF(back.X + dy * size / 2f, back.Y - dx * size / 2f)
            };
            using (SolidBrush br = new SolidBrush(arrowPen.Color))
            {
                g.FillPolygon(br, head);
            }
            using (Pen outline = new Pen(arrowPen.Color, 1f))
            {
                g.DrawPolygon(outline, head);
            }
        }

        #endregion
    }
}
