using System;
using Microsoft.EntityFrameworkCore.Storage.ValueConversion;

namespace QualaNor.Core.Database
{
    /// <summary>
    /// Stores a time of day as a time span since midnight (SQL Server "time" column).
    /// </summary>
    public class NullableTimeOnlyConverter : ValueConverter<TimeOnly?, TimeSpan?>
    {
        public NullableTimeOnlyConverter() : base(
            timeOnly => timeOnly.HasValue ? timeOnly.Value.ToTimeSpan() : null,
            timeSpan => timeSpan.HasValue ? TimeOnly.FromTimeSpan(timeSpan.Value) : null)
        { }
    }
}
