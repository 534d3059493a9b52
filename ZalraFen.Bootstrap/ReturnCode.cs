namespace ZalraFen.Bootstrap
{
    /// <summary>
    /// These values become the exit code of the bootstrap process. Success is 0 and every failure
    /// is negative, so a caller can treat any value below zero as a failed upgrade. Renumbering a
    /// member changes what callers receive.
    /// </summary>
    public enum ReturnCode
    {
        /// <summary>
        /// Success
        /// </summary>
        Success = 0,

        /// <summary>
        /// Failed to find the downloaded zip file after the download call
        /// </summary>
        DownloadedZipFileNotFound = -500,

        /// <summary>
        /// Base url passed in to the bootstrap app cannot be converted to an https Uri
        /// </summary>
        IncorrectBaseDownloadUrl = -501,

        /// <summary>
        /// Error calling the download api
        /// </summary>
        ErrorDownloadingZipFile = -502,

        /// <summary>
        /// Failed to extract the zip file contents
        /// </summary>
        ErrorExtractingZipFileContents = -503,

        /// <summary>
        /// Failed to call the bootstrap app with the correct number of parameters
        /// </summary>
        IncorrectNumberOfInputParameters = -504,

        /// <summary>
        /// Version number was in an unexpected format
        /// </summary>
        VersionNumberUnexpectedFormat = -506,

        /// <summary>
        /// Error copying the contents of the extracted zip to the application folder
        /// </summary>
        ErrorCopyingExtractedFiles = -507,

        /// <summary>
        /// An unexpected error occurred during the upgrade process
        /// </summary>
        UnexpectedException = -999
    }
}
