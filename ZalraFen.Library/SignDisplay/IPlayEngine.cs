/*
 * Defines the playback control surface a bundle player drives: starting bundles and sequences,
 * advancing with Update, pausing, jumping between sections or times, forcing video time, and
 * reading the offsets, the hold flag and a wall-time source.
 */
using ZalraFen.Library.SignDisplay.Scheduling;

namespace ZalraFen.Library.SignDisplay
{
  /// <summary>
  /// "Friend" for BundlePlayer.
  /// </summary>
  public interface IPlayEngine
  {
    void StartBundle( Bundle bundle, bool synchronized );
    void StartSequence( string sequenceName, bool push );
    void PopSequenceAndPause( );

    EngineResult Update( );

    /// <summary>
    /// Signage and video pause independently; each has its own setter and its own query.
    /// </summary>
    void PauseSignage( bool pause );  
    void PauseVideo( bool pause );
    bool IsSignPaused { get; }
    bool IsVideoPaused { get; }

    void JumpBy( long interval );
    void JumpToNextSection( );
    void JumpToPreviousSection( );
    void JumpToSection( Section section );
    void JumpToSectionNamed( string sectionName );
    void JumpToSectionStart( );
    void JumpSignageToSignTime( long desiredSignTime ); // sign and synchronization only.

    void SetBackgroundPercentComplete( int percent );
    void SetErrorDetected( );

    void ForceVideoTime( long videoTime );

    long SignageOffset { get; }
    long PlaylistOffset { get; }
    bool Hold { get; set; }
    ITimeProducer WallTimeProducer { get; }
  }
}
