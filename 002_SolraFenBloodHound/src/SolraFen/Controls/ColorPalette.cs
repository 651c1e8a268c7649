/*
 * Draws a full-width "None" cell above a grid of swatches taken from one of two fixed colour
 * arrays, and turns a left-button press and release over a cell into a picked colour. Every cell
 * is addressed by an index: 0 and up for swatches, NONE_CELL for the top cell and NO_CELL for
 * none. CellBounds is the one geometry source that painting and hit testing share, and
 * PreferredPaletteSize uses the same constants. Hover and press are held as cell indices; changing
 * either invalidates, so OnPaint redraws the frames.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace SolraFen.Controls
{
    /// <summary>
    /// A grid of colour swatches under a "None" cell. Clicking a cell raises <see cref="Click"/>
    /// with its colour; the "None" cell gives <see cref="Color.Transparent"/>. The control sizes
    /// itself to the palette it shows.
    /// </summary>
    public class ColorPalette : Control
    {
        public delegate void ColorPaletteEventHandler(object sender, ColorPickerEventArgs e);

        /// <summary>
        /// Pixel layout; with eight columns the width is 5*2 + 8*16 + 7*3 = 159.
        /// </summary>
        private const int COLUMNS = 8;
        private const int CELL_SIZE = 16;
        private const int CELL_GAP = 3;
        private const int EDGE = 5;
        private const int NONE_HEIGHT = 20;

        /// <summary>Cell index of the "None" cell.</summary>
        private const int NONE_CELL = -1;

        /// <summary>Cell index meaning "no cell".</summary>
        private const int NO_CELL = -2;

        /// <summary>
        /// Each set holds 32 colours, four rows of eight; array order is row-major cell order.
        /// </summary>
        private static readonly Color[] DarkColors =
        {
            Color.Black, Color.DarkSlateGray, Color.DimGray, Color.Gray, Color.Maroon, Color.DarkRed, Color.Firebrick, Color.Brown,
            Color.SaddleBrown, Color.Sienna, Color.Chocolate, Color.DarkOrange, Color.DarkGoldenrod, Color.Olive, Color.OliveDrab, Color.DarkOliveGreen,
            Color.DarkGreen, Color.Green, Color.ForestGreen, Color.SeaGreen, Color.Teal, Color.DarkCyan, Color.SteelBlue, Color.DarkSlateBlue,
            Color.Navy, Color.DarkBlue, Color.MediumBlue, Color.RoyalBlue, Color.Indigo, Color.Purple, Color.DarkMagenta, Color.MediumVioletRed
        };

        private static readonly Color[] MoneyColumnColors =
        {
            Color.DarkGreen, Color.Green, Color.ForestGreen, Color.SeaGreen, Color.MediumSeaGreen, Color.LimeGreen, Color.Lime, Color.LightGreen,
            Color.DarkRed, Color.Firebrick, Color.Red, Color.Crimson, Color.IndianRed, Color.Tomato, Color.Salmon, Color.LightCoral,
            Color.DarkGoldenrod, Color.Goldenrod, Color.Gold, Color.Khaki, Color.Black, Color.DimGray, Color.Gray, Color.Silver,
            Color.Navy, Color.MediumBlue, Color.RoyalBlue, Color.DodgerBlue, Color.DeepSkyBlue, Color.SteelBlue, Color.CornflowerBlue, Color.LightSkyBlue
        };

        private Palette _defaultPalette = Palette.Dark;
        /// <summary>
        /// Kept in step with _defaultPalette; only the DefaultPalette setter changes both.
        /// </summary>
        private Color[] _colors = DarkColors;
        /// <summary>
        /// Both hold a cell index, NONE_CELL or NO_CELL; NO_CELL means nothing is hovered or
        /// pressed.
        /// </summary>
        private int _hotCell = NO_CELL;
        private int _pressedCell = NO_CELL;

        public ColorPalette()
        {
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.UserPaint | ControlStyles.ResizeRedraw, true);
            // Not selectable, so clicking a swatch inside a drop-down does not move focus to the
            // palette.
            SetStyle(ControlStyles.Selectable, false);
            BackColor = SystemColors.Menu;
            // Sized up front so a host that copies Size gets the full palette.
            Size = PreferredPaletteSize();
        }

        /// <summary>
        /// Raised when a cell is clicked, with the cell's colour. Hides <see cref="Control.Click"/>.
        /// </summary>
        public new event ColorPaletteEventHandler Click;

        /// <summary>
        /// Raised after <see cref="Click"/>, so a drop-down can close once the handlers have run.
        /// </summary>
        internal event ColorPaletteEventHandler ColorPicked;

        /// <summary>
        /// The colour set shown.
        /// </summary>
        public Palette DefaultPalette
        {
            get { return _defaultPalette; }
            set
            {
                _defaultPalette = value;
                // Any value other than MoneyColumn falls back to the dark set.
                _colors = value == Palette.MoneyColumn ? MoneyColumnColors : DarkColors;
                // Changing Size raises SizeChanged, which ColorDropDown uses to resize its host.
                Size = PreferredPaletteSize();
                Invalidate();
            }
        }

        public override Size GetPreferredSize(Size proposedSize)
        {
            // The proposed size is ignored; the palette has one fixed size per colour set.
            return PreferredPaletteSize();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            g.Clear(BackColor);

            // The "None" cell: a white swatch crossed by a red line, and the word.
            Rectangle none = CellBounds(NONE_CELL);
            g.FillRectangle(SystemBrushes.Window, none);
            // Vertically centred in the None cell: y = 5 + (20 - 16) / 2 = 7.
            var swatch = new Rectangle(none.X + 2, none.Y + (none.Height - CELL_SIZE) / 2, CELL_SIZE, CELL_SIZE);
            g.DrawRectangle(SystemPens.ControlDark, swatch.X, swatch.Y, swatch.Width - 1, swatch.Height - 1);
            using (var pen = new Pen(Color.Red, 1.5f))
            {
                g.SmoothingMode = SmoothingMode.AntiAlias;
                // Runs from the swatch's bottom-left to its top-right corner.
                g.DrawLine(pen, swatch.Left + 1, swatch.Bottom - 2, swatch.Right - 2, swatch.Top + 1);
                // Restored so the rectangles drawn after this stay crisp.
                g.SmoothingMode = SmoothingMode.Default;
            }

            // The right margin equals the swatch width, so the text is centred on the whole cell:
            // it spans x 23 to 138 of a cell from 5 to 154.
            var textBounds = new Rectangle(swatch.Right, none.Y, none.Right - swatch.Right - swatch.Width, none.Height);
            TextRenderer.DrawText(g, "None", Font, textBounds, SystemColors.WindowText, TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter | TextFormatFlags.NoPadding);
            g.DrawRectangle(SystemPens.ControlDark, none.X, none.Y, none.Width - 1, none.Height - 1);

            for (int i = 0; i < _colors.Length; i++)
            {
                Rectangle r = CellBounds(i);
                using (var brush = new SolidBrush(_colors[i]))
                {
                    g.FillRectangle(brush, r);
                }

                g.DrawRectangle(SystemPens.ControlDark, r.X, r.Y, r.Width - 1, r.Height - 1);
            }

            // The hot cell gets a frame around it.
            if (_hotCell != NO_CELL)
            {
                Rectangle hot = CellBounds(_hotCell);
                // The frame sits two pixels outside the cell, in the gap, so the cell's colour
                // stays fully visible.
                hot.Inflate(2, 2);
                // A hot cell that is also the pressed one gets the darker HotTrack frame, showing
                // a release there will pick it.
                Color frame = _pressedCell == _hotCell ? SystemColors.HotTrack : SystemColors.Highlight;
                using (var pen = new Pen(frame))
                {
                    g.DrawRectangle(pen, hot.X, hot.Y, hot.Width - 1, hot.Height - 1);
                    hot.Inflate(-1, -1);
                    g.DrawRectangle(pen, hot.X, hot.Y, hot.Width - 1, hot.Height - 1);
                }
            }

            base.OnPaint(e);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            SetHotCell(CellAt(e.Location));
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
            SetHotCell(NO_CELL);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            if (e.Button == MouseButtons.Left)
            {
                _pressedCell = CellAt(e.Location);
                Invalidate();
            }
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            int cell = CellAt(e.Location);
            // A press on one cell and a release on another picks nothing; when no cell was
            // recorded at press time, the release cell is still picked.
            bool picked = e.Button == MouseButtons.Left && cell != NO_CELL && (cell == _pressedCell || _pressedCell == NO_CELL);
            // Cleared before the events are raised, so handlers that close the drop-down leave no
            // pressed state behind.
            _pressedCell = NO_CELL;
            Invalidate();
            if (picked)
            {
                // The None cell maps to Color.Transparent.
                var args = new ColorPickerEventArgs(cell == NONE_CELL ? Color.Transparent : _colors[cell]);
                if (Click != null)
                {
                    Click(this, args);
                }

                if (ColorPicked != null)
                {
                    ColorPicked(this, args);
                }
            }
        }

        private void SetHotCell(int cell)
        {
            // Repaints only when the hovered cell changes, not on every mouse move.
            if (cell != _hotCell)
            {
                _hotCell = cell;
                Invalidate();
            }
        }

        private int Rows
        {
            // Ceiling division; 32 colours give (32 + 7) / 8 = 4 rows.
            get { return (_colors.Length + COLUMNS - 1) / COLUMNS; }
        }

        private Size PreferredPaletteSize()
        {
            int width = EDGE * 2 + COLUMNS * CELL_SIZE + (COLUMNS - 1) * CELL_GAP;
            // With four rows: 10 + 20 + 3 + 4*16 + 3*3 = 106 pixels.
            int height = EDGE * 2 + NONE_HEIGHT + CELL_GAP + Rows * CELL_SIZE + (Rows - 1) * CELL_GAP;
            return new Size(width, height);
        }

        /// <summary>
        /// The bounds of a cell; <see cref="NONE_CELL"/> is the full-width cell at the top.
        /// </summary>
        private Rectangle CellBounds(int cell)
        {
            if (cell == NONE_CELL)
            {
                return new Rectangle(EDGE, EDGE, COLUMNS * CELL_SIZE + (COLUMNS - 1) * CELL_GAP, NONE_HEIGHT);
            }

            // For example, cell 9 is row 1, column 1, at x = 5 + 19 = 24 and y = 28 + 19 = 47.
            int row = cell / COLUMNS;
            int column = cell % COLUMNS;
            int top = EDGE + NONE_HEIGHT + CELL_GAP;
            return new Rectangle(EDGE + column * (CELL_SIZE + CELL_GAP), top + row * (CELL_SIZE + CELL_GAP), CELL_SIZE, CELL_SIZE);
        }

        private int CellAt(Point pt)
        {
            // Checked first because it lies above every swatch and overlaps none of them.
            if (CellBounds(NONE_CELL).Contains(pt))
            {
                return NONE_CELL;
            }

            for (int i = 0; i < _colors.Length; i++)
            {
                Rectangle r = CellBounds(i);
                // Grown by one pixel on each side, so a click slightly off a swatch still counts;
                // only the middle pixel of each three-pixel gap hits no cell.
                r.Inflate(1, 1);
                if (r.Contains(pt))
                {
                    return i;
                }
            }

            return NO_CELL;
        }
    }
}
