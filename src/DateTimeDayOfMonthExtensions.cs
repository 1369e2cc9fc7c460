/*
 * Date helpers that give a date's month boundaries and the number of days in its month.
 */
using System;

public static class DateTimeDayOfMonthExtensions
{
    public static DateTime FirstDayOfMonth(this DateTime value)
    {
        // The time of day becomes midnight, while the original Kind is kept.
        return new DateTime(value.Year, value.Month, 1, 0, 0, 0, value.Kind);
    }

    public static int DaysInMonth(this DateTime value)
    {
        return DateTime.DaysInMonth(value.Year, value.Month);
    }

    public static DateTime LastDayOfMonth(this DateTime value)
    {
        // Uses the month's day count, so February in a leap year gives day 29.
        return new DateTime(value.Year, value.Month, value.DaysInMonth(), 0, 0, 0, value.Kind);
    }
}
