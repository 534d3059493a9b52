namespace ZalraFen.Library.SignDisplay
{
  /// <summary>
  /// The SynchronizedClient instantiates a synchronizer which implements this interface.
  /// The BundlePlayer checks CorrectionInMilliseconds, to synchronize the playback.
  /// </summary>
  public interface ISynchronizationAgent
  {
    /// <summary>
    /// Expresses a synchronized time, in terms of
    /// signageTimeInMilliseconds -= CorrectionInMilliseconds
    /// (the our time is in front of the sync time if
    /// CorrectionInMilliseconds is positive).
    /// </summary>
    long CorrectionInMilliseconds { get; }

  }
}
