namespace ZalraFen.Library.BusinessObjects
{
    #region References

    using System;
    using System.IO;

    #endregion

    /// <summary>
    /// This class is Data transfer object that contains 
    /// file that needs to be downlloaded.
    /// </summary>
    public class DownloadFile
    {
        #region Properties

        /// <summary>
        /// Gets or sets the name of the file.
        /// </summary>
        /// <value>The name of the file.</value>
        public string FileName { get; set; }

        /// <summary>
        /// Gets or sets the relative file path.
        /// </summary>
        /// <value>The relative file path.</value>
        public string RelativeFilePath { get; set; }

        /// <summary>
        /// Gets or sets the file path.
        /// </summary>
        /// <value>The file path.</value>
        public string SavingFilePath { get; set; }

        /// <summary>
        /// Gets or sets the file URL.
        /// </summary>
        /// <value>The file URL.</value>
        public Uri FileUrl { get; set; }

        /// <summary>
        /// Gets or sets the type of the file.
        /// </summary>
        /// <value>The type of the file.</value>
        public string FileType { get; set; }

        /// <summary>
        /// Gets or sets the file checksum.
        /// </summary>
        /// <value>The file checksum.</value>
        public string FileChecksum { get; set; }

        /// <summary>
        /// Gets or sets the file version.
        /// </summary>
        /// <value>The file version.</value>
        public long FileVersion { get; set; }

        /// <summary>
        /// Gets or sets the name of the resource.
        /// </summary>
        /// <value>The name of the resource.</value>
        public string ResourceName { get; set; }

        /// <summary>
        /// Gets or sets the file size.
        /// </summary>
        /// <value>The file size.</value>
        public long? FileSize { get; set; }
        #endregion

        #region Public Methods

        /// <summary>
        /// Gets the absolute saving path.
        /// </summary>
        /// <returns>Gets the saving path combined with the file name</returns>
        public string GetAbsoluteSavingPath()
        {
            return Path.Combine(this.SavingFilePath, this.FileName);
        }
        #endregion
    }
}
