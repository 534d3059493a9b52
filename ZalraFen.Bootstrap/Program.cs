/*
 * Checks the command-line arguments, passes them to UpgradeManager and returns its ReturnCode as
 * the process exit code, logging through log4net. The assembly attribute tells log4net to read its
 * settings from the application configuration file. Any exception that escapes the upgrade becomes
 * -999.
 */
[assembly: log4net.Config.XmlConfigurator]

namespace ZalraFen.Bootstrap
{
    using System;
    using System.Globalization;
    using System.Reflection;
    using log4net;

    internal class Program
    {
        private static readonly ILog Logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        public static int Main(string[] args)
        {
            Logger.Info(string.Format(CultureInfo.InvariantCulture, "Bootstrap application called with args: {0}", string.Join(" ", args)));

            // Fewer than five arguments stops the run at once with -504. Arguments after the fifth
            // are ignored.
            if (args.Length < 5)
            {
                Logger.Error("Incorrect number of parameters passed to the upgrade application");
                return (int)ReturnCode.IncorrectNumberOfInputParameters;
            }

            var returnCode = ReturnCode.UnexpectedException;
            try
            {
                // expected input arguments
                // desiredVersion ie "Win_1.2.2"
                // deviceId ie "<device-id>"
                // deviceKey ie "<device-key>"
                // baseUrl ie "https://www.example.com/ChangeServerVersion.html"
                // pathToExeFile

                var desiredVersion = args[0];
                var deviceId = args[1];
                var deviceKey = args[2];
                var baseUrl = args[3];
                var pathToExeFile = args[4];

                // This is only a prefix check: "Win_1.2.2" and "WINDOWS" both pass, while "1.2.2"
                // or a blank value returns -506 before any download is tried.
                if (string.IsNullOrWhiteSpace(desiredVersion) || !desiredVersion.StartsWith("win", StringComparison.OrdinalIgnoreCase))
                {
                    Logger.Error(string.Format(CultureInfo.InvariantCulture, "Desired version in unexpected format '{0}'", desiredVersion));
                    return (int)ReturnCode.VersionNumberUnexpectedFormat;
                }

                // The constructor reads the file path and the entry assembly's location, so a
                // malformed path throws here and is reported as -999.
                var upgradeManager = new UpgradeManager(baseUrl, pathToExeFile, deviceId, deviceKey);
                returnCode = upgradeManager.Upgrade(desiredVersion);
            }
            catch (Exception exception)
            {
                returnCode = ReturnCode.UnexpectedException;
                Logger.Error(exception.Message, exception);
            }

            // Failure codes from the argument checks return early and skip this log line. Only
            // codes from Upgrade or the catch block are logged here.
            if (returnCode != ReturnCode.Success)
            {
                Logger.Error(string.Format(CultureInfo.InvariantCulture, "Error during upgrade - result code = '{0}'", returnCode));
            }

            return (int)returnCode;
        }
    }
}
