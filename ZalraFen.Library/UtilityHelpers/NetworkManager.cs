namespace ZalraFen.Library.UtilityHelpers
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;
    using System.Net;
    using System.Runtime.InteropServices;
    using System.Text;
    using System.Xml;
    using ZalraFen.Library.BusinessObjects;

    /// <summary>
    /// Talks to the ZalraFen server over the configured address and keeps what it downloads in the file cache.
    /// </summary>
    public static class NetworkManager
    {
        /// <summary>
        /// 60 seconds, applied to each request through TimedWebClient.
        /// </summary>
        private const int TimeoutMilliseconds = 60000;

        /// <summary>
        /// Gets a reply from the server; its XML when it has any.
        /// </summary>
        public static Response GetResponseFromServer(Uri uri)
        {
            var response = new Response();
            try
            {
                using (var client = new TimedWebClient())
                {
                    response.ResponseString = client.DownloadString(uri);
                }

                // Success means the server answered; ResponseXml stays null when the reply is not
                // XML.
                response.IsSuccess = true;
                response.ResponseXml = ParseXml(response.ResponseString);
            }
            catch (WebException e)
            {
                response.ErrorMessage = string.Format(CultureInfo.InvariantCulture, Resources.Resources.DownloadFileErrorFormat, uri, e.Message);
            }

            return response;
        }

        /// <summary>
        /// Tells whether the server answers at the address.
        /// </summary>
        public static bool IsConnected(Uri uri)
        {
            try
            {
                using (var client = new TimedWebClient())
                {
                    client.DownloadData(uri);
                }

                return true;
            }
            catch (WebException e)
            {
                // An HTTP error status still means the server answered, so only failures with no
                // response at all (unreachable host, timeout, refused connection) give false.
                return e.Response != null;
            }
        }

        /// <summary>
        /// Reads a file that an earlier download saved; the reply has no XML when there is none.
        /// </summary>
        public static Response GetLastDownloadedPrimaryFile(string filePath)
        {
            var response = new Response();
            if (File.Exists(filePath))
            {
                response.ResponseString = File.ReadAllText(filePath);
                response.ResponseXml = ParseXml(response.ResponseString);
                // A missing file or text that is not XML gives IsSuccess false.
                response.IsSuccess = response.ResponseXml != null;
            }

            return response;
        }

        /// <summary>
        /// Gets the folder that keeps the primary reference files of a version or checksum.
        /// </summary>
        public static string GetPrimaryFilePath(string versionOrHash)
        {
            // The trailing separator marks the result as a folder, e.g. "7" gives "<primary
            // folder>/7/".
            return Path.Combine(ZalrafenStateManager.Instance.ApplicationConfiguration.PrimaryReferenceFilesFolder, versionOrHash) + Path.DirectorySeparatorChar;
        }

        /// <summary>
        /// Gets the folder that keeps a secondary file (an image or a video) of a checksum.
        /// </summary>
        public static string GetSecondaryFilePath(string path, string checksum)
        {
            // A null checksum gives the root of the secondary folder.
            return Path.Combine(ZalrafenStateManager.Instance.ApplicationConfiguration.SecondaryFilesFolder, checksum ?? string.Empty) + Path.DirectorySeparatorChar;
        }

        /// <summary>
        /// Downloads a file into its place in the cache, telling the progress when asked.
        /// </summary>
        public static bool DownloadFile(DownloadFile file, IPercentComplete progress, bool reportProgress)
        {
            var target = file.GetAbsoluteSavingPath();
            // Downloads go to ".part" first, so an interrupted download never leaves a partial
            // file at the target path, where a later existence check would take it as complete.
            var partial = target + ".part";
            try
            {
                Directory.CreateDirectory(file.SavingFilePath);
                using (var client = new TimedWebClient())
                {
                    client.DownloadFile(file.FileUrl, partial);
                }

                // Deleting a missing file does not throw, so a first download and a replacement
                // take the same path.
                File.Delete(target);
                File.Move(partial, target);
            }
            catch (WebException e)
            {
                // Only web errors are caught; file-system errors reach the caller.
                File.Delete(partial);
                var message = e.Status == WebExceptionStatus.Timeout ? Resources.Resources.DownloadTimedOut : e.Message;
                ZalrafenStateManager.Instance.LogError(string.Format(CultureInfo.InvariantCulture, Resources.Resources.DownloadFileErrorFormat, file.FileName, message));
                return false;
            }

            if (reportProgress && progress != null)
            {
                progress.UpdatePercentComplete(100);
            }

            return true;
        }

        /// <summary>
        /// Downloads files into their places in the cache, telling the share done after each when asked.
        /// </summary>
        public static bool DownloadFiles(List<DownloadFile> files, IPercentComplete progress, bool reportProgress)
        {
            var allDone = true;
            for (var i = 0; i < files.Count; i++)
            {
                // The download runs before the && so that one failure does not skip the remaining
                // files.
                allDone = DownloadFile(files[i], null, false) && allDone;
                if (reportProgress && progress != null)
                {
                    // E.g. 4 files report 25, 50, 75 and 100. An empty list reports nothing and
                    // returns true.
                    progress.UpdatePercentComplete((i + 1) * 100f / files.Count);
                }
            }

            return allDone;
        }

        /// <summary>
        /// Makes a downloaded font usable by its name in this process (through fontconfig, which draws the text here).
        /// </summary>
        public static void InstallFont(string resourceName, string absolutePath)
        {
            if (!File.Exists(absolutePath))
            {
                ZalrafenStateManager.Instance.LogError(string.Format(CultureInfo.InvariantCulture, Resources.Resources.MissingFontFileFormat, resourceName, absolutePath));
                return;
            }

            // A zero config means fontconfig's current configuration; the result is not checked.
            FcConfigAppFontAddFile(IntPtr.Zero, absolutePath);
            ZalrafenStateManager.Instance.LogInformation(string.Format(CultureInfo.InvariantCulture, Resources.Resources.FontInformation, resourceName, absolutePath));
        }

        /// <summary>
        /// Posts form fields and a file to the server as multipart form data.
        /// </summary>
        public static Response UploadFilesToServer(Uri uri, Dictionary<string, string> parameters, string filePath, byte[] data)
        {
            // The boundary is built from the current ticks in hex so it is unlikely to occur in
            // the field values or the file data.
            var boundary = "----ZalraFen" + DateTime.Now.Ticks.ToString("x", CultureInfo.InvariantCulture);
            var body = new MemoryStream();
            foreach (var parameter in parameters)
            {
                Write(body, string.Format(CultureInfo.InvariantCulture, Resources.Resources.FormDataTemplate, boundary, parameter.Key, parameter.Value));
            }

            Write(body, string.Format(CultureInfo.InvariantCulture, Resources.Resources.FileHeaderTemplate, boundary, "file", Path.GetFileName(filePath)));
            body.Write(data, 0, data.Length);
            // The closing delimiter ends with "--" after the boundary, as multipart requires.
            Write(body, "\r\n--" + boundary + "--\r\n");

            var response = new Response();
            try
            {
                using (var client = new TimedWebClient())
                {
                    client.Headers[HttpRequestHeader.ContentType] = "multipart/form-data; boundary=" + boundary;
                    response.ResponseString = Encoding.UTF8.GetString(client.UploadData(uri, "POST", body.ToArray()));
                }

                response.IsSuccess = true;
            }
            catch (WebException e)
            {
                response.ErrorMessage = string.Format(CultureInfo.InvariantCulture, Resources.Resources.DownloadFileErrorFormat, uri, e.Message);
            }

            return response;
        }

        private static XmlDocument ParseXml(string text)
        {
            // Empty or whitespace-only text gives null instead of throwing.
            if (string.IsNullOrWhiteSpace(text))
            {
                return null;
            }

            try
            {
                // With no resolver, a DTD or external entity named in the text is not fetched.
                var document = new XmlDocument { XmlResolver = null };
                document.LoadXml(text);
                return document;
            }
            catch (XmlException)
            {
                return null;
            }
        }

        private static void Write(Stream stream, string text)
        {
            // Encoding.UTF8.GetBytes writes no byte-order mark, so nothing stray lands between the
            // parts.
            var bytes = Encoding.UTF8.GetBytes(text);
            stream.Write(bytes, 0, bytes.Length);
        }

        [DllImport("libfontconfig.so.1")]
        private static extern bool FcConfigAppFontAddFile(IntPtr config, string file);

        private class TimedWebClient : WebClient
        {
            protected override WebRequest GetWebRequest(Uri address)
            {
                var request = base.GetWebRequest(address);
                request.Timeout = TimeoutMilliseconds;
                return request;
            }
        }
    }
}
