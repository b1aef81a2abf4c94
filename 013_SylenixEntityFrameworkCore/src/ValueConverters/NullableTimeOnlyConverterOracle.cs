using System;
using System.Data.Common;
using System.Linq.Expressions;
using Microsoft.EntityFrameworkCore.Storage.ValueConversion;


namespace Sylenix.EntityFrameworkCore.ValueConverters
{
    /// <summary>
    /// Declares no conversion of its own; EPOCH is day one of year one.
    /// </summary>
    public class NullableTimeOnlyConverterOracle : ValueConverter<TimeOnly?, DateTime?>
    {
        static readonly DateTime EPOCH = new(1, 1, 1);
    }
}
