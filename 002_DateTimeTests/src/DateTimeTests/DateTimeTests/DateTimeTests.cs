/*
 * Runs one randomized addition check. The date is resolved first because the span's amounts are
 * derived from it. An out-of-range exception from Add is accepted only when a year overflow was
 * predicted.
 */
using System;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace DateTimeTests
{
    public static class DateTimeTests
    {
        public static void AddTimeSpan(MDateTime dt, MTimeSpan ts,
            MValidate val)
        {
            dt.Resolve();
            ts.Resolve(dt, val);

            try
            {
                var actualResult = dt.Value.Add(ts.Value);
                val.ValidateAdd(dt, ts, actualResult);
            }
            catch (ArgumentOutOfRangeException)
            {
                Assert.IsTrue(val.Overflow_year, "Unexpected out of range exception");
            }
        }
    }
}
