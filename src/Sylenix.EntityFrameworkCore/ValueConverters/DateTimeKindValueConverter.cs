/*
 * Stores DateTime in UTC: writes call ToUniversalTime, which shifts Local and Unspecified values.
 * Reads relabel the stored value as Kind Utc without moving the clock.
 */
using System;
using System.Linq.Expressions;
using Microsoft.EntityFrameworkCore.Storage.ValueConversion;


namespace Sylenix.EntityFrameworkCore.ValueConverters
{
    public class DateTimeKindValueConverter : ValueConverter<DateTime, DateTime>
    {
        public DateTimeKindValueConverter(ConverterMappingHints mappingHints = null) : base(ToUniversalTimeExpression(), ToUtcKindExpression(), mappingHints)
        { }


        private static Expression<Func<DateTime, DateTime>> ToUniversalTimeExpression()
        {
            return v => v.ToUniversalTime();
        }

        private static Expression<Func<DateTime, DateTime>> ToUtcKindExpression()
        {
            // Example: 10:30 local at +02:00 is stored as 08:30 and read back as 08:30 Utc.
            return v => DateTime.SpecifyKind(v, DateTimeKind.Utc);
        }
    }
}
