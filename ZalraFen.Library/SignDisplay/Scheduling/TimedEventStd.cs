/*
 * Basic scheduled event with a start date and a daily time of day; it counts as recurring unless
 * IsOneOff is set.
 */
namespace ZalraFen.Library.SignDisplay.Scheduling
{
    using System;
    using ZalraFen.Library;

    public class TimedEventStd : ITimedEvent
    {
        public TimedEventStd(SimpleDate startDate, TimeOfDay time)
        {
            this.StartDate = startDate;
            this.TimeOfDay = time;
            this.IsOneOff = false;
        }

        public SimpleDate StartDate { get; private set; }

        public TimeOfDay TimeOfDay { get; private set; }

        public bool IsOneOff { get; set; }

        /// <summary>
        /// Orders by time of day and breaks ties by start date, which is the order DayPlan sorts
        /// on; a null argument throws.
        /// </summary>
        public int CompareTo(ITimedEvent other)
        {
            if (other == null)
            {
                throw new ArgumentNullException("other");
            }

            int timeOfDayComp = this.TimeOfDay.CompareTo(other.TimeOfDay);
            if (timeOfDayComp == 0)
            {
                return this.StartDate.CompareTo(other.StartDate);
            }

            return timeOfDayComp;
        }
    }
}
