// Stand-in for the trading platform's color serializer (not the platform itself): turns a color into text and back.
using System;
using System.Drawing;
using System.Globalization;

namespace NinjaTrader.Gui.Design
{
    /// <summary>Turns a color into text and back: named colors by name, others as "A,R,G,B".</summary>
    public static class SerializableColor
    {
        /// <summary>The text for <paramref name="color"/>: its name when named, "A,R,G,B" otherwise, "" for Color.Empty.</summary>
        public static string ToString(Color color)
        {
            if (color.IsEmpty)
            {
                return string.Empty;
            }
            if (color.IsNamedColor)
            {
                return color.Name;
            }
            return string.Format(CultureInfo.InvariantCulture, "{0},{1},{2},{3}", color.A, color.R, color.G, color.B);
        }

        /// <summary>The color for text made by ToString; also reads "R,G,B" and "#RRGGBB". Unreadable text gives Color.Empty.</summary>
        public static Color FromString(string text)
        {
            if (text == null)
            {
                return Color.Empty;
            }
            string trimmed = text.Trim();
            if (trimmed.Length == 0)
            {
                return Color.Empty;
            }

            if (trimmed.IndexOf(',') >= 0)
            {
                return FromComponents(trimmed.Split(','));
            }

            if (trimmed[0] == '#')
            {
                try
                {
                    return ColorTranslator.FromHtml(trimmed);
                }
                catch (Exception)
                {
                    return Color.Empty;
                }
            }

            return Color.FromName(trimmed);
        }

        private static Color FromComponents(string[] parts)
        {
            if (parts.Length != 3 && parts.Length != 4)
            {
                return Color.Empty;
            }
            int[] values = new int[parts.Length];
            for (int i = 0; i < parts.Length; i++)
            {
                int value;
                if (!int.TryParse(parts[i].Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out value)
                    || value < 0 || value > 255)
                {
                    return Color.Empty;
                }
                values[i] = value;
            }
            if (values.Length == 3)
            {
                return Color.FromArgb(values[0], values[1], values[2]);
            }
            return Color.FromArgb(values[0], values[1], values[2], values[3]);
        }
    }
}
