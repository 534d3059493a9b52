/*
 * Polls a WeekPlan on its own thread and plays whichever event is in effect. Start captures the
 * caller's SynchronizationContext and starts a thread that checks the plan once per sleep interval
 * until Stop is called. Subclasses decide what running an event, detecting that it already runs,
 * and having nothing scheduled mean. Those callbacks are marshalled with Send onto the captured
 * context, so subclass code runs on that thread while the poller waits.
 */
namespace ZalraFen.Library.SignDisplay.Scheduling
{
    using System;
    using System.Globalization;
    using System.Threading;

    public abstract class AbsPlanRunner
    {
        /// <summary>
        /// Polling interval in milliseconds, used by the two-argument constructor.
        /// </summary>
        private static int defaultSleepTimeMS = 1000;

        private WeekPlan plan;

        private IDateTimeProducer currentTime;

        private int sleepTimeMS;

        /// <summary>
        /// Stop writes this from another thread and the polling loop reads it, hence volatile; Stop
        /// takes effect once the current sleep ends.
        /// </summary>
        private volatile bool interrupted;

        /// <summary>
        /// A runner can be started only once; running again needs a new instance.
        /// </summary>
        private bool firstRun;

        /// <summary>
        /// Times earlier than this fixed cutoff make CheckUpdatePlanOutput return without acting.
        /// </summary>
        private DateTime cutOffDate;

        private SynchronizationContext uiContext;

        protected abstract string RunnerName { get; }

        protected AbsPlanRunner(int sleepTimeMS, IDateTimeProducer dateTimeProducer, WeekPlan plan)
        {
            this.sleepTimeMS = sleepTimeMS;
            this.currentTime = dateTimeProducer;
            this.plan = plan;
            this.interrupted = false;
            this.firstRun = true;

            this.cutOffDate = new DateTime(2000, 1, 1);
        }

        protected AbsPlanRunner(IDateTimeProducer dateTimeProducer, WeekPlan plan) : this(defaultSleepTimeMS, dateTimeProducer, plan)
        {
        }

        public void Start()
        {
            if (!this.firstRun)
            {
                throw new InvalidOperationException("Attempted to call the same runner twice");
            }

            this.firstRun = false;
            Thread tPlanOut = new Thread(this.BasicRun);
            this.interrupted = false;
            // SynchronizationContext.Current belongs to the calling thread, so it is captured here
            // and passed to the new thread, which would not see it otherwise.
            SynchronizationContext context = SynchronizationContext.Current;
            tPlanOut.Start(context);
        }

        public void Stop()
        {
            this.interrupted = true;
        }

        protected abstract void NoEventsAvailable();

        protected abstract void RunEvent(ITimedEvent timedEvent);

        protected abstract bool IsCurrentlyRunning(ITimedEvent timedEvent);

        private void BasicRun(object state)
        {
            try
            {
                // Exceptions other than those raised while running an event end the loop; they are
                // logged and the thread exits.
                this.uiContext = state as SynchronizationContext;
                while (!this.interrupted)
                {
                    this.CheckUpdatePlanOutput();
                    Thread.Sleep(this.sleepTimeMS);
                }
            }
            catch (Exception e)
            {
                // Log everything so we can figure out why our multi-threaded code keep dying on us.
                ZalrafenStateManager.Instance.Logger.LogError(e);
            }
        }

        private void CheckUpdatePlanOutput()
        {
            DateTime now = this.currentTime.DateTimeNow;
            if (DateTime.Compare(now, this.cutOffDate) < 0)
            {
                // Within cutoff period, sleep without doing anything
                return;
            }

            ITimedEvent evNow = this.plan.GetMostRecentEventFor(now);
            if (evNow == null)
            {
                if (this.uiContext != null)
                {
                    SendOrPostCallback cbNoEvents = delegate
                                                        {
                                                            this.NoEventsAvailable();
                                                        };
                    this.uiContext.Send(cbNoEvents, null);
                }
                else
                {
                    ZalrafenStateManager.Instance.LogWarning(Resources.Resources.UiContextNull);
                    this.NoEventsAvailable();
                }

                return;
            }

            // Skipping an event that is already running keeps the poll from restarting the same
            // content each second.
            if (!this.IsCurrentlyRunning(evNow))
            {
                try
                {
                    if (this.uiContext != null)
                    {
                        SendOrPostCallback cbEvent = delegate(object state) { this.RunEvent(state as ITimedEvent); };
                        this.uiContext.Send(cbEvent, evNow);
                    }
                    else
                    {
                        ZalrafenStateManager.Instance.LogWarning(Resources.Resources.UiContextNull);
                        this.RunEvent(evNow);
                    }
                }
                catch (Exception e)
                {
                    // A failure while running an event is logged and the polling loop keeps going.
                    var message = string.Format(CultureInfo.InvariantCulture, Resources.Resources.EventProblemFormat, e.Message);
                    ZalrafenStateManager.Instance.Logger.LogError(message, e);
                }
            }
        }
    }
}
