/*
 * Reflection helpers for EPD results: Tidy cleans string properties in place, and CopyTo copies
 * base-level read-write properties from one result onto another.
 */
using QualaNor.SensorTypes.Epd.Abstractions;
using System;
using System.Linq;
namespace QualaNor.SensorTypes.Epd;

internal static class EpdResultExtensions
{
    internal static void Tidy<T>(this T epdResult) where T : BaseEpdResult
    {
        // Properties come from the static type T, so string properties found only on a more
        // derived runtime type are left unchanged.
        var stringProperties = typeof(T).GetProperties().Where(m => m.CanRead && m.CanWrite && m.PropertyType == typeof(string));
        foreach (var stringProperty in stringProperties)
        {
            var propertyValue = stringProperty.GetValue(epdResult) as string;
            // NUL padding becomes spaces and is then trimmed, so "AB\0\0" becomes "AB"; a null
            // value stays null.
            var newvalue = propertyValue?.Replace("\0", " ").Trim();
            stringProperty.SetValue(epdResult, newvalue);
        }
    }

    internal static void CopyTo<TSource, TTarget>(this TSource source, TTarget target)
        where TSource : BaseEpdResult
        where TTarget : BaseEpdResult
    {
        if (source == null)
        {
            throw new ArgumentNullException(nameof(source));
        }

        if (target == null)
        {
            throw new ArgumentNullException(nameof(target));
        }

        // Only properties visible on BaseEpdResult are copied, so members specific to the target's
        // own type keep their values.
        var readWriteProperties = typeof(BaseEpdResult).GetProperties().Where(m => m.CanRead && m.CanWrite);
        foreach (var writableProperty in readWriteProperties)
        {
            var value = writableProperty.GetValue(source);
            writableProperty.SetValue(target, value);
        }
    }
}
