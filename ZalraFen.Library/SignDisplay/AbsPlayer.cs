using ZalraFen.Library.SerializationObject;

namespace ZalraFen.Library.SignDisplay
{
    /// <summary>
    /// AbsPlayer is the base class for all Players
    /// </summary>
    public abstract class AbsPlayer
    {
        #region Public API Properties

        /// <summary>
        /// Gets or sets an interface point for listeners on player status events.
        /// </summary>
        public IPlayListener Listener { get; set; }

        #endregion Public API Properties

        #region Protected API Methods

        /// <summary>
        /// Raise the ManifestStarted event.
        /// </summary>
        /// <param name="manifest"></param>
        protected void ManifestStarted(Manifest manifest)
        {
            // Listener is optional. With none set, every raise method here does nothing, so
            // subclasses can call them without checking first.
            if (this.Listener != null) this.Listener.ManifestStarted(manifest);
        }

        /// <summary>
        /// Raise the SequenceStarted event.
        /// </summary>
        /// <param name="sequence"></param>
        /// <param name="iteration"></param>
        protected void SequenceStarted(SequencePackage sequence, long iteration)
        {
            // The iteration count is passed through unchanged. This class keeps no count of its
            // own.
            if (this.Listener != null) this.Listener.SequenceStarted(sequence, iteration);
        }

        /// <summary>
        /// Raise the SignStarted event.
        /// </summary>
        /// <param name="sign"></param>
        /// <param name="iteration"></param>
        protected void SignStarted(Sign sign, long iteration)
        {
            // Sign start and completion are reported separately, and each carries the iteration it
            // belongs to.
            if (this.Listener != null) this.Listener.SignStarted(sign, iteration);
        }

        /// <summary>
        /// Raise the SignCompleted event.
        /// </summary>
        /// <param name="sign"></param>
        /// <param name="iteration"></param>
        protected void SignCompleted(Sign sign, long iteration)
        {
            if (this.Listener != null) this.Listener.SignCompleted(sign, iteration);
        }

        /// <summary>
        /// Raise the VideoStarted event.
        /// </summary>
        /// <param name="video"></param>
        protected void VideoStarted(Video video)
        {
            // Video events carry no iteration, unlike the sign and sequence events.
            if (this.Listener != null)
            {
                this.Listener.VideoStarted(video);
            }
        }

        /// <summary>
        /// Raise the VideoCompleted event.
        /// </summary>
        /// <param name="video"></param>
        protected void VideoCompleted(Video video)
        {
            if (Listener != null)
            {
                Listener.VideoCompleted(video);
            }
        }

        #endregion Protected API Methods
    }
}
