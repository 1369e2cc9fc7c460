/*
 * Checks the DateTime extensions that return the first and last day of a date's month, including
 * the time they drop, leap-year February and the DateTimeKind they keep.
 */
using Xunit;

namespace CylaNix.Tests
{
    public class DateTimeDayOfMonthExtensionsTests
    {
        [Fact]
        public void FirstDayOfMonthDropsTheTimeAndKeepsTheKind()
        {
            var first = new DateTime(2024, 3, 17, 14, 30, 0, DateTimeKind.Utc).FirstDayOfMonth();

            // DateTime equality compares ticks only and ignores Kind, so the Kind is checked on
            // its own below.
            Assert.Equal(new DateTime(2024, 3, 1), first);
            Assert.Equal(DateTimeKind.Utc, first.Kind);
        }

        [Fact]
        public void LastDayOfFebruaryFollowsTheLeapYearAndKeepsTheKind()
        {
            Assert.Equal(29, new DateTime(2024, 2, 10).LastDayOfMonth().Day);
            Assert.Equal(28, new DateTime(2023, 2, 10).LastDayOfMonth().Day);
            Assert.Equal(DateTimeKind.Utc, new DateTime(2024, 2, 10, 0, 0, 0, DateTimeKind.Utc).LastDayOfMonth().Kind);
        }
    }
}
