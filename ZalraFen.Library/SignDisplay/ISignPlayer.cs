/*
 * Shows a sign, and starts or stops playlist video at a start time, optionally full screen.
 */
using ZalraFen.Library.SerializationObject;

namespace ZalraFen.Library.SignDisplay
{
  /// <summary>
  /// Used by BundlePlayer.
  /// </summary>
  public interface ISignPlayer
  {
    void PlaySign( Sign sign );
    void StartVideo( VideoPlaylist videoPlaylist, Video currentVideo, long startTime, bool fullScreen );
    void StopVideo( );
  }
}
