/*
 * Truncates a DateOnly to the first day of its month, calendar quarter or year.
 */
using System;

namespace QualaNor.Core.Classes.Extensions
{
    public static class DateOnlyExtensions
    {
        public static DateOnly GetStartOfMonth(this DateOnly dateOnly)
        {
            var startOfMonth = new DateOnly(dateOnly.Year, dateOnly.Month, 1);
            return startOfMonth;
        }

        public static DateOnly GetStartOfQuarter(this DateOnly dateOnly)
        {
            // Integer division groups months in threes. For example, month 8 gives (7 / 3) = 2,
            // then 2 * 3 + 1 = 7, which is July 1.
            var startQuarterMonth = (byte) ((((dateOnly.Month - 1) / 3) * 3) + 1);
            var startOfQuarter = new DateOnly(dateOnly.Year, startQuarterMonth, 1);
            return startOfQuarter;
        }

        public static DateOnly GetStartOfYear(this DateOnly dateOnly)
        {
            var startOfYear = new DateOnly(dateOnly.Year, 1, 1);
            return startOfYear;
        }
    }
}
