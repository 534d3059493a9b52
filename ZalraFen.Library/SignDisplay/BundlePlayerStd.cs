/*
 * Shows signage by asking a play engine for the current section on each update and passing any new
 * section to a sign player. PlayBundle stops video and falls back to a message sign when the
 * bundle or its main sequence is null. Unless synchronized playback is configured, it restarts the
 * clock, then starts the engine and runs one Update at once. Update records SignTime and hands a
 * section to PlaySection only when the engine returns a different object from the last one.
 * PlaySection logs, shows the sign, then starts or stops video.
 */
using ZalraFen.Library.SerializationObject;
using ZalraFen.Library.SignDisplay;
using System;
using System.Globalization;
using System.Linq;

namespace ZalraFen.Library.SignDisplay
{
    /// <summary>
    /// Bundle player that works off a time based calculation.
    /// </summary>
    public class BundlePlayerStd : IBundlePlayer
    {
        private IPlayEngine engine;
        private TimeManager timeManager;
        /// <summary>
        /// Last section passed to the sign player; Update compares it by reference, so each section
        /// is played once per change and not on every update.
        /// </summary>
        private Section currentSection;//= section with signage content

        private ISignPlayer signPlayer;

        /// <summary>
        /// Initializes a new instance of the <see cref="BundlePlayerStd"/> class.
        /// </summary>
        /// <param name="signPlayer">The playback of the sign slides is provided by <see cref="ISignPlayer"/>.</param>
        /// <param name="timeManager">The time manager.</param>
        /// <param name="engine">The eng.</param>
        public BundlePlayerStd(ISignPlayer signPlayer, TimeManager timeManager, IPlayEngine engine)
        {
            this.signPlayer = signPlayer;
            this.timeManager = timeManager;
            this.engine = engine;
        }
        /// <summary>
        /// Gets the current sign time in ms.
        /// </summary>
        public long SignTime { get; private set; }

        /// <summary>
        /// Plays the bundle.
        /// </summary>
        /// <param name="bundle">The bundle.</param>
        public void PlayBundle(Bundle bundle)
        {
            this.Clear();

            // A missing bundle or main sequence becomes a message sign instead of reaching the
            // engine.
            if (bundle == null || bundle.MainSequence == null)
            {
                PlayMessageSign(Resources.Resources.NoSignAvailable);
                return;
            }

            // With synchronized playback the clock keeps running; the flag also goes to the
            // engine.
            if (!ZalrafenStateManager.Instance.Configuration.SynchronizedPlayback)
            {
                timeManager.RestartClock();
            }

            engine.StartBundle(bundle, ZalrafenStateManager.Instance.Configuration.SynchronizedPlayback);
            Update();
        }

        /// <summary>
        /// Plays a messsage sign.
        /// </summary>
        /// <param name="informationMessage">The message to play.</param>
        public void PlayMessageSign(string informationMessage)
        {
            Sign sign = new CustomMessageSign(informationMessage);
            // A repeat value of -2 makes Section play the sign int.MaxValue times, so the message
            // stays until another bundle is played.
            Section section = new Section(sign, -2, null, 0L);
            SequencePackage seq = new SequencePackage(sign.ProjectName);
            seq.AddSection(section);
            this.PlayBundle(new Bundle(seq));
        }

        /// <summary>
        /// Updates the player - must be called at 25FPS.
        /// </summary>
        public void Update()
        {
            EngineResult result = engine.Update();
            // Results with no section or a SectionTime of zero are ignored, and SignTime keeps its
            // previous value.
            if (result != null &&
                result.Section != null &&
                result.SectionTime != 0)
            {
                SignTime = result.SignTime;
                if (result.Section != currentSection)
                {
                    currentSection = result.Section;
                    PlaySection(result.Section, result);
                }
            }
        }

        private void Clear()
        {
            signPlayer.StopVideo();
        }

        private void PlaySection(Section section, EngineResult updateResults)
        {
            // Integer division drops the remainder, so 4999 ms is logged as 4 seconds.
            long lengthOfDisplayInSec = section.DurationMilliseconds / 1000;
            // Iterations equal to int.MaxValue marks a continuous section, whose message carries
            // no length.
            string infoMessage = section.Iterations == int.MaxValue ? String.Format(CultureInfo.InvariantCulture, Resources.Resources.PlayingSectionContinuouslyFormat, section.Name) : String.Format(CultureInfo.InvariantCulture, Resources.Resources.PlayingSectionMessageFormat, section.Name, lengthOfDisplayInSec);

            ZalrafenStateManager.Instance.LogInformation(infoMessage);
            Sign sign = section.Sign;
            signPlayer.PlaySign(sign);

            CheckStartVideo(section, updateResults);
        }

        private void CheckStartVideo(Section section, EngineResult updateResults)
        {
            Sign sign = section.Sign;
            // The first layer whose type is "video", ignoring case, decides the video handling.
            LayerNode videoLayer = sign.Layers.FirstOrDefault(l => l.LayerType.Equals("video", StringComparison.OrdinalIgnoreCase));
            bool videoFound = videoLayer != null;

            if (videoFound == false)
            {
                // A sign with no video layer stops any video left from the previous section.
                signPlayer.StopVideo();
                return;
            }

            VideoPlaylist playlist = section.VideoPlaylist;
            // With a video layer but no playlist, the current video is neither started nor
            // stopped.
            if (playlist != null)
            {
                // A PlaneSize of "1" is passed on as playUnderSign = true.
                bool playUnderSign = videoLayer.PlaneSize.Equals("1", StringComparison.OrdinalIgnoreCase);

                signPlayer.StartVideo(playlist, updateResults.Video, updateResults.VideoTime, playUnderSign);
            }
        }
    }
}
