using System;
using Microsoft.EntityFrameworkCore.Storage.ValueConversion;


namespace Sylenix.EntityFrameworkCore.ValueConverters
{
    /// <summary>
    /// The nullable form of <see cref="DateOnlyConverter"/>: a date as midnight of that day, null as null.
    /// </summary>
    public class NullableDateOnlyConverter : ValueConverter<DateOnly?, DateTime?>
    {
        public NullableDateOnlyConverter() : base(
            dateOnly => dateOnly.HasValue ? dateOnly.Value.ToDateTime(TimeOnly.MinValue) : null,
            dateTime => dateTime.HasValue ? DateOnly.FromDateTime(dateTime.Value) : null)
        { }
    }
}
