/*
 * Describes a span as categories: whole days, plus, for each time field, whether adding it wraps
 * past that field's maximum. It is resolved against an MDateTime that has already been resolved.
 * Each time component is picked at random so that the date's field plus the component, plus any
 * carry flagged in MValidate, either stays in range or wraps exactly once. MonthDays and Years
 * report how the day category moves the day of month and the year, so MValidate can build its
 * expectations.
 */
using System;

namespace DateTimeTests
{
    public class MTimeSpan
    {
        public enum DayCategory { Zero = 0, One = 1, Year = 2, YearAndOneDay = 3 };
        public enum TimeCategory { NoWrap = 0, Wrap = 1 };

        DayCategory dayCategory;

        public DayCategory Days
        {
            get { return dayCategory; }
            set { dayCategory = value; }
        }

        TimeCategory hourCategory;

        public TimeCategory Hours
        {
            get { return hourCategory; }
            set { hourCategory = value; }
        }

        TimeCategory minuteCategory;

        public TimeCategory Minutes
        {
            get { return minuteCategory; }
            set { minuteCategory = value; }
        }

        TimeCategory secondCategory;

        public TimeCategory Seconds
        {
            get { return secondCategory; }
            set { secondCategory = value; }
        }

        TimeCategory millisecondCategory;

        public TimeCategory Milliseconds
        {
            get { return millisecondCategory; }
            set { millisecondCategory = value; }
        }

        public int MonthDays
        {
            // This is the part of the span that shows up in day-of-month arithmetic: 1 for One and
            // YearAndOneDay, and 0 otherwise.
            get { return ((Days == DayCategory.Zero || Days == DayCategory.Year) ? 0 : 1); }
        }

        public int Months
        {
            get { return 0; }
        }

        public int Years
        {
            get { return ((Days == DayCategory.Year || Days == DayCategory.YearAndOneDay) ? 1 : 0); }
        }

        public int ResolveDays(int daysInYear)
        {
            switch (Days)
            {
                case DayCategory.Zero: return 0;
                case DayCategory.One: return 1;
                case DayCategory.Year: return daysInYear;
                case DayCategory.YearAndOneDay: return daysInYear + 1;
                default:
                    throw new ArgumentException(
                        string.Format("Cannot resolve days for {0}", Days));
            }
        }

        /// <summary>
        /// Picks an amount to add to target. A carry from the lower field counts as one more. If
        /// the carry alone passes maxValue (for example, second 59 plus a carry), 0 is returned,
        /// because the carry already wraps.
        /// </summary>
        public int ResolveTimeCategory(int target, bool carryFromPrevious, TimeCategory tc, int minValue, int maxValue)
        {
            if (carryFromPrevious)
            {
                target++;
            }

            if (target > maxValue)
            {
                return 0;
            }

            Random r = new Random();
            if (tc == TimeCategory.NoWrap)
            {
                // Next excludes maxValue, so target + result is at most maxValue - 1 and never
                // wraps. For example, target 30 with max 59 gives 0 to 28.
                return r.Next(target, maxValue) - target;
            }
            else if (tc == TimeCategory.Wrap)
            {
                // With target 0, no amount up to maxValue can carry the sum past maxValue.
                if (target == 0)
                {
                    throw new ArgumentException("Not possible to derive time part that causes 0 to wrap");
                }
                // The result ranges from maxValue+1-target to maxValue-1, so target + result wraps
                // exactly once. For example, target 30 with max 59: Next(60, 89) minus 30 gives 30
                // to 58.
                return r.Next(maxValue + 1, target + maxValue) - target;
            }
            else
                throw new ArgumentException("Unknown time category");
        }

        /// <summary>
        /// mdt.Resolve must have run, because the date's resolved fields are the targets. Each
        /// field's carry comes from the next lower field's flag in val, so val must be filled
        /// first. Milliseconds take no carry.
        /// </summary>
        public void Resolve(MDateTime mdt, MValidate val)
        {
            DateTime dt = mdt.Value;
                

            // A year-long span uses the date's DaysInYear, so the date keeps its day and month a
            // year later. For example, a span from Jan 2012 resolves to 366 days.
            var interimDays = ResolveDays(mdt.DaysInYear);
            var hours       = ResolveTimeCategory(dt.Hour, val.Overflow_min, Hours, 0, 23);
            var mins        = ResolveTimeCategory(dt.Minute, val.Overflow_sec, Minutes, 0, 59);
            var secs        = ResolveTimeCategory(dt.Second, val.Overflow_ms, Seconds, 0, 59);
            var ms          = ResolveTimeCategory(dt.Millisecond, false, Milliseconds, 0, 999);

            Value = new TimeSpan(interimDays, hours, mins, secs, ms);
        }

        TimeSpan resolvedValue;

        public TimeSpan Value
        {
            get { return resolvedValue; }
            private set { resolvedValue = value; }
        }
    }
}
