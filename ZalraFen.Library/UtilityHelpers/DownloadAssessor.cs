namespace ZalraFen.Library.UtilityHelpers
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Xml;
    using ZalraFen.Library.BusinessObjects;
    using ZalraFen.Library.SerializationObject;

    /// <summary>
    /// Lists the files a manifest needs and where each is fetched from and kept: primary reference files
    /// (signs, playlists, sequences and fonts) by version or checksum, secondary files (images, videos and the
    /// videos' slice information) by checksum.
    /// </summary>
    public static class DownloadAssessor
    {
        /// <summary>
        /// A video's slice information is kept beside it, e.g. "clip.mp4" in its checksum folder
        /// gets "clip.mp4.slice.xml".
        /// </summary>
        private const string SliceSuffix = ".slice.xml";

        /// <summary>
        /// Adds the manifest's signs, playlists, sequences and fonts.
        /// </summary>
        public static void FillWithPrimaryReferenceFiles(Manifest manifest, List<DownloadFile> downloadFiles, PlayerConfigSettings config)
        {
            // Signs are saved as name plus ".xml" and kept under their version, e.g. sign "Lobby"
            // version 7 gives "<primary folder>/7/Lobby.xml".
            foreach (var sign in manifest.Signs)
            {
                downloadFiles.Add(Create(config, "sign", sign.SignName, sign.SignName + ".xml", sign.SignVersion.ToString(), sign.SignVersion, sign.SignName));
            }

            foreach (var playlist in manifest.Playlists)
            {
                downloadFiles.Add(Create(config, "playlist", playlist.PlaylistName, playlist.PlaylistName, playlist.PlaylistVersion.ToString(), playlist.PlaylistVersion, playlist.PlaylistName));
            }

            // Sequences are kept under their AssetMac and all fonts under the single "fonts"
            // folder; both carry version 0.
            foreach (var sequence in manifest.Assets.Where(a => a.AssetType == AssetType.Sequence))
            {
                downloadFiles.Add(Create(config, "sequence", sequence.AssetName, sequence.AssetName, sequence.AssetMac, 0, sequence.AssetName));
            }

            foreach (var font in manifest.Fonts)
            {
                downloadFiles.Add(Create(config, "font", font.FontFile, font.FontFile, "fonts", 0, font.FontName));
            }
        }

        /// <summary>
        /// Adds the images of the signs and the videos, with their slice information, of the playlists.
        /// </summary>
        public static void FillWithSecondaryFiles(IList<ISignData> signData, List<DownloadFile> downloadFiles, PlayerConfigSettings config)
        {
            // Only Sign and Playlist items add files; other ISignData types are skipped.
            foreach (var sign in signData.OfType<Sign>())
            {
                foreach (var image in sign.Images)
                {
                    var file = CreateSecondary(config, "image", image.ImageName, image.ImagePath, image.ImageChecksum);
                    file.FileSize = image.ImageLength;
                    downloadFiles.Add(file);
                }
            }

            foreach (var playlist in signData.OfType<Playlist>())
            {
                // Each video adds two entries: the video and its slice information, both in the
                // video's checksum folder.
                foreach (var video in playlist.FileNodes)
                {
                    var file = CreateSecondary(config, "video", video.PlaylistFileName, video.PlaylistFilePath, video.PlaylistFileChecksum);
                    file.FileSize = video.PlaylistFileLength;
                    downloadFiles.Add(file);
                    downloadFiles.Add(CreateSlice(config, video));
                }
            }
        }

        /// <summary>
        /// Gets a video's slice information (its length): from the cache, else from the server, which is then cached.
        /// Gives null when neither has it.
        /// </summary>
        public static Slice GetSlice(FileNode video)
        {
            var config = ZalrafenStateManager.Instance.Configuration;
            var file = CreateSlice(config, video);
            var path = file.GetAbsoluteSavingPath();
            // The network is only tried when the cached file is missing; the download reports no
            // progress.
            if (!File.Exists(path) && !NetworkManager.DownloadFile(file, null, false))
            {
                return null;
            }

            var document = new XmlDocument();
            document.Load(path);
            return (Slice)XmlSerializerHelper.Deserialize(document, typeof(Slice));
        }

        private static DownloadFile CreateSlice(PlayerConfigSettings config, FileNode video)
        {
            // The URL is built from the video's name with type "slice"; only the saved file name
            // differs from the video's.
            return CreateSecondary(config, "slice", video.PlaylistFileName, video.PlaylistFilePath, video.PlaylistFileChecksum, video.PlaylistFileName + SliceSuffix);
        }

        private static DownloadFile Create(PlayerConfigSettings config, string type, string name, string fileName, string folderKey, long version, string resourceName)
        {
            return new DownloadFile
            {
                FileName = fileName,
                RelativeFilePath = Path.Combine(folderKey, fileName),
                SavingFilePath = NetworkManager.GetPrimaryFilePath(folderKey),
                FileUrl = new Uri(Request.CreateFileDownloadRequest(config, type, name)),
                FileType = type,
                FileChecksum = folderKey,
                FileVersion = version,
                ResourceName = resourceName
            };
        }

        /// <summary>
        /// The file name defaults to the resource name, so the saved name and the requested name
        /// are the same unless one is given.
        /// </summary>
        private static DownloadFile CreateSecondary(PlayerConfigSettings config, string type, string name, string path, string checksum, string fileName = null)
        {
            return new DownloadFile
            {
                FileName = fileName ?? name,
                RelativeFilePath = Path.Combine(checksum, fileName ?? name),
                SavingFilePath = NetworkManager.GetSecondaryFilePath(path, checksum),
                FileUrl = new Uri(Request.CreateFileDownloadRequest(config, type, name)),
                FileType = type,
                FileChecksum = checksum,
                ResourceName = name
            };
        }
    }
}
