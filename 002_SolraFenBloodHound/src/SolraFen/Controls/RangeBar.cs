using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace SolraFen.Controls
{
    /// <summary>
    /// A ticked scale from <see cref="TotalMinimum"/> to <see cref="TotalMaximum"/> with two handles
    /// that pick the whole-number range <see cref="RangeMinimum"/>..<see cref="RangeMaximum"/>.
    /// Dragging a handle, or the band between them, raises <see cref="RangeChanging"/> at each
    /// step and <see cref="RangeChanged"/> on the drop; setting the range from code raises neither.
    /// A click beside the handles moves the nearer one there.
    /// </summary>
    public class RangeBar : UserControl
    {
        public enum RangeBarOrientation
        {
            Horizontal,
            Vertical
        }

        /// <summary>
        /// Where the ticks are drawn: above the bar, below it, or both (left, right or both when
        /// vertical).
        /// </summary>
        public enum TopBottomOrientation
        {
            Top,
            Bottom,
            Both
        }

        public delegate void RangeChangedEventHandler(object sender, EventArgs e);

        private enum DragPart
        {
            None,
            Minimum,
            Maximum,
            /// <summary>Both handles are under the press; the first move picks one.</summary>
            Either,
            /// <summary>The band between the handles, moved as a whole.</summary>
            Band
        }

        private int _divisionNum = 10;
        private int _heightOfBar = 6;
        private int _heightOfMark = 18;
        private int _heightOfTick = 3;
        private Color _innerColor = Color.SteelBlue;
        private RangeBarOrientation _orientation = RangeBarOrientation.Horizontal;
        private TopBottomOrientation _scaleOrientation = TopBottomOrientation.Both;
        private int _totalMinimum;
        private int _totalMaximum = 100;
        private int _rangeMinimum;
        private int _rangeMaximum = 100;

        private DragPart _drag = DragPart.None;
        private DragPart _hot = DragPart.None;
        private int _bandOffset;
        private int _pressMinimum;
        private int _pressMaximum;

        public RangeBar()
        {
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.UserPaint | ControlStyles.ResizeRedraw, true);
            Size = new Size(200, 28);
        }

        /// <summary>
        /// Raised at each step while the user drags.
        /// </summary>
        public event RangeChangedEventHandler RangeChanging;

        /// <summary>
        /// Raised once when the user drops a handle or the band, if the range changed.
        /// </summary>
        public event RangeChangedEventHandler RangeChanged;

        #region Properties

        /// <summary>
        /// Number of divisions of the scale; one more tick than this is drawn.
        /// </summary>
        [DefaultValue(10)]
        public int DivisionNum
        {
            get { return _divisionNum; }
            set
            {
                _divisionNum = Math.Max(1, value);
                Invalidate();
            }
        }

        /// <summary>
        /// Thickness of the bar, in pixels.
        /// </summary>
        [DefaultValue(6)]
        public int HeightOfBar
        {
            get { return _heightOfBar; }
            set
            {
                _heightOfBar = Math.Max(1, value);
                Invalidate();
            }
        }

        /// <summary>
        /// Length of the handles across the bar, in pixels.
        /// </summary>
        [DefaultValue(18)]
        public int HeightOfMark
        {
            get { return _heightOfMark; }
            set
            {
                _heightOfMark = Math.Max(3, value);
                Invalidate();
            }
        }

        /// <summary>
        /// Length of the scale ticks, in pixels.
        /// </summary>
        [DefaultValue(3)]
        public int HeightOfTick
        {
            get { return _heightOfTick; }
            set
            {
                _heightOfTick = Math.Max(0, value);
                Invalidate();
            }
        }

        /// <summary>
        /// Colour of the bar between the handles.
        /// </summary>
        public Color InnerColor
        {
            get { return _innerColor; }
            set
            {
                _innerColor = value;
                Invalidate();
            }
        }

        /// <summary>
        /// Horizontal runs minimum to maximum left to right; vertical runs bottom to top.
        /// </summary>
        [DefaultValue(RangeBarOrientation.Horizontal)]
        public RangeBarOrientation Orientation
        {
            get { return _orientation; }
            set
            {
                _orientation = value;
                Invalidate();
            }
        }

        [DefaultValue(TopBottomOrientation.Both)]
        public TopBottomOrientation ScaleOrientation
        {
            get { return _scaleOrientation; }
            set
            {
                _scaleOrientation = value;
                Invalidate();
            }
        }

        /// <summary>
        /// Lowest value of the scale. The range is kept inside the scale.
        /// </summary>
        [DefaultValue(0)]
        public int TotalMinimum
        {
            get { return _totalMinimum; }
            set
            {
                _totalMinimum = value;
                if (_totalMaximum < value)
                {
                    _totalMaximum = value;
                }

                ClampRange();
                Invalidate();
            }
        }

        /// <summary>
        /// Highest value of the scale. The range is kept inside the scale.
        /// </summary>
        [DefaultValue(100)]
        public int TotalMaximum
        {
            get { return _totalMaximum; }
            set
            {
                _totalMaximum = value;
                if (_totalMinimum > value)
                {
                    _totalMinimum = value;
                }

                ClampRange();
                Invalidate();
            }
        }

        /// <summary>
        /// Lower end of the range; kept between <see cref="TotalMinimum"/> and
        /// <see cref="RangeMaximum"/>.
        /// </summary>
        [DefaultValue(0)]
        public int RangeMinimum
        {
            get { return _rangeMinimum; }
            set
            {
                _rangeMinimum = Clamp(value, _totalMinimum, _rangeMaximum);
                Invalidate();
            }
        }

        /// <summary>
        /// Upper end of the range; kept between <see cref="RangeMinimum"/> and
        /// <see cref="TotalMaximum"/>.
        /// </summary>
        [DefaultValue(100)]
        public int RangeMaximum
        {
            get { return _rangeMaximum; }
            set
            {
                _rangeMaximum = Clamp(value, _rangeMinimum, _totalMaximum);
                Invalidate();
            }
        }

        #endregion

        #region Geometry

        /// <summary>
        /// Length of the control along the scale.
        /// </summary>
        private int AlongSize
        {
            get { return _orientation == RangeBarOrientation.Horizontal ? ClientSize.Width : ClientSize.Height; }
        }

        /// <summary>
        /// Size of the control across the scale.
        /// </summary>
        private int AcrossSize
        {
            get { return _orientation == RangeBarOrientation.Horizontal ? ClientSize.Height : ClientSize.Width; }
        }

        private int HandleWidth
        {
            get { return Math.Max(7, (_heightOfMark / 2) | 1); }
        }

        private int TrackStart
        {
            get { return HandleWidth / 2 + 2; }
        }

        private int TrackEnd
        {
            get { return Math.Max(TrackStart + 1, AlongSize - HandleWidth / 2 - 3); }
        }

        private int Center
        {
            get { return AcrossSize / 2; }
        }

        /// <summary>
        /// Position along the scale of a value.
        /// </summary>
        private int PositionOf(int value)
        {
            if (_totalMaximum == _totalMinimum)
            {
                return TrackStart;
            }

            double fraction = (double)(value - _totalMinimum) / (_totalMaximum - _totalMinimum);
            return TrackStart + (int)Math.Round(fraction * (TrackEnd - TrackStart));
        }

        /// <summary>
        /// Value at a position along the scale, within the scale's limits.
        /// </summary>
        private int ValueAt(int position)
        {
            double fraction = (double)(position - TrackStart) / (TrackEnd - TrackStart);
            int value = _totalMinimum + (int)Math.Round(fraction * (_totalMaximum - _totalMinimum));
            return Clamp(value, _totalMinimum, _totalMaximum);
        }

        /// <summary>
        /// Bounds of a handle in the scale's own frame (x along, y across).
        /// </summary>
        private Rectangle HandleBounds(int value)
        {
            int width = HandleWidth;
            int height = Math.Min(_heightOfMark, Math.Max(3, AcrossSize - 2));
            return new Rectangle(PositionOf(value) - width / 2, Center - height / 2, width, height);
        }

        /// <summary>
        /// Converts a point of the control to the scale's own frame (x along, y across).
        /// </summary>
        private Point ToScale(Point pt)
        {
            return _orientation == RangeBarOrientation.Horizontal ? pt : new Point(ClientSize.Height - 1 - pt.Y, pt.X);
        }

        #endregion

        #region Painting

        protected override void OnPaint(PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            GraphicsState state = g.Save();
            if (_orientation == RangeBarOrientation.Vertical)
            {
                // Draws in the horizontal frame: x runs up from the bottom, y runs to the right.
                g.TranslateTransform(0, ClientSize.Height - 1);
                g.RotateTransform(-90);
            }

            DrawScale(g);
            g.Restore(state);
            base.OnPaint(e);
        }

        private void DrawScale(Graphics g)
        {
            int start = TrackStart;
            int end = TrackEnd;
            int center = Center;
            Rectangle minHandle = HandleBounds(_rangeMinimum);
            Rectangle maxHandle = HandleBounds(_rangeMaximum);
            Color tickColor = Enabled ? ForeColor : SystemColors.GrayText;

            // Ticks, just outside the handles.
            if (_heightOfTick > 0)
            {
                using (var pen = new Pen(tickColor))
                {
                    for (int i = 0; i <= _divisionNum; i++)
                    {
                        int x = start + (int)Math.Round((double)i * (end - start) / _divisionNum);
                        if (_scaleOrientation != TopBottomOrientation.Bottom)
                        {
                            int top = minHandle.Top - 1 - _heightOfTick;
                            g.DrawLine(pen, x, top, x, top + _heightOfTick - 1);
                        }

                        if (_scaleOrientation != TopBottomOrientation.Top)
                        {
                            int top = minHandle.Bottom + 1;
                            g.DrawLine(pen, x, top, x, top + _heightOfTick - 1);
                        }
                    }
                }
            }

            // The track, sunken, with the chosen range filled.
            var track = new Rectangle(start, center - _heightOfBar / 2, end - start, _heightOfBar);
            g.FillRectangle(SystemBrushes.Window, track);
            int left = PositionOf(_rangeMinimum);
            int right = PositionOf(_rangeMaximum);
            if (right > left)
            {
                using (var brush = new SolidBrush(Enabled ? _innerColor : SystemColors.ControlDark))
                {
                    g.FillRectangle(brush, left, track.Top, right - left, track.Height);
                }
            }

            g.DrawLine(SystemPens.ControlDark, track.Left, track.Top, track.Right, track.Top);
            g.DrawLine(SystemPens.ControlDark, track.Left, track.Top, track.Left, track.Bottom);
            g.DrawLine(SystemPens.ControlLightLight, track.Left, track.Bottom, track.Right, track.Bottom);
            g.DrawLine(SystemPens.ControlLightLight, track.Right, track.Top, track.Right, track.Bottom);

            // The maximum handle is drawn first, so the minimum one is on top when they meet.
            DrawHandle(g, maxHandle, _hot == DragPart.Maximum || _drag == DragPart.Maximum || _drag == DragPart.Band, false);
            DrawHandle(g, minHandle, _hot == DragPart.Minimum || _drag == DragPart.Minimum || _drag == DragPart.Band, true);
        }

        /// <summary>
        /// A handle: a raised block with a notch on the side facing the range.
        /// </summary>
        private void DrawHandle(Graphics g, Rectangle r, bool hot, bool isMinimum)
        {
            Color face = !Enabled ? SystemColors.Control : hot ? SystemColors.ControlLightLight : SystemColors.ControlLight;
            using (var brush = new LinearGradientBrush(new Rectangle(r.X, r.Y, r.Width + 1, r.Height + 1), SystemColors.ControlLightLight, face, LinearGradientMode.Horizontal))
            {
                g.FillRectangle(brush, r);
            }

            Pen outline = Enabled ? SystemPens.ControlDarkDark : SystemPens.ControlDark;
            g.DrawRectangle(outline, r.X, r.Y, r.Width - 1, r.Height - 1);

            // A line across the handle at the exact value, in the range colour.
            int x = r.X + r.Width / 2;
            using (var pen = new Pen(Enabled ? _innerColor : SystemColors.ControlDark, 1))
            {
                g.DrawLine(pen, x, r.Top + 2, x, r.Bottom - 3);
            }

            // Grip lines on the outer side tell the two handles apart.
            int grip = isMinimum ? r.X + 2 : r.Right - 3;
            g.DrawLine(SystemPens.ControlDark, grip, r.Top + 3, grip, r.Bottom - 4);
        }

        #endregion

        #region Mouse

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            if (e.Button != MouseButtons.Left || !Enabled)
            {
                return;
            }

            Focus();
            Point pt = ToScale(e.Location);
            _pressMinimum = _rangeMinimum;
            _pressMaximum = _rangeMaximum;

            bool onMin = HandleBounds(_rangeMinimum).Contains(pt);
            bool onMax = HandleBounds(_rangeMaximum).Contains(pt);
            if (onMin && onMax)
            {
                // The handles overlap. At an end of the scale only one of them can move.
                if (_rangeMinimum <= _totalMinimum)
                {
                    _drag = DragPart.Maximum;
                }
                else if (_rangeMaximum >= _totalMaximum)
                {
                    _drag = DragPart.Minimum;
                }
                else
                {
                    _drag = DragPart.Either;
                }
            }
            else if (onMin)
            {
                _drag = DragPart.Minimum;
            }
            else if (onMax)
            {
                _drag = DragPart.Maximum;
            }
            else if (pt.X > PositionOf(_rangeMinimum) && pt.X < PositionOf(_rangeMaximum))
            {
                _drag = DragPart.Band;
                _bandOffset = ValueAt(pt.X) - _rangeMinimum;
            }
            else
            {
                // Beside the handles: the nearer handle jumps to the point.
                int value = ValueAt(pt.X);
                _drag = Math.Abs(value - _rangeMinimum) <= Math.Abs(value - _rangeMaximum) && value <= _rangeMaximum ? DragPart.Minimum : DragPart.Maximum;
                DragTo(pt.X);
            }

            Invalidate();
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            Point pt = ToScale(e.Location);
            if (_drag != DragPart.None)
            {
                DragTo(pt.X);
                return;
            }

            DragPart hot = DragPart.None;
            if (Enabled)
            {
                if (HandleBounds(_rangeMinimum).Contains(pt))
                {
                    hot = DragPart.Minimum;
                }
                else if (HandleBounds(_rangeMaximum).Contains(pt))
                {
                    hot = DragPart.Maximum;
                }
            }

            if (hot != _hot)
            {
                _hot = hot;
                Cursor = hot == DragPart.None ? Cursors.Default : _orientation == RangeBarOrientation.Horizontal ? Cursors.SizeWE : Cursors.SizeNS;
                Invalidate();
            }
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
            if (_hot != DragPart.None && _drag == DragPart.None)
            {
                _hot = DragPart.None;
                Cursor = Cursors.Default;
                Invalidate();
            }
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            if (e.Button == MouseButtons.Left)
            {
                EndDrag();
            }
        }

        protected override void OnMouseCaptureChanged(EventArgs e)
        {
            base.OnMouseCaptureChanged(e);
            // Losing the mouse mid-drag counts as a drop.
            if (!Capture)
            {
                EndDrag();
            }
        }

        /// <summary>
        /// Moves the dragged part to a position along the scale; raises RangeChanging if the range
        /// changed.
        /// </summary>
        private void DragTo(int position)
        {
            int value = ValueAt(position);
            int min = _rangeMinimum;
            int max = _rangeMaximum;
            if (_drag == DragPart.Either)
            {
                if (value == _rangeMinimum)
                {
                    return;
                }

                _drag = value < _rangeMinimum ? DragPart.Minimum : DragPart.Maximum;
            }

            switch (_drag)
            {
                case DragPart.Minimum:
                    min = Clamp(value, _totalMinimum, _rangeMaximum);
                    break;
                case DragPart.Maximum:
                    max = Clamp(value, _rangeMinimum, _totalMaximum);
                    break;
                case DragPart.Band:
                    int width = _rangeMaximum - _rangeMinimum;
                    min = Clamp(value - _bandOffset, _totalMinimum, _totalMaximum - width);
                    max = min + width;
                    break;
                default:
                    return;
            }

            if (min != _rangeMinimum || max != _rangeMaximum)
            {
                _rangeMinimum = min;
                _rangeMaximum = max;
                Invalidate();
                if (RangeChanging != null)
                {
                    RangeChanging(this, EventArgs.Empty);
                }
            }
        }

        private void EndDrag()
        {
            if (_drag == DragPart.None)
            {
                return;
            }

            _drag = DragPart.None;
            Invalidate();
            if ((_rangeMinimum != _pressMinimum || _rangeMaximum != _pressMaximum) && RangeChanged != null)
            {
                RangeChanged(this, EventArgs.Empty);
            }
        }

        #endregion

        private void ClampRange()
        {
            _rangeMinimum = Clamp(_rangeMinimum, _totalMinimum, _totalMaximum);
            _rangeMaximum = Clamp(_rangeMaximum, _rangeMinimum, _totalMaximum);
        }

        private static int Clamp(int value, int min, int max)
        {
            return value < min ? min : value > max ? max : value;
        }
    }
}
