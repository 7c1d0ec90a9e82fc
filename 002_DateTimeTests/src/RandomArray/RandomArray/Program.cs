/*
 * Runs 1000 random checks of DateTime.Add. Each pass randomizes the categories of a date and a
 * span and discards combinations the span resolver cannot build. It then predicts which fields
 * carry and hands everything to AddTimeSpan. Carries are computed from the lowest field upward,
 * because each prediction reads the previous flag from the same MValidate. Rejected samples do not
 * count toward the 1000 and are reported at the end.
 */
using System;
using System.Linq;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using DateTimeTests;

namespace RandomArray
{
    public static class Program
    {
        static public bool CalculateMilliSecOverflow(DateTimeTests.MTimeSpan ts)
        {
            return (ts.Milliseconds == MTimeSpan.TimeCategory.Wrap);
        }

        /// <summary>
        /// Seconds carry when the span wraps them, or when the date is at 59 and milliseconds
        /// carry. In the second case 59 + 1 already wraps and the span adds 0.
        /// </summary>
        static public bool CalculateSecOverflow(DateTimeTests.MDateTime dt, DateTimeTests.MTimeSpan ts,
            DateTimeTests.MValidate val)
        {
            return (ts.Seconds == MTimeSpan.TimeCategory.Wrap) ||
                   (dt.Second == MDateTime.TimeCategory.Max && val.Overflow_ms);
        }

        static public bool CalculateMinuteOverflow(DateTimeTests.MDateTime dt, DateTimeTests.MTimeSpan ts,
            DateTimeTests.MValidate val)
        {
            return (ts.Minutes == MTimeSpan.TimeCategory.Wrap) ||
                   (dt.Minute == MDateTime.TimeCategory.Max && val.Overflow_sec);
        }

        static public bool CalculateHourOverflow(DateTimeTests.MDateTime dt, DateTimeTests.MTimeSpan ts,
            DateTimeTests.MValidate val)
        {
            return (ts.Hours == MTimeSpan.TimeCategory.Wrap) ||
                   (dt.Hour == MDateTime.TimeCategory.Max && val.Overflow_min);
        }

        /// <summary>
        /// On the second-last day, both an extra day from the span and an hour carry are needed to
        /// leave the month; on the last day, either one is enough. For example, 29 Jun plus One
        /// with an hour carry gives 1 Jul.
        /// </summary>
        static public bool CalculateDayOverflowOnCommonYear(DateTimeTests.MDateTime dt, DateTimeTests.MTimeSpan ts,
            DateTimeTests.MValidate val)
        {
            if (dt.Day == MDateTime.DayCategory.SecondLast && val.Overflow_hour)
            {
                return (ts.Days != MTimeSpan.DayCategory.Zero && ts.Days != MTimeSpan.DayCategory.Year);
            }

            if (dt.Day == MDateTime.DayCategory.Last)
            {
                return val.Overflow_hour || (ts.Days != MTimeSpan.DayCategory.Zero && ts.Days != MTimeSpan.DayCategory.Year);
            }

            return false;
        }

        /// <summary>
        /// Adds February cases in leap-category years, where a year-long span crosses 29 February.
        /// 29 Feb 2012 plus 366 days is 1 Mar 2013. 28 Feb 2012 plus 366 days is 28 Feb 2013, the
        /// last day, so one more day or an hour carry leaves February.
        /// </summary>
        static public bool CalculateDayOverflowOnLeapYear(DateTimeTests.MDateTime dt, DateTimeTests.MTimeSpan ts,
            DateTimeTests.MValidate val)
        {
            if (dt.Month != MDateTime.MonthCategory.Feb)
                return false;

            if ((dt.Year != MDateTime.YearCategory.LeapYear) &&
                (dt.Year != MDateTime.YearCategory.LeapCentury))
                return false;

            if ((dt.Day == MDateTime.DayCategory.Last) &&
                ts.Days == MTimeSpan.DayCategory.Year)
                return true;

            if ((dt.Day == MDateTime.DayCategory.SecondLast) &&
                ts.Days == MTimeSpan.DayCategory.YearAndOneDay)
                return true;

            if ((dt.Day == MDateTime.DayCategory.SecondLast) &&
                (ts.Days == MTimeSpan.DayCategory.Year) &&
                val.Overflow_hour)
                return true;

            return false;
        }

        /// <summary>
        /// Same shape as the day rule, limited to December, with the day carry in place of the hour
        /// carry.
        /// </summary>
        static public bool CalculateMonthOverflow(DateTimeTests.MDateTime dt, DateTimeTests.MTimeSpan ts,
            DateTimeTests.MValidate val)
        {
            if (dt.Month != MDateTime.MonthCategory.Dec)
                return false;

            if (dt.Day == MDateTime.DayCategory.SecondLast)
            {
                return val.Overflow_day && (ts.Days != MTimeSpan.DayCategory.Zero && ts.Days != MTimeSpan.DayCategory.Year);
            }

            if (dt.Day == MDateTime.DayCategory.Last)
            {
                return val.Overflow_day || (ts.Days != MTimeSpan.DayCategory.Zero && ts.Days != MTimeSpan.DayCategory.Year);
            }

            return false;
        }

        static public bool CalculateYearOverflow(DateTimeTests.MDateTime dt, DateTimeTests.MTimeSpan ts,
            DateTimeTests.MValidate val)
        {
            if (dt.Year != MDateTime.YearCategory.Max)
                return false;

            // At year 9999, a Year or YearAndOneDay span, or a month carry out of December, leaves
            // the DateTime range, so Add is expected to throw.
            return val.Overflow_mon || (ts.Days != MTimeSpan.DayCategory.Zero && ts.Days != MTimeSpan.DayCategory.One);
        }

        /// <summary>
        /// Rejects samples where a field at 0 must wrap with no carry coming in, which
        /// MTimeSpan.ResolveTimeCategory cannot produce. NoWrap on the field below is taken as the
        /// sign that no carry comes in.
        /// </summary>
        static public bool CheckConstraints(DateTimeTests.MDateTime dt, DateTimeTests.MTimeSpan ts)
        {
            if ((dt.Millisecond == MDateTime.TimeCategory.Min) &&
                (ts.Milliseconds == MTimeSpan.TimeCategory.Wrap))
            {
                return false;
            }

            if ((dt.Second == MDateTime.TimeCategory.Min) &&
                (ts.Milliseconds == MTimeSpan.TimeCategory.NoWrap) &&
                (ts.Seconds == MTimeSpan.TimeCategory.Wrap))
            {
                return false;
            }

            if ((dt.Minute == MDateTime.TimeCategory.Min) &&
                (ts.Seconds == MTimeSpan.TimeCategory.NoWrap) &&
                (ts.Minutes == MTimeSpan.TimeCategory.Wrap))
            {
                return false;
            }

            if ((dt.Hour == MDateTime.TimeCategory.Min) &&
                (ts.Minutes == MTimeSpan.TimeCategory.NoWrap) &&
                (ts.Hours == MTimeSpan.TimeCategory.Wrap))
            {
                return false;
            }

            return true;
        }


        static void Main(string[] args)
        {
            const int noOfExecutions = 1000;
            int noOfSkipped = 0;

            Randomizer r = new Randomizer();

            // i only advances for accepted samples: on a rejection, the decrement cancels the ++i
            // at the end of the loop.
            for (int i = 0; i < noOfExecutions; )
            {
                DateTimeTests.MDateTime dt = new DateTimeTests.MDateTime();
                DateTimeTests.MTimeSpan ts = new DateTimeTests.MTimeSpan();
                
                r.RandomizeAllEnums(dt);
                r.RandomizeAllEnums(ts);

                if (CheckConstraints(dt, ts))
                {
                    DateTimeTests.MValidate val = new MValidate();
                    val.Overflow_ms = CalculateMilliSecOverflow(ts);
                    val.Overflow_sec = CalculateSecOverflow(dt, ts, val);
                    val.Overflow_min = CalculateMinuteOverflow(dt, ts, val);
                    val.Overflow_hour = CalculateHourOverflow(dt, ts, val);
                    // Either rule can set the day carry. The leap-year rule only adds February
                    // cases.
                    val.Overflow_day = CalculateDayOverflowOnCommonYear(dt, ts, val) ||
                                       CalculateDayOverflowOnLeapYear(dt, ts, val);
                    val.Overflow_mon = CalculateMonthOverflow(dt, ts, val);
                    val.Overflow_year = CalculateYearOverflow(dt, ts, val);

                    DateTimeTests.DateTimeTests.AddTimeSpan(dt, ts, val);
                }
                else
                {
                    noOfSkipped++;
                    i--;
                }

                ++i;
            }

            Console.WriteLine("{0} tests executed successfully", noOfExecutions);

            Console.WriteLine("Created {0} random samples (with {1} samples rejected due to constraints)", noOfExecutions + noOfSkipped, noOfSkipped);
        }
    }
}
