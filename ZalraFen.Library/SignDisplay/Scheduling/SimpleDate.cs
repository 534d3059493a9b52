using System;
using System.Globalization;

namespace ZalraFen.Library.SignDisplay.Scheduling
{
    /// <summary>
    /// A simple class that stores a day, month and year.
    /// </summary>
    public class SimpleDate
    {
        #region Constructors

        /// <summary>
        /// Instances come only from the factory methods; no component is range-checked here.
        /// </summary>
        private SimpleDate(int day, int month, int year)
        {
            Day = day;
            Month = month;
            Year = year;
        }
        #endregion

        #region Public Properties
        /// <summary>
        /// Gets the day component.
        /// </summary>
        public int Day { get; private set; }
        /// <summary>
        /// Gets the month component.
        /// </summary>
        public int Month { get; private set; }
        /// <summary>
        /// Gets the year component.
        /// </summary>
        public int Year { get; private set; }
        #endregion

        #region Factory Methods
        #region Static
        /// <summary>
        /// Creates a new simple date object given a day, month and year.
        /// </summary>
        /// <param name="day">The day component.</param>
        /// <param name="month">The month component.</param>
        /// <param name="year">The year component.</param>
        /// <returns>a new <see cref="SimpleDate"/> object or null.</returns>
        public static SimpleDate GetNewForDayMonthYear(int day, int month, int year)
        {
            // Components are stored as given, so values from input should go through
            // IsLooselyValidDate first.
            return new SimpleDate(day, month, year);
        }
        /// <summary>
        /// Creates a new simple date object from an existing one.
        /// </summary>
        /// <param name="date">The simple date to copy from.</param>
        /// <returns>a new <see cref="SimpleDate"/> object or null.</returns>
        public static SimpleDate GetNewForSimpleDate(SimpleDate date)
        {
            if (date == null)
            {
                return null;
            }
            int day = date.Day;
            int month = date.Month;
            int year = date.Year;

            return GetNewForDayMonthYear(day, month, year);
        }

        /// <summary>
        /// Creates a new simple date object given a string representation of a date in the format: YYYYMMDD.
        /// </summary>
        /// <param name="date">The date string in the format: YYYYMMDD</param>
        /// <returns>a new <see cref="SimpleDate"/> object or null.</returns>
        public static SimpleDate GetNewForYYYYMMDD(string date)
        {
            // The string must be exactly eight characters, so a seven-character value or one with
            // separators returns null.
            if (date == null || date.Length != 8)
            {
                return null;
            }

            string yearString = date.Substring(0, 4);
            string monthString = date.Substring(4, 2);
            string dayString = date.Substring(6, 2);

            try
            {
                // A non-numeric piece throws FormatException, which becomes null below.
                // Convert.ToInt32 accepts a leading sign, so signed pieces reach the range check.
                int year = Convert.ToInt32(yearString, CultureInfo.InvariantCulture);
                int month = Convert.ToInt32(monthString, CultureInfo.InvariantCulture);
                int day = Convert.ToInt32(dayString, CultureInfo.InvariantCulture);

                if (!IsLooselyValidDate(day, month, year))
                {
                    return null;
                }

                return GetNewForDayMonthYear(day, month, year);
            }
            catch (FormatException)
            {
                return null;
            }
        }

        /// <summary>
        /// Determines if an input date is valid but does not test for every day being valid in each month. 
        /// It is proposed that it is enough to check the ranges are valid.
        /// </summary>
        /// <param name="day">The day component of the date.</param>
        /// <param name="month">The month component of the date.</param>
        /// <param name="year">The year component of the date.</param>
        /// <returns>if the date components are valid i.e. not testing a 31st Feb. the date will still pass. If one or all of the components are out of range then false is returned.</returns>
        public static bool IsLooselyValidDate(int day, int month, int year)
        {
            // Only ranges are checked: day 1 to 31, month 1 to 12 and any non-zero year. Day 31 of
            // month 2 passes, and so do negative years.
            if (day < 1 || day > 31)
            {
                return false;
            }
            if (month < 1 || month > 12)
            {
                return false;
            }
            if (year == 0)
            {
                return false;
            }
            return true;
        }
        #endregion

        /// <summary>
        /// Resets the state of this <see cref="SimpleDate"/> to match the date component of the input <see cref="DateTime"/> object.
        /// </summary>
        /// <param name="dateTime">the dateTime to use to reset this date.</param>
        public void ResetForDateTime(DateTime dateTime)
        {
            // Changes this instance in place, so every holder of the reference sees the new date.
            Year = dateTime.Year;
            Month = dateTime.Month;
            Day = dateTime.Day;   
        }

        /// <summary>
        /// Resets the state of this <see cref="SimpleDate"/> to match the input <see cref="SimpleDate"/> object.
        /// </summary>
        /// <param name="date">The SimpleDate to use to reset this SimpleDate.</param>
        public void ResetForSimpleDate(SimpleDate date)
        {
            // A null argument leaves the date unchanged rather than throwing.
            if (date != null)
            {
                Year = date.Year;
                Month = date.Month;
                Day = date.Day;
            }
        }

        /// <summary>
        /// Determines whether the components of this instance are equal to those of the specified <see cref="SimpleDate"/>.
        /// </summary>
        /// <param name="date">The <see cref="SimpleDate"/> to compare to..</param>
        /// <returns>true if the components of this instance are equal to the date parameter</returns>
        public bool EqualsDate(SimpleDate date)
        {
            // A null argument counts as not equal rather than throwing.
            if (date == null ||
                Year != date.Year ||
                Month != date.Month ||
                Day != date.Day)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Determines whether this instance is before the specified date time.
        /// </summary>
        /// <param name="date">The <see cref="SimpleDate"/> to compare to.</param>
        /// <returns>True if this instance is before the parameter</returns>
        public bool IsBeforeDate(SimpleDate date)
        {
            // Compares year, then month, then day. Equal dates return false, so this is strictly
            // before.
            if (date == null)
            {
                throw new ArgumentNullException("date");
            }

            // First test if the years are before
            if (Year < date.Year)
            {
                return true;
            }
            if (Year > date.Year)
            {
                return false;
            }

            // If the years are the same test the months
            if (Month < date.Month)
            {
                return true;
            }
            if (Month > date.Month)
            {
                return false;
            }

            // If the months are the same then test the days 
            if (Day < date.Day)
            {
                return true;
            }
            // The days must be the same if we've got here, so just return false.
            return false;
        }

        /// <summary>
        /// Compares this instance to a specified <see cref="SimpleDate"/> object and returns
        /// an integer that indicates whether this instance precedes, follows, or appears in the same position in the sort order as the specified SimpleDate.
        /// </summary>
        /// <param name="date">The <see cref="SimpleDate"/> to compare to..</param>
        /// <returns>
        /// -1 if this date instance is before the input parameter or 1 if it is after the parameter and 0 if they are the same.
        /// </returns>
        public int CompareTo(SimpleDate date)
        {
            if (date == null)
            {
                throw new ArgumentNullException("date");
            }

            // Two strict tests give the three results. For equal dates both tests are false, so
            // the result is 0.
            if (IsBeforeDate(date))
            {
                return -1;
            }
            if (date.IsBeforeDate(this))
            {
                return 1;
            }
            return 0;
        }

        /// <summary>
        /// Returns a string of the form Day/Month/Year.
        /// </summary>
        /// <returns>A <see cref="System.String"/> that represents this instance.</returns>
        public override string ToString()
        {
            // The leading empty string forces string concatenation. Nothing is zero-padded, so day
            // 5 prints as "5", not "05".
            return string.Empty + this.Day + "/" + this.Month + "/" + this.Year;
        }
        #endregion
    }
}
