namespace ZalraFen.Library.SignDisplay
{
  /// <summary>
  /// Used by SequencePackage, does NOT include a DoNotLoop because that is now obsolete.
  /// You may specify this parameter via Signage.Engine.LoopType (or the MSD equivalent).
  /// </summary>
  public enum LoopType
  {
    /// <summary>
    /// The sequence will repeat when it is completed.
    /// </summary>
    Repeat,
    /// <summary>
    /// If there is a video playing, wait for it to finish.
    /// If there are no videos or there is some sort of
    /// error in playing then resume repeating the
    /// SequencePackage shortly afterwards.
    /// </summary>
    WaitForVideo,
    /// <summary>
    /// The sequence shall not play and instead the video shall
    /// loop until there is some form of user feedback to continue.
    /// The interface will make clear that the user shall push a button
    /// to continue.
    /// </summary>
    WaitForInteraction
  };
}
