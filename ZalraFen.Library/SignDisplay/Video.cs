using System.Linq;
using ZalraFen.Library.SerializationObject;

namespace ZalraFen.Library.SignDisplay
{
    /// <summary>
    /// The Video class models a Video from the Sections. 
    /// A Video can have one or more ranges belonging to it
    /// </summary>
    public class Video
    {
        /// <summary>
        /// Gets or sets the Video's parent PlaylistItem.
        /// </summary>
        public VideoPlaylist Parent { get; set; }

        /// <summary>
        /// Gets or sets the Video's Name
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the Video's Duration (in milliseconds).  This is
        /// the length of the Video without its preDelay time; DurationWithPreDelay
        /// adds the preDelay.
        /// </summary>
        public long Duration { get; set; }

        /// <summary>
        /// Gets the Video Duration milliseconds including the PreDelay.
        /// </summary>
        public long DurationWithPreDelay
        {
            // Example: Duration 5000 and PreDelay 1000 give 6000.
            get { return this.Duration + this.PreDelay; }
        }

        /// <summary>
        /// Gets or sets the time the Video starts in the Playlist (milliseconds).  For example,
        /// if this video is the first video in the Section's Playlist, this time will be 0.
        /// </summary>
        public long StartTimeInPlaylist { get; set; }

        /// <summary>
        /// Gets or sets the time the Video ends in the Playlist (inclusive)
        /// </summary>
        public long EndTimeInPlaylist { get; set; }

        /// <summary>
        /// Gets or sets the preDelay for the Video (milliseconds).  A video with a predelay
        /// shows an image for the preDelay time while the transition occurs, and then 
        /// starts playback.  Note that preDelay is not included in the Video's Duration; it
        /// comes before it.
        /// </summary>
        public long PreDelay { get; set; }

        /// <summary>
        /// Gets or sets the file path where the video file is located.
        /// </summary>
        public string FilePath { get; set; }

        /// <summary>
        /// Calculate the start and end times for Playlist that this Video occurs in (based on the Section's playlist).
        /// </summary>
        public void SetTimesInPlaylist(long startTimeInPlaylist)
        {
            this.StartTimeInPlaylist = startTimeInPlaylist;
            // The end is inclusive, hence the minus 1. Start 0 with 6000 ms ends at 5999, and the
            // next video starts at 6000. A total of zero gives an end before the start, so a time
            // lookup never matches that video.
            this.EndTimeInPlaylist = startTimeInPlaylist + this.DurationWithPreDelay - 1;
        }
    }
}
