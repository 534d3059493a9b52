using ZalraFen.Library.BusinessObjects;

namespace ZalraFen.Library.UtilityHelpers
{
  /// <summary>
  /// The application should use this to retrieve asynchronous file downloads.
  /// See OperationManager.GetStagedFile().
  /// </summary>
  public interface IFileDownloadListener
  {
    /// <summary>
    /// This method is used to report progress,
    /// the number of bytes that arrived since the last report.
    /// </summary>
    /// <param name="file"></param>
    /// <param name="bytes"></param>
    void ExtraBytesReceived( DownloadFile file, long bytes );

    /// <summary>
    /// success reports whether the file completed. ExtraBytesReceived gives only increments, so the
    /// listener must add them up for a total.
    /// </summary>
    void DownloadStopped( DownloadFile file, bool success );

  }
}
