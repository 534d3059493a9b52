/*
 * Deletes cached files from disk. ClearCache empties a whole folder tree, ClearFile removes one
 * file, and ClearFileCache keeps only the files the given manifests reference in the primary and
 * secondary folders, deletes the rest and then prunes empty subfolders. Every deletion goes
 * through Delete, which first tries an exclusive open and leaves in place, with a logged warning,
 * any file it cannot open that way. The listed exception types are logged through a shared static
 * logger and turned into a false result instead of being thrown.
 */
using ZalraFen.Library.BusinessObjects;
using ZalraFen.Library.EventLogging;
using ZalraFen.Library.Resources;
using ZalraFen.Library.SerializationObject;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Security;

namespace ZalraFen.Library.UtilityHelpers
{
    /// <summary>
    ///     Utility class for cleaning up cache
    /// </summary>
    public sealed class CacheManagement
    {
        /// <summary>
        /// Read once when the type is first used and shared by every method.
        /// </summary>
        private static IEventLogger eventLogger = ZalrafenStateManager.Instance.Logger;

        private CacheManagement()
        {
        }

        /// <summary>
        /// Clears the cache.
        /// </summary>
        /// <param name="folder">The folder.</param>
        /// <returns><c>true</c> if files biing cache successfully cleared; <c>false</c>otherwise</returns>
        public static bool ClearCache(string folder)
        {
            bool success = false;
            try
            {
                // Gives false if any file was locked; only the exception types caught below are
                // logged, and anything else propagates to the caller.
                success = EmptyFolder(new DirectoryInfo(folder));
            }
            catch (ArgumentException e)
            {
                eventLogger.LogError(e);
            }
            catch (IOException e)
            {
                eventLogger.LogError(e);
            }
            catch (SecurityException e)
            {
                eventLogger.LogError(e);
            }

            return success;
        }

        /// <summary>
        /// Clears an individual file.
        /// </summary>
        /// <param name="file">The file.</param>
        /// <returns><c>true</c> if the file is deleted; <c>false</c> otherwise.</returns>
        public static bool ClearFile(string file)
        {
            bool fileWasDeleted = false;
            // A missing file returns false without any log entry.
            if (File.Exists(file))
            {
                try
                {
                    FileInfo fileInfo = new FileInfo(file);
                    fileWasDeleted = Delete(fileInfo);
                }
                catch (ArgumentException e)
                {
                    eventLogger.LogError(e);
                }
                catch (IOException e)
                {
                    eventLogger.LogError(e);
                }
                catch (UnauthorizedAccessException e)
                {
                    eventLogger.LogError(e);
                }
            }

            return fileWasDeleted;
        }

        /// <summary>
        /// Clears the file cache (Post Download)
        /// </summary>
        /// <param name="manifests">The manifest list.</param>
        /// <param name="config">The application config.</param>
        /// <returns><c>true</c> if files were successfully cleared; <c>false</c> otherwise.</returns>
        public static bool ClearFileCache(List<Manifest> manifests, PlayerConfigSettings config)
        {
            List<DownloadFile> downloadFiles = new List<DownloadFile>();

            foreach (Manifest manifest in manifests)
            {
                DownloadAssessor.FillWithPrimaryReferenceFiles(manifest, downloadFiles, config);

                foreach (ISignData signData in manifest.SignData)
                {
                    DownloadAssessor.FillWithSecondaryFiles(manifest.SignData, downloadFiles, config);
                }
            }

            List<string> fileList = new List<string>();
            foreach (DownloadFile downloadFile in downloadFiles)
            {
                fileList.Add(downloadFile.GetAbsoluteSavingPath());
            }

            // Paths come from the application configuration, independent of the config argument
            // used to build the keep list.
            try
            {
                string primaryRefFolder = ZalrafenStateManager.Instance.ApplicationConfiguration.PrimaryReferenceFilesFolder;
                string secondaryFileFolder = ZalrafenStateManager.Instance.ApplicationConfiguration.SecondaryFilesFolder;

                int priPurgedCount = PurgeFiles(new DirectoryInfo(primaryRefFolder), fileList);
                int secPurgedCount = PurgeFiles(new DirectoryInfo(secondaryFileFolder), fileList);
                int purgedCount = priPurgedCount + secPurgedCount;

                // Only subfolders are pruned; the two root folders remain even when empty.
                DeleteEmptyFolders(primaryRefFolder);
                DeleteEmptyFolders(secondaryFileFolder);

                eventLogger.LogInformation("Purged files (" + purgedCount + ")");
            }
            catch (ArgumentException e)
            {
                eventLogger.LogError(e);
                // These two exception types end the purge with false; other types propagate.
                return false;
            }
            catch (IOException e)
            {
                eventLogger.LogError(e);
                return false;
            }

            return true;
        }

        private static bool EmptyFolder(DirectoryInfo folder)
        {
            bool allDeleted = true;
            foreach (FileInfo file in folder.GetFiles())
            {
                // Using &= still attempts every file after one fails, while recording that not all
                // were deleted.
                allDeleted &= Delete(file);
            }

            foreach (DirectoryInfo subFolder in folder.GetDirectories())
            {
                allDeleted &= EmptyFolder(subFolder);
            }

            // Removes the now-empty subfolders; the folder passed in is never deleted itself.
            DeleteEmptyFolders(folder.FullName);
            return allDeleted;
        }

        private static int PurgeFiles(DirectoryInfo folder, IList<string> filesToKeep)
        {
            int purgedCount = 0;

            foreach (FileInfo file in folder.GetFiles("*.*", SearchOption.AllDirectories))
            {
                string diskFileName = file.FullName;
                // An exact, case-sensitive match against the absolute paths in the keep list; a
                // path differing only in letter case or separators does not count as kept.
                bool keepFile = filesToKeep.Contains(diskFileName);

                // Exists is checked again because the file may have vanished since enumeration,
                // and only successful deletes are counted.
                if (!keepFile && file.Exists && Delete(file))
                {
                    purgedCount++;
                }
            }

            return purgedCount;
        }

        private static bool Delete(FileInfo file)
        {
            // A file that cannot be opened exclusively is left in place and reported as not
            // deleted.
            if (!IsFileLocked(file))
            {
                file.Delete();
                return true;
            }

            return false;
        }

        private static void DeleteEmptyFolders(string path)
        {
            foreach (string subFolder in Directory.GetDirectories(path))
            {
                // Recursing first removes the deepest folders before their parents are checked, so
                // a chain of empty folders disappears in one pass.
                DeleteEmptyFolders(subFolder);
                if (Directory.GetFiles(subFolder).Length == 0 && Directory.GetDirectories(subFolder).Length == 0)
                {
                    Directory.Delete(subFolder, false);
                }
            }
        }

        private static bool IsFileLocked(FileInfo file)
        {
            if (file == null)
            {
                return false;
            }

            FileStream stream = null;

            try
            {
                // Opening for read and write with FileShare.None fails while any other handle is
                // open; the stream is closed in finally right after the probe.
                stream = file.Open(FileMode.Open, FileAccess.ReadWrite, FileShare.None);
            }
            catch (IOException e)
            {
                // The warning names the file, and the method then reports it as locked.
                eventLogger.LogWarning(string.Format(CultureInfo.CurrentCulture, Resources.Resources.FileNotDeleted, file.Name), e);

                // the file is unavailable because it is:
                // still being written to
                // or being processed by another thread
                // or does not exist (has already been processed)
                return true;
            }
            finally
            {
                if (stream != null)
                {
                    stream.Close();
                }
            }

            // file is not locked
            return false;
        }
    }
}
