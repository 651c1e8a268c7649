using System;
using System.Text;

namespace SolraFen.Utils
{
    /// <summary>
    /// Text helpers.
    /// </summary>
    public static class TextUtils
    {
        /// <summary>
        /// Reads a letter name as a zero-based index, counting like spreadsheet columns: A is 0,
        /// Z is 25, AA is 26. Letters may be upper or lower case. Returns -1 for text that is not
        /// made of letters A to Z alone, or is too long to fit an int.
        /// </summary>
        public static int ConvertAlphaToInt(string text)
        {
            if (text == null)
                return -1;
            string strLetters = text.Trim();
            if (strLetters.Length == 0)
                return -1;

            long lValue = 0;
            foreach (char c in strLetters)
            {
                char upper = char.ToUpperInvariant(c);
                if (upper < 'A' || upper > 'Z')
                    return -1;
                lValue = lValue * 26 + (upper - 'A' + 1);
                if (lValue - 1 > int.MaxValue)
                    return -1;
            }
            return (int)(lValue - 1);
        }

        /// <summary>
        /// Writes a zero-based index as an upper-case letter name, the inverse of
        /// <see cref="ConvertAlphaToInt"/>: 0 is A, 25 is Z, 26 is AA.
        /// </summary>
        public static string ConvertIntToAlphabet(int index)
        {
            if (index < 0)
                throw new ArgumentOutOfRangeException("index", index, "The index must not be negative.");

            StringBuilder sb = new StringBuilder();
            long lRemaining = (long)index + 1;
            while (lRemaining > 0)
            {
                lRemaining--;
                sb.Insert(0, (char)('A' + (int)(lRemaining % 26)));
                lRemaining /= 26;
            }
            return sb.ToString();
        }
    }
}
