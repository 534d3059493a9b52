using System;
using System.Collections.Generic;
using System.Linq;
using log4net;
using ZalraFen.Library.SignDisplay.Scheduling;
using System.Text;
using ZalraFen.Library.Resources;
using System.Globalization;

namespace ZalraFen.Library.SignDisplay
{
    /// <summary>
    /// The play engine determines what should be playing currently and at what time.
    /// The figures we are starting with that come from the scheduler are the global
    /// wall clock time and the duration for the whole sequence.
    /// The logic in this class then adds/adjusts offsets and works out the time
    /// offset for the sequence itself, and from that the current section.
    /// Once it knows the current section, then it can work out the current time
    /// inside that section.
    /// 
    /// The whole sequence of events is as follows:
    /// 
    /// Main bundle sequence timeline:
    /// [WallTime modulo SeqDuration] => timeInSequence (ms since sequence start)
    ///     sequenceSignatureOffset added to timeInSequence
    ///     
    ///     SectionTime specifies the time in ms since the start of the section in the
    ///     sequence timeline:
    ///        [section.StartTimeInSequence > timeInSeq-sequenceOffset < section.EndTimeInSeq]
    ///        
    /// Specific section timeline:
    /// SectionTime at this stage is adjusted to have predelay subtracted.
    /// The section time is then modulo against the section duration, the remainder
    /// being the time in the looping sign.
    /// </summary>
    public class PlayEngineStd : AbsPlayer, IPlayEngine
    {
        #region Public Instance Variables

        /// <summary>
        /// Supplies the wall clock in ms that every sequence, section, sign and video time is
        /// derived from.
        /// </summary>
        public ITimeProducer WallTimeProducer { get; private set; }
        /// <summary>
        /// These four read as zero offsets and not paused until a sequence has been started.
        /// </summary>
        public long SignageOffset { get { return sequenceState == null ? 0L : sequenceState.SignageOffset; } }
        public long PlaylistOffset { get { return sequenceState == null ? 0L : sequenceState.PlaylistOffset; } }
        public bool IsSignPaused { get { return sequenceState == null ? false : sequenceState.SignagePaused; } }
        public bool IsVideoPaused { get { return sequenceState == null ? false : sequenceState.VideoPaused; } }
        public bool Hold { get; set; }
        /// <summary>
        /// True when the video object changed (by reference) or the playlist wrapped, even if the
        /// same video plays again.
        /// </summary>
        public bool IsNewVideoIteration { get { return !ReferenceEquals(currentValues.Video, lastValues.Video) || currentValues.PlaylistIteration != lastValues.PlaylistIteration; } }
        #endregion

        #region Private/Protected Instance Variables
        private SequencePlayState sequenceState = null;
        private BundlePlayState bundleState = new BundlePlayState();
        private LastValues lastValues = new LastValues();
        private CurrentValues currentValues = new CurrentValues();
        private bool synchronizedMode = false;
        private bool justPopped = false;
        private bool justJumped = false;
        private bool errorDetected = false;

        private long syncedSignagePreDelay = 0L;
        private long syncedVideoPreDelay = 0L;
        private readonly object syncLock = new object();
        /// <summary>
        /// The signage pre-delay is applied only in synchronized mode. Unsynchronized sequences
        /// always get a zero signage pre-delay.
        /// </summary>
        private static long syncedSignPreDelayDefault = 1000L;
        private static long syncedVideoPreDelayDefault = 0L;
        private int backgroundPercent = -1;

        #region Pending Info
        private bool newSequenceIteration = false;
        private bool newSection;
        private bool newSignIteration = false;

        private List<ISignageAction> pendingActions = new List<ISignageAction>();

        #endregion

        #endregion

        public PlayEngineStd(ITimeProducer timeProducer, long syncedSignPreDelay, long syncedVideoPreDelay)
            : base()
        {
            WallTimeProducer = timeProducer;
            this.syncedSignagePreDelay = syncedSignPreDelay;
            this.syncedVideoPreDelay = syncedVideoPreDelay;
        }

        public PlayEngineStd(ITimeProducer timeProducer) : this(timeProducer, syncedSignPreDelayDefault, syncedVideoPreDelayDefault) { }

        #region Public Methods
        public void StartBundle(Bundle bundle, bool synchronized)
        {
            if (bundle == null)
                throw new ArgumentNullException("bundle");

            synchronizedMode = synchronized;
            // The bundle state is reset before the main sequence is started, so the main sequence
            // becomes the only entry and is not pushed.
            bundleState.ResetForBundle(bundle);
            StartSequence(bundle.MainSequence, false);
        }

        public void StartSequence(string sequenceName, bool push)
        {
            SequencePackage sequencePackage;

            lock (syncLock)
            {
                if (bundleState == null || bundleState.Bundle == null)
                    throw new InvalidOperationException(String.Format(CultureInfo.InvariantCulture, "No bundle available so sequence cannot be found '{0}'", sequenceName));

                sequencePackage = bundleState.Bundle.GetSequencePackage(sequenceName);
                if (sequencePackage == null)
                    throw new InvalidOperationException(String.Format(CultureInfo.InvariantCulture, "No sequence named '{0}' was found in the bundle.", sequenceName));

                StartSequence(sequencePackage, push);
            }
        }

        /// <summary>
        /// Callers are expected to hold syncLock. Throws for a sequence with no sections or a
        /// non-positive duration, because later updates divide by that duration.
        /// </summary>
        private void StartSequence(SequencePackage sequence, bool push)
        {
            string msg = String.Format(CultureInfo.InvariantCulture, Resources.Resources.StartingSequenceFormat, sequence.Name, push);
            ZalrafenStateManager.Instance.LogInformation(msg);

            if (sequence.NumberOfSections == 0)
            {
                string error = String.Format(CultureInfo.InvariantCulture, "Sequence was empty '{0}'", sequence.Name);
                throw new InvalidOperationException(error);
            }

            if (synchronizedMode)
            {
                sequence.SetSignagePreDelays(syncedSignagePreDelay);
                sequence.SetVideoPreDelays(syncedVideoPreDelay);
            }
            else
            {
                sequence.SetSignagePreDelays(0L);
                sequence.SetVideoPreDelays(syncedVideoPreDelay);
            }

            // Runs after the pre-delays are set so that the recalculated timings include them.
            sequence.RecalculateTimings();

            if (sequence.DurationMilliseconds <= 0L)
            {
                string error = String.Format(CultureInfo.InvariantCulture, "Sequence '{0}' had an illegal duration '{1}'", sequence.Name, sequence.DurationMilliseconds);
                throw new InvalidOperationException(error);
            }

            // Clearing both makes the next Update treat the sequence, section, sign and video as
            // new.
            currentValues.Clear();
            lastValues.Clear();

            long time = WallTimeProducer.Time;
            this.sequenceState = new SequencePlayState(sequence, time);
            bundleState.Add(sequenceState, push);

            // Equivalent to !synchronizedMode || push. A synchronized main sequence keeps the
            // offset SequencePlayState gives it.
            if (!synchronizedMode || (synchronizedMode && push))
            {
                // Both branches make the sequence start at time zero now. For example, time 25000
                // and duration 10000 give offset 5000, so 25000 - 5000 = 20000 is a whole number
                // of iterations. Time 4000 gives offset -6000, so 4000 + 6000 = 10000.
                if (time > sequence.DurationMilliseconds)
                {
                    sequenceState.SignageOffset = time % sequence.DurationMilliseconds;
                }
                else
                {
                    sequenceState.SignageOffset = time - sequence.DurationMilliseconds;
                }
            }
        }

        /// <summary>
        /// Restores the previous sequence where it was left and holds it. Throws when nothing is on
        /// the stack.
        /// </summary>
        public void PopSequenceAndPause()
        {
            lock (syncLock)
            {
                ZalrafenStateManager.Instance.Logger.LogInformation(Resources.Resources.PopStarted);

                if (bundleState.IsEmpty)
                    throw new InvalidOperationException("Could not pop a sequence because the stack is empty");

                var wasPush = bundleState.Pop();

                this.sequenceState = bundleState.TopItem;

                // We work out the correct pause offset here
                // and set the pause flag
                long oldWallTime = sequenceState.WallTime;
                // The restored state's WallTime is the last time it was updated. Jumping back by
                // the gap resumes it at that point instead of where the clock has moved on to.
                long wallTime = WallTimeProducer.Time;
                long diffMs = wallTime - oldWallTime;

                JumpBy(-diffMs);

                // Hold freezes both counters from the next Update. justPopped keeps
                // UpdateVideoTime from realigning the restored playlist offset.
                this.Hold = true;
                this.justPopped = true;

                string msg = string.Format(CultureInfo.InvariantCulture, Resources.Resources.PopPauseSeqFormat, wasPush.Sequence.Name);
                ZalrafenStateManager.Instance.Logger.LogInformation(msg);
            }
        }

        public EngineResult Update()
        {
            lock (syncLock)
            {
                // Returns null until a sequence is started. It also returns null on the update
                // after any jump, which skips building the result and the section end actions.
                if (sequenceState == null)
                    return null;

                EngineResult result = null;
                sequenceState.WallTime = WallTimeProducer.Time;

                // Pausing must shift the offsets before the times are computed, or a paused frame
                // would advance. Each step below uses values set by the one before it.
                CheckContinuePausing();

                UpdateSequenceTime();
                UpdateSectionTime();
                UpdateSignTime();
                UpdateVideoTime();

                if (newSection)
                {
                    errorDetected = false;
                    // Dropping the last sign time stops timed actions in the new section from
                    // comparing against the old section's sign time.
                    lastValues.ClearSignTime();
                }

                var actions = TimedActionProcessor.ProcessTimedActions(currentValues, lastValues, this.justJumped);

                foreach (var a in actions)
                    pendingActions.Add(a);

                if (!this.justJumped)
                {
                    if (newSection && lastValues.Section != null)
                    {
                        pendingActions.AddRange(lastValues.Section.EndActions);
                    }

                    // When the sequence loops, we will go back to the first section.

                    // Calculate the next scheduled section. We give this to the scheduler
                    // so that it can check timings for its schedules.
                    Section expectedNextSection = sequenceState.Sequence.GetNextSection(currentValues.Section);
                    // The last section wraps to the first because the sequence loops.
                    if (expectedNextSection == null && currentValues.Section.IndexInSequence == sequenceState.Sequence.NumberOfSections - 1)
                    {
                        expectedNextSection = sequenceState.Sequence.Sections.First();
                    }

                    result = new EngineResult
                    {
                        Section = currentValues.Section,
                        SectionTime = currentValues.SectionTime,
                        SignTime = currentValues.SignTime,
                        Video = currentValues.Video,
                        VideoTime = currentValues.VideoTime,
                        IsVideoInPreDelay = currentValues.IsVideoInPreDelay,
                        ExpectedNextSection = expectedNextSection,
                        WallTime = sequenceState.WallTime,
                        BackgroundPercent = backgroundPercent,
                        ShowError = errorDetected,
                        IsVideoPaused = sequenceState.VideoPaused,
                        IsSynchronized = this.synchronizedMode
                    };

                }

                // lastValues must be copied only after all comparisons for this frame are done.
                // The next Update detects changes against them.
                this.lastValues.Sequence = sequenceState.Sequence;
                this.lastValues.SequenceIteration = currentValues.SequenceIteration;
                this.lastValues.Section = currentValues.Section;
                this.lastValues.SignIteration = currentValues.SignIteration;
                this.lastValues.SignTime = currentValues.SignTime;
                this.lastValues.WallTime = sequenceState.WallTime;
                this.lastValues.Video = currentValues.Video;
                this.lastValues.PlaylistIteration = currentValues.PlaylistIteration;

                justPopped = false;
                justJumped = false;

                // Actions run while the lock is still held. Monitor locks are re-entrant, so an
                // action may call JumpBy and the other members that lock, and its jump takes
                // effect on the next Update.
                ExecutePendingActions();

                return result;
            }
        }
        /// <summary>
        /// Whether to pause the signage counter.
        /// Has no effect when this.Hold is true.
        /// </summary>
        /// <param name="pause"></param>
        public void PauseSignage(bool pause)
        {
            lock (syncLock)
            {
                string msg = string.Format(CultureInfo.InvariantCulture, Resources.Resources.PauseSignMsgFormat, pause);
                ZalrafenStateManager.Instance.Logger.LogInformation(msg);
                // Requires a started sequence.
                sequenceState.SignagePaused = pause;
            }
        }
        /// <summary>
        /// Whether to pause the video playlist or not
        /// Has no effect when this.Hold is true.
        /// </summary>
        /// <param name="pause"></param>
        public void PauseVideo(bool pause)
        {
            lock (syncLock)
            {
                string msg = string.Format(CultureInfo.InvariantCulture, Resources.Resources.PauseVideoMsgFormat, pause);
                ZalrafenStateManager.Instance.Logger.LogInformation(msg);
                sequenceState.VideoPaused = pause;
            }
        }
        /// <summary>
        /// Jumps the sequence forwards or backwards a given number of milliseconds
        /// Indirectly modifies the signatureoffest and playlist offsets
        /// The display manager uses this method to directly start previous sections
        /// as well as simply being able to increase an existing offset.
        /// </summary>
        /// <param name="interval"></param>
        public void JumpBy(long interval)
        {
            lock (syncLock)
            {
                string msg = string.Format(CultureInfo.InvariantCulture, Resources.Resources.JumpByFormat, interval);
                ZalrafenStateManager.Instance.Logger.LogInformation(msg);
                // Time is WallTime minus offset, so lowering the offset moves playback forward.
                // Signage and playlist shift together.
                sequenceState.AddToSignageOffset(-interval);
                sequenceState.AddToPlaylistOffset(-interval);

                justJumped = true;
            }
        }

        public void JumpToNextSection()
        {
            lock (syncLock)
            {
                ZalrafenStateManager.Instance.Logger.LogInformation(Resources.Resources.JumpToNextSection);
                // Remaining time in the section. For example, duration 8000 at section time 3000
                // jumps forward 5000.
                var interval = currentValues.SectionDuration - currentValues.SectionTime;
                JumpBy(interval);
            }
        }

        public void JumpToPreviousSection()
        {
            lock (syncLock)
            {
                ZalrafenStateManager.Instance.Logger.LogInformation(Resources.Resources.JumpToPrevSection);
                var prevSection = sequenceState.GetPreviousSection(currentValues.Section);
                // Goes back to the start of the current section, then the whole previous section.
                // For example, 3000 + 6000 jumps back 9000.
                long interval = currentValues.SectionTime + prevSection.DurationMilliseconds;
                JumpBy(-interval);
            }
        }

        public void JumpToSection(Section section)
        {
            if (section == null)
                throw new ArgumentNullException("section");

            lock (syncLock)
            {
                string msg = String.Format(CultureInfo.InvariantCulture, Resources.Resources.JumpToSectionFormat, section.Name);
                ZalrafenStateManager.Instance.LogInformation(msg);
                long currentIndex = currentValues.Section.IndexInSequence;
                long desiredIndex = section.IndexInSequence;

                long jumpInterval = 0L;
                if (currentIndex < desiredIndex)
                {
                    // Forward distance to the target start. For example, target start 20000,
                    // current start 5000, section time 3000 gives 12000.
                    jumpInterval = section.StartTimeInSequence - currentValues.Section.StartTimeInSequence - currentValues.SectionTime;
                }
                else if (currentIndex > desiredIndex)
                {
                    // Back to the current section's start, then back to the target's start. For
                    // example, (20000 - 5000) + 3000 gives -18000.
                    jumpInterval = (currentValues.Section.StartTimeInSequence - section.StartTimeInSequence) + currentValues.SectionTime;
                    jumpInterval *= -1L;
                }
                else
                {
                    // Same section: restart it.
                    jumpInterval = -currentValues.SectionTime;
                }

                JumpBy(jumpInterval);
            }
        }

        public void JumpToSectionNamed(string sectionName)
        {
            lock (syncLock)
            {
                var section = sequenceState.Sequence.GetSectionNamed(sectionName);

                if (section == null)
                    throw new InvalidOperationException(String.Format(CultureInfo.InvariantCulture, "Section not found '{0}'", sectionName));

                this.JumpToSection(section);
            }
        }

        public void JumpToSectionStart()
        {
            lock (syncLock)
            {
                ZalrafenStateManager.Instance.Logger.LogInformation(Resources.Resources.JumpToSectionStart);
                long sectionTime = currentValues.SectionTime;
                JumpBy(-sectionTime);
            }
        }

        /// <summary>
        /// In the case of an unsychronized bundle, the signage offset will
        /// be set in the way that the signage counter progresses over time.
        /// In this special case of jumping to a specific signage time,
        /// the value indicates the sign time in the sequence in milliseconds.
        /// </summary>
        /// <param name="desiredSignTime"></param>
        public void JumpSignageToSignTime(long desiredSignTime)
        {
            lock (syncLock)
            {
                if (desiredSignTime < 0L)
                {
                    var message = String.Format(CultureInfo.InvariantCulture, "Attempted to jump to a negative sign time '{0}'", desiredSignTime);
                    throw new InvalidOperationException(message);
                }

                string msg = String.Format(CultureInfo.InvariantCulture, Resources.Resources.JumpToSignTimeFormat, desiredSignTime);
                ZalrafenStateManager.Instance.LogInformation(msg);

                // Normalise the desired sign time to be exactly within the
                // sign anyway.
                long desiredTime = desiredSignTime % currentValues.SignDuration;

                // Now add on the amount of time we need to make the current time
                // the same as the desired time.
                // Remember that negative means the forward direction for the
                // signature offset.
                long shiftAmount = desiredTime - currentValues.SignTime;
                sequenceState.AddToSignageOffset(-shiftAmount);

                justJumped = true;
            }
        }

        public void SetBackgroundPercentComplete(int percent)
        {
            // Not locked. The value is read at the next Update.
            this.backgroundPercent = percent;
        }

        public void SetErrorDetected()
        {
            this.errorDetected = true;
        }

        /// <summary>
        /// Function to adjust the video offset to make it match exactly the
        /// specified time.
        /// </summary>
        /// <param name="videoTime"></param>
        public void ForceVideoTime(long videoTime)
        {
            lock (syncLock)
            {
                // Zero and negative times are ignored. For example, current 5000 and requested
                // 3000 raise the offset by 2000, moving the playlist back 2000 ms.
                if (videoTime > 0)
                {
                    // The sign video offset is simply used by the WMP control to control its current
                    // playback position
                    long diff = currentValues.VideoTime - videoTime;
                    sequenceState.AddToPlaylistOffset(diff);
                }
            }
        }
        #endregion

        #region Helpers

        /// <summary>
        /// While held or paused, the elapsed wall time is added to the offset, so WallTime minus
        /// offset stays fixed and the counter freezes.
        /// </summary>
        private void CheckContinuePausing()
        {
            if (this.Hold || sequenceState.SignagePaused)
            {
                // Only runs when a previous wall time has been recorded as non-negative. A clock
                // step backwards (diff <= 0) is not added.
                if (lastValues.WallTime >= 0L)
                {
                    long diff = sequenceState.WallTime - lastValues.WallTime;
                    if (diff > 0)
                    {
                        sequenceState.AddToSignageOffset(diff);
                    }
                }
            }

            if (this.Hold || sequenceState.VideoPaused)
            {
                if (lastValues.WallTime >= 0L)
                {
                    long diff = sequenceState.WallTime - lastValues.WallTime;
                    if (diff > 0)
                    {
                        sequenceState.AddToPlaylistOffset(diff);
                    }
                }
            }
        }

        private void UpdateSequenceTime()
        {
            var seq = sequenceState.Sequence;
            currentValues.SequenceDuration = seq.DurationMilliseconds;

            long timeInMs = sequenceState.WallTime - sequenceState.SignageOffset;
            // Whole iterations since the offset. A change of sequence object also counts as a new
            // iteration.
            currentValues.SequenceIteration = timeInMs / currentValues.SequenceDuration;
            newSequenceIteration = !ReferenceEquals(sequenceState.Sequence, lastValues.Sequence) || currentValues.SequenceIteration != lastValues.SequenceIteration;

            long sequenceTime = timeInMs % currentValues.SequenceDuration;
            currentValues.SequenceTime = sequenceTime;

            if (newSequenceIteration)
            {
                this.SequenceStarted(sequenceState.Sequence, currentValues.SequenceIteration);
            }
        }

        private void UpdateSectionTime()
        {
            currentValues.Section = sequenceState.Sequence.GetSectionForTime(currentValues.SequenceTime);

            if (currentValues.Section == null)
            {
                string message = String.Format(CultureInfo.InvariantCulture, "No section matched the sequence time '{0}'", currentValues.SequenceTime);
                throw new InvalidOperationException(message);
            }

            currentValues.SectionTime = currentValues.SequenceTime - currentValues.Section.StartTimeInSequence;


            // A new sequence iteration always counts as a new section, even when the same section
            // is current.
            newSection = newSequenceIteration || !ReferenceEquals(currentValues.Section, lastValues.Section);

            // Nothing in this class clears Hold, so each new unsynchronized section stays held
            // until something outside does.
            if (newSection && !synchronizedMode)
            {
                // If the bundle is not "Synchronized", then we only show
                // a single pause of the section background followed by
                // an infinite loop of the rest of the sign.
                Hold = true;
            }
        }

        private void UpdateSignTime()
        {
            long predelay = currentValues.SectionPreDelay;

            long timeToUse = currentValues.SectionTime - predelay;
            long loopDuration = currentValues.SignDuration;

            // Work out which sign iteration we are in
            currentValues.SignIteration = Math.Max(timeToUse / loopDuration, 0L);

            newSignIteration = newSection || (currentValues.SignIteration != lastValues.SignIteration);
            if (newSignIteration)
            {
                if (lastValues.Section != null)
                {
                    // The previous sign is completed before the new one starts. The first sign
                    // after a clear has no previous one.
                    this.SignCompleted(lastValues.Section.Sign, lastValues.SignIteration);
                }

                this.SignStarted(currentValues.Section.Sign, currentValues.SignIteration);
            }

            long signTime = Math.Max(timeToUse % loopDuration, 0L);

            currentValues.SignTime = signTime;
        }

        private void UpdateVideoTime()
        {
            VideoPlaylist videoPlaylist = currentValues.Section.VideoPlaylist;

            // These are reset every frame, so a section without a playlist reports no video.
            currentValues.VideoTime = 0L;
            currentValues.Video = null;
            currentValues.IsVideoInPreDelay = false;

            if (videoPlaylist == null || videoPlaylist.DurationMilliseconds <= 0L)
            {
                // No video or its duration is zero.
                return;
            }

            long playlistDuration = videoPlaylist.DurationMilliseconds;

            if (newSection && !justPopped)
            {
                // Section has just been changed externally - realign the video to zero 
                // playlist offset - assume section doesn't contain a playlist-pre-delay
                // if it does, it won't align correctly, so there
                // should never be multiple sections per video.
                sequenceState.PlaylistOffset = (sequenceState.WallTime - currentValues.SectionTime) % playlistDuration;
            }

            long playlistTime = sequenceState.WallTime - sequenceState.PlaylistOffset;

            // Calculate which iteration of the playlist we are in.
            currentValues.PlaylistIteration = playlistTime / playlistDuration;

            // Calculate the time inside that iteration
            long timeInPlaylist = playlistTime % playlistDuration;

            currentValues.Video = videoPlaylist.GetVideoForPlaylistTime(timeInPlaylist);
            if (currentValues.Video == null)
            {
                string message = String.Format(CultureInfo.InvariantCulture, "No video matched the playlist time '{0}'", timeInPlaylist);
                throw new InvalidOperationException(message);
            }

            long videoPlaylistStart = currentValues.Video.StartTimeInPlaylist;

            // Come back in the video time to the zero point, then offset by the predelay amount, 
            // if it stays positive, it is the amount of time that the video has played for, 
            // otherwise it is time left until the video starts.
            currentValues.VideoTime = (timeInPlaylist - videoPlaylistStart) - currentValues.Video.PreDelay;
            if (currentValues.VideoTime < 0L)
            {
                currentValues.IsVideoInPreDelay = true;
                currentValues.VideoTime = 0L;
            }

            // This compares against lastValues, which Update overwrites only after this method
            // returns.
            if (IsNewVideoIteration)
            {
                if (lastValues.Video != null)
                    this.VideoCompleted(lastValues.Video);

                this.VideoStarted(currentValues.Video);
            }
        }

        private void ExecutePendingActions()
        {
            foreach (var action in pendingActions)
            {
                action.DoAction(this);
            }

            pendingActions.Clear();
        }

        private void DumpDebugInfo(string extraInfo)
        {
            StringBuilder builder = new StringBuilder();
            if (!string.IsNullOrWhiteSpace(extraInfo))
            {
                builder.AppendFormat("{0}; ", extraInfo);
            }

            builder.AppendFormat("SequenceState=[{0}]; ", (sequenceState == null ? "null" : sequenceState.ToString()));
            builder.AppendFormat("CurrentValues=[{0}]; ", (currentValues == null ? "null" : currentValues.ToString()));
            builder.AppendFormat("LastValues=[{0}]; ", (lastValues == null ? "null" : lastValues.ToString()));

            ZalrafenStateManager.Instance.Logger.LogDebug(builder.ToString());
        }

        #endregion
    }
}
