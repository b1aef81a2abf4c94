/*
 * Represents a count of calendar or clock units, such as 3 months, with a readable label and a
 * conversion to TimeSpan. Each instance gets a fresh Guid. Static factories build an interval for
 * each of the six units. ToTimeSpan measures the interval by adding it to the Unix epoch, so month
 * and year lengths follow the calendar from 1970.
 */
using System;

namespace BraviTra.Core.ViewModels.Server.RoutineTesting.Abstractions
{
    public class DateTimeInterval
    {
        public DateTimeInterval()
        {
            // The two-argument constructor chains here, so every instance gets a new ID.
            ID = Guid.NewGuid();
        }

        public DateTimeInterval(int quantity, DateTimeIntervalUnit unit) : this()
        {
            Quantity = quantity;
            Unit = unit;
        }



        public Guid ID { get; set; }
        public DateTimeIntervalUnit Unit { get; set; }
        public int Quantity { get; set; }



        /// <summary>
        /// Adds a plural s for every quantity except 1: 1 gives "1 Month", 2 gives "2 Months" and 0
        /// gives "0 Months".
        /// </summary>
        public override string ToString()
        {
            if (Quantity == 1)
                return $"{Quantity} {Unit}";

            else
                return $"{Quantity} {Unit}s";
        }



        public TimeSpan ToTimeSpan()
        {
            // Months and years have no fixed length, so the interval is applied to a fixed start
            // date and the difference is taken: 1 month from 1 Jan 1970 is 31 days, 2 months is 59
            // days, and 1 year is 365 days.
            var epoch = DateTimeOffset.FromUnixTimeSeconds(0);
            // Any Unit value outside the six cases throws NotSupportedException, and a quantity
            // large enough to push the date out of range throws from the Add call.
            var expires = Unit switch
            {
                DateTimeIntervalUnit.Day => epoch.AddDays(Quantity),
                DateTimeIntervalUnit.Month => epoch.AddMonths(Quantity),
                DateTimeIntervalUnit.Year => epoch.AddYears(Quantity),

                DateTimeIntervalUnit.Second => epoch.AddSeconds(Quantity),
                DateTimeIntervalUnit.Minute => epoch.AddMinutes(Quantity),
                DateTimeIntervalUnit.Hour => epoch.AddHours(Quantity),

                _ => throw new NotSupportedException($"Converting {typeof(DateTimeInterval).FullName} with unit {nameof(Unit)} to {typeof(TimeSpan).FullName} is not supported.")
            };

            return (expires - epoch);
        }

        public static DateTimeInterval FromYears(int quantity)
            => new DateTimeInterval(quantity, DateTimeIntervalUnit.Year);

        public static DateTimeInterval FromMonths(int quantity)
            => new DateTimeInterval(quantity, DateTimeIntervalUnit.Month);

        public static DateTimeInterval FromDays(int quantity)
            => new DateTimeInterval(quantity, DateTimeIntervalUnit.Day);

        public static DateTimeInterval FromSeconds(int quantity)
            => new DateTimeInterval(quantity, DateTimeIntervalUnit.Second);

        public static DateTimeInterval FromMinutes(int quantity)
            => new DateTimeInterval(quantity, DateTimeIntervalUnit.Minute);

        public static DateTimeInterval FromHours(int quantity)
            => new DateTimeInterval(quantity, DateTimeIntervalUnit.Hour);
    }
}
