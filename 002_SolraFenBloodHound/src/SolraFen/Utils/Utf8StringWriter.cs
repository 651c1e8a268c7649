using System.IO;
using System.Text;

namespace SolraFen.Utils
{
    /// <summary>
    /// A StringWriter that reports UTF-8, so an XmlWriter over it declares encoding="utf-8"
    /// instead of utf-16.
    /// </summary>
    public class Utf8StringWriter : StringWriter
    {
        private static readonly Encoding _utf8NoBom = new UTF8Encoding(false);

        public override Encoding Encoding
        {
            get { return _utf8NoBom; }
        }
    }
}
