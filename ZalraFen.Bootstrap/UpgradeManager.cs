/*
 * Downloads a versioned zip over HTTPS, extracts it into a temporary folder inside the application
 * folder, and kills running instances of the target executable. It then copies the extracted files
 * over the application folder, runs a top-level batch file from the package if there is one,
 * restarts the executable, and deletes the download, the batch file and the temporary folder.
 * Upgrade runs these steps in this fixed order and stops at the first one that does not return
 * Success. The steps share state through fields: Upgrade sets the zip name, ExtractFiles sets the
 * temporary path and CopyFiles sets the batch file, and CleanUp later reads all three. Exceptions
 * that a step does not catch go up to the caller.
 */
namespace ZalraFen.Bootstrap
{
    using System;
    using System.Diagnostics;
    using System.Globalization;
    using System.IO;
    using System.IO.Compression;
    using System.Linq;
    using System.Net;
    using System.Reflection;
    using System.Text;
    using System.Threading;
    using System.Web;
    using log4net;

    internal class UpgradeManager
    {
        private static readonly ILog Logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// Folder of the running bootstrapper. It holds the Download folder, and CopyAll never
        /// copies into it.
        /// </summary>
        private readonly DirectoryInfo currentExeFolder;
        private readonly string baseUrl = string.Empty;
        private readonly string applicationFolder = string.Empty;
        private readonly string deviceId = string.Empty;
        private readonly string deviceKey = string.Empty;
        private readonly string downloadedZipFolder = string.Empty;
        private readonly string playerExeName = string.Empty;
        private string downloadedZipFileName = string.Empty;
        /// <summary>
        /// Stays null unless the package had a top-level .bat file and a file with the same name
        /// was found in the application folder after copying.
        /// </summary>
        private FileInfo postDeployBatchFile;
        /// <summary>
        /// Stays empty until ExtractFiles runs. CleanUp skips deleting the folder while it is
        /// blank.
        /// </summary>
        private string tempExtractPath = string.Empty;

        /// <summary>
        /// Splits the executable path, so "C:\App\Player.exe" gives the application folder "C:\App"
        /// and the name "Player.exe". The file does not have to exist at this point.
        /// </summary>
        public UpgradeManager(string baseUrl, string applicationExeFullPath, string deviceId, string deviceKey)
        {
            var file = new FileInfo(applicationExeFullPath);
            this.applicationFolder = file.Directory.FullName;
            this.playerExeName = file.Name;
            this.baseUrl = baseUrl;
            this.deviceId = deviceId;
            this.deviceKey = deviceKey;
            // CodeBase is a file URI, so it is converted to a local path to find the
            // bootstrapper's own folder.
            this.currentExeFolder = new DirectoryInfo(Path.GetDirectoryName(new Uri(Assembly.GetEntryAssembly().CodeBase).LocalPath));
            this.downloadedZipFolder = Path.Combine(this.currentExeFolder.FullName, "Download/");
        }

        public ReturnCode Upgrade(string desiredVersion)
        {
            Logger.Info(string.Format(CultureInfo.InvariantCulture, "Call made to upgrade to version {0}", desiredVersion));

            // For example, "Win_1.2.2" gives "WindowsPlayer_Win_1.2.2.zip". Download, ExtractFiles
            // and CleanUp all build the zip path from this field.
            this.downloadedZipFileName = string.Format(CultureInfo.InvariantCulture, "WindowsPlayer_{0}.zip", desiredVersion);

            var retVal = Download(desiredVersion);

            if (retVal == ReturnCode.Success)
            {
                retVal = this.ExtractFiles();
            }

            if (retVal == ReturnCode.Success)
            {
                retVal = KillApplication();
            }

            if (retVal == ReturnCode.Success)
            {
                retVal = this.CopyFiles();
            }

            if (retVal == ReturnCode.Success)
            {
                retVal = this.RestartApplication();
            }

            if (retVal == ReturnCode.Success)
            {
                retVal = this.CleanUp();
            }

            return retVal;
        }

        /// <summary>
        /// Runs the batch file hidden and blocks until it exits. Its exit code is not checked. A
        /// null argument only logs a warning.
        /// </summary>
        private static void ExecuteBatchFile(FileInfo batchFile)
        {
            if (batchFile != null)
            {
                var startInfo = new ProcessStartInfo(batchFile.FullName);
                startInfo.WindowStyle = ProcessWindowStyle.Hidden;

                var process = Process.Start(startInfo);
                process.WaitForExit();
                process.Close();
            }
            else
            {
                Logger.Warn("Called ExecuteBatchFile passing in null parameter");
            }
        }

        /// <summary>
        /// The query is appended directly to baseUrl, so baseUrl should not already contain a
        /// query. Each value is URL-encoded: a device id of "a b" becomes "device_id=a+b".
        /// </summary>
        private ReturnCode Download(string versionNumber)
        {
            var downloadUrl = new StringBuilder();
            downloadUrl.Append(this.baseUrl);
            downloadUrl.AppendFormat("?device_id={0}", HttpUtility.UrlEncode(this.deviceId));
            downloadUrl.AppendFormat("&device_key={0}", HttpUtility.UrlEncode(this.deviceKey));
            downloadUrl.Append("&action=windowsClient");
            downloadUrl.AppendFormat("&version={0}", HttpUtility.UrlEncode(versionNumber));

            Uri finalUri = null;

            if (!Uri.TryCreate(downloadUrl.ToString(), UriKind.Absolute, out finalUri) || finalUri.Scheme != Uri.UriSchemeHttps)
            {
                return ReturnCode.IncorrectBaseDownloadUrl;
            }

            var folderToDownloadTo = this.downloadedZipFolder;

            if (!Directory.Exists(folderToDownloadTo))
            {
                Directory.CreateDirectory(folderToDownloadTo);
            }

            var fullPathToDownloadedFile = Path.Combine(folderToDownloadTo, this.downloadedZipFileName);

            try
            {
                using (var webClient = new WebClient())
                {
                    // Any failure, including an HTTP error status that WebClient throws as an
                    // exception, maps to -502.
                    webClient.DownloadFile(finalUri, fullPathToDownloadedFile);
                }
            }
            catch (Exception exception)
            {
                Logger.Error(exception.Message, exception);

                return ReturnCode.ErrorDownloadingZipFile;
            }

            Logger.Info("Download call successful");
            return ReturnCode.Success;
        }

        /// <summary>
        /// Matches process names case-insensitively against the executable name without its
        /// extension and against its ".vshost" variant. For example, "Player.exe" matches "Player"
        /// and "Player.vshost".
        /// </summary>
        private ReturnCode KillApplication()
        {
            var processName = Path.GetFileNameWithoutExtension(this.playerExeName);
            var debugProcessName = processName + ".vshost";

            var processes = Process.GetProcesses()
                .Where(p =>
                {
                    try
                    {
                        return p.ProcessName.Equals(processName, StringComparison.OrdinalIgnoreCase) || p.ProcessName.Equals(debugProcessName, StringComparison.OrdinalIgnoreCase);
                    }
                    catch (InvalidOperationException)
                    {
                        // the process ended while the list was read
                        return false;
                    }
                })
                .ToList();

            foreach (var process in processes)
            {
                // Kill does not wait for the process to exit, which is why CopyFiles polls the
                // file lock. If Kill throws, for example when access is denied, the exception goes
                // up to Program.
                process.Kill();
            }

            Logger.Info("KillApplication call successful");
            return ReturnCode.Success;
        }

        /// <summary>
        /// Tries to open the executable for read-write with no sharing. An IOException means
        /// another handle still holds it. A missing file throws FileNotFoundException, which is an
        /// IOException, so it also counts as locked.
        /// </summary>
        private bool IsExeLocked()
        {
            var isLocked = false;

            FileStream stream = null;
            try
            {
                var file = new FileInfo(Path.Combine(this.applicationFolder, this.playerExeName));
                stream = file.Open(FileMode.Open, FileAccess.ReadWrite, FileShare.None);
            }
            catch (IOException)
            {
                isLocked = true;
            }
            finally
            {
                if (stream != null)
                {
                    stream.Close();
                }
            }

            return isLocked;
        }

        /// <summary>
        /// Each call extracts into a new folder named with a GUID. ExtractToDirectory fails if a
        /// target file already exists, and the unique name means no old files are there.
        /// </summary>
        private ReturnCode ExtractFiles()
        {
            var filePath = Path.Combine(this.downloadedZipFolder, this.downloadedZipFileName);

            if (!File.Exists(filePath))
            {
                return ReturnCode.DownloadedZipFileNotFound;
            }

            try
            {
                // first extract to a temp location to avoid files being locked
                this.tempExtractPath = Path.Combine(this.applicationFolder, Guid.NewGuid().ToString());
                ZipFile.ExtractToDirectory(filePath, this.tempExtractPath);
            }
            catch (Exception exception)
            {
                Logger.Error(exception.Message, exception);

                return ReturnCode.ErrorExtractingZipFileContents;
            }

            Logger.Info("ExtractFiles call successful");
            return ReturnCode.Success;
        }

        private ReturnCode CopyFiles()
        {
            var checkCount = 0;

            // checkCount runs from 0 to 5, so there are at most six one-second waits. After the
            // sixth, the copy is tried even if the file is still locked.
            while (this.IsExeLocked() && checkCount <= 5)
            {
                Logger.Info("Sleeping for 1000ms to allow file handles to be released");
                Thread.Sleep(1000);
                checkCount++;
            }

            try
            {
                var tempExtractDirectory = new DirectoryInfo(this.tempExtractPath);
                var applicationDirectory = new DirectoryInfo(this.applicationFolder);

                // The source is the temporary folder inside the application folder. CopyAll only
                // walks the source tree, so it never copies the temporary folder into itself.
                this.CopyAll(tempExtractDirectory, applicationDirectory);

                // first see if there is a batch file we need to execute, and if so copy
                // to the application folder and then execute
                var batchFile = tempExtractDirectory.GetFiles("*.bat", SearchOption.TopDirectoryOnly).FirstOrDefault();
                if (batchFile != null)
                {
                    // The batch file is looked up again by exact, case-sensitive name in the
                    // application folder. This way the copy that runs is the one that was just
                    // copied there, and CleanUp later deletes that same file.
                    this.postDeployBatchFile = applicationDirectory.GetFiles("*.bat", SearchOption.TopDirectoryOnly).Where(fi => fi.Name == batchFile.Name).FirstOrDefault();

                    ExecuteBatchFile(this.postDeployBatchFile);
                }
            }
            catch (Exception exception)
            {
                Logger.Error(exception.Message, exception);
                return ReturnCode.ErrorCopyingExtractedFiles;
            }

            Logger.Info("CopyFiles call successful");
            return ReturnCode.Success;
        }

        /// <summary>
        /// Starts the executable without waiting for it. A failure to start throws and goes up to
        /// Program.
        /// </summary>
        private ReturnCode RestartApplication()
        {
            var startInfo = new ProcessStartInfo(Path.Combine(this.applicationFolder, this.playerExeName));
            Process.Start(startInfo);

            Logger.Info("RestartApplication call successful");
            return ReturnCode.Success;
        }

        private ReturnCode CleanUp()
        {
            var downloadedZipFile = Path.Combine(this.downloadedZipFolder, this.downloadedZipFileName);
            // File.Delete does not throw when the file is already gone.
            File.Delete(downloadedZipFile);

            if (this.postDeployBatchFile != null)
            {
                this.postDeployBatchFile.Delete();
            }

            if (!string.IsNullOrWhiteSpace(this.tempExtractPath))
            {
                try
                {
                    Directory.Delete(this.tempExtractPath, true);
                }
                catch
                {
                    // A short pause before a single retry, which covers the case where handles in
                    // the temporary folder are still being released. A second failure throws and
                    // gives -999, even though the application has already restarted.
                    Thread.Sleep(10);
                    Directory.Delete(this.tempExtractPath, true);
                }
            }

            Logger.Info("CleanUp call successful");
            return ReturnCode.Success;
        }

        /// <summary>
        /// Copies recursively and overwrites existing files. The first IOException is logged with
        /// the file's name and rethrown, which stops the copy. Files copied before that point stay
        /// in place.
        /// </summary>
        private void CopyAll(DirectoryInfo source, DirectoryInfo target)
        {
            // Skipping the bootstrapper's own folder means that when the application folder is the
            // same folder, nothing at the top level is copied at all.
            if (target.FullName.Equals(this.currentExeFolder.FullName, StringComparison.OrdinalIgnoreCase))
            {
                return;
            }

            if (!Directory.Exists(target.FullName))
            {
                Directory.CreateDirectory(target.FullName);
            }

            foreach (var fi in source.GetFiles())
            {
                try
                {
                    fi.CopyTo(Path.Combine(target.ToString(), fi.Name), true);
                }
                catch (IOException ex)
                {
                    var message = string.Format(CultureInfo.InvariantCulture, "IO Exception trying to copy file '{0}'", fi.Name);
                    Logger.Warn(message, ex);
                    throw;
                }
            }

            foreach (var diSourceSubDir in source.GetDirectories())
            {
                // CreateSubdirectory returns the existing folder if it is already there, so
                // repeated upgrades merge into existing subfolders.
                var nextTargetSubDir = target.CreateSubdirectory(diSourceSubDir.Name);
                this.CopyAll(diSourceSubDir, nextTargetSubDir);
            }
        }
    }
}
