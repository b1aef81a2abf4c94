using System;
using System.Data.Common;
using System.Linq.Expressions;
using Microsoft.EntityFrameworkCore.Storage.ValueConversion;


namespace Sylenix.EntityFrameworkCore.ValueConverters
{
    /// <summary>
    /// Stores a time of day as that time on EPOCH, day one of year one (Oracle has no time-only
    /// column); reading back keeps only the time of day.
    /// </summary>
    public class NullableTimeOnlyConverterOracle : ValueConverter<TimeOnly?, DateTime?>
    {
        static readonly DateTime EPOCH = new(1, 1, 1);

        public NullableTimeOnlyConverterOracle() : base(
            timeOnly => timeOnly.HasValue ? EPOCH.Add(timeOnly.Value.ToTimeSpan()) : null,
            dateTime => dateTime.HasValue ? TimeOnly.FromTimeSpan(dateTime.Value.TimeOfDay) : null)
        { }
    }
}
