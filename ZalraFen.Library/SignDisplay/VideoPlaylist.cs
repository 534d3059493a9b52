using ZalraFen.Library.SerializationObject;
using ZalraFen.Library.UtilityHelpers;
using System.Collections.Generic;
using System.Linq;

namespace ZalraFen.Library.SignDisplay
{
    /// <summary>
    /// Represents a video playlist consisting of one or more videos.
    /// </summary>
    public class VideoPlaylist
    {
        /// <summary>
        /// A null playlist is allowed. It gives no videos, zero duration and an empty name.
        /// </summary>
        private ZalraFen.Library.SerializationObject.Playlist playlist;
        private List<Video> videos = new List<Video>();

        /// <summary>
        /// Initializes a new instance of the <see cref="VideoPlaylist"/> class.
        /// </summary>
        /// <param name="playlist">The playlist to play.</param>
        public VideoPlaylist(Playlist playlist)
        {
            this.playlist = playlist;
            DurationMilliseconds = 0;
            if (playlist != null)
            {
                foreach (FileNode fileNode in playlist.FileNodes)
                {
                    // The folder and the file name are concatenated directly; no separator is
                    // inserted between them.
                    string path = NetworkManager.GetSecondaryFilePath(fileNode.PlaylistFilePath, fileNode.PlaylistFileChecksum) + fileNode.PlaylistFileName;
                    long dur = fileNode.Slice.Duration;
                    Video v = new Video();
                    v.Parent = this;
                    v.Name = fileNode.PlaylistFileName;
                    v.FilePath = path;
                    v.Duration = fileNode.Slice.Duration;
                    v.StartTimeInPlaylist = DurationMilliseconds;
                    // PreDelay is still zero here, so this matches SetTimesInPlaylist. Example:
                    // durations 3000 and 2000 give ranges 0..2999 and 3000..4999, with a total of
                    // 5000.
                    v.EndTimeInPlaylist = DurationMilliseconds + (dur - 1);
                    videos.Add(v);

                    DurationMilliseconds = DurationMilliseconds + dur;
                }
            }
        }

        /// <summary>
        /// Gets the videos.
        /// </summary>
        /// <value>
        /// The videos.
        /// </value>
        public IList<Video> Videos
        {
            get
            {
                // This returns the internal list itself. After adding, removing or reordering
                // videos, call RecalculateTimings so the ranges stay contiguous and sorted.
                return videos;
            }
        }

        /// <summary>
        /// Gets the duration in milliseconds.
        /// </summary>
        /// <value>
        /// The duration milliseconds.
        /// </value>
        public long DurationMilliseconds { get; private set; }

        /// <summary>
        /// Gets the name of this instance of a playlist.
        /// </summary>
        public string Name
        {
            get
            {
                return playlist == null ? string.Empty : playlist.PlaylistName;
            }
        }

        /// <summary>
        /// Should be called if changes are made to the individual video timings.
        /// </summary>
        public void RecalculateTimings()
        {
            // Rebuilds contiguous ranges in list order, now including each video's PreDelay.
            DurationMilliseconds = 0;
            foreach (Video video in videos)
            {
                video.SetTimesInPlaylist(DurationMilliseconds);
                DurationMilliseconds = DurationMilliseconds + video.DurationWithPreDelay;
            }
        }

        /// <summary>
        /// Ensure all videos in the playlist have a delay after they have finished being played.
        /// </summary>
        /// <param name="delay">The delay.</param>
        public void SetFixedPreDelays(long delay)
        {
            foreach (Video video in videos)
            {
                // The delay is stored as each video's PreDelay, which Video places ahead of that
                // video's own duration.
                video.PreDelay = delay;
            }
            // Times must be rebuilt because changing PreDelay does not update the stored start and
            // end.
            RecalculateTimings();
        }

        /// <summary>
        /// Gets the <see cref="Video"/> with a specified time in m/s.
        /// </summary>
        /// <param name="playlistTime">The package time in m/s</param>
        /// <returns>
        /// Video at the specified time.
        /// </returns>
        public Video GetVideoForPlaylistTime(long playlistTime)
        {
            // An empty list gives indexMax -1 and so null. A negative time or one past the last
            // end also gives null.
            return GetVideoForPlaylistTime(playlistTime, 0, videos.Count - 1);
        }

        /// <summary>
        /// Gets the <see cref="Video"/> for time.
        /// </summary>
        /// <param name="playlistTime">The playlist time in ms.</param>
        /// <param name="indexMin">The index min.</param>
        /// <param name="indexMax">The index max.</param>
        /// <returns>Video for a particular time.</returns>
        private Video GetVideoForPlaylistTime(long playlistTime, int indexMin, int indexMax)
        {
            // Binary search. It relies on the videos being sorted by start time with
            // non-overlapping ranges, as the constructor and RecalculateTimings build them.
            Video video = null;

            if (indexMax >= indexMin)
            {
                // Computed this way so that indexMin + indexMax cannot overflow.
                int mid = indexMin + ((indexMax - indexMin) / 2);
                Video tempVideo = videos.ElementAtOrDefault(mid);

                if (tempVideo != null)
                {
                    long start = tempVideo.StartTimeInPlaylist;
                    long end = tempVideo.EndTimeInPlaylist;

                    if (playlistTime < start)
                    {
                        video = GetVideoForPlaylistTime(playlistTime, indexMin, mid - 1);
                    }
                    else if (playlistTime > end)
                    {
                        video = GetVideoForPlaylistTime(playlistTime, mid + 1, indexMax);
                    }
                    else
                    {
                        video = tempVideo;
                    }
                }
            }
            return video;
        }
    }
}
