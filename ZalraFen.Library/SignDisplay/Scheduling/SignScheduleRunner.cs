/*
 * Schedule runner that plays each BundleEvent's bundle through a bundle player and shows a
 * no-schedule message when nothing is due.
 */
namespace ZalraFen.Library.SignDisplay.Scheduling
{
    using ZalraFen.Library.Resources;

    public class SignScheduleRunner : AbsPlanRunner
    {
        private IBundlePlayer subPlayer;

        /// <summary>
        /// Bundle last handed to the player, compared by reference so it is not replayed on every
        /// tick; cleared when the message is shown.
        /// </summary>
        private Bundle nowPlaying;

        /// <summary>
        /// Stops the no-schedule message from being sent again on each empty tick.
        /// </summary>
        private bool playingNoSchedule;

        public SignScheduleRunner(IBundlePlayer subPlayer, IDateTimeProducer currentTime, WeekPlan plan) : base(currentTime, plan)
        {
            this.subPlayer = subPlayer;
            this.playingNoSchedule = false;
        }

        protected override string RunnerName
        {
            get
            {
                return "Schedule Runner";
            }
        }

        protected override void NoEventsAvailable()
        {
            if (!this.playingNoSchedule)
            {
                this.subPlayer.PlayMessageSign(Resources.NoScheduledSign);
                this.playingNoSchedule = true;
                this.nowPlaying = null;
            }
        }

        protected override void RunEvent(ITimedEvent timedEvent)
        {
            // The cast expects the plan to hold only BundleEvents, which is how ManifestPlayerStd
            // builds it.
            BundleEvent bundleEvent = (BundleEvent)timedEvent;
            this.playingNoSchedule = false;
            this.nowPlaying = bundleEvent.Bundle;
            this.subPlayer.PlayBundle(this.nowPlaying);
        }

        protected override bool IsCurrentlyRunning(ITimedEvent timedEvent)
        {
            BundleEvent bundleEvent = (BundleEvent)timedEvent;
            Bundle other = bundleEvent.Bundle;
            return this.nowPlaying == other;
        }
    }
}
