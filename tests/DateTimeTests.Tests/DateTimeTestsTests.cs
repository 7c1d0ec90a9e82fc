/*
 * Runs the date-time model both through its console entry point and by calling its AddTimeSpan
 * check directly with MSTest. The entry point is invoked by reflection while standard output is
 * captured, and the summary it prints is then parsed. The direct checks call AddTimeSpan twice:
 * once with the overflow flag it needs, which must pass, and once with a default MValidate, which
 * must fail. The leap-day case is repeated against the types reached through the model alias.
 */
extern alias model;
using System;
using System.IO;
using System.Reflection;
using System.Text.RegularExpressions;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using DateTimeTests;
using RandomArray;

namespace DateTimeTestsTests
{
    [TestClass]
    public class DateTimeTestsTests
    {
        [TestMethod]
        public void MainRunsThousandTestsAndCountsRejected()
        {
            var output = new StringWriter();
            var stdout = Console.Out;
            Console.SetOut(output);
            try
            {
                // Main is non-public and static, so it is found with those binding flags and
                // invoked with an empty argument array.
                typeof(Program).GetMethod("Main", BindingFlags.NonPublic | BindingFlags.Static)
                    .Invoke(null, new object[] { new string[0] });
            }
            finally
            {
                // Restoring the console in finally keeps later output visible even if Main throws.
                Console.SetOut(stdout);
            }

            StringAssert.Contains(output.ToString(), "1000 tests executed successfully");
            var created = Regex.Match(output.ToString(), @"Created (\d+) random samples \(with (\d+) ");
            Assert.IsTrue(created.Success);
            // The first number must equal 1000 plus the second; for example, "Created 1012 random
            // samples (with 12 " gives 1000 + 12 = 1012.
            Assert.AreEqual(1000 + int.Parse(created.Groups[2].Value), int.Parse(created.Groups[1].Value));
        }

        [TestMethod]
        public void AddTimeSpanChecksDayCarryOnLeapDay()
        {
            var dt = new MDateTime { Year = MDateTime.YearCategory.LeapYear, Month = MDateTime.MonthCategory.Feb, Day = MDateTime.DayCategory.Last };
            var ts = new MTimeSpan { Days = MTimeSpan.DayCategory.One };

            // This passes only because Overflow_day is expected; the default MValidate below makes
            // the model's own assertion fail.
            DateTimeTests.DateTimeTests.AddTimeSpan(dt, ts, new MValidate { Overflow_day = true });
            Assert.ThrowsExactly<AssertFailedException>(() => DateTimeTests.DateTimeTests.AddTimeSpan(dt, ts, new MValidate()));
        }

        [TestMethod]
        public void WrapFromZeroIsRejected()
        {
            // Wrap from 0 within the range 0 to 59 throws, and CheckConstraints rejects the
            // matching pairing of Min and Wrap.
            Assert.ThrowsExactly<ArgumentException>(() => new MTimeSpan().ResolveTimeCategory(0, false, MTimeSpan.TimeCategory.Wrap, 0, 59));
            Assert.IsFalse(Program.CheckConstraints(
                new MDateTime { Millisecond = MDateTime.TimeCategory.Min },
                new MTimeSpan { Milliseconds = MTimeSpan.TimeCategory.Wrap }));
        }

        [TestMethod]
        public void AddTimeSpanExpectsYearOverflowPastMaxYear()
        {
            var dt = new MDateTime { Year = MDateTime.YearCategory.Max, Month = MDateTime.MonthCategory.Dec, Day = MDateTime.DayCategory.Last };
            var ts = new MTimeSpan { Days = MTimeSpan.DayCategory.Year };

            DateTimeTests.DateTimeTests.AddTimeSpan(dt, ts, new MValidate { Overflow_year = true });
            var e = Assert.ThrowsExactly<AssertFailedException>(() => DateTimeTests.DateTimeTests.AddTimeSpan(dt, ts, new MValidate()));
            // Besides failing, the call must report the out-of-range message.
            StringAssert.Contains(e.Message, "Unexpected out of range exception");
        }

        [TestMethod]
        public void ModelAddTimeSpanChecksDayCarryOnLeapDay()
        {
            var dt = new model::DateTimeTests.MDateTime { Year = model::DateTimeTests.MDateTime.YearCategory.LeapYear, Month = model::DateTimeTests.MDateTime.MonthCategory.Feb, Day = model::DateTimeTests.MDateTime.DayCategory.Last };
            var ts = new model::DateTimeTests.MTimeSpan { Days = model::DateTimeTests.MTimeSpan.DayCategory.One };

            model::DateTimeTests.DateTimeTests.AddTimeSpan(dt, ts, new model::DateTimeTests.MValidate { Overflow_day = true });
            Assert.ThrowsExactly<AssertFailedException>(() => model::DateTimeTests.DateTimeTests.AddTimeSpan(dt, ts, new model::DateTimeTests.MValidate()));
        }
    }
}
