namespace ZalraFen.Library.TransitionModes
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Timers;
    using System.Xml;
    using ZalraFen.Library.BusinessObjects;
    using ZalraFen.Library.Forms;
    using ZalraFen.Library.SerializationObject;
    using ZalraFen.Library.UtilityHelpers;

    /// <summary>
    /// Class that represents the Signage Mode for the player.
    /// </summary>
    public class SignageMode : IDisposable
    {
        /// <summary>
        /// Timer used to check for and download configuration and manifest files from the sign server.
        /// </summary>
        private Timer configAndManifestRetrievalTimer;

        /// <summary>
        /// Configuration for Signage mode.
        /// </summary>
        private PlayerConfigSettings configuration;

        /// <summary>
        /// Form to run Signage mode.
        /// </summary>
        private SignageForm form;

        /// <summary>
        /// True if the mode should demand a new manifest rather than accept the flash manifest.
        /// </summary>
        private BoolHolder demandNewManifest;

        /// <summary>
        /// Initializes a new instance of the <see cref="SignageMode"/> class.
        /// </summary>
        /// <param name="configuration">Player's configuration settings.</param>
        /// <param name="form">SignageForm to use for Signage mode.</param>
        public SignageMode(
            PlayerConfigSettings configuration,
            SignageForm form)
        {
            this.configuration = configuration;
            this.form = form;
            // Shared with the form through PlaySignageData. When true, the next manifest request
            // asks for a new manifest instead of accepting the flash one.
            this.demandNewManifest = new BoolHolder(false);

            // A System.Timers.Timer raises Elapsed on a thread-pool thread, not the UI thread.
            // With downloads disabled it is created but never started.
            this.configAndManifestRetrievalTimer = new Timer();

            if (!ZalrafenStateManager.Instance.ApplicationConfiguration.DisableDownload)
            {
                // With AutoReset off and the restart in finally, only one check runs at a time.
                // The next interval counts from the end of the previous check, even if that check
                // threw.
                this.configAndManifestRetrievalTimer.AutoReset = false;
                this.configAndManifestRetrievalTimer.Elapsed += (object sender, ElapsedEventArgs e) =>
                    {
                        try
                        {
                            this.CheckForConfigDownload();

                            this.CheckForManifestDownload();
                        }
                        finally
                        {
                            // Read from the state manager so a newly saved interval applies from
                            // the next restart. The setting is in seconds, so 60 gives 60000 ms;
                            // the timer rejects values of zero or less.
                            double expectedInterval = ZalrafenStateManager.Instance.Configuration.DownloadInterval * 1000;
                            if (this.configAndManifestRetrievalTimer.Interval != expectedInterval)
                            {
                                this.configAndManifestRetrievalTimer.Interval = expectedInterval;
                            }

                            // Restart the Timer with the configured download interval.
                            this.configAndManifestRetrievalTimer.Start();
                        }
                    };
                // The first interval comes from the constructor's configuration.
                this.configAndManifestRetrievalTimer.Interval = this.configuration.DownloadInterval * 1000;
                this.configAndManifestRetrievalTimer.Start();
            }
        }

        /// <summary>
        /// Load the sign data into the provided manifest.
        /// </summary>
        /// <param name="manifest">Manifest that data will be loaded into.</param>
        /// <returns>Content of the manifest.</returns>
        public static IList<ISignData> LoadSignageData(Manifest manifest)
        {
            // Loads signs, then playlists, then sequences, and caches the result on the manifest.
            // A missing file throws from StreamReader; AttemptPlay catches that.
            if (manifest == null)
            {
                throw new ArgumentNullException("manifest");
            }

            IList<ISignData> result = new List<ISignData>();

            foreach (SignNode signNode in manifest.Signs)
            {
                // Sign files carry the name plus ".xml"; playlist and sequence names are used as
                // file names directly.
                string fileName = signNode.SignName + ".xml";
                LoadSignFile(signNode.SignName, fileName, signNode.SignVersion.ToString(), result);
            }

            foreach (PlaylistNode playlistNode in manifest.Playlists)
            {
                LoadPlaylistFile(playlistNode.PlaylistName, playlistNode.PlaylistVersion.ToString(), result);
            }

            // Only sequence assets are parsed here.
            List<AssetNode> sequences = manifest.Assets.Where(a => a.AssetType == AssetType.Sequence).ToList();

            foreach (AssetNode asset in sequences)
            {
                // Sequence folders are keyed by AssetMac, not by a version.
                LoadSequenceFile(asset.AssetName, asset.AssetMac, result);
            }

            manifest.SignData = result;

            return result;
        }

        /// <summary>
        /// Play the signage silently.
        /// </summary>
        /// <param name="manifest">Manifest to use when running SignageMode.</param>
        public void AttemptPlay(Manifest manifest)
        {
            try
            {
                // Cached sign data is reused. An empty list is treated like none and reloaded from
                // disk.
                IList<ISignData> signageData = manifest.SignData;

                if (signageData == null || signageData.Count == 0)
                {
                    signageData = LoadSignageData(manifest);
                }

                // No need to hang around if no signage to display
                if (signageData.Count > 0)
                {
                    this.form.PlaySignageData(manifest, signageData, this.demandNewManifest);
                }
            }
            catch (Exception)
            {
                // Any failure in loading or starting playback swallows the exception and sets the
                // flag, so the next manifest request asks for a new manifest.
                this.demandNewManifest.SetValue(true);
            }
        }

        /// <summary>
        /// Required Dispose method for IDisposable.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(false);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Load the specified sign file into the provided manifest.
        /// </summary>
        /// <param name="signName">Name of the Sign.</param>
        /// <param name="fileName">Sign Filename.</param>
        /// <param name="version">Version of file (MAC).</param>
        /// <param name="result">List to load sign into.</param>
        private static void LoadSignFile(string signName, string fileName, string version, IList<ISignData> result)
        {
            string dir = NetworkManager.GetPrimaryFilePath(version);

            // A file name that resolves outside the version folder throws InvalidDataException
            // before anything is opened.
            string filePath = CombineWithinFolder(dir, fileName);

            using (StreamReader reader = new StreamReader(filePath))
            {
                XmlTextReader textReader = new XmlTextReader(reader);

                XmlDocument doc = new XmlDocument();
                doc.Load(textReader);

                // A null result is skipped without an error, so the sign is simply absent.
                Sign signFile = (Sign)XmlSerializerHelper.Deserialize(doc, typeof(Sign), signName);

                if (signFile != null)
                {
                    result.Add(signFile);
                }
            }
        }

        /// <summary>
        /// Load the specified playlist file into the provided manifest.
        /// </summary>
        /// <param name="playlistName">Name of the Playlist.</param>
        /// <param name="version">Version of the playlist.</param>
        /// <param name="result">ISignData to load playlist into.</param>
        private static void LoadPlaylistFile(string playlistName, string version, IList<ISignData> result)
        {
            string dir = NetworkManager.GetPrimaryFilePath(version);

            string filePath = CombineWithinFolder(dir, playlistName);

            using (StreamReader reader = new StreamReader(filePath))
            {
                XmlTextReader textReader = new XmlTextReader(reader);

                XmlDocument doc = new XmlDocument();
                doc.Load(textReader);

                ISignData playlist = (Playlist)XmlSerializerHelper.Deserialize(doc, typeof(Playlist), null);

                if (playlist != null)
                {
                    result.Add(playlist);
                }
            }
        }

        /// <summary>
        /// Load the specified sequence into the provided manifest.
        /// </summary>
        /// <param name="sequenceName">Name of the Sequence.</param>
        /// <param name="hash">File hash of the sequence.</param>
        /// <param name="result">List to load sequence into.</param>
        private static void LoadSequenceFile(string sequenceName, string hash, IList<ISignData> result)
        {
            string dir = NetworkManager.GetPrimaryFilePath(hash);

            string filePath = CombineWithinFolder(dir, sequenceName);
            using (StreamReader reader = new StreamReader(filePath))
            {
                XmlTextReader textReader = new XmlTextReader(reader);

                XmlDocument doc = new XmlDocument();
                doc.Load(textReader);

                Sequence sequence = (Sequence)XmlSerializerHelper.Deserialize(doc, typeof(Sequence), null);

                if (sequence != null)
                {
                    // The name is not in the file, so it is set from the asset name.
                    sequence.Name = sequenceName;
                    result.Add(sequence);
                }
            }
        }

        /// <summary>
        /// Combine a folder and a file name, requiring the result to lie inside the folder.
        /// </summary>
        /// <param name="dir">Folder of the file.</param>
        /// <param name="fileName">Name of the file.</param>
        /// <returns>Full path of the file.</returns>
        private static string CombineWithinFolder(string dir, string fileName)
        {
            // An empty folder means the current directory. GetFullPath resolves ".." before the
            // check runs.
            string basePath = System.IO.Path.GetFullPath(string.IsNullOrEmpty(dir) ? "." : dir);
            // A rooted fileName replaces basePath in Combine, and then fails the prefix test.
            string fullPath = System.IO.Path.GetFullPath(System.IO.Path.Combine(basePath, fileName));
            // The trailing separator stops a sibling folder from passing. Example: with base
            // C:\data\v1, the path C:\data\v10\a.xml does not start with C:\data\v1\.
            string prefix = basePath.EndsWith(System.IO.Path.DirectorySeparatorChar.ToString(), StringComparison.Ordinal)
                ? basePath
                : basePath + System.IO.Path.DirectorySeparatorChar;

            // Example: folder C:\data\v1 and name ..\x.xml resolve to C:\data\x.xml and throw. A
            // name resolving to the folder itself also throws, because it lacks the trailing
            // separator.
            if (!fullPath.StartsWith(prefix, StringComparison.OrdinalIgnoreCase))
            {
                throw new InvalidDataException("File name resolves outside of its folder: " + fileName);
            }

            return fullPath;
        }

        /// <summary>
        /// Check if the provided filePath exists and is not empty.
        /// </summary>
        /// <param name="absolutePath">File Path to check.</param>
        /// <returns>True if this is a good file false otherwise.</returns>
        private static bool IsGoodFile(string absolutePath)
        {
            if (!System.IO.File.Exists(absolutePath))
            {
                return false;
            }

            FileInfo fileInfo = new FileInfo(absolutePath);

            // A zero-length file counts as missing, so an empty leftover download is fetched
            // again.
            if (fileInfo.Length == 0)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        ///  Check if a new manifest file has been received; save it and download its files.
        /// </summary>
        private void CheckForManifestDownload()
        {
            if (ZalrafenStateManager.Instance.ApplicationConfiguration.DisableDownload)
            {
                this.LogWarning(Resources.Resources.DownloadingDisabled);
                return;
            }

            // The demand flag travels with the request.
            Uri newManifestDownloadRequest = new Uri(Request.CreateManifestDownloadRequest(this.configuration, this.demandNewManifest.GetValue()));

            Response rsp = NetworkManager.GetResponseFromServer(newManifestDownloadRequest);

            if (rsp.ResponseXml != null)
            {
                Manifest manifest = (Manifest)XmlSerializerHelper.Deserialize(rsp.ResponseXml, typeof(Manifest), null);

                if (manifest != null)
                {
                    // A manifest has been received, so a new one no longer needs to be demanded.
                    this.demandNewManifest.SetValue(false);

                    string primaryDataFolder = ZalrafenStateManager.Instance.ApplicationConfiguration.PrimaryFilesFolder;

                    // save incoming file to primary folder
                    string pendingFileName = Resources.Resources.ManifestPendingFileName;

                    var pendingFilePath = Path.Combine(primaryDataFolder, pendingFileName);
                    // Saved under the pending name first. The current manifest is replaced only
                    // after every download succeeds, so a failed download leaves the current
                    // manifest and playback as they were.
                    XmlSerializerHelper.SaveXml(manifest, pendingFilePath);

                    this.LogWarning(Resources.Resources.NewManifestReceivedWarning);

                    ZalrafenStateManager.Instance.ShowErrorMarker = false;

                    // Init downloading file percent to 0
                    form.UpdatePercentComplete(0);

                    // Download the files referenced in the manifest before the manifest is adopted:
                    var signList = new List<ISignData>();
                    // signList is filled with the primary sign data as it loads or downloads.
                    bool resultingDownload = this.DownloadFilesForManifest(manifest, signList);

                    if (resultingDownload)
                    {
                        manifest.SignData = signList;

                        string manifestFileName = Resources.Resources.ManifestFileName;

                        var finalFilePath = Path.Combine(primaryDataFolder, manifestFileName);

                        // Delete current manifest.
                        System.IO.File.Delete(finalFilePath);

                        // Move incoming under the final name
                        System.IO.File.Move(pendingFilePath, finalFilePath);

                        // Read before SetCurrentManifest replaces it, so both the old and new
                        // manifests are passed to ClearFileCache as in use.
                        Manifest flashManifest = this.configuration.Manifest;

                        this.configuration.SetCurrentManifest(manifest);

                        this.LogWarning(string.Format(
                            CultureInfo.InvariantCulture,
                            Resources.Resources.NewManifestAdopted,
                            manifest.Version));

                        List<Manifest> usingManifestList = new List<Manifest>();
                        if (flashManifest != null)
                        {
                            usingManifestList.Add(flashManifest);
                        }

                        usingManifestList.Add(manifest);
                        CacheManagement.ClearFileCache(usingManifestList, this.configuration);

                        // SignData is already set, so playback does not re-read the files unless
                        // the list is empty.
                        this.AttemptPlay(manifest);
                    }
                }
            }
        }

        /// <summary>
        /// Download a list of files.
        /// </summary>
        /// <param name="manifest">New configuration.</param>
        /// <param name="result">Result.</param>
        /// <returns>True if ok, false otherwise.</returns>
        private bool DownloadFilesForManifest(Manifest manifest, List<ISignData> result)
        {
            List<DownloadFile> primaryFileReferences = new List<DownloadFile>();
            if (manifest != null)
            {
                DownloadAssessor.FillWithPrimaryReferenceFiles(manifest, primaryFileReferences, this.configuration);
            }

            // Secondary downloads run even after a primary failure, using whatever primary data
            // was loaded. The result is false if either stage fails.
            bool firstDownloads = this.DownloadPrimaryReferenceFiles(primaryFileReferences, result);

            bool secondDownloads = this.DownloadSecondaryFilesFor(result);

            if (!firstDownloads)
            {
                return false;
            }

            return secondDownloads;
        }

        /// <summary>
        /// Download files from a list to server.
        /// </summary>
        /// <param name="primaryFileReferences">Primary File References that need to be downloaded.</param>
        /// <param name="result">Result.</param>
        /// <returns>True when the list of files is downloaded, false otherwise.</returns>
        private bool DownloadPrimaryReferenceFiles(List<DownloadFile> primaryFileReferences, List<ISignData> result)
        {
            bool allDone = true;

            this.LogWarning(Resources.Resources.PrimaryFilesReceivedWarning);
            foreach (var file in primaryFileReferences)
            {
                var isDone = this.DownloadPrimaryReferenceFile(file, result);
                allDone = allDone && isDone;
            }

            return allDone;
        }

        /// <summary>
        /// Download a primary reference file.
        /// </summary>
        /// <param name="file">File descriptor of file to download.</param>
        /// <param name="result">Result.</param>
        /// <returns>True if file is downloaded, false otherwise.</returns>
        private bool DownloadPrimaryReferenceFile(DownloadFile file, List<ISignData> result)
        {
            string absoluteFilePath = file.GetAbsoluteSavingPath();

            // A font is downloaded only if it is missing or empty, then installed whenever that
            // succeeds. It adds nothing to result.
            if (file.FileType.Equals("font", StringComparison.OrdinalIgnoreCase))
            {
                bool isOk = true;
                if (!IsGoodFile(absoluteFilePath))
                {
                    isOk = NetworkManager.DownloadFile(file, this.form, false);
                }

                if (isOk)
                {
                    NetworkManager.InstallFont(file.ResourceName, absoluteFilePath);
                }

                return isOk;
            }

            // A non-empty file on disk is loaded instead of downloaded. An unknown file type
            // returns true with nothing loaded.
            if (IsGoodFile(absoluteFilePath))
            {
                switch (file.FileType.ToUpperInvariant())
                {
                    case "SIGN":
                        // Sign and playlist folders are keyed by version, sequence folders by
                        // checksum.
                        LoadSignFile(file.ResourceName, file.FileName, file.FileVersion.ToString(), result);

                        break;
                    case "PLAYLIST":
                        LoadPlaylistFile(file.FileName, file.FileVersion.ToString(), result);

                        break;
                    case "SEQUENCE":
                        LoadSequenceFile(file.FileName, file.FileChecksum, result);

                        break;
                    default:
                        break;
                }

                return true;
            }

            Type typeToConvert = null;
            string resourceName = null;

            switch (file.FileType.ToUpperInvariant())
            {
                case "SIGN":
                    typeToConvert = typeof(Sign);
                    // Sign and sequence data are deserialized with the resource name; playlist
                    // data with none.
                    resourceName = file.ResourceName;
                    break;
                case "PLAYLIST":
                    typeToConvert = typeof(Playlist);
                    break;
                case "SEQUENCE":
                    typeToConvert = typeof(Sequence);
                    resourceName = file.ResourceName;
                    break;
                default:
                    break;
            }

            // An unknown type not found on disk is still requested, then returns false, which
            // fails the whole manifest download.
            Response rsp = NetworkManager.GetResponseFromServer(file.FileUrl);

            if (typeToConvert != null && rsp != null && rsp.ResponseXml != null)
            {
                var signData = XmlSerializerHelper.Deserialize(rsp.ResponseXml, typeToConvert, resourceName);

                // Added before the file is written, so a write failure throws with the data
                // already in result.
                result.Add((ISignData)signData);

                if (!Directory.Exists(file.SavingFilePath))
                {
                    Directory.CreateDirectory(file.SavingFilePath);
                }

                // The raw response text is saved, so the next run finds it on disk and loads it
                // through the branch above.
                File.WriteAllText(absoluteFilePath, rsp.ResponseString);

                return true;
            }

            return false;
        }

        /// <summary>
        /// Download a group of secondary files.
        /// </summary>
        /// <param name="signageList">Sign data that reference files to download.</param>
        /// <returns>True when the files are downloaded, false otherwise.</returns>
        private bool DownloadSecondaryFilesFor(List<ISignData> signageList)
        {
            List<DownloadFile> secondaryFileReferences = new List<DownloadFile>();
            DownloadAssessor.FillWithSecondaryFiles(signageList, secondaryFileReferences, this.configuration);

            this.LogWarning(Resources.Resources.SecondaryFilesReceivedWarning);

            return this.DownloadSecondaryFiles(secondaryFileReferences.AsReadOnly());
        }

        /// <summary>
        /// Download secondary files.
        /// </summary>
        /// <param name="files">List of Files to download.</param>
        /// <returns>True if ok, false otherwise.</returns>
        private bool DownloadSecondaryFiles(ReadOnlyCollection<DownloadFile> files)
        {
            List<DownloadFile> filesToDownload = new List<DownloadFile>();
            foreach (DownloadFile file in files)
            {
                // Duplicates by checksum, folder and name, compared case-insensitively, are
                // downloaded once. Only files missing or empty on disk are fetched.
                if (!filesToDownload.Exists(f => f.
                        FileChecksum.Equals(file.FileChecksum, StringComparison.OrdinalIgnoreCase) &&
                        f.SavingFilePath.Equals(file.SavingFilePath, StringComparison.OrdinalIgnoreCase) &&
                        f.FileName.Equals(file.FileName, StringComparison.OrdinalIgnoreCase)))
                {
                    if (!IsGoodFile(file.GetAbsoluteSavingPath()))
                    {
                        filesToDownload.Add(file);
                    }
                }
            }

            return NetworkManager.DownloadFiles(filesToDownload, this.form, true);
        }

        /// <summary>
        /// Check for a configuration file dowload and execute an UpdateCommand if one is received.
        /// </summary>
        private void CheckForConfigDownload()
        {
            Uri configRetrievalRequest = new Uri(Request.CreateConfigRetrievalRequest(this.configuration));

            Response rsp = NetworkManager.GetResponseFromServer(configRetrievalRequest);

            this.LogError(rsp.ErrorMessage);

            if (rsp != null && rsp.ResponseXml != null)
            {
                // A configuration is adopted only once it carries a zone. A command runs only when
                // no such configuration came with it.
                Device device = (Device)XmlSerializerHelper.Deserialize(rsp.ResponseXml, typeof(Device), null);

                if (device != null)
                {
                    if (device.Configuration != null
                        && device.Configuration.ZoneId > 0)
                    {
                        // Written to disk before being applied to the running settings.
                        XmlSerializerHelper.SaveXml(
                            device,
                            ZalrafenStateManager.Instance.ApplicationConfiguration.PrimaryFilesFolder +
                            Resources.Resources.ConfigFileName);

                        this.configuration.SaveConfigSettings(device);

                        this.LogWarning(Resources.Resources.NewConfigReceivedWarning);
                    }
                    else if (device.Command != null)
                    {
                        CommandHelper.ProcessCommand(device.Command, this.form.StateManager);
                    }
                }
            }
        }

        /// <summary>
        /// Log a warning.
        /// </summary>
        /// <param name="message">Message to log.</param>
        private void LogWarning(string message)
        {
            this.form.StateManager.LogWarning(message);
        }

        /// <summary>
        /// Log a error.
        /// </summary>
        /// <param name="message">Message to log.</param>
        private void LogError(string message)
        {
            // Null or empty messages are ignored.
            if (!String.IsNullOrEmpty(message))
            {
                this.form.StateManager.LogError(message);
            }
        }

        private void Dispose(bool disposing)
        {
            if (!disposing)
            {
                if (this.configAndManifestRetrievalTimer != null)
                {
                    this.configAndManifestRetrievalTimer.Dispose();
                }
            }
        }
    }
}
