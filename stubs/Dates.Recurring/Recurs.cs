// Stand-in for Dates.Recurring: daily/weekly/monthly/yearly recurrences anchored at a start date, and their next date.
using System;
using System.Collections.Generic;
using System.Linq;
using Dates.Recurring.Builders;
using Dates.Recurring.Type;

namespace Dates.Recurring
{
    [Flags]
    public enum Day
    {
        NONE = 0,
        MONDAY = 1,
        TUESDAY = 2,
        WEDNESDAY = 4,
        THURSDAY = 8,
        FRIDAY = 16,
        SATURDAY = 32,
        SUNDAY = 64
    }

    public static class Recurs
    {
        public static RecursStart Starting(DateTime start) => new(start);
    }

    public class RecursStart
    {
        private readonly DateTime start;

        internal RecursStart(DateTime start) => this.start = start;

        public RecursEvery Every(int interval) => new(start, interval);
    }
}

namespace Dates.Recurring.Builders
{
    public class RecursEvery
    {
        private readonly DateTime start;
        private readonly int interval;

        internal RecursEvery(DateTime start, int interval)
        {
            if (interval < 1)
                throw new ArgumentOutOfRangeException(nameof(interval));
            this.start = start;
            this.interval = interval;
        }

        public DailyBuilder Days() => new(start, interval);
        public WeeklyBuilder Weeks() => new(start, interval);
        public MonthlyBuilder Months() => new(start, interval);
        public YearlyBuilder Years() => new(start, interval);
    }

    public class DailyBuilder(DateTime start, int interval)
    {
        private Day? days;

        /// <summary>Only these weekdays count.</summary>
        public DailyBuilder Including(Day days) { this.days = days; return this; }

        public Daily Build() => new(start, interval, days);
    }

    public class WeeklyBuilder(DateTime start, int interval)
    {
        private readonly HashSet<DayOfWeek> days = new();

        public WeeklyBuilder OnDay(DayOfWeek day) { days.Add(day); return this; }

        public Weekly Build() => new(start, interval, days.Count > 0 ? days.ToArray() : [start.DayOfWeek]);
    }

    public class MonthlyBuilder(DateTime start, int interval)
    {
        private int day;

        public MonthlyBuilder OnDay(int day) { this.day = day; return this; }

        public Monthly Build() => new(start, interval, day > 0 ? day : start.Day);
    }

    public class YearlyBuilder(DateTime start, int interval)
    {
        private int day;
        private int month;

        public YearlyBuilder OnDay(int day) { this.day = day; return this; }

        /// <summary>Takes the month of the given date.</summary>
        public YearlyBuilder OnMonth(DateTime date) { month = date.Month; return this; }

        public Yearly Build() => new(start, interval, month > 0 ? month : start.Month, day > 0 ? day : start.Day);
    }
}

namespace Dates.Recurring.Type
{
    public abstract class RecurrenceType
    {
        protected RecurrenceType(DateTime start, int interval)
        {
            Start = start;
            Interval = interval;
        }

        public DateTime Start { get; }
        public int Interval { get; }

        /// <summary>
        /// The first occurrence strictly after the given time (occurrences keep the start's time of day, none before the start), or null.
        /// </summary>
        public DateTime? Next(DateTime after)
        {
            foreach (var occurrence in Occurrences(after).Take(10000))
                if (occurrence >= Start && occurrence > after)
                    return occurrence;
            return null;
        }

        /// <summary>Occurrences in increasing order, starting no later than the first one after the given time.</summary>
        protected abstract IEnumerable<DateTime> Occurrences(DateTime after);

        /// <summary>Whole periods of the given length between the start and the given time (0 before the start).</summary>
        protected long PeriodsBefore(DateTime after, TimeSpan period)
            => after <= Start ? 0 : (after - Start).Ticks / period.Ticks;

        protected static DateTime OnDay(int year, int month, int day, TimeSpan timeOfDay, DateTimeKind kind)
            => DateTime.SpecifyKind(new DateTime(year, month, Math.Min(day, DateTime.DaysInMonth(year, month))) + timeOfDay, kind);
    }

    public class Daily : RecurrenceType
    {
        private readonly Day? days;

        internal Daily(DateTime start, int interval, Day? days) : base(start, interval) => this.days = days;

        protected override IEnumerable<DateTime> Occurrences(DateTime after)
        {
            for (var k = PeriodsBefore(after, TimeSpan.FromDays(Interval)); ; k++)
            {
                var date = Start.AddDays(k * Interval);
                if (days is null || days.Value.HasFlag(ToDay(date.DayOfWeek)))
                    yield return date;
            }
        }

        private static Day ToDay(DayOfWeek day) => day == DayOfWeek.Sunday ? Day.SUNDAY : (Day)(1 << ((int)day - 1));
    }

    public class Weekly : RecurrenceType
    {
        private readonly DayOfWeek[] days;

        internal Weekly(DateTime start, int interval, DayOfWeek[] days) : base(start, interval) => this.days = days;

        protected override IEnumerable<DateTime> Occurrences(DateTime after)
        {
            // Weeks are counted from the start date; every Interval-th week has occurrences.
            for (var k = PeriodsBefore(after, TimeSpan.FromDays(7 * Interval)); ; k++)
            {
                var weekStart = Start.AddDays(7 * Interval * k);
                for (var d = 0; d < 7; d++)
                {
                    var date = weekStart.AddDays(d);
                    if (days.Contains(date.DayOfWeek))
                        yield return date;
                }
            }
        }
    }

    public class Monthly : RecurrenceType
    {
        private readonly int day;

        internal Monthly(DateTime start, int interval, int day) : base(start, interval) => this.day = day;

        protected override IEnumerable<DateTime> Occurrences(DateTime after)
        {
            // A day past the month's end falls on its last day.
            for (var k = 0; ; k++)
            {
                var month = new DateTime(Start.Year, Start.Month, 1).AddMonths(k * Interval);
                yield return OnDay(month.Year, month.Month, day, Start.TimeOfDay, Start.Kind);
            }
        }
    }

    public class Yearly : RecurrenceType
    {
        private readonly int month;
        private readonly int day;

        internal Yearly(DateTime start, int interval, int month, int day) : base(start, interval)
        {
            this.month = month;
            this.day = day;
        }

        protected override IEnumerable<DateTime> Occurrences(DateTime after)
        {
            for (var k = 0; ; k++)
                yield return OnDay(Start.Year + k * Interval, month, day, Start.TimeOfDay, Start.Kind);
        }
    }
}
