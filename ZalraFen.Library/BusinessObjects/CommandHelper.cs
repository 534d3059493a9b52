namespace ZalraFen.Library.BusinessObjects
{
    #region References

    using System;
    using System.Collections.Generic;
    using System.Configuration;
    using System.Drawing;
    using System.Drawing.Imaging;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Web.UI;
    using System.Windows.Forms;
    using Microsoft.Win32;
    using ZalraFen.Library.Resources;
    using ZalraFen.Library.SerializationObject;
    using ZalraFen.Library.UtilityHelpers;

    #endregion

    /// <summary>
    /// This class holds the commands that should be handled
    /// by the sign player
    /// </summary>
    public sealed class CommandHelper
    {
        #region Constructors

        /// <summary>
        /// Prevents a default instance of the <see cref="CommandHelper" /> 
        /// class from being created.
        /// </summary>
        private CommandHelper()
        {
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Processes the command.
        /// </summary>
        /// <param name="command">The command.</param>
        /// <param name="stateManager">The state manager.</param>
        public static void ProcessCommand(Command command, ZalrafenStateManager stateManager)
        {
            if (stateManager == null)
            {
                throw new ArgumentNullException("stateManager");
            }

            if (command != null &&
                !string.IsNullOrEmpty(command.CommandName))
            {
                stateManager.LogWarning(string.Format(CultureInfo.InvariantCulture, Resources.CommandReceivedMsg, command.CommandName));

                if (command.CommandName.ToUpperInvariant().Equals(
                    ConfigCommand.Reboot.ToString().ToUpperInvariant()) ||
                    command.CommandName.ToUpperInvariant().Equals(
                    ConfigCommand.Restart.ToString().ToUpperInvariant()))
                {
                    stateManager.LogWarning(Resources.ApplicationRestart);
                    ZalrafenStateManager.RestartApp();
                }

                if (command.CommandName.ToUpperInvariant().Equals(
                    ConfigCommand.Unregister.ToString().ToUpperInvariant()))
                {
                    stateManager.UnregisterDevice();
                }

                if (command.CommandName.ToUpperInvariant().Equals(
                    ConfigCommand.Screenshot.ToString().ToUpperInvariant()))
                {
                    string screenShotFile = stateManager.ApplicationConfiguration.ImagesFolder +
                            stateManager.ApplicationConfiguration.ScreenshotFile;

                    CaptureScreen(0, 0, 0, 0, Screen.PrimaryScreen.Bounds.Size,
                        screenShotFile);

                    if (File.Exists(screenShotFile))
                    {
                        UploadFile(stateManager, screenShotFile,
                            stateManager.ApplicationConfiguration.ScreenshotFile);
                        File.Delete(screenShotFile);
                    }
                }

                if (command.CommandName.ToUpperInvariant().Equals(
                    ConfigCommand.Diagnostics.ToString().ToUpperInvariant()))
                {
                    string diagnosticsFile = stateManager.ApplicationConfiguration.ImagesFolder +
                            stateManager.ApplicationConfiguration.DiagnosticsFile;
                    PrepareDiagnostics(diagnosticsFile, stateManager);

                    if (File.Exists(diagnosticsFile))
                    {
                        UploadFile(stateManager, diagnosticsFile,
                            stateManager.ApplicationConfiguration.DiagnosticsFile);
                        File.Delete(diagnosticsFile);
                    }
                }
            }
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Capture the screen via bit blitting (peek blitting)
        /// </summary>
        /// <param name="sourceX">the source x</param>
        /// <param name="sourceY">the source y</param>
        /// <param name="destX">the destination x</param>
        /// <param name="destY">the destination y</param>
        /// <param name="regionSize">Size of the region</param>
        /// <param name="fileName">Name of the file.</param>
        private static void CaptureScreen(int sourceX, int sourceY, 
            int destX, int destY, Size regionSize, string fileName)
        {
            using (var bmpScreenGrab = new Bitmap(regionSize.Width, 
                regionSize.Height))
            {
                using (Graphics backgroundGraphics = Graphics.FromImage(bmpScreenGrab))
                {
                    backgroundGraphics.CopyFromScreen(sourceX, sourceY,
                        destX, destY, regionSize);
                }

                bmpScreenGrab.Save(fileName);
            }
        }

        /// <summary>
        /// Uploads the file to server.
        /// </summary>
        /// <param name="stateManager">The state manager.</param>
        /// <param name="filePath">The file path.</param>
        /// <param name="fileName">Name of the file.</param>
        private static void UploadFile(ZalrafenStateManager stateManager, string filePath,
            string fileName)
        {
            byte[] array = File.ReadAllBytes(filePath);

            var parameters = new Dictionary<string, string>();
            parameters.Add("action", Resources.Upload);
            parameters.Add("device_id", stateManager.Configuration.DeviceId.ToString(CultureInfo.InvariantCulture));
            parameters.Add("device_key", stateManager.Configuration.DeviceKey.ToString(CultureInfo.InvariantCulture));
            parameters.Add("filename", fileName);

            var response = NetworkManager.UploadFilesToServer(
                stateManager.Configuration.RuntimeConfigurationUri(),
                parameters,
                filePath, array);
            if (!string.IsNullOrEmpty(response.ErrorMessage))
            {
                stateManager.LogError(response.ErrorMessage);
            }

            if (response.IsSuccess)
            {
                stateManager.LogWarning(string.Format(
                    CultureInfo.InvariantCulture,
                    Resources.ScreenshotDiagnosticUpload,
                    fileName));
            }
        }

        /// <summary>
        /// Prepares the diagnostics.
        /// </summary>
        /// <param name="fileName">Name of the file.</param>
        /// <param name="stateManager">The state manager.</param>
        private static void PrepareDiagnostics(string fileName, ZalrafenStateManager stateManager)
        {
            using (var writer = new StringWriter(CultureInfo.InvariantCulture))
            {
                var htmlWriter = new HtmlTextWriter(writer);
                htmlWriter.RenderBeginTag(HtmlTextWriterTag.Html);
                htmlWriter.AddAttribute("style", "color:black;background-color:white");
                htmlWriter.RenderBeginTag(HtmlTextWriterTag.Body);

                htmlWriter.RenderBeginTag(HtmlTextWriterTag.H1);
                htmlWriter.Write("Diagnostics");
                htmlWriter.RenderEndTag();

                htmlWriter.RenderBeginTag(HtmlTextWriterTag.H2);
                htmlWriter.Write("Errors");
                htmlWriter.RenderEndTag();
                htmlWriter.RenderBeginTag(HtmlTextWriterTag.Table);
                if (stateManager.Logger.ErrorMessages.Count > 0)
                {
                    foreach (string error in stateManager.Logger.ErrorMessages.Reverse())
                    {
                        htmlWriter.RenderBeginTag(HtmlTextWriterTag.Tr);
                        htmlWriter.RenderBeginTag(HtmlTextWriterTag.Td);
                        htmlWriter.Write(error);
                        htmlWriter.RenderEndTag();
                        htmlWriter.RenderEndTag();
                    }
                }

                htmlWriter.RenderEndTag();

                htmlWriter.RenderBeginTag(HtmlTextWriterTag.H2);
                htmlWriter.Write("Warnings");
                htmlWriter.RenderEndTag();
                htmlWriter.RenderBeginTag(HtmlTextWriterTag.Table);
                if (stateManager.Logger.WarningMessages.Count > 0)
                {
                    foreach (string error in stateManager.Logger.WarningMessages.Reverse())
                    {
                        htmlWriter.RenderBeginTag(HtmlTextWriterTag.Tr);
                        htmlWriter.RenderBeginTag(HtmlTextWriterTag.Td);
                        htmlWriter.Write(error);
                        htmlWriter.RenderEndTag();
                        htmlWriter.RenderEndTag();
                    }
                }

                htmlWriter.RenderEndTag();

                htmlWriter.RenderBeginTag(HtmlTextWriterTag.H2);
                htmlWriter.Write("Info");
                htmlWriter.RenderEndTag();
                htmlWriter.RenderBeginTag(HtmlTextWriterTag.Table);
                if (stateManager.Logger.InformationMessages.Count > 0)
                {
                    foreach (string error in stateManager.Logger.InformationMessages.Reverse())
                    {
                        htmlWriter.RenderBeginTag(HtmlTextWriterTag.Tr);
                        htmlWriter.RenderBeginTag(HtmlTextWriterTag.Td);
                        htmlWriter.Write(error);
                        htmlWriter.RenderEndTag();
                        htmlWriter.RenderEndTag();
                    }
                }

                htmlWriter.RenderEndTag();

                htmlWriter.RenderBeginTag(HtmlTextWriterTag.H2);
                htmlWriter.Write("System Info");
                htmlWriter.RenderEndTag();
                htmlWriter.Write(GetSystemInfo());
                htmlWriter.RenderEndTag();

                htmlWriter.RenderEndTag();

                File.WriteAllText(fileName, writer.ToString());
            }
        }

        /// <summary>
        /// Gets the system info.
        /// </summary>
        /// <returns>Gets the OS info.</returns>
        private static string GetSystemInfo()
        {
            string name = string.Empty;
            const string ControlPanelKey =
                @"SOFTWARE\Wow6432Node\Microsoft\Windows NT\CurrentVersion";
            RegistryKey localMachineRegistry = Registry.LocalMachine;
            RegistryKey subKey = localMachineRegistry.OpenSubKey(ControlPanelKey);
            if (subKey != null)
            {
                name = Convert.ToString(subKey.GetValue("ProductName"), 
                    CultureInfo.InvariantCulture);
                subKey.Close();
            }

            var osVersion = Environment.OSVersion;

            name = string.Format(CultureInfo.InvariantCulture,
                "<pre>{0} {1}</pre>", name, osVersion.VersionString);
            return name;
        }
        #endregion
    }
}
