using System.Windows.Forms;
using log4net;
using log4net.Appender;
using log4net.Config;
using log4net.Core;
using log4net.Repository;

namespace ZalraFen.Library
{
    #region References

    using System;
    using System.Windows;

    #endregion

    /// <summary>
    /// The local options represents information provided locally
    /// that is not controlled by the server.
    /// </summary>
    public class LocalOptions
    {
        /// <summary>
        /// The default protocol for the server.
        /// </summary>
        private static readonly string ServerProtocol = "https://";

        /// <summary>
        /// The server's human readable name.
        /// </summary>
        private string serverName;

        /// <summary>
        /// The server's URI, based on the name.
        /// </summary>
        private Uri serverUri;

        /// <summary>
        /// The server's Configuration Url.
        /// </summary>
        private Uri configurationUri;

        /// <summary>
        /// The relative zalrafen configuration URI
        /// which is also available in configuration file.
        /// </summary> 
        private string relativeConfigUri;

        /// <summary>
        /// Initializes a new instance of the <see cref="LocalOptions"/> class.
        /// </summary>
        /// <param name="defaultServerName">Default name of the server.</param>
        /// <param name="relativeConfigUri">The relative config URI.</param>
        public LocalOptions(
            string defaultServerName,
            string relativeConfigUri)
        {
            // Must be assigned before SetZalraFenServerName, because that method builds the
            // configuration URI from this value.
            this.relativeConfigUri = relativeConfigUri;
            // An invalid default name throws ArgumentException here, so no instance is created.
            this.SetZalraFenServerName(defaultServerName);
            StartMode = StartMode.Unknown;
            this.ScreenName = null;
        }

        /// <summary>
        /// Gets or sets the start mode.
        /// </summary>
        /// <value>The start mode.</value>
        public StartMode StartMode { get; set; }

        /// <summary>
        /// Gets or sets the name of the screen.
        /// </summary>
        /// <value>The name of the screen.</value>
        public string ScreenName { get; set; }

        /// <summary>
        /// Determines whether [is valid server name] [the specified server name].
        /// </summary>
        /// <param name="serverName">Name of the server.</param>
        /// <returns>Returns TRUE if [is valid server name] [the specified 
        /// server name] else false</returns>
        public static bool IsValidServerName(string serverName)
        {
            // Null is rejected here rather than throwing, so SetZalraFenServerName can report it
            // with its own message.
            if (serverName == null)
            {
                return false;
            }

            // Names of three characters or fewer are rejected; "abc" fails, "abcd" passes.
            if (serverName.Length <= 3)
            {
                return false;
            }

            // Only the space character is checked; tabs and other whitespace pass.
            if (serverName.Contains(" "))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Set the ZalraFen Server name.
        /// </summary>
        /// <param name="serverName">Name of the server.</param>
        /// <exception cref="System.ArgumentException">
        /// serverName is invalid
        /// </exception>
        public void SetZalraFenServerName(string serverName)
        {
            // Validation runs before any field is assigned, so a rejected name leaves the previous
            // server settings unchanged.
            if (!IsValidServerName(serverName))
            {
                string invalidServerNameMessage =
                    string.Format(Resources.Resources.ServerAddressInvalid, serverName);
                throw new ArgumentException(invalidServerNameMessage);
            }

            this.serverName = serverName;
            this.serverUri = new Uri(ServerProtocol + serverName);
            this.configurationUri = new Uri(this.serverUri, this.relativeConfigUri);
        }

        /// <summary>
        /// Gets the zalrafen server name.
        /// </summary>
        /// <returns>a string</returns>
        public string GetServerName()
        {
            return this.serverName;
        }

        /// <summary>
        /// Gets the zalrafen URL.
        /// </summary>
        /// <returns>an url-1</returns>
        public Uri GetServerUri()
        {
            return this.serverUri;
        }

        /// <summary>
        /// Gets the zalrafen config URL.
        /// </summary>
        /// <returns>an url-2</returns>
        public Uri GetConfigurationUri()
        {
            return this.configurationUri;
        }
    }
}
