using System;
using System.Drawing;

namespace SolraFen.Controls
{
    /// <summary>
    /// The colour picked in a <see cref="ColorPalette"/>. <see cref="Color.Transparent"/> means
    /// "no colour".
    /// </summary>
    public class ColorPickerEventArgs : EventArgs
    {
        private readonly Color _value;

        public ColorPickerEventArgs(Color value)
        {
            _value = value;
        }

        /// <summary>
        /// The picked colour.
        /// </summary>
        public Color Value
        {
            get { return _value; }
        }
    }
}
