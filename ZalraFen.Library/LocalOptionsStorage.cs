/*
 * Saves a LocalOptions object to an XML file and loads it back. The server name, start mode and
 * screen name are stored as child elements of a localOptions root. Start modes are written as
 * lowercase strings by GetValueFor and parsed back by GetModeFor. Both file methods log exceptions
 * through the injected logger instead of throwing, so callers never see a failed write or read.
 */
using System;
using System.IO;
using System.Text;
using System.Xml;

using ZalraFen.Library.EventLogging;

namespace ZalraFen.Library
{
    public class LocalOptionsStorage
    {
        /// <summary>
        /// Stored start mode strings. They convert back through GetModeFor only on an exact,
        /// case-sensitive match.
        /// </summary>
        private static readonly string FullScreenValue = "full-screen";
        private static readonly string WindowValue = "window";
        private static readonly string UnknownValue = "unknown";

        /// <summary>
        /// Element names in the saved file. ReadFromFile joins them into paths such as
        /// localOptions/serverName.
        /// </summary>
        private static readonly string LocalOptionsTag = "localOptions";
        private static readonly string ServerNameTag = "serverName";
        private static readonly string StartModeTag = "startMode";
        private static readonly string ScreenNameTag = "screenName";

        private IEventLogger logger;

        public LocalOptionsStorage(IEventLogger logger)
        {
            this.logger = logger;
        }

        public void WriteToFile(LocalOptions options, string file)
        {
            try
            {
                // **** DO NOT CHANGE TAGS ****
                // these tags correspond to elements in the Windows Player XML file

                var document = new XmlDocument();
                // The declaration names UTF-8, which matches the UTF8 StreamWriter used to save
                // the document.
                var declarationNode = document.CreateXmlDeclaration("1.0", "UTF-8", null);
                document.AppendChild(declarationNode);

                // AppendChild returns the node it appended, so each element is created and
                // attached in one step.
                var root = document.AppendChild(document.CreateElement(LocalOptionsTag));

                var serverNameElement = (XmlElement)root.AppendChild(document.CreateElement(ServerNameTag));
                serverNameElement.InnerText = options.GetServerName();

                var startModeElement = (XmlElement)root.AppendChild(document.CreateElement(StartModeTag));
                startModeElement.InnerText = GetValueFor(options.StartMode);

                var screenNameElement = (XmlElement)root.AppendChild(document.CreateElement(ScreenNameTag));
                screenNameElement.InnerText = options.ScreenName;

                // Passing false overwrites any existing file instead of appending to it.
                using (var textWriter = new StreamWriter(file, false, Encoding.UTF8))
                {
                    document.Save(textWriter);
                }
            }
            catch (Exception ex)
            {
                this.logger.LogError(ex);
            }
        }

        public void ReadFromFile(string file, LocalOptions options)
        {
            try
            {
                // A missing file leaves every option at its current value.
                if (!File.Exists(file))
                {
                    return;
                }

                var document = new XmlDocument();
                // With the resolver cleared, loading does not fetch external resources, such as a
                // DTD, that the file refers to.
                document.XmlResolver = null;
                document.Load(file);

                // Server Name
                var serverNameNode = document.SelectSingleNode(LocalOptionsTag + "/" + ServerNameTag);
                if (serverNameNode != null)
                {
                    // If SetZalraFenServerName throws, the error is logged here on its own, so the
                    // start mode and screen name are still read.
                    try
                    {
                        options.SetZalraFenServerName(serverNameNode.InnerText);
                    }
                    catch (Exception ex)
                    {
                        this.logger.LogError(ex);
                    }
                }


                // Start Mode
                var startModeNode = document.SelectSingleNode(LocalOptionsTag + "/" + StartModeTag);
                if (startModeNode != null)
                {
                    // Any value that is not exactly full-screen or window, such as Full-Screen or
                    // unknown, sets Unknown.
                    options.StartMode = GetModeFor(startModeNode.InnerText);
                }

                var screenNameNode = document.SelectSingleNode(LocalOptionsTag + "/" + ScreenNameTag);
                if (screenNameNode != null)
                {
                    options.ScreenName = screenNameNode.InnerText;
                }
            }
            catch (Exception ex)
            {
                // Errors such as a malformed file are logged, and any options already applied stay
                // applied.
                this.logger.LogError(ex);
            }
        }

        /// <summary>
        /// Any mode other than FullScreen and Window is written as unknown.
        /// </summary>
        public string GetValueFor(StartMode mode)
        {
            switch (mode)
            {
                case StartMode.FullScreen:
                    return FullScreenValue;
                case StartMode.Window:
                    return WindowValue;
                default:
                    return UnknownValue;
            }
        }

        public StartMode GetModeFor(string value)
        {
            // The comparison is exact and case-sensitive. A null value throws.
            if (value.Equals(FullScreenValue))
            {
                return StartMode.FullScreen;
            }
            else if (value.Equals(WindowValue))
            {
                return StartMode.Window;
            }
            else
            {
                return StartMode.Unknown;
            }
        }
    }
}
