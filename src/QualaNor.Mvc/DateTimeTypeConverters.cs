/*
 * Converts DateOnly and TimeOnly values to and from text, with nullable variants that turn blank
 * text into null. Each parser first tries exact invariant-culture formats, then falls back to
 * DateTime.Parse and keeps only the date or the time of day. Output is always written in one fixed
 * format, which the exact path reads back.
 */
using System.ComponentModel;
using System.Globalization;

namespace QualaNor.Mvc;

/// <summary>
/// Converts DateOnly from and to text: "yyyy-MM-dd", or any date and time text (whose date is
/// taken), as the browser may send either.
/// </summary>
public class DateOnlyTypeConverter : TypeConverter
{
    /// <summary>
    /// Only string is added as a source type; others go to the base converter.
    /// </summary>
    public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType) =>
        sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);

    public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType) =>
        destinationType == typeof(string) || base.CanConvertTo(context, destinationType);

    /// <summary>
    /// A value that is not a string goes to the base, which throws when it cannot convert it.
    /// </summary>
    public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value) =>
        value is string text ? Parse(text) : base.ConvertFrom(context, culture, value);

    public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType) =>
        destinationType == typeof(string) && value is DateOnly date
            ? date.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture)
            : base.ConvertTo(context, culture, value, destinationType);

    /// <summary>
    /// Only the exact attempt trims; the fallback gets the raw text. Text carrying a time and a
    /// trailing Z parses with RoundtripKind as UTC, so the UTC date is kept rather than a local
    /// one. Text neither path accepts makes DateTime.Parse throw FormatException.
    /// </summary>
    internal static DateOnly Parse(string text) =>
        DateOnly.TryParseExact(text.Trim(), "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out var date)
            ? date
            : DateOnly.FromDateTime(DateTime.Parse(text, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind));
}

/// <summary>
/// As DateOnlyTypeConverter; empty text is no date.
/// </summary>
public class NullableDateOnlyTypeConverter : DateOnlyTypeConverter
{
    /// <summary>
    /// Whitespace-only text also counts as blank.
    /// </summary>
    public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value) =>
        value is string text && string.IsNullOrWhiteSpace(text) ? null : base.ConvertFrom(context, culture, value);
}

/// <summary>
/// Converts TimeOnly from and to text: "HH:mm:ss" (or "HH:mm"), or any date and time text (whose
/// time of day is taken).
/// </summary>
public class TimeOnlyTypeConverter : TypeConverter
{
    /// <summary>
    /// The first format that matches wins. "07:45" is read as 07:45:00, and the last format accepts
    /// up to seven fraction digits.
    /// </summary>
    private static readonly string[] FORMATS = { "HH:mm:ss", "HH:mm", "HH:mm:ss.FFFFFFF" };

    public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType) =>
        sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);

    public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType) =>
        destinationType == typeof(string) || base.CanConvertTo(context, destinationType);

    public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value) =>
        value is string text ? Parse(text) : base.ConvertFrom(context, culture, value);

    /// <summary>
    /// Seconds are the finest unit written, so fractions of a second are dropped on output.
    /// </summary>
    public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType) =>
        destinationType == typeof(string) && value is TimeOnly time
            ? time.ToString("HH:mm:ss", CultureInfo.InvariantCulture)
            : base.ConvertTo(context, culture, value, destinationType);

    /// <summary>
    /// A full date and time text falls to DateTime.Parse, and only its time of day is kept. With
    /// RoundtripKind, a Z-suffixed time stays in UTC instead of being shifted to local time.
    /// </summary>
    internal static TimeOnly Parse(string text) =>
        TimeOnly.TryParseExact(text.Trim(), FORMATS, CultureInfo.InvariantCulture, DateTimeStyles.None, out var time)
            ? time
            : TimeOnly.FromDateTime(DateTime.Parse(text, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind));
}

/// <summary>
/// As TimeOnlyTypeConverter; empty text is no time.
/// </summary>
public class NullableTimeOnlyTypeConverter : TimeOnlyTypeConverter
{
    public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value) =>
        value is string text && string.IsNullOrWhiteSpace(text) ? null : base.ConvertFrom(context, culture, value);
}
