/*
 * Stores a DateTimeOffset as invariant-culture text normalised to UTC, so every written value
 * carries the offset +00:00.
 */
using System;
using System.Globalization;
using System.Linq.Expressions;
using Microsoft.EntityFrameworkCore.Storage.ValueConversion;


namespace Sylenix.EntityFrameworkCore.ValueConverters
{
    public class DateTimeOffsetToUtcStringConverter : ValueConverter<DateTimeOffset, string>
    {
        public DateTimeOffsetToUtcStringConverter(ConverterMappingHints mappingHints = null) : base(DateTimeOffsetToString(), StringToDateTimeOffset(), mappingHints)
        { }

        private static Expression<Func<DateTimeOffset, string>> DateTimeOffsetToString()
        {
            // Example: 10:30 at +02:00 is written with the time 08:30:00 and the suffix +00:00.
            // The F specifiers omit trailing zero fraction digits.
            return v => v.ToUniversalTime().ToString("yyyy\\-MM\\-dd HH\\:mm\\:ss.FFFFFFFzzz", CultureInfo.InvariantCulture);
        }

        private static Expression<Func<string, DateTimeOffset>> StringToDateTimeOffset()
        {
            // The written offset is parsed back, so values read from storage have offset zero.
            return v => DateTimeOffset.Parse(v, CultureInfo.InvariantCulture);
        }
    }
}
