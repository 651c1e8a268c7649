using System;

namespace com.garravan.Client.Utils
{
    /// <summary>
    /// Defines an object that is used to create manual request activation files
    /// </summary>
    public class ManualRequestFile
    {
        #region Private member variables

        /// <summary>
        /// Specifies the data for the activation request
        /// </summary>
        private string requestData = "";

        /// <summary>
        /// Specifies the complete path to the request file
        /// </summary>
        private string requestFilePath = "";

        /// <summary>
        /// Specifies the URL that the client will submit the activation request to
        /// </summary>
        private string requestFormUrl = "https://licensing.example/solo/customers/ManualRequest.aspx";

        /// <summary>
        /// Specifies the markup at the top of the request file
        /// </summary>
        private string requestFileTopMarkup = requestTopMarkupBuffer();

        /// <summary>
        /// Specifies the markup at the bottom of the request file
        /// </summary>
        private string requestFileBottomMarkup = requestBottomMarkupBuffer();

        #endregion

        #region Constructors

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="requestData">Specifies the data for the activation request</param>
        /// <param name="requestFilePath">Specifies the path to save the request file in</param>
        public ManualRequestFile(string requestData, string requestFilePath)
        {
            // The values go through the properties, so a subclass reading RequestData or
            // RequestFilePath sees the same fields.
            this.RequestData = requestData;
            this.RequestFilePath = requestFilePath;
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Creates the local request file
        /// </summary>
        /// <remarks>If an error is encountered accessing the local file system or drive, the appropriate 
        /// error will be thrown when calling this method</remarks>
        public void Save()
        {
            // The file is written in three parts: top markup, then the form, then the bottom
            // markup. An existing file is overwritten, and IO errors reach the caller.
            System.IO.File.WriteAllText(requestFilePath, this.MarkupTop + this.FormMarkup + this.MarkupBottom);
        }

        /// <summary>
        /// Creates the strings buffers for the markup used in the request file
        /// </summary>
        private static string requestTopMarkupBuffer()
        {
            // The script submits the form as soon as the page loads, so opening the file posts the
            // request without a click; the button is the fallback.
            string buffer =
            "<!DOCTYPE html>" + Environment.NewLine +
            "<html xmlns=\"http://www.w3.org/1999/xhtml\" xml:lang=\"en\" lang=\"en\">" + Environment.NewLine +
            "<head>" + Environment.NewLine +
            "    <title>Manual Request</title>" + Environment.NewLine +
            "    <meta http-equiv=\"Content-Type\" content=\"text/html; charset=iso-8859-1\" />" + Environment.NewLine +
            "    <style type=\"text/css\">" + Environment.NewLine +
            "    body {" + Environment.NewLine +
            "        font-family: Verdana, Sans-Serif;" + Environment.NewLine +
            "        font-size: 10pt;" + Environment.NewLine +
            "    }" + Environment.NewLine +
            "    </style>" + Environment.NewLine +
            "    <script type=\"text/javascript\">" + Environment.NewLine +
            "        window.onload = function() {" + Environment.NewLine +
            "            var form = document.getElementById(\"ManualRequestForm\");" + Environment.NewLine +
            Environment.NewLine +
            "            if (null != form)" + Environment.NewLine +
            "                form.submit();" + Environment.NewLine +
            "        }" + Environment.NewLine +
            "    </script>" + Environment.NewLine +
            "</head>" + Environment.NewLine +
            "<body>" + Environment.NewLine +
            "<p>If you are not prompted to download shortly, please click the Download button below.</p>" + Environment.NewLine;

            return buffer;
        }

        /// <summary>
        /// Creates the strings buffers for the markup used in the request file
        /// </summary>
        private static string requestBottomMarkupBuffer()
        {
            string buffer =
            Environment.NewLine +
            "</body>" + Environment.NewLine +
            "</html>";

            return buffer;
        }

        /// <summary>
        /// Escapes the input for display in an HTML file
        /// </summary>
        /// <param name="input">The string to escape</param>
        /// <returns>The escaped string</returns>
        private static string escapeHtml(string input)
        {
            // The ampersand must be replaced first; otherwise the '&' in the entities added
            // afterwards would itself be escaped again. Quotes are left alone, which is enough
            // inside element text such as the textarea.
            return input.Replace("&", "&amp;").Replace("<", "&lt;").Replace(">", "&gt;");
        }

        #endregion

        #region Public properties

        /// <summary>
        /// Gets the markup for the form portion of the request file
        /// </summary>
        protected virtual string FormMarkup
        {
            get
            {
                // The URL is inserted into the attribute without escaping, so it must not contain
                // a double quote. The form id must stay "ManualRequestForm" for the onload script
                // to find it, and the field name "xmlRequest" is what gets posted.
                return "<form method=\"post\" action=\"" + this.RequestFormUrl + "\" id=\"ManualRequestForm\"> " + Environment.NewLine +
                    "<textarea id=\"xmlRequest\" name=\"xmlRequest\" style=\"display: none; visibility: hidden;\">" + escapeHtml(requestData) + "</textarea>" + Environment.NewLine +
                    "     <input type=\"submit\" value=\"Download\" />" + Environment.NewLine +
                    "</form>";
            }
        }

        /// <summary>
        /// Gets or sets the markup for the bottom portion of the request file
        /// </summary>
        public virtual string MarkupBottom
        {
            get
            {
                return requestFileBottomMarkup;
            }
            set
            {
                requestFileBottomMarkup = value;
            }
        }

        /// <summary>
        /// Gets or sets the markup for the top portion of the request file
        /// </summary>
        public virtual string MarkupTop
        {
            get
            {
                return requestFileTopMarkup;
            }
            set
            {
                requestFileTopMarkup = value;
            }
        }

        /// <summary>
        /// Gets or sets the data for the activation request
        /// </summary>
        public string RequestData
        {
            get
            {
                return requestData;
            }
            set
            {
                requestData = value;
            }
        }

        /// <summary>
        /// Gets or sets the path to save the request file in
        /// </summary>
        public string RequestFilePath
        {
            get
            {
                return requestFilePath;
            }
            set
            {
                requestFilePath = value;
            }
        }

        /// <summary>
        /// Gets or sets the URL that the client will submit the activation request to
        /// </summary>
        public virtual string RequestFormUrl
        {
            get
            {
                return requestFormUrl;
            }
            set
            {
                requestFormUrl = value;
            }
        }

        #endregion
    }
}
