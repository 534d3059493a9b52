using System;

namespace ZalraFen.Library.SignDisplay
{
    /// <summary>
    /// Plays a playlist full screen.
    /// </summary>
    public class ActionVideoFullScreen : IAction
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ActionVideoFullScreen"/> class.
        /// </summary>
        /// <param name="playlistName">the playlist to play</param>
        /// <param name="touchToClose">whether a touch closes it</param>
        public ActionVideoFullScreen(string playlistName, bool touchToClose)
        {
            // Stored as given; a null or empty name is not rejected here.
            PlaylistName = playlistName;
            TouchToClose = touchToClose;
        }

        /// <summary>
        /// Gets the name of the playlist to play
        /// </summary>
        public string PlaylistName { get; private set; }

        /// <summary>
        /// Gets a value indicating whether a touch closes the playlist
        /// </summary>
        public bool TouchToClose { get; private set; }

        /// <summary>
        /// Accepts visitor action
        /// </summary>
        /// <param name="visitor">visitor action</param>
        public void Accept(IVisitorAction visitor)
        {
            // A null visitor throws ArgumentNullException before dispatch, as with every action in
            // this set.
            if (visitor == null)
            {
                throw new ArgumentNullException("visitor");
            }

            // The visitor reads both the playlist name and TouchToClose from this instance.
            visitor.VisitVideoFullScreen(this);
        }
    }
}
