/*
 * Holds one day's timed events and works out which of them is in effect at a given date and time.
 */
namespace ZalraFen.Library.SignDisplay.Scheduling
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.Reflection;

    public class DayPlan
    {
        private List<ITimedEvent> events;

        public DayPlan()
        {
            this.events = new List<ITimedEvent>();
        }

        public DayPlan PreviousDay { get; set; }

        public void AddEvent(ITimedEvent timedEvent)
        {
            this.events.Add(timedEvent);
        }

        public void SortEventsByTimeOfDay()
        {
            // Orders by ITimedEvent.CompareTo, time of day first; GetMostRecentEventFor depends on
            // this order.
            this.events.Sort(delegate(ITimedEvent p1, ITimedEvent p2) { return p1.CompareTo(p2); });
        }

        /// <summary>
        /// Walks the events from latest to earliest and returns the first that has started by
        /// today, is not a one-off for another date, and has a time at or before now. For example,
        /// with events at 09:00 and 14:00 and now at 12:30, the 14:00 event is skipped and the
        /// 09:00 one returned. Null inputs are logged and give null.
        /// </summary>
        public ITimedEvent GetMostRecentEventFor(SimpleDate today, TimeOfDay now)
        {
            if (today == null || now == null)
            {
                string message = string.Format(
                                       CultureInfo.InvariantCulture,
                                       Resources.Resources.UnexpectedNullParameterFormat,
                                       MethodBase.GetCurrentMethod().Name);
                ZalrafenStateManager.Instance.LogError(message);
                return null;
            }

            int countEvents = this.events.Count();
            for (int i = countEvents - 1; i >= 0; i--)
            {
                ITimedEvent timedEvent = this.events.ElementAt(i);
                SimpleDate startDate = timedEvent.StartDate;
                if (today.IsBeforeDate(startDate))
                {
                    continue;
                }

                if (timedEvent.IsOneOff && !today.EqualsDate(startDate))
                {
                    continue;
                }

                TimeOfDay tod = timedEvent.TimeOfDay;
                if (tod.IsBeforeOrEqualsTime(now))
                {
                    return timedEvent;
                }
            }

            return null;
        }
    }
}
