/*
 * Describes a test date as categories (a year, a month, a position in the month, and min/mid/max
 * time fields) and turns them into a concrete DateTime. Resolve must run before Value is read;
 * until then Value holds default(DateTime). The month-length and year-length helpers are also used
 * by MTimeSpan and MValidate to predict where an added span lands. Mid time values are drawn at
 * random on each resolve, so two resolves of the same categories can give different times.
 */
using System;

namespace DateTimeTests
{
    public class MDateTime
    {
        /// <summary>
        /// Values are the year numbers that Resolve casts directly. 2012 and 2000 are leap years;
        /// 1900 and 2009 are not. Min and Max are the ends of the DateTime year range.
        /// </summary>
        public enum YearCategory { 
            Min = 1, 
            CommonYear = 2009, 
            LeapYear = 2012, 
            CommonCentury = 1900,
            LeapCentury = 2000,
            Max = 9999
        };

        /// <summary>
        /// Values are month numbers. Months outside this set make DaysInFutureMonth throw.
        /// </summary>
        public enum MonthCategory { 
            Jan = 1, 
            Feb = 2,
            Jun = 6,
            Jul = 7,
            Aug = 8,
            Dec = 12
        };

        /// <summary>
        /// Positions within the month, which ResolveDay turns into day numbers; they are not day
        /// numbers themselves.
        /// </summary>
        public enum DayCategory { First = 0, SecondLast = 1, Last = 2 };
        /// <summary>
        /// Only the names matter here. ResolveTimeCategory maps Min and Max to the bounds it is
        /// given, and Mid to a random value strictly between them.
        /// </summary>
        public enum TimeCategory { Min = 0, Mid = 30, Max = 59 };

        YearCategory yearCategory;

        public YearCategory Year
        {
            get { return yearCategory; }
            set { yearCategory = value; }
        }

        MonthCategory monthCategory;

        public MonthCategory Month
        {
            get { return monthCategory; }
            set { monthCategory = value; }
        }

        DayCategory dayCategory;

        public DayCategory Day
        {
            get { return dayCategory; }
            set { dayCategory = value; }
        }

        TimeCategory hourCategory;

        public TimeCategory Hour
        {
            get { return hourCategory; }
            set { hourCategory = value; }
        }

        TimeCategory minuteCategory;

        public TimeCategory Minute
        {
            get { return minuteCategory; }
            set { minuteCategory = value; }
        }

        TimeCategory secondCategory;

        public TimeCategory Second
        {
            get { return secondCategory; }
            set { secondCategory = value; }
        }

        TimeCategory millisecondCategory;

        public TimeCategory Millisecond
        {
            get { return millisecondCategory; }
            set { millisecondCategory = value; }
        }

        public int DaysInMonth
        {
            get
            {
                var ts = new MTimeSpan();
                ts.Days = MTimeSpan.DayCategory.Zero;
                return DaysInFutureMonth(ts);
            }
        }

        /// <summary>
        /// Returns the length of the month the sum lands in, as used by the day-of-month modulo in
        /// MValidate. A year-long span moves February from a leap-category year into the following
        /// common year, so 28 is used. For example, Feb 2012 with Year gives 28, while Feb 2012
        /// with One gives 29.
        /// </summary>
        public int DaysInFutureMonth(MTimeSpan ts)
        {
            switch (Month)
            {
                case MonthCategory.Jan:
                case MonthCategory.Jul:
                case MonthCategory.Aug:
                case MonthCategory.Dec:
                    return 31;

                case MonthCategory.Jun:
                    return 30;

                case MonthCategory.Feb:

                    if ((ts.Days == MTimeSpan.DayCategory.Year) || (ts.Days == MTimeSpan.DayCategory.YearAndOneDay))
                        return 28;
                    else
                    {
                        if ((Year == YearCategory.LeapCentury) || (Year == YearCategory.LeapYear))
                            return 29;
                        else
                            return 28;
                    }
                    
                default:
                    throw new ArgumentException(
                        string.Format("Unable to resolve days in month for month = {0} and year = {1}", 
                        Month, Year));
            }
        }

        /// <summary>
        /// Gives the number of days in a year-long span starting in this month. Only January or
        /// February of a leap-category year crosses a 29 February, which gives 366. For example,
        /// March 2012 plus 365 days lands on the same date in 2013.
        /// </summary>
        public int DaysInYear
        {
            get
            {
                if (((Month == MonthCategory.Jan) || (Month == MonthCategory.Feb)) &&
                 (Year == YearCategory.LeapYear || Year == YearCategory.LeapCentury))
                    return 366;
                else
                    return 365;
            }
        }

        int ResolveDay()
        {
            switch (Day)
            {
                case DayCategory.First: return 1;
                // For February this depends on the year: 28 in 2012 or 2000, and 27 otherwise.
                case DayCategory.SecondLast: return DaysInMonth - 1;
                case DayCategory.Last: return DaysInMonth;
                default:
                    throw new ArgumentException(
                        string.Format("Unable to resolve day for {0}/{1} {2}",
                            Day, Month, Year));
            }
        }

        int ResolveTimeCategory(TimeCategory tc, int minValue, int midValue, int maxValue)
        {
            switch (tc)
            {
                case TimeCategory.Min: return minValue;
                case TimeCategory.Mid: {
                        // Next excludes its upper bound, so Mid never equals either bound. For
                        // hours this gives 1 to 22.
                        Random r = new Random();
                        return r.Next(minValue + 1, maxValue);
                    }
                    
                case TimeCategory.Max: return maxValue;
                default:
                    throw new ArgumentException(
                        string.Format("Unable to resolve time category {0}", tc));
            }
        }

        /// <summary>
        /// Converts each category to a number and builds Value. The day positions use the real
        /// month length, so the DateTime constructor gets a valid day.
        /// </summary>
        public void Resolve()
        {
            var yr = (int)Year;
            var mon = (int)Month;
            var day = ResolveDay();
            var hr = ResolveTimeCategory(Hour, 0, 12, 23);
            var min = ResolveTimeCategory(Minute, 0, 30, 59);
            var sec = ResolveTimeCategory(Second, 0, 30, 59);
            var msec = ResolveTimeCategory(Millisecond, 0, 500, 999);

            Value = new DateTime(yr, mon, day, hr, min, sec, msec);
        }

        DateTime resolvedValue;

        public DateTime Value
        {
            get { return resolvedValue; }
            private set { resolvedValue = value; }
        }
    }
}
