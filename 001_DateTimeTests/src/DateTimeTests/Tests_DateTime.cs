/*
 * Builds a DateTime and a TimeSpan from category settings and checks that DateTime.Add gives the
 * component values worked out by hand. MDateTime turns year, month, day and time categories into a
 * concrete DateTime. MTimeSpan then reads that DateTime and the MValidate carry flags to pick
 * whole days and random time amounts that either stay inside each field or overflow it.
 * AddTimeSpan resolves the two in that order and adds them. It then passes the result to
 * MValidate.ValidateAdd, which recomputes each field with modulo arithmetic plus the flags, and it
 * accepts an out-of-range add only when Overflow_year is set.
 */
using System;
using QgOne.Core;

namespace DateTimeTests
{
	//A High level parametrical class for MTimeSpan.
	//This class determines how a TimeSpan is created from mapped values
	[Serializable]
	[Settable]
	public class MTimeSpan
	{
	    private DayCategory _days;
        private TimeCategory _hours;
        private TimeCategory _minutes;
        private TimeCategory _seconds;
        private TimeCategory _milliseconds;

        //Define legal values for Day categories
        public enum DayCategory
        {
            Zero,
            One,
            Year,
            YearAndOneDay
        }
        //Define legal values for Time categories
        public enum TimeCategory
        {
            NoWrap,
            Wrap
        }
        
	    public DayCategory Days { get { return _days; } set {_days = value; } }
	    public TimeCategory Hours { get { return _hours; } set { _hours = value; } }
	    public TimeCategory Minutes { get { return _minutes; } set { _minutes = value; } }
	    public TimeCategory Seconds { get { return _seconds; } set { _seconds = value; } }
	    public TimeCategory Milliseconds { get { return _milliseconds; } set { _milliseconds = value; } }

	    /// <summary>
	    /// 1 when the span carries a single extra day (One or YearAndOneDay), else 0; ValidateAdd
	    /// adds it to the day of month, while whole years reach the result through Years instead.
	    /// </summary>
	    public int MonthDays
	    {
	        get
	        {
	            return (((Days != DayCategory.Zero) && (Days != DayCategory.Year)) ? 1 : 0);
            }
        }

        public int Months
        {
            get
            {
                //.NET doesn't have "month" methods, so return 0:
                return (0);
            }
        }
        
        /// <summary>
        /// Year and YearAndOneDay both count as one calendar year for ValidateAdd's year
        /// arithmetic.
        /// </summary>
        public int Years
        {
            get
            {
                return ((Days == DayCategory.Year) || (Days == DayCategory.YearAndOneDay)) ? 1 : 0;
            }
        }
        
        /// <summary>
        /// daysInYear comes from MDateTime.DaysInYear; e.g. for a January 2012 date Year gives 366
        /// days and YearAndOneDay gives 367.
        /// </summary>
        public int ResolveDays(int daysInYear)
        {
            switch (Days)
            {
                case DayCategory.Zero:
                    return 0;
                case DayCategory.One:
                    return 1;
                case DayCategory.Year:
                    return daysInYear;
                case DayCategory.YearAndOneDay:
                    return daysInYear + 1;
                default:
                    throw new ArgumentException(String.Format("Cannot resolve days for {0}", Days));
            }
        }
        //Returns an int to add to represent the time increment
        public int ResolveTimeCategory(int target, bool carryFromPrevious, TimeCategory tc, int minValue, int maxValue)
        {
            // A carry from the next smaller field raises the base value by one before the amount
            // is chosen, so the chosen amount accounts for it.
            if (carryFromPrevious)
            {
                ++target;
            }
            // When the carry alone pushes the base past maxValue (e.g. hour 23 plus a minute carry
            // gives 24), the field already wraps, so no extra amount is added.
            if(target > maxValue)
            {
                //Overflow, this will be carried over to the next time quantity
                return 0;
            }
            Random rand = new Random();
            
            if(tc == TimeCategory.NoWrap)
            {
                // Random.Next excludes its upper bound, so target plus the result stays below
                // maxValue: for target 10 and maxValue 59 the result is 0..48. When target equals
                // maxValue, Next returns maxValue and the result is 0.
                return rand.Next(target, maxValue) - target;
            }

            if(tc == TimeCategory.Wrap)
            {
                // The Wrap range below would have a lower bound above its upper bound when target
                // is 0, which Random.Next rejects, so the case is refused here.
                if(target == 0)
                {
                    throw new ArgumentException("Not possible to derive time part that causes 0 to wrap");        
                }
                // Puts target plus the result in maxValue+1..target+maxValue-1, forcing a wrap:
                // for target 10 and maxValue 59 the result is 50..58, so the field becomes 0..8
                // with a carry. For target 1 the bounds meet and the result is exactly maxValue.
                return rand.Next(maxValue+1, target + maxValue) - target;
            }

            throw new ArgumentException("Unknown time category");
        }

        //Resolve a TimeSpan from a MDateTime
        public void Resolve(MDateTime mdt, MValidate val)
        {
            // mdt must already be resolved, since its Value supplies the base components.
            DateTime dt = mdt.Value;
            int days = this.ResolveDays(mdt.DaysInYear);
            // Each field takes the carry flag of the next smaller field, so hours see Overflow_min
            // and seconds see Overflow_ms; milliseconds are the smallest field and get no carry.
            int hours = this.ResolveTimeCategory(dt.Hour, val.Overflow_min, Hours, 0, 23);
            int minutes = this.ResolveTimeCategory(dt.Minute, val.Overflow_sec, Minutes, 0, 59);
            int seconds = this.ResolveTimeCategory(dt.Second, val.Overflow_ms, Seconds, 0, 59);
            int milliseconds = this.ResolveTimeCategory(dt.Millisecond, false, Milliseconds, 0, 999);
            Value = new TimeSpan(days, hours, minutes, seconds, milliseconds);
        }

        //After Resolve v Value is a TimeSpan that can be added to any DateTime to provide a valid test
        public TimeSpan Value { get; private set; }
	}
    
    //High level parametrical class for DateTime
	//This class determines how a DateTime is created from mapped values
	[Serializable]
	[Settable]
	public class MDateTime
	{
	    private MDateTime.YearCategory _year;
        private MDateTime.MonthCategory _month;
        private MDateTime.DayCategory _day;
        private MDateTime.TimeCategory _hour;
        private MDateTime.TimeCategory _minute;
        private MDateTime.TimeCategory _second;
        private MDateTime.TimeCategory _millisecond;
        
        //Define range for years
        public enum YearCategory
        {
            /// <summary>
            /// Values are real year numbers, cast straight to int in Resolve; Min and Max are the
            /// bounds DateTime accepts.
            /// </summary>
            Min = 1,
            CommonYear = 2009,
            LeapYear = 2012,
            CommonCentury = 1900,
            LeapCentury = 2000,
            Max = 9999
        }
          //Define valid months
        public enum MonthCategory
        {
            /// <summary>
            /// Values are month numbers used directly by Resolve; DaysInFutureMonth handles exactly
            /// these six months.
            /// </summary>
            Jan = 1,
            Feb = 2,
            Jun = 6,
            Jul = 7,
            Aug = 8,
            Dec = 12
        }
        public enum DayCategory
        {
            First,
            SecondLast,
            Last
        }
        public enum TimeCategory
        {
            /// <summary>
            /// Resolution goes by case, not by these numbers: Min and Max give the field's bounds
            /// and Mid a random value between them.
            /// </summary>
            Min = 0,
            Mid = 30,
            Max = 59
        }

        // Accessors for properties
        public YearCategory Year { get { return _year; } set { _year = value; } }
	    public MonthCategory Month { get { return _month; } set { _month = value; } }
	    public DayCategory Day { get { return _day; } set { _day = value; } }
	    public TimeCategory Hour { get { return _hour; } set { _hour = value; } }
	    public TimeCategory Minute { get { return _minute; } set { _minute = value; } }
	    public TimeCategory Second { get { return _second; } set { _second = value; } }
	    public TimeCategory Millisecond { get { return _millisecond; } set { _millisecond = value; } }

        /// <summary>
        /// A zero-day span makes February follow this Year's own leap rule rather than the rule for
        /// a year ahead.
        /// </summary>
        public int DaysInMonth
        {
            get
            {
                MTimeSpan ts = new MTimeSpan();
                ts.Days = MTimeSpan.DayCategory.Zero;
                return DaysInFutureMonth(ts);
            }
        }
        
        /// <summary>
        /// Gives the length of this Month in the year a span lands in. A Month value outside the
        /// handled ones throws.
        /// </summary>
        public int DaysInFutureMonth(MTimeSpan ts)
        {
            switch (Month)
            {
                case (MonthCategory.Jan):
                case (MonthCategory.Jul):
                case (MonthCategory.Aug):
                case (MonthCategory.Dec):
                    return 31;
                case MonthCategory.Jun:
                    return 30;
                case MonthCategory.Feb:
                    // When the span adds a year, February counts 28 days whatever Year is;
                    // otherwise LeapYear and LeapCentury give 29.
                    if ((ts.Days == MTimeSpan.DayCategory.Year) || (ts.Days == MTimeSpan.DayCategory.YearAndOneDay))
                    {
                        return 28;
                    }
                    if ((Year == YearCategory.LeapCentury) || (Year == YearCategory.LeapYear))
                    {
                        return 29;
                    }
                    return 28;
                default:
                    throw new ArgumentException(String.Format("Unable to resolve days in month for month = {0} and year = {1}", Month, Year));    
            }
        }
        public int DaysInYear
        {
            get
            {
                // A year-long span starting in January or February of a leap category passes
                // February 29 and counts 366 days; e.g. LeapYear with Jun gives 365, since
                // February of the following year has 28 days.
                if (((Month == MonthCategory.Jan) || (Month == MonthCategory.Feb))
                    && ((Year == YearCategory.LeapYear) || (Year == YearCategory.LeapCentury)))
                {
                    return 366;
                }
                return 365;
            }
        }
        
        /// <summary>
        /// e.g. February in LeapYear gives 28 for SecondLast and 29 for Last; June gives 29 and 30.
        /// </summary>
        private int ResolveDay()
        {
            switch (Day)
            {
                case MDateTime.DayCategory.First:
                    return 1; //1st day of the month
                case MDateTime.DayCategory.SecondLast:
                    return DaysInMonth - 1; //2nd last day
                case MDateTime.DayCategory.Last:
                    return DaysInMonth; //Last day
                default:
                    throw new ArgumentException(String.Format("Unable to resolve day for {0}/{1} {2}", Day, Month, Year)); 
            }
        }
        private int ResolveTimeCategory(TimeCategory tc, int minValue, int midValue, int maxValue)
        {
            switch (tc)
            {
                case MDateTime.TimeCategory.Min:
                    return minValue;
                case MDateTime.TimeCategory.Mid:
                    Random rand = new Random();
                    // Random.Next excludes the upper bound, so Mid lies in minValue+1..maxValue-1,
                    // e.g. 1..22 for hours, never equal to the Min or Max result.
                    return rand.Next(minValue + 1, maxValue);
                case MDateTime.TimeCategory.Max:
                    return maxValue;
                default:
                    throw new ArgumentException(string.Format("Unable to resolve time category {0}", tc));
            }
        }
        
        public void Resolve()
        {
            // The enum values are the year and month numbers themselves, so a plain cast is
            // enough.
            int year = (int)this._year;
            int month = (int)this._month;
            
            int day = this.ResolveDay();
            int hour = this.ResolveTimeCategory(Hour, 0, 12, 23);
            int minute = this.ResolveTimeCategory(Minute, 0, 30, 59);
            int second = this.ResolveTimeCategory(Second, 0, 30, 59);
            int millisecond = this.ResolveTimeCategory(Millisecond, 0, 500, 999);
            Value = new DateTime(year, month, day, hour, minute, second, millisecond);
        }
        
        public DateTime Value { get; private set; }
	}

    [TestClass]
    public static class DateTimeTests
    { 

        [TestMethod]
        public static void AddTimeSpan(MDateTime dt, MTimeSpan ts, MValidate val)
        {
            // Order matters: ts.Resolve reads dt.Value and dt.DaysInYear, so dt must be resolved
            // first.
            dt.Resolve();
            ts.Resolve(dt, val);                        

            try
            {
                // DateTime.Add throws ArgumentOutOfRangeException when the sum passes the largest
                // DateTime, e.g. a Max-year date plus a year.
                DateTime actual = dt.Value.Add(ts.Value);
                val.ValidateAdd(dt, ts, actual);
            }
            catch (ArgumentOutOfRangeException)
            {
                // An out-of-range sum passes only when the validator was set to expect a year
                // overflow.
                Assert.IsTrue(val.Overflow_year, "Unexpected out of range exception");
            }
        }
	}

    //This class contains expectations and validation logic
    [Settable]
    public class MValidate
    {
        //If these are set true the additional amounts will overflow to the next highest amount.
        //For example Overflow_ms == true would add 1 to the seconds component as well as 500 for the msec component
        //So there won't be a millisecond value of 500...
        public bool Overflow_ms { get; set; }
        public bool Overflow_sec { get; set; }
        public bool Overflow_min { get; set; }
        public bool Overflow_hour { get; set; }
        public bool Overflow_day { get; set; }
        public bool Overflow_mon { get; set; }
        public bool Overflow_year { get; set; }

        /// <summary>
        /// Turns a carry flag into the 0 or 1 added to the next larger field.
        /// </summary>
        private static int ToInt(bool flag) { return (flag ? 1 : 0); }

        //This is a white box style of checking.
        //Given a MDateTime dt and MTimeSpan ts the validate implementation will derive the
        //resulting DateTime by adding the values themselves and checking the Overflow flags if set.
        public void ValidateAdd(MDateTime dt, MTimeSpan ts, DateTime actual)
        {
            // Each expected field is the base plus the span's component plus the carry from the
            // next smaller field, taken modulo the field's range; e.g. second 50 plus 15 with a
            // millisecond carry gives (50+15+1)%60 = 6. The flags are read as given, so they must
            // match the overflows MTimeSpan.Resolve produced.
            int ms =
                (dt.Value.Millisecond
                + ts.Value.Milliseconds) % 1000;

            int sec =
                (dt.Value.Second
                + ts.Value.Seconds
                + ToInt(Overflow_ms)) % 60;

            int min =
                (dt.Value.Minute
                + ts.Value.Minutes
                + ToInt(Overflow_sec)) % 60;
            
            int hour =
                (dt.Value.Hour
                + ts.Value.Hours
                + ToInt(Overflow_min)) % 24;

            // Day is 1-based, hence the -1 before the modulo and +1 after: Jan 31 with MonthDays 1
            // gives (31+1-1)%31+1 = 1. The month length is taken for the landing year via
            // DaysInFutureMonth.
            int day =
                (dt.Value.Day
                + ts.MonthDays
                + ToInt(Overflow_hour) - 1) % dt.DaysInFutureMonth(ts) + 1;

            // Months is always 0, so only a day carry moves the month; December with Overflow_day
            // gives (12+1-1)%12+1 = 1.
            int mon =
                (dt.Value.Month
                + ts.Months
                + ToInt(Overflow_day) - 1) % 12 + 1;

            // No modulo here: a year past 9999 never reaches this point because Add has already
            // thrown.
            int year =
                dt.Value.Year
                + ts.Years
                + ToInt(Overflow_mon);

            Assert.AreEqual(ms, actual.Millisecond, "Millisecond");
            Assert.AreEqual(sec, actual.Second, "Second");
            Assert.AreEqual(min, actual.Minute, "Minute");
            Assert.AreEqual(hour, actual.Hour, "Hour");
            Assert.AreEqual(day, actual.Day, "Day");
            Assert.AreEqual(mon, actual.Month, "Month");
            Assert.AreEqual(year, actual.Year, "Year");
            // Getting here means Add succeeded, so a set Overflow_year flag is an unmet
            // expectation.
            Assert.IsFalse(Overflow_year, "Year overflowed without exception");
        }
    }
}
