/*
 * Holds the predicted carry flags for one addition and checks the DateTime result field by field.
 * Each expected field is the date field plus the span field plus the carry from the field below,
 * reduced modulo that field's range. The flags must be set before MTimeSpan.Resolve, which reads
 * them to pick the span amounts.
 */
using System;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace DateTimeTests
{
    public class MValidate
    {
        static int ToInt(bool flag)
        {
            return flag ? 1 : 0;
        }

        public void ValidateAdd(MDateTime dt, MTimeSpan ts, DateTime actual)
        {
            var ms = (dt.Value.Millisecond + ts.Value.Milliseconds) % 1000;
            var secs = (dt.Value.Second + ts.Value.Seconds + ToInt(Overflow_ms)) % 60;
            var mins = (dt.Value.Minute + ts.Value.Minutes + ToInt(Overflow_sec)) % 60;
            var hrs = (dt.Value.Hour + ts.Value.Hours + ToInt(Overflow_min)) % 24;

            // The day is 1-based, so it is shifted to 0-based for the modulo. For example, 28 Feb
            // 2012 plus One with an hour carry gives (28+1+1-1) % 29 + 1 = 1.
            var days = ((dt.Value.Day + ts.MonthDays +
                         ToInt(Overflow_hour) - 1) % dt.DaysInFutureMonth(ts)) + 1;

            // Months is always 0, so only a day carry moves the month. December with a carry gives
            // ((12+0+1-1) % 12) + 1 = 1.
            var mons = ((dt.Value.Month + ts.Months + ToInt(Overflow_day) - 1) % 12) + 1;

            // No modulo is applied to the year. A sum past 9999 shows up instead as the exception
            // from DateTime.Add.
            var years = dt.Value.Year + ts.Years + ToInt(Overflow_mon);

            Assert.AreEqual(ms, actual.Millisecond, "Millisecond");
            Assert.AreEqual(secs, actual.Second, "Second");
            Assert.AreEqual(mins, actual.Minute, "Minute");
            Assert.AreEqual(hrs, actual.Hour, "Hour");
            Assert.AreEqual(days, actual.Day, "Day");
            Assert.AreEqual(mons, actual.Month, "Month");
            Assert.AreEqual(years, actual.Year, "Year");
            // Reaching this line means Add did not throw, so a predicted year overflow counts as a
            // failure.
            Assert.IsFalse(Overflow_year, "Year overflowed without exception");
        }

        bool overflowMs;

        public bool Overflow_ms
        {
            get { return overflowMs; }
            set { overflowMs = value; }
        }

        bool overflowSec;

        public bool Overflow_sec
        {
            get { return overflowSec; }
            set { overflowSec = value; }
        }

        bool overflowMin;

        public bool Overflow_min
        {
            get { return overflowMin; }
            set { overflowMin = value; }
        }

        bool overflowHour;

        public bool Overflow_hour
        {
            get { return overflowHour; }
            set { overflowHour = value; }
        }

        bool overflowDay;

        public bool Overflow_day
        {
            get { return overflowDay; }
            set { overflowDay = value; }
        }

        bool overflowMon;

        public bool Overflow_mon
        {
            get { return overflowMon; }
            set { overflowMon = value; }
        }

        bool overflowYear;

        public bool Overflow_year
        {
            get { return overflowYear; }
            set { overflowYear = value; }
        }
    }
}
