/*
 * Tests check that after the programs' culture setup, weeks start on Monday and amounts format
 * with the culture's digits and separators.
 */
using System;
using System.Globalization;
using System.Threading;
using LORVORIX.MPE.UI;
using LORVORIX.MPE.Util;
using Xunit;
using Calendar = LORVORIX.MPE.Util.Calendar;

namespace LORVORIX.MPE.Tests
{
    // The week and the amounts as the culture that the programs' start sets up gives them.
    public class UtilTests
    {
        [Fact]
        public void WeeksBeginOnMondayAndAmountsShowTheCulturesDigits()
        {
            // The thread culture is saved here and restored in the finally block so that the
            // change does not leak into other tests on the same thread.
            CultureInfo previous = Thread.CurrentThread.CurrentCulture;
            Thread.CurrentThread.CurrentCulture = new CultureInfo("en-US");
            try
            {
                new GlobalApplication().InitializeCulture();
                // A Sunday evening maps back to midnight of the Monday six days earlier, and a
                // Monday maps to itself.
                Assert.Equal(new DateTime(2026, 12, 7), Calendar.GetFirstDayOfWeek(new DateTime(2026, 12, 13, 18, 30, 0)));
                Assert.Equal(new DateTime(2026, 12, 7), Calendar.GetFirstDayOfWeek(new DateTime(2026, 12, 7)));
                Assert.Equal("Monday", Calendar.GetDayNames()[0]);
                Assert.Equal("Sunday", Calendar.GetDayNames()[6]);
                Assert.Equal("1,234.50", Formator.Format(1234.5));
                // Amounts always get two decimals and group separators; the midpoint -0.125 rounds
                // away from zero to -0.13, not to even.
                Assert.Equal("-0.13", Formator.Format(-0.125));
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = previous;
            }
        }
    }
}
