/*
 * Converts between a seven-bit weekday mask and a list of DayOfWeek values, in both directions,
 * with bit 1 for Sunday through 64 for Saturday.
 */
namespace ZalraFen.Library.SignDisplay.Scheduling
{
    using System;
    using System.Collections.Generic;

    public static class ScheduleEntryHelper
    {
        private static int[] bits = new[] { 1, 2, 4, 8, 16, 32, 64 };

        private static DayOfWeek[] allDays = new[] { DayOfWeek.Sunday, DayOfWeek.Monday, DayOfWeek.Tuesday, DayOfWeek.Wednesday, DayOfWeek.Thursday, DayOfWeek.Friday, DayOfWeek.Saturday };

        public static IList<DayOfWeek> GetDaysOfWeekFrom(int bitmask)
        {
            List<DayOfWeek> days = new List<DayOfWeek>();
            // Zero or negative masks give an empty list; bits above 64 are ignored.
            if (bitmask <= 0)
            {
                return days;
            }

            int numberDays = 7;
            for (int i = 0; i < numberDays; i++)
            {
                int bit = bits[i];
                if ((bitmask & bit) == bit)
                {
                    days.Add(allDays[i]);
                }
            }

            return days;
        }

        /// <summary>
        /// Inverse of GetDaysOfWeekFrom: Monday and Saturday give 2 | 64 = 66, duplicate days add
        /// nothing, and null yields 0.
        /// </summary>
        public static int GetBitmaskFrom(IList<DayOfWeek> days)
        {
            int bitmask = 0;
            if (days != null)
            {
                int numberDays = 7;
                for (int i = 0; i < numberDays; i++)
                {
                    var day = allDays[i];
                    if (days.Contains(day))
                    {
                        var bit = bits[i];
                        bitmask |= bit;
                    }
                }
            }

            return bitmask;
        }
    }
}
