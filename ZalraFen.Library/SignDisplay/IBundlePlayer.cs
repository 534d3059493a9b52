namespace ZalraFen.Library.SignDisplay
{
  /// <summary>
  /// Application using the BundlePlayer should implement this
  /// to provide feedback during processing.
  /// </summary>
  public interface IBundlePlayer
  {
    /// <summary>
    /// Provides the signage+synchronization time (in milliseconds).
    /// This takes the offset into account, and is the displayed sections and zones.
    /// </summary>
    long SignTime { get; }

    void PlayBundle( Bundle bundle );

    /// <summary>
    /// Plays the simple message sign, an example of which is "shuttle arrives at X in n minutes."
    /// </summary>
    /// <param name="informationMessage"></param>
    void PlayMessageSign( string informationMessage );

    /// <summary>
    /// Update takes no arguments, so any time it needs must come from the player itself, such as
    /// SignTime.
    /// </summary>
    void Update();

  }
}
