using System.Xml.XPath;

namespace ZalraFen.Library.BusinessObjects
{
    #region References
    #endregion

    /// <summary>
    /// This class will hold the response from the server.
    /// </summary>
    public class Response
    {
        #region Properties

        /// <summary>
        /// Gets or sets a value indicating whether this response 
        /// was success.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance success; otherwise, <c>false</c>.
        /// </value>
        public bool IsSuccess { get; set; }

        /// <summary>
        /// Gets or sets the response string.
        /// </summary>
        /// <value>The response string.</value>
        public string ResponseString { get; set; }

        /// <summary>
        /// Gets or sets the response XML.
        /// </summary>
        /// <value>The response XML.</value>
        public IXPathNavigable ResponseXml { get; set; }

        /// <summary>
        /// Gets or sets the error message.
        /// </summary>
        /// <value>The error message.</value>
        public string ErrorMessage { get; set; }
        #endregion
    }
}
