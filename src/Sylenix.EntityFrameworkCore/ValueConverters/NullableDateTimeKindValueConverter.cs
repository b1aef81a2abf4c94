/*
 * The nullable form of the UTC DateTime conversion. Null passes through unchanged in both
 * directions; a value is converted to universal time on write and marked Kind Utc on read, with
 * its clock value unchanged.
 */
using System;
using System.Linq.Expressions;
using Microsoft.EntityFrameworkCore.Storage.ValueConversion;


namespace Sylenix.EntityFrameworkCore.ValueConverters
{
    public class NullableDateTimeKindValueConverter : ValueConverter<DateTime?, DateTime?>
    {
        public NullableDateTimeKindValueConverter(ConverterMappingHints mappingHints = null) : base(ToUniversalTimeExpression(), ToUtcKindExpression(), mappingHints)
        { }


        private static Expression<Func<DateTime?, DateTime?>> ToUniversalTimeExpression()
        {
            // Returning v on null keeps the expression typed as DateTime? without a cast.
            return v => v.HasValue ? v.Value.ToUniversalTime() : v;
        }

        private static Expression<Func<DateTime?, DateTime?>> ToUtcKindExpression()
        {
            return v => v.HasValue ? DateTime.SpecifyKind(v.Value, DateTimeKind.Utc) : v;
        }
    }
}
