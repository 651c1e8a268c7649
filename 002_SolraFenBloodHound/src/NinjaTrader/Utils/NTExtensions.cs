using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Resources;
using System.Text.RegularExpressions;
using NinjaTrader.Gui.Chart;
using NinjaTrader.Indicator;

namespace NinjaTrader.Utils
{
    /// <summary>
    /// Helpers of the add-on: file names relative to a working directory, display names of types,
    /// node icons from resources and a short warning on the chart.
    /// </summary>
    public static class NTExtensions
    {
        private const string MinorWarningTag = "MinorWarning";

        private static readonly Dictionary<Tuple<ResourceManager, string, int, bool>, Image> _dicIconCache = new Dictionary<Tuple<ResourceManager, string, int, bool>, Image>();
        private static Font _fontMinorWarning;

        #region Working directory

        /// <summary>
        /// The file within the working directory. A file name that is already rooted (on any
        /// system: "/x", "C:\x" or "\\server\x") or that already starts with the directory is
        /// returned as it is. The directory keeps its own separators, so a directory written with
        /// backslashes stays so.
        /// </summary>
        public static string AddWorkingDirectory(this string strWorkingDirectory, string strFile)
        {
            if (string.IsNullOrEmpty(strFile) || string.IsNullOrEmpty(strWorkingDirectory))
                return strFile;
            if (IsRooted(strFile) || StartsWithDirectory(strWorkingDirectory, strFile))
                return strFile;
            char last = strWorkingDirectory[strWorkingDirectory.Length - 1];
            if (last == '\\' || last == '/')
                return strWorkingDirectory + strFile;
            char separator = strWorkingDirectory.IndexOf('\\') >= 0 && strWorkingDirectory.IndexOf('/') < 0 ? '\\' : Path.DirectorySeparatorChar;
            return strWorkingDirectory + separator + strFile;
        }

        /// <summary>
        /// The file relative to the working directory when it lies within it; otherwise the file
        /// as it is. Backslashes and slashes count as the same separator and case is ignored.
        /// </summary>
        public static string StripWorkingDirectory(this string strWorkingDirectory, string strFile)
        {
            if (string.IsNullOrEmpty(strFile) || string.IsNullOrEmpty(strWorkingDirectory))
                return strFile;
            string strDirectory = NormalizeSeparators(strWorkingDirectory);
            if (!strDirectory.EndsWith("/", StringComparison.Ordinal))
                strDirectory += "/";
            if (NormalizeSeparators(strFile).StartsWith(strDirectory, StringComparison.OrdinalIgnoreCase))
                return strFile.Substring(strDirectory.Length);
            return strFile;
        }

        private static bool StartsWithDirectory(string strWorkingDirectory, string strFile)
        {
            return !ReferenceEquals(StripWorkingDirectory(strWorkingDirectory, strFile), strFile);
        }

        private static bool IsRooted(string strFile)
        {
            return strFile.StartsWith("/", StringComparison.Ordinal)
                || strFile.StartsWith(@"\\", StringComparison.Ordinal)
                || Regex.IsMatch(strFile, @"^[A-Za-z]:[\\/]")
                || Path.IsPathRooted(strFile);
        }

        private static string NormalizeSeparators(string strPath)
        {
            return strPath.Replace('\\', '/');
        }

        #endregion

        #region Types

        /// <summary>
        /// The name given by the type's own DisplayName attribute; the type's name when it has
        /// none.
        /// </summary>
        public static string GetDisplayNameFromAttributes(this Type type)
        {
            var attribute = (DisplayNameAttribute)Attribute.GetCustomAttribute(type, typeof(DisplayNameAttribute), false);
            if (attribute != null && !string.IsNullOrEmpty(attribute.DisplayName))
                return attribute.DisplayName;
            return type.Name;
        }

        #endregion

        #region Icons

        /// <summary>
        /// The node icon named strBaseName at iSize pixels: the image resource strBaseName +
        /// iSize (such as "And16"), else the image strBaseName scaled to the size; greyed when not
        /// enabled. Null when the resources hold neither. Icons are made once and shared, so
        /// callers must not dispose them.
        /// </summary>
        public static Image GetNodeIconFromResource(this ResourceManager resourceManager, string strBaseName, int iSize, bool bEnabled)
        {
            if (resourceManager == null || string.IsNullOrEmpty(strBaseName) || iSize <= 0)
                return null;
            lock (_dicIconCache)
            {
                var key = Tuple.Create(resourceManager, strBaseName, iSize, bEnabled);
                Image icon;
                if (_dicIconCache.TryGetValue(key, out icon))
                    return icon;

                Image source = GetImage(resourceManager, strBaseName + iSize) ?? GetImage(resourceManager, strBaseName);
                if (source != null)
                {
                    icon = source.Width == iSize && source.Height == iSize ? source : Scale(source, iSize);
                    if (!bEnabled)
                        icon = Grey(icon);
                }
                _dicIconCache.Add(key, icon);
                return icon;
            }
        }

        private static Image GetImage(ResourceManager resourceManager, string strName)
        {
            object resource;
            try
            {
                resource = resourceManager.GetObject(strName);
            }
            catch (MissingManifestResourceException)
            {
                return null;
            }
            if (resource is Icon)
                return ((Icon)resource).ToBitmap();
            return resource as Image;
        }

        private static Image Scale(Image source, int iSize)
        {
            var bitmap = new Bitmap(iSize, iSize);
            using (Graphics g = Graphics.FromImage(bitmap))
            {
                g.InterpolationMode = InterpolationMode.HighQualityBicubic;
                g.DrawImage(source, new Rectangle(0, 0, iSize, iSize));
            }
            return bitmap;
        }

        /// <summary>
        /// A grey, half transparent copy of the image.
        /// </summary>
        private static Image Grey(Image source)
        {
            var matrix = new ColorMatrix(new[]
            {
                new[] { 0.30f, 0.30f, 0.30f, 0f, 0f },
                new[] { 0.59f, 0.59f, 0.59f, 0f, 0f },
                new[] { 0.11f, 0.11f, 0.11f, 0f, 0f },
                new[] { 0f, 0f, 0f, 0.5f, 0f },
                new[] { 0f, 0f, 0f, 0f, 1f }
            });
            var bitmap = new Bitmap(source.Width, source.Height);
            using (Graphics g = Graphics.FromImage(bitmap))
            using (var attributes = new ImageAttributes())
            {
                attributes.SetColorMatrix(matrix);
                g.DrawImage(source, new Rectangle(0, 0, source.Width, source.Height), 0, 0, source.Width, source.Height, GraphicsUnit.Pixel, attributes);
            }
            return bitmap;
        }

        #endregion

        #region Chart

        /// <summary>
        /// Shows the text as a small orange note at the top right of the script's chart, replacing
        /// the note shown before. Remove it with RemoveDrawObject.
        /// </summary>
        public static ITextFixed DrawMinorWarning(this IndicatorBase script, string strText)
        {
            return script.DrawTextFixed(MinorWarningTag, strText, TextPosition.TopRight, Color.Orange, MinorWarningFont, Color.Transparent, Color.Transparent, 0);
        }

        private static Font MinorWarningFont
        {
            get
            {
                if (_fontMinorWarning == null)
                {
                    try
                    {
                        _fontMinorWarning = new Font("Arial", 8f);
                    }
                    catch (ArgumentException)
                    {
                        _fontMinorWarning = SystemFonts.DefaultFont;
                    }
                }
                return _fontMinorWarning;
            }
        }

        #endregion
    }
}
