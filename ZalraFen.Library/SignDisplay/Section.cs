using ZalraFen.Library.SerializationObject;
using System;
using System.Collections.Generic;

namespace ZalraFen.Library.SignDisplay
{
    /// <summary>
    /// Defines a section (sign) to play for a length of time.
    /// </summary>
    public class Section
    {
        private long startTimeInSequence;
        private List<ISignageAction> endActions = new List<ISignageAction>();
        /// <summary>
        /// Int32.MaxValue iterations stand for endless play. Multiplied by a 4000 ms sign it gives
        /// 8,589,934,588,000 ms, which still fits in a long.
        /// </summary>
        private static int infinitePlays = Int32.MaxValue;
        
        /// <summary>
        /// Initializes a new instance of the <see cref="Section"/> class.
        /// </summary>
        /// <param name="sign">The sign.</param>
        /// <exception cref="System.ArgumentNullException">sign</exception>
        public Section(Sign sign, int repeat, VideoPlaylist videoPlaylist, long seqTimeStartMS)
        {
            if (sign == null)
            {
                throw new ArgumentNullException("sign");
            }
            Sign = sign;
            VideoPlaylist = videoPlaylist;

            // At 25 fps each frame is 40 ms, so 100 frames give 4000 ms. A FramePerSecond of 0
            // gives Infinity or NaN here, and Convert.ToInt64 then throws an OverflowException.
            // Unlike FrameDuration, this step has no 40 ms fallback.
            float millisecondsPerFrame = 1000f / sign.Animations.FramePerSecond;
            SignDurationMilliseconds = Convert.ToInt64(sign.Animations.SlideLength * millisecondsPerFrame);
                     
            // repeat -2 means play forever, -1 means wait for the video playlist, and any other
            // value is the number of iterations.
            if (repeat == -2)
            {
                DurationMilliseconds = SignDurationMilliseconds * infinitePlays;
                Iterations = infinitePlays;
                LoopType = LoopType.Repeat;
            }
            else if(repeat == -1)
            {
                if(videoPlaylist != null)
                {
                    DurationMilliseconds = videoPlaylist.DurationMilliseconds;
                    LoopType = LoopType.WaitForVideo;
                }
                else
                {
                    // Only an error is logged here. DurationMilliseconds and Iterations stay 0 and
                    // LoopType keeps its default value.
                    ZalrafenStateManager.Instance.LogError(Resources.Resources.SectionCreateWaitForVideoNoVideo);
                }
            }
            else
            {
                // For example, repeat 3 of a 4000 ms sign gives 12000 ms before PreDelay is added.
                DurationMilliseconds = SignDurationMilliseconds * repeat;
                Iterations = repeat;
                LoopType = LoopType.Repeat;
            } 

            // This must be set after the duration, because the setter derives EndTimeInSequence
            // from the current DurationMilliseconds.
            StartTimeInSequence = seqTimeStartMS;

            RecalculateTiming();
        }

        /// <summary>
        /// Gets the parent <see cref="SequencePackage"/> that this sections is a part of.
        /// </summary>
        /// <value>
        /// The parent.
        /// </value>
        public SequencePackage Parent { get; set; }

        /// <summary>
        /// Gets the sign to play.
        /// </summary>
        /// <value>
        /// The sign.
        /// </value>
        public Sign Sign { get; private set; }

        /// <summary>
        /// Gets the name.
        /// </summary>
        /// <value>
        /// The name.
        /// </value>
        public string Name 
        { 
            get
            {
                if (Sign == null)
                {
                    return string.Empty;
                }
                return Sign.ProjectName;
            }
        }

        /// <summary>
        /// Gets the length of the sign duration milliseconds.
        /// </summary>
        /// <value>
        /// The length of the sign duration milliseconds.
        /// </value>
        public long SignDurationMilliseconds { get; private set; }

        /// <summary>
        /// Gets the duration milliseconds.
        /// </summary>
        /// <value>
        /// The duration milliseconds.
        /// </value>
        public long DurationMilliseconds { get; private set; }

        /// <summary>
        /// Gets the approximate start time within the sequence.
        /// </summary>
        /// <value>
        /// The approximate start time in sequence.
        /// </value>
        public long StartTimeInSequence 
        { 
            get
            {
                return startTimeInSequence;
            }
            set
            {
                startTimeInSequence = value;
                // The end is inclusive. A 4000 ms section starting at 0 ends at 3999, so a next
                // section starting at 4000 does not overlap it. EndTimeInSequence is updated only
                // here, so later duration changes need the start to be assigned again.
                EndTimeInSequence = startTimeInSequence + DurationMilliseconds - 1;
            }
        }

        /// <summary>
        /// Gets the end time in the sequence.
        /// </summary>
        public long EndTimeInSequence { get; private set; }

        /// <summary>
        /// Gets the video playlist.
        /// </summary>
        /// <value>
        /// The video playlist.
        /// </value>
        public VideoPlaylist VideoPlaylist { get; private set; }

        /// <summary>
        /// Gets the type of the loop thie section will play.
        /// </summary>
        public LoopType LoopType { get; private set; }

        /// <summary>
        /// Gets the iterations.
        /// </summary>
        /// <value>
        /// The iterations.
        /// </value>
        public int Iterations { get; private set; }
        
        /// <summary>
        /// Gets the index in the sequence of this section.
        /// </summary>
        public long IndexInSequence { get; set; }

        /// <summary>
        /// Gets or sets the pre delay, i.e. how long to wait in milliseconds before playing the section.
        /// </summary>
        /// <value>
        /// The pre delay.
        /// </value>
        public long PreDelay { get; set; }

        /// <summary>
        /// Gets the duration in ms of a frame.
        /// </summary>
        public int FrameDuration
        {
            get 
            {
                // 40 ms matches 25 fps. Integer division truncates, so 30 fps gives 33 ms.
                int frameDuration = 40;
                if (Sign != null &&
                    Sign.Animations != null &&
                    Sign.Animations.FramePerSecond > 0)
                {
                    frameDuration = 1000 / Sign.Animations.FramePerSecond;
                }
                return frameDuration;
            }
        }

        /// <summary>
        /// Gets a list of ISignageActions to execute at the end of the section.
        /// </summary>
        public IReadOnlyList<ISignageAction> EndActions
        {
            get
            {
                return endActions;
            }
        }

        /// <summary>
        /// Recalculates the timing.
        /// </summary>
        public void RecalculateTiming()
        {
            if (LoopType == SignDisplay.LoopType.Repeat)
            {
                // PreDelay is added once, not once per iteration. For example, 3 × 4000 + 500 =
                // 12500 ms.
                DurationMilliseconds = SignDurationMilliseconds * Iterations + PreDelay;
            }
            else if (LoopType == SignDisplay.LoopType.WaitForVideo && VideoPlaylist != null)
            {
                // WaitForVideo takes the playlist's own duration and ignores PreDelay.
                DurationMilliseconds = VideoPlaylist.DurationMilliseconds;
            }
        }

        /// <summary>
        /// Adds an end action.
        /// </summary>
        /// <param name="action">The action.</param>
        public void AddEndAction(ISignageAction action)
        {
            // A null action is ignored without error.
            if (action != null)
            {
                endActions.Add(action);
            }
        }
    }
}
