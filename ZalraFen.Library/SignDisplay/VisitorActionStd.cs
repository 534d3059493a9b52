using ZalraFen.Library.SerializationObject;
using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;

namespace ZalraFen.Library.SignDisplay
{
    /// <summary>
    /// Used to parse a signage action from the file manifest/playlists
    /// </summary>
    public class VisitorActionStd : IVisitorAction
    {
        #region data
        /// <summary>
        /// Playlists of the current sign - Get playlist from manifest
        /// </summary>
        private Collection<Playlist> playlists = new Collection<Playlist>();
        #endregion

        #region public properties
        /// <summary>
        /// Result of the most recent Visit call. Each visit resets it to null first, so it stays
        /// null when the action was null or its playlist could not be found.
        /// </summary>
        public ISignageAction SignageAction { get; private set; }

        /// <summary>
        /// Must be set before VisitVideoFullScreen, which reads its canvas size. Bundle must also
        /// be set before that call.
        /// </summary>
        public Sign Sign { get; set; }

        /// <summary>
        /// Bundle of the current sign - to be used for creating a sequence
        /// </summary>
        public Bundle Bundle { get; set; }

        /// <summary>
        /// Playlists of the current sign - Get playlist from manifest
        /// </summary>
        public Collection<Playlist> Playlists
        {
            get { return this.playlists; }
        }
        #endregion

        #region public methods
        /// <summary>
        /// Visit timeline go to action and create timeline go to sign action
        /// </summary>
        /// <param name="action">Timeline go to action</param>
        public void VisitTimelineGoTo(ActionTimelineGoTo action)
        {
            // Cleared first so a failed or null visit never leaves the previous visit's action
            // behind.
            SignageAction = null;
            if (action != null)
            {
                int goToTime = action.GoToTime;
                SignageAction = new JumpToSignTimeAction(goToTime);
            }
        }

        /// <summary>
        /// Visit timeline play action and create timeline play sign action
        /// </summary>
        /// <param name="action">Timeline play action</param>
        public void VisitTimelinePlay(ActionTimelinePlay action)
        {
            SignageAction = null;
            if (action != null)
            {
                SignageAction = new ResumeAction();
            }
        }

        /// <summary>
        /// Visit timeline pause action and create timeline pause sign action
        /// </summary>
        /// <param name="action">Timeline pause action</param>
        public void VisitTimelinePause(ActionTimelinePause action)
        {
            SignageAction = null;
            if (action != null)
            {
                SignageAction = new PauseAction();
            }
        }

        /// <summary>
        /// Visit video fullscreen action and create full screen video action
        /// </summary>
        /// <param name="action">Video fullscreen action</param>
        public void VisitVideoFullScreen(ActionVideoFullScreen action)
        {
            SignageAction = null;
            if (action != null)
            {
                // Matches case-insensitively, and the first playlist wins if names repeat. Every
                // playlist in the collection needs a non-null PlaylistName, since Equals is called
                // on it.
                Playlist playlist = this.playlists.Where(s => s.PlaylistName.Equals(action.PlaylistName, StringComparison.OrdinalIgnoreCase)).FirstOrDefault();

                if (playlist == null)
                {
                    // A missing playlist is logged and skipped, and no exception reaches the
                    // caller.
                    string logMsg = string.Format(CultureInfo.InvariantCulture, Resources.Resources.MissingPlaylistFormat, action.PlaylistName);
                    ZalrafenStateManager.Instance.LogError(logMsg);
                    return;
                }

                VideoPlaylist videoPlaylist = new VideoPlaylist(playlist);
                // Formats invariantly, for example "FSVideo_Intro_1920x1080" for playlist Intro on
                // a 1920 by 1080 canvas. The same playlist on the same canvas size always yields
                // the same name, and that name links the package to the StartSequenceAction below.
                string name = string.Format(CultureInfo.InvariantCulture, "FSVideo_{0}_{1}x{2}", videoPlaylist.Name, this.Sign.CanvasWidth, this.Sign.CanvasHeight);
                FullScreenVideoSign fullScreenVideoSign = new FullScreenVideoSign(name, this.Sign.CanvasWidth, this.Sign.CanvasHeight);

                // Add aspect of which to finish playing because full screen video will change the actual sequence to play.
                // Otherwise, actual sequence will end before the full screen video, if the duration of the full screen video is shorter than that of the whole actual sequence.
                if (action.TouchToClose)
                {
                    PopAction popActionTouch = new PopAction();
                    // Relies on the new FullScreenVideoSign having at least one layer;
                    // FirstOrDefault returns null otherwise, and the call fails.
                    fullScreenVideoSign.Layers.FirstOrDefault().TouchActions.Add(popActionTouch);
                }

                // The FullScreenVideSign will contain only 1 video, and the video will contain only 1 video.
                Section section = new Section(fullScreenVideoSign, -1, videoPlaylist, 0);
                // Pops the full-screen sequence when its single video section ends, whether or not
                // it was touched.
                section.AddEndAction(new PopAction());

                // Create the video package, and add into the bundle
                SequencePackage sequencePackage = new SequencePackage(name);
                sequencePackage.AddSection(section);

                // The jump action is needed to switch between the video sequences, as no other way to switch between active video sequences.
                // Also important to ensure the jump back to original sequence is done correctly.
                this.Bundle.AddSequencePackage(sequencePackage, false);

                // Uses the same name given to the sequence package, so this action starts the
                // package added above.
                SignageAction = new StartSequenceAction(name, true);
            }
        }
        #endregion
    }
}
