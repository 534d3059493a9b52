using System.Text;

namespace ZalraFen.Library.SignDisplay
{
    /// <summary>
    /// The class the stores the last frame's values.
    /// </summary>
    public class LastValues
    {
        #region Constructors

        /// <summary>
        /// The constructor relies on Clear, so a new instance starts with the cleared values.
        /// </summary>
        public LastValues()
        {
            this.Clear();
        }

        #endregion Constructors

        #region Public API Properties

        /// <summary>
        /// Gets or sets the last Wall Time value
        /// </summary>
        public long WallTime { get; set; }

        /// <summary>
        /// Gets or sets the last Sign Time value
        /// </summary>
        public long SignTime { get; set; }

        /// <summary>
        /// Gets or sets the last Sequence Package
        /// </summary>
        public SequencePackage Sequence { get; set; }

        /// <summary>
        /// Gets or sets the last Sequence iteration
        /// </summary>
        public long SequenceIteration { get; set; }

        /// <summary>
        /// Gets or sets the last Section
        /// </summary>
        public SignDisplay.Section Section { get; set; }

        /// <summary>
        /// Gets or sets the last Sign iteration
        /// </summary>
        public long SignIteration { get; set; }

        /// <summary>
        /// Gets or sets the last Video
        /// </summary>
        public Video Video { get; set; }

        /// <summary>
        /// Gets or sets the last Playlist iteration
        /// </summary>
        public long PlaylistIteration { get; set; }

        #endregion Public API Properties

        #region Public API Methods

        /// <summary>
        /// Clear the values.
        /// </summary>
        public void Clear()
        {
            // Video and PlaylistIteration are not reset here, so they keep their last values
            // across a Clear.
            this.Sequence = null;
            this.SequenceIteration = -1;
            this.Section = null;
            this.SignIteration = -1;
            this.WallTime = -1;
            this.SignTime = -1;
        }

        /// <summary>
        /// Clears the sign time member of the LastValues.
        /// </summary>
        public void ClearSignTime()
        {
            // Only the sign time is reset. Every other last value is kept.
            this.SignTime = -1;
        }

        /// <summary>
        /// Get a string representation of the last values.
        /// </summary>
        /// <returns>A string representation of the last values.</returns>
        public override string ToString()
        {
            // The output is Name=value; pairs in a fixed order. A null Sequence, Section or Video
            // prints an empty name.
            StringBuilder sb = new StringBuilder();
            sb.AppendFormat("WallTime={0};", this.WallTime);
            sb.AppendFormat("SignTime={0};", this.SignTime);
            sb.AppendFormat("Sequence={0};", Sequence != null ? Sequence.Name : string.Empty);
            sb.AppendFormat("SequenceIteration={0};", SequenceIteration);
            sb.AppendFormat("Section={0};", Section != null ? Section.Name : string.Empty);
            sb.AppendFormat("SignIteration={0};", SignIteration);
            sb.AppendFormat("Video={0};", Video != null ? Video.Name : string.Empty);
            sb.AppendFormat("PlaylistIteration={0};", this.PlaylistIteration);
            return sb.ToString();
        }

        #endregion Public API Methods
    }
}
