/*
 * Stores TimeOnly as its TimeSpan since midnight. A stored span outside one day makes FromTimeSpan
 * throw.
 */
using System;
using Microsoft.EntityFrameworkCore.Storage.ValueConversion;


namespace Sylenix.EntityFrameworkCore.ValueConverters
{
    public class TimeOnlyConverter : ValueConverter<TimeOnly, TimeSpan>
    {
        public TimeOnlyConverter() : base(
            timeOnly => timeOnly.ToTimeSpan(),
            timeSpan => TimeOnly.FromTimeSpan(timeSpan)
        ) { }
    }
}
