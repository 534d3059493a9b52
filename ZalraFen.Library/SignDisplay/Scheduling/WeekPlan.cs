using System;
using System.Collections.Generic;

namespace ZalraFen.Library.SignDisplay.Scheduling
{
    /// <summary>
    /// Represents a weekly plan for the signage.
    /// </summary>
    public class WeekPlan
    {
        #region Fields
        private List<DayPlan> allDays;

        private TimeOfDay endOfPlay;
        private SimpleDate dateToday;
        private TimeOfDay timeNow;
        #endregion

        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="WeekPlan"/> class.
        /// </summary>
        public WeekPlan()
        {
            MondayPlan = new DayPlan();
            TuesdayPlan = new DayPlan();
            WednesdayPlan = new DayPlan();
            ThursdayPlan = new DayPlan();
            FridayPlan = new DayPlan();
            SaturdayPlan = new DayPlan();
            SundayPlan = new DayPlan();

            // The PreviousDay links form a ring, with Monday pointing back to Sunday, so
            // GetMostRecentEventFor can walk backwards across the week boundary.
            MondayPlan.PreviousDay = SundayPlan;
            TuesdayPlan.PreviousDay = MondayPlan;
            WednesdayPlan.PreviousDay = TuesdayPlan;
            ThursdayPlan.PreviousDay = WednesdayPlan;
            FridayPlan.PreviousDay = ThursdayPlan;
            SaturdayPlan.PreviousDay = FridayPlan;
            SundayPlan.PreviousDay = SaturdayPlan;

            // The days are held in Monday-first order. This list is used only to apply an
            // operation to every day.
            allDays = new List<DayPlan>();
            allDays.Add(MondayPlan);
            allDays.Add(TuesdayPlan);
            allDays.Add(WednesdayPlan);
            allDays.Add(ThursdayPlan);
            allDays.Add(FridayPlan);
            allDays.Add(SaturdayPlan);
            allDays.Add(SundayPlan);

            // endOfPlay is the time used when searching an earlier day, so every event on that day
            // counts as already fired.
            endOfPlay = TimeOfDay.GetNewForHourMinSec(23, 59, 59);
            // These values are replaced in place on every lookup and their starting values are
            // never read. Because they are reused, calls to GetMostRecentEventFor must not
            // overlap.
            dateToday = SimpleDate.GetNewForDayMonthYear(1, 1, 1);
            timeNow = TimeOfDay.GetNewForHourMinSec(1, 1, 1);
        }
        #endregion
        /// <summary>
        /// Gets the day plan for Monday.
        /// </summary>
        public DayPlan MondayPlan
        {
            get;
            private set;
        }
        /// <summary>
        /// Gets the day plan for Tuesday.
        /// </summary>
        public DayPlan TuesdayPlan
        {
            get;
            private set;
        }
        /// <summary>
        /// Gets the day plan for Wednesday.
        /// </summary>
        public DayPlan WednesdayPlan
        {
            get;
            private set;
        }
        /// <summary>
        /// Gets the day plan for Thursday.
        /// </summary>
        public DayPlan ThursdayPlan
        {
            get;
            private set;
        }
        /// <summary>
        /// Gets the day plan for Friday.
        /// </summary>
        public DayPlan FridayPlan
        {
            get;
            private set;
        }
        /// <summary>
        /// Gets the day plan for Saturday.
        /// </summary>
        public DayPlan SaturdayPlan
        {
            get;
            private set;
        }
        /// <summary>
        /// Gets the day plan for Sunday.
        /// </summary>
        public DayPlan SundayPlan
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the day plan for the specified day of week.
        /// </summary>
        /// <param name="dow">The DayOfWeek value.</param>
        public DayPlan GetPlanFor(DayOfWeek dow)
        {
            if (dow == DayOfWeek.Monday)
            {
                return MondayPlan;
            }
            if (dow == DayOfWeek.Tuesday)
            {
                return TuesdayPlan;
            }
            if (dow == DayOfWeek.Wednesday)
            {
                return WednesdayPlan;
            }
            if (dow == DayOfWeek.Thursday)
            {
                return ThursdayPlan;
            }
            if (dow == DayOfWeek.Friday)
            {
                return FridayPlan;
            }
            if (dow == DayOfWeek.Saturday)
            {
                return SaturdayPlan;
            }
            if (dow == DayOfWeek.Sunday)
            {
                return SundayPlan;
            }
            // This is reached only for a value outside the seven named DayOfWeek members, for
            // example an integer cast to DayOfWeek.
            throw new ArgumentException("Day of week not recognized (" + dow + ")");
        }

        /// <summary>
        /// Gets the most recent event that would have been fired since a particular instance of time.
        /// </summary>
        /// <param name="now">The time now.</param>
        /// <returns>The most recent event for a time.</returns>
        public ITimedEvent GetMostRecentEventFor(DateTime now)
        {
            dateToday.ResetForDateTime(now);
            timeNow.ResetForDateTime(now);
            
            // we have to search today's and all the previous day's play plan until we find the first event.
            TimeOfDay tempTimeNow = timeNow;
            int count = 0;

            DayPlan plan = GetPlanFor(now);
            DateTime tempDateTime = now;
            // The loop runs for count 0 to 7, which covers eight plans: today, then the seven days
            // before it. The last pass is today's plan again, dated a week back and searched up to
            // endOfPlay. That pass finds events later in the day than now.
            do
            {
                // On the first pass the search uses the current time. After that it uses
                // endOfPlay, and dateToday moves back one day in step with the plan.
                ITimedEvent recentEvent = plan.GetMostRecentEventFor(dateToday, tempTimeNow);
                if (recentEvent != null)
                {
                    return recentEvent;
                }
                plan = plan.PreviousDay;
                tempTimeNow = endOfPlay;
                tempDateTime = tempDateTime.AddDays(-1);
                dateToday.ResetForDateTime(tempDateTime);
                count++;
            }
            while (count <= 7);
            
            // Null is returned only when none of the eight searches returned an event.
            return null;
        }

        /// <summary>
        /// Sorts the events contained in this instance by start time of day.
        /// </summary>
        public void SortEventsByTimeOfDay()
        {
            foreach (DayPlan plan in allDays)
            {
                plan.SortEventsByTimeOfDay();
            }
        }

        /// <summary>
        /// Gets the play plan for a particular date time.
        /// </summary>
        /// <param name="now">when.</param>
        /// <returns>the corresponding day plan</returns>
        private DayPlan GetPlanFor(DateTime now)
        {
            DayOfWeek dow = now.DayOfWeek;
            return GetPlanFor(dow);
        }
    }
}
