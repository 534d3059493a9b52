/*
 * Keeps at most one schedule runner referenced and replaces it for each new week plan.
 */
namespace ZalraFen.Library.SignDisplay
{
    using ZalraFen.Library.SignDisplay.Scheduling;

    public class SignSchedulePlayerStd : ISignSchedulePlayer
    {
        private IDateTimeProducer currentTime;

        private IBundlePlayer subPlayer;

        private SignScheduleRunner currRunner;

        public SignSchedulePlayerStd(IBundlePlayer subPlayer, IDateTimeProducer currentTime)
        {
            this.subPlayer = subPlayer;
            this.currentTime = currentTime;
            this.currRunner = null;
        }

        /// <summary>
        /// A fresh runner is built each time because a runner can be started only once; the old one
        /// is told to stop first.
        /// </summary>
        public void PlayWeekPlan(WeekPlan plan)
        {
            this.StopPlan();
            this.currRunner = new SignScheduleRunner(this.subPlayer, this.currentTime, plan);
            this.currRunner.Start();
        }

        /// <summary>
        /// Does nothing when no runner is active; a stopped runner's thread ends after its current
        /// sleep.
        /// </summary>
        public void StopPlan()
        {
            if (this.currRunner != null)
            {
                this.currRunner.Stop();
                this.currRunner = null;
            }
        }
    }
}
