using System.Collections.Generic;
using ZalraFen.Library.SerializationObject;

namespace ZalraFen.Library.SignDisplay
{

  /// <summary>
  /// The application must implement this if using the ManifestPlayer.
  /// </summary>
  public interface IManifestPlayer
  {
    /// <summary>
    /// The sign data is passed as a separate list next to the manifest.
    /// </summary>
    void PlayManifest( Manifest manifest, IList<ISignData> signData );
  }
}
