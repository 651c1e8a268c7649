using System;

namespace SolraFen.Utils
{
    /// <summary>
    /// A file to save with an error report. Put it in Exception.Data; ErrorReport writes its
    /// bytes beside the report under its file name. Serializable, as Exception.Data requires.
    /// </summary>
    [Serializable]
    public class ErrorReportFileAttachment
    {
        private readonly byte[] _data;
        private readonly string _strFileName;

        public ErrorReportFileAttachment(byte[] data, string fileName)
        {
            if (data == null)
                throw new ArgumentNullException("data");
            _data = data;
            _strFileName = string.IsNullOrEmpty(fileName) ? "attachment.dat" : fileName;
        }

        internal byte[] Data
        {
            get { return _data; }
        }

        internal string FileName
        {
            get { return _strFileName; }
        }
    }
}
