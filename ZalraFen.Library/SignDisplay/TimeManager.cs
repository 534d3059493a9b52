/*
 * Supplies a running millisecond clock and a corrected DateTime, optionally adjusted by NTP. Time
 * is the Unix-epoch milliseconds captured at Initialize, plus Stopwatch elapsed time, plus
 * correctionMS, which combines the RestartClock offset and the NTP correction; DateTimeNow instead
 * adds only the latest NTP correction to the local clock. Each read of Time compares the
 * configured synchronization mode with the one in use and reinitializes on a change, which resets
 * every correction. In NTP mode a one-shot timer resynchronizes and then rearms itself.
 */
using ZalraFen.Library.SignDisplay.Scheduling;
using System;
using System.Diagnostics;
using System.Timers;

using Timer = System.Timers.Timer;

namespace ZalraFen.Library.SignDisplay
{
    /// <summary>
    ///  Allows for time corrections using an NTP SynchronizationAgent
    /// </summary>
    public class TimeManager : ITimeProducer, IDateTimeProducer, IDisposable
    {
        /// <summary>
        /// 240,000 ms, so NTP is refreshed about every four minutes.
        /// </summary>
        private const int NtpSleepInterval = 240000;

        private readonly DateTime epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
        private ISynchronizationAgent synchronizationAgent;
        private SynchronizationMode currentSynchMode;

        private Timer ntpSynchronizationTimer;

        /// <summary>
        /// The NTP correction most recently folded into correctionMS, kept so that a new correction
        /// replaces it rather than adding to it.
        /// </summary>
        private long synchCorrectionMs;
        private long correctionMS;
        /// <summary>
        /// Unix milliseconds at Initialize; the Stopwatch counts on from here, so changes to the
        /// system clock after start do not move Time.
        /// </summary>
        private long initialSystemTimeMS;
        private Stopwatch watch;

        /// <summary>
        /// Initializes a new instance of the <see cref="TimeManager"/> class.
        /// </summary>
        public TimeManager()
        {
            Initialize();
        }

        /// <summary>
        ///     Gets the date time now
        /// </summary>
        public DateTime DateTimeNow { get { return DateTime.Now.AddMilliseconds(this.synchCorrectionMs); } }

        /// <summary>
        ///     Gets the Raw, corrected time in milliseconds
        /// </summary>
        public long Time
        {
            get
            {
                this.CheckForSynchronizationChange();
                // For example, a start of 1,700,000,000,000 ms, 5,000 ms elapsed and no correction
                // give 1,700,000,005,000.
                return RawTimeMilliseconds + correctionMS;
            }
        }

        private long RawTimeMilliseconds { get { return watch.ElapsedMilliseconds + initialSystemTimeMS; } }

        /// <summary>
        /// Restarts the clock.
        /// </summary>
        public void RestartClock()
        {
            long currentTime = RawTimeMilliseconds;
            // Makes Time read 0 now and then count up; the NTP correction already applied is
            // absorbed, and later syncs shift Time only by how much the correction changes.
            correctionMS = -currentTime;
        }

        /// <summary>
        /// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Releases unmanaged and - optionally - managed resources
        /// </summary>
        /// <param name="disposing"><c>true</c> to release both managed and unmanaged resources; <c>false</c> to release only unmanaged resources.</param>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing && ntpSynchronizationTimer != null)
            {
                ntpSynchronizationTimer.Dispose();
            }
        }

        private void CheckForSynchronizationChange()
        {
            // Reinitializing zeroes correctionMS, so a mode change also undoes any RestartClock
            // offset.
            if (currentSynchMode != ZalrafenStateManager.Instance.Configuration.SynchronizationMethod)
            {
                this.Initialize();
            }
        }

        private void Initialize()
        {
            ZalrafenStateManager.Instance.LogInformation(Resources.Resources.InitializingTimeManager);

            synchCorrectionMs = 0;
            correctionMS = 0;
            initialSystemTimeMS = 0;

            if (this.ntpSynchronizationTimer != null)
            {
                ntpSynchronizationTimer.Dispose();
            }

            currentSynchMode = ZalrafenStateManager.Instance.Configuration.SynchronizationMethod;

            if (this.currentSynchMode == SynchronizationMode.Ntp)
            {
                synchronizationAgent = new NtpTime();
                // The first sync runs before the timer starts; its correction survives because the
                // counters were reset before this call.
                this.SynchronizeTime();
                this.ntpSynchronizationTimer = new Timer(NtpSleepInterval);
                // With AutoReset off and the restart in finally, the next sync is scheduled only
                // after the current one ends, even if it throws, so syncs never overlap.
                this.ntpSynchronizationTimer.AutoReset = false;
                this.ntpSynchronizationTimer.Elapsed += (sender, e) =>
                    {
                        try
                        {
                            this.SynchronizeTime();
                        }
                        finally
                        {
                            this.ntpSynchronizationTimer.Start();
                        }
                    };
                this.ntpSynchronizationTimer.Start();
            }

            // Captured after the first sync, so time spent synchronizing is not counted as elapsed
            // time.
            initialSystemTimeMS = (long)DateTime.UtcNow.Subtract(epoch).TotalMilliseconds;
            watch = Stopwatch.StartNew();
        }

        private void SynchronizeTime()
        {
            if (synchronizationAgent == null)
            {
                return;
            }

            long ntpCorrection = synchronizationAgent.CorrectionInMilliseconds;
            // Applies only the change: a previous correction of 200 and a new one of 350 add 150,
            // leaving any RestartClock offset intact.
            correctionMS += ntpCorrection - synchCorrectionMs;
            synchCorrectionMs = ntpCorrection;
        }
    }
}
