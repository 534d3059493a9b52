using System;
using System.Text;
using ZalraFen.Library.Resources;

namespace ZalraFen.Library.SignDisplay
{
    /// <summary>
    /// Values for the frame being played. Each long starts at -1 and each object at null, which
    /// means not set. PlaylistIteration is not touched by Clear, so a new instance starts it at 0.
    /// </summary>
    public class CurrentValues
    {
        #region Constructors

        public CurrentValues()
        {
            // The constructor relies on Clear, so a new instance and a cleared one hold the same
            // values.
            this.Clear();
        }

        #endregion Constructors

        #region Public API Properties

        /// <summary>
        /// Gets or sets the Sequence Time in milliseconds
        /// </summary>
        public long SequenceTime { get; set; }

        /// <summary>
        /// Gets or sets the Sequence duration in milliseconds
        /// </summary>
        public long SequenceDuration { get; set; }

        /// <summary>
        /// Gets or sets the Sequence iteration
        /// </summary>
        public long SequenceIteration { get; set; }

        /// <summary>
        /// Gets or sets the Playlist iteration
        /// </summary>
        public long PlaylistIteration { get; set; }

        /// <summary>
        /// Gets or sets the Section Object
        /// </summary>
        public SignDisplay.Section Section { get; set; }

        /// <summary>
        /// Gets or sets the Section Time in milliseconds
        /// </summary>
        public long SectionTime { get; set; }

        /// <summary>
        /// Gets or sets the Sign iteration
        /// </summary>
        public long SignIteration { get; set; }

        /// <summary>
        /// Gets or sets the Sign Time in milliseconds
        /// </summary>
        public long SignTime { get; set; }

        /// <summary>
        /// Gets or sets the Video object
        /// </summary>
        public Video Video { get; set; }

        /// <summary>
        /// Gets or sets the Video Time in milliseconds
        /// </summary>
        public long VideoTime { get; set; }

        /// <summary>
        /// Gets or sets a value indicating if the Video preDelay is active
        /// </summary>
        public bool IsVideoInPreDelay { get; set; }

        /// <summary>
        /// Gets the Section Duration in milliseconds
        /// </summary>
        public long SectionDuration
        {
            get
            {
                // Without a Section the duration cannot be known, so -1 is returned. This matches
                // the not-set value Clear uses.
                if (this.Section == null)
                {
                    return -1;
                }
                else
                {
                    return this.Section.DurationMilliseconds;
                }
            }
        }

        /// <summary>
        /// Gets the Sign duration in milliseconds
        /// </summary>
        public long SignDuration
        {
            get
            {
                // Same rule as SectionDuration: -1 when no Section is set.
                if (this.Section == null)
                {
                    return -1;
                }
                else
                {
                    return this.Section.SignDurationMilliseconds;
                }
            }
        }

        /// <summary>
        /// Gets the Section preDelay in milliseconds
        /// </summary>
        public long SectionPreDelay
        {
            get
            {
                // Same rule again: -1 when no Section is set.
                if (this.Section == null)
                {
                    return -1;
                }
                else
                {
                    return this.Section.PreDelay;
                }
            }
        }

        #endregion Public API Properties

        #region Public API Methods

        /// <summary>
        /// Clear the values.
        /// </summary>
        public void Clear()
        {
            // -1 marks each time, duration and iteration as not set, since 0 is a valid time.
            this.SequenceTime = -1;
            this.SequenceDuration = -1;
            this.SequenceIteration = -1;
            this.Section = null;
            this.SectionTime = -1;
            this.SignIteration = -1;
            this.SignTime = -1;
            this.Video = null;
            this.VideoTime = -1;
            this.IsVideoInPreDelay = false;
        }

        /// <summary>
        /// Get a string representation of the current values.
        /// </summary>
        /// <returns>A string representation of the current values.</returns>
        public override string ToString()
        {
            // The output is Name=value; pairs in a fixed order. A missing Section or Video prints
            // an empty name, and the derived durations print -1.
            StringBuilder sb = new StringBuilder();
            sb.AppendFormat("SequenceTime={0};", SequenceTime);
            sb.AppendFormat("SequenceDuration={0};", SequenceDuration);
            sb.AppendFormat("SequenceIteration={0};", SequenceIteration);
            sb.AppendFormat("PlaylistIteration={0};", PlaylistIteration);
            sb.AppendFormat("Section={0};", Section != null ? Section.Name : string.Empty);
            sb.AppendFormat("SectionTime={0};", SectionTime);
            sb.AppendFormat("SignIteration={0};", SignIteration);
            sb.AppendFormat("SignTime={0};", SignTime);
            sb.AppendFormat("Video={0};", Video != null ? Video.Name : string.Empty);
            sb.AppendFormat("VideoTime={0};", VideoTime);
            sb.AppendFormat("IsVideoInPreDelay={0};", IsVideoInPreDelay);
            sb.AppendFormat("SectionDuration={0};", this.SectionDuration);
            sb.AppendFormat("SignDuration={0};", this.SignDuration);
            sb.AppendFormat("SectionPreDelay={0};", this.SectionPreDelay);
            return sb.ToString();
        }

        #endregion Public API Methods
    }
}
