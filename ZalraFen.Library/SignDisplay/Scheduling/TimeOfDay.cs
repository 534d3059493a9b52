using System;

namespace ZalraFen.Library.SignDisplay.Scheduling
{
    /// <summary>
    /// A simple class that stores a Hours, Minutes and Seconds.
    /// </summary>
    public class TimeOfDay
    {
        #region Constructors
        /// <summary>
        /// Instances come only from the factory methods; no component is range-checked here.
        /// </summary>
        private TimeOfDay(int hour, int min, int sec)
        {
            Hours = hour;
            Minutes = min;
            Seconds = sec;
        }
        #endregion

        #region Public Properties
        /// <summary>
        /// Gets the Seconds component.
        /// </summary>
        public int Seconds { get; private set; }
        /// <summary>
        /// Gets the Minutes component.
        /// </summary>
        public int Minutes { get; private set; }
        /// <summary>
        /// Gets the Hours component.
        /// </summary>
        public int Hours { get; private set; }
        #endregion

        #region Factory Methods
        #region Static
        /// <summary>
        /// Creates a new simple time object given a Hours, Minutes and Seconds.
        /// </summary>
        /// <param name="hour">The Hours component.</param>
        /// <param name="min">The Minutes component.</param>
        /// <param name="sec">The Seconds component.</param>
        /// <returns>a new <see cref="TimeOfDay"/> object or null.</returns>
        public static TimeOfDay GetNewForHourMinSec(int hour, int min, int sec)
        {
            // No range check; seconds are never validated anywhere in this class.
            return new TimeOfDay(hour, min, sec);
        }

        /// <summary>
        /// Creates a new simple time object given a Hours, Minutes.
        /// </summary>
        /// <param name="hour">The Hours component.</param>
        /// <param name="min">The Minutes component.</param>
        /// <returns>a new <see cref="TimeOfDay"/> object or null.</returns>
        public static TimeOfDay GetNewForHourMin(int hour, int min)
        {
            // Seconds are fixed at 0, so an event built this way is at or before every "now"
            // within its minute.
            return new TimeOfDay(hour, min, 0);
        }

        /// <summary>
        /// Creates a new <see cref="TimeOfDay"/> object given a string representation of a time in the format: hhmm.
        /// </summary>
        /// <param name="time">The time string in the format: HHMM</param>
        /// <returns>a new <see cref="TimeOfDay"/> object or null.</returns>
        public static TimeOfDay GetNewForHHMM(string time)
        {
            // The string must be exactly four characters, so "0930" parses but "930" returns null.
            // Null and whitespace-only strings are rejected before Length is read.
            if (String.IsNullOrWhiteSpace(time) || time.Length != 4)
            {
                return null;
            }

            string hourString = time.Substring(0, 2);
            string minString = time.Substring(2, 2);

            try
            {
                // A non-numeric piece throws FormatException, which becomes null below. A signed
                // piece such as "-1" parses, and IsValidTime then rejects it.
                int hour = Convert.ToInt32(hourString, System.Globalization.CultureInfo.InvariantCulture);
                int min = Convert.ToInt32(minString, System.Globalization.CultureInfo.InvariantCulture);

                if (!IsValidTime(hour, min))
                {
                    return null;
                }

                return GetNewForHourMin(hour, min);
            }
            catch (FormatException)
            {
                return null;
            }
        }

        /// <summary>
        /// Determines if an input time is valid.
        /// </summary>
        /// <param name="hour">The Hours component of the date.</param>
        /// <param name="min">The Minutes component of the date.</param>
        /// <returns>if the date components are valid i.e. not over 24 hours.</returns>
        public static bool IsValidTime(int hour, int min)
        {
            // Hours must be 0 to 23 and minutes 0 to 59, so "2400" and "1260" are rejected.
            // Seconds are not checked.
            if (hour < 0)
            {
                return false;
            }
            if (hour > 23)
            {
                return false;
            }
            if (min < 0)
            {
                return false;
            }
            if (min > 59)
            {
                return false;
            }
            return true;
        }
        #endregion
        
        /// <summary>
        /// Resets the state of this <see cref="TimeOfDay"/> to match the time component of the input <see cref="DateTime"/> object.
        /// </summary>
        /// <param name="dateTime">the dateTime to use to reset this time.</param>
        public void ResetForDateTime(DateTime dateTime)
        {
            // Changes this instance in place and copies the seconds too, whereas GetNewForHHMM
            // always sets them to 0.
            Hours = dateTime.Hour;
            Minutes = dateTime.Minute;
            Seconds = dateTime.Second;
        }

        /// <summary>
        /// Resets the state of this <see cref="TimeOfDay"/> to match the time component of the input <see cref="TimeOfDay"/> object.
        /// </summary>
        /// <param name="time">The TimeOfDay to use to reset this TimeOfDay.</param>
        public void ResetForTimeOfDay(TimeOfDay time)
        {
            // Null throws here, whereas SimpleDate.ResetForSimpleDate ignores null.
            if (time == null)
            {
                throw new ArgumentNullException("time");
            }
            Hours = time.Hours;
            Minutes = time.Minutes;
            Seconds = time.Seconds;
        }

        /// <summary>
        /// Resets the state of this <see cref="TimeOfDay"/>.
        /// </summary>
        /// <param name="hour">The hour to reset to.</param>
        /// <param name="min">The min to reset to.</param>
        /// <param name="sec">The sec to reset to.</param>
        public void ResetFor(int hour, int min, int sec)
        {
            // Values are stored as given, with no range check.
            Hours = hour;
            Minutes = min;
            Seconds = sec;            
        }

        /// <summary>
        /// Determines whether the components of this instance are equal to those of the specified <see cref="TimeOfDay"/>.
        /// </summary>
        /// <param name="time">The <see cref="TimeOfDay"/> to compare to..</param>
        /// <returns>true if the components of this instance are equal to the time parameter</returns>
        public bool EqualsTime(TimeOfDay time)
        {
            // All three components must match, including seconds. A null argument counts as not
            // equal.
            if (time == null ||
                Hours != time.Hours ||
                Minutes != time.Minutes ||
                Seconds != time.Seconds)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Determines whether this instance is before the specified time.
        /// </summary>
        /// <param name="time">The <see cref="TimeOfDay"/> to compare to.</param>
        /// <returns>True if this instance is before the parameter</returns>
        public bool IsBeforeTime(TimeOfDay time)
        {
            // Compares hours, then minutes, then seconds. Equal times return false, so this is
            // strictly before.
            if (time == null)
            {
                throw new ArgumentNullException("time");
            }

            // First test if the hours are before
            if (Hours < time.Hours)
            {
                return true;
            }
            if (Hours > time.Hours)
            {
                return false;
            }

            // If the hours are the same test the minutes
            if (Minutes < time.Minutes)
            {
                return true;
            }
            if (Minutes > time.Minutes)
            {
                return false;
            }

            // If the minutes are the same then test the seconds 
            if (Seconds < time.Seconds)
            {
                return true;
            }
            // The seconds must be the same if we've got here.
            return false;
        }

        /// <summary>
        /// Determines whether this instance is before or equal to the specified time.
        /// </summary>
        /// <param name="time">The <see cref="TimeOfDay"/> to compare to.</param>
        /// <returns>True if this instance is before or equal the parameter</returns>
        public bool IsBeforeOrEqualsTime(TimeOfDay time)
        {
            // IsBeforeTime throws on null before EqualsTime is reached, so this method throws on
            // null as well. 10:00:00 against 10:00:00 returns true through the equality test.
            if (IsBeforeTime(time))
            {
                return true;
            }

            return EqualsTime(time);
        }

        /// <summary>
        /// Compares this instance to a specified <see cref="TimeOfDay"/> object and returns
        /// an integer that indicates whether this instance precedes, follows, or appears in the same position in the sort order as the specified TimeOfDay.
        /// </summary>
        /// <param name="time">The <see cref="TimeOfDay"/> to compare to..</param>
        /// <returns>
        /// -1 if this time instance is before the input parameter or 1 if it is after the parameter and 0 if they are the same.
        /// </returns>
        public int CompareTo(TimeOfDay time)
        {
            if (time == null)
            {
                throw new ArgumentNullException("time");
            }

            // Two strict tests give the three results. For equal times both tests are false, so
            // the result is 0.
            if (IsBeforeTime(time))
            {
                return -1;
            }
            if (time.IsBeforeTime(this))
            {
                return 1;
            }
            return 0;
        }
        #endregion
    }
}
