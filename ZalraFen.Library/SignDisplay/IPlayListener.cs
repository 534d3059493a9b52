/*
 * Playback event callbacks for manifest, sequence, sign and video starts and for sign and video
 * completion; sequence and sign events also carry an iteration number.
 */
using ZalraFen.Library.SerializationObject;

namespace ZalraFen.Library.SignDisplay
{
  /// <summary>
  /// Receives playback events.
  /// </summary>
  public interface IPlayListener
  {
    void ManifestStarted( Manifest manifest );
    void SequenceStarted( SequencePackage sequence, long iteration );
    void SignStarted( Sign sign, long iteration );
    void SignCompleted( Sign sign, long iteration );
    void VideoStarted( Video video );
    void VideoCompleted( Video video );
  }
}
