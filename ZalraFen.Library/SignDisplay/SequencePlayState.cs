/*
 * Holds one sequence's playback clock: the latest wall time plus separate signage and playlist
 * offsets, where a content position is wall time minus its offset, so adding to an offset moves
 * playback back and subtracting moves it forward.
 */
using System;
using System.Text;

namespace ZalraFen.Library.SignDisplay
{
    public class SequencePlayState
    {
        public SequencePlayState(SequencePackage sequencePackage, long wallTime)
        {
            Sequence = sequencePackage;
            WallTime = wallTime;
        }

        public SequencePackage Sequence { get; set; }
        public long WallTime { get; set; }
        /// <summary>
        /// The offsets are plain running sums with no bound or wrap; any modulo against a duration
        /// is left to the caller.
        /// </summary>
        public long SignageOffset { get; set; }
        public long PlaylistOffset { get; set; }

        // These are for the bundle's pauses
        public bool SignagePaused { get; set; }
        public bool VideoPaused { get; set; }

        /// <summary>
        /// For example, WallTime 10000 and SignageOffset 4000 give 6000, and a later
        /// AddToSignageOffset(500) gives 5500.
        /// </summary>
        public long ContentTime { get { return WallTime - SignageOffset; } }

        public void AddToSignageOffset(long value)
        {
            SignageOffset += value;
        }

        public void AddToPlaylistOffset(long value)
        {
            PlaylistOffset += value;
        }

        public Section GetPreviousSection(Section currentSection)
        {
            return Sequence.GetPreviousSection(currentSection);
        }

        public void RecalculateSequenceTimings()
        {
            Sequence.RecalculateTimings();
        }

        /// <summary>
        /// Makes ContentTime zero at the current WallTime, so the content counts up from this
        /// moment.
        /// </summary>
        public void SetSignageOffsetToWallTime()
        {
            SignageOffset = WallTime;
        }

        public override string ToString()
        {
            StringBuilder builder = new StringBuilder();
            builder.AppendFormat("Sequence={0};", Sequence != null ? Sequence.Name : String.Empty);
            builder.AppendFormat("WallTime={0};", WallTime);
            builder.AppendFormat("SignageOffset={0};", SignageOffset);
            builder.AppendFormat("PlaylistOffset={0};", PlaylistOffset);
            builder.AppendFormat("SignagePaused={0};", SignagePaused);
            builder.AppendFormat("VideoPaused={0};", VideoPaused);
            builder.AppendFormat("ContentTime={0};", ContentTime);

            return builder.ToString();
        }
    }
}
