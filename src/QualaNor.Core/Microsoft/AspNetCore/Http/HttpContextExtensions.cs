using Sylenix.Linq;
using QualaNor.Core.Classes.Extensions;
using System;

namespace Microsoft.AspNetCore.Http;

public static class HttpContextExtensions
{
    /// <summary>
    /// Gets the client time zone.
    /// </summary>
    /// <param name="context">The HTTP context.</param>
    public static TimeZoneInfo GetClientTimeZone(this HttpContext context)
    {
        TimeZoneInfo? clientTimeZone = null;
        // A missing context, a missing "TimeZone" header or an empty header value all leave the
        // zone unset and fall back to UTC.
        if (context is not null 
            && context.Request.Headers.TryGetValue("TimeZone", out var tzValues) 
            && tzValues.Any(out var tzValue))
        {
            clientTimeZone = tzValue.GetTimeZoneInfoOrDefault();
        }
        // GetTimeZoneInfoOrDefault may yield null. UTC then applies as well, so callers always get
        // a zone.
        var timeZone = clientTimeZone ?? TimeZoneInfo.Utc;
        return timeZone;
    }

    /// <summary>
    /// Converts the given <paramref name="dateTime"/> to the current client's local time zone.
    /// This method retrieves the client's time zone and adjusts the specified nullable <paramref name="dateTime"/>
    /// value accordingly, ensuring it is represented in the client's local time. If the input is null, the result is null.
    /// </summary>
    /// <param name="context">The current HTTP context containing the client's time zone information.</param>
    /// <param name="dateTime">An optional DateTime value to be converted. If null, the method returns null.</param>
    /// <returns>
    /// A nullable DateTime adjusted to the client's local time zone if the input <paramref name="dateTime"/> is not null; 
    /// otherwise, returns null.
    /// </returns>
    public static DateTime? ToClientLocalTime(this HttpContext context, DateTime? dateTime)
    {
        // Null passes straight through as null, without reading the header.
        if (dateTime is null) return null;
        return ToClientLocalTime(context, dateTime.Value);
    }

    /// <summary>
    /// Converts the <paramref name="dateTime"/> value to the client's local time zone based on the HTTP context.
    /// Utilizes the client's time zone information to perform the conversion accurately.
    /// </summary>
    /// <param name="context">The HTTP context containing client's time zone data.</param>
    /// <param name="dateTime">The original <see cref="DateTime"/> value to be converted.</param>
    /// <returns>The converted <see cref="DateTime"/> value in the client's local time zone.</returns>
    public static DateTime ToClientLocalTime(this HttpContext context, DateTime dateTime)
    {
        // The header is read again on every call, so one request can be converted many times
        // without any cached state.
        var timeZone = context.GetClientTimeZone();
        return dateTime.ToTimeZone(timeZone);        
    }

    /// <summary>
    /// Converts the given optional <paramref name="dateTimeOffset"/> to the equivalent local time on the client's system.
    /// If the input <paramref name="dateTimeOffset"/> is null, this method returns null.
    /// </summary>
    /// <param name="context">The current <see cref="HttpContext"/> containing client-specific information.</param>
    /// <param name="dateTimeOffset">The optional <see cref="DateTimeOffset"/> to convert.</param>
    /// <returns>
    /// The local time on the client's system as a <see cref="DateTime"/>, or null if the input is null.
    /// </returns>
    public static DateTime? ToClientLocalTime(this HttpContext context, DateTimeOffset? dateTimeOffset)
    {
        // Null passes straight through as null.
        if(dateTimeOffset is null) return null;
        return ToClientLocalTime(context, dateTimeOffset.Value);
    }

    /// <summary>
    /// Converts the specified <see cref="DateTimeOffset"/> to the corresponding date and time
    /// in the client's local time zone based on the current HTTP context.
    /// </summary>
    /// <param name="context">The current HTTP context containing client-side information.</param>
    /// <param name="dateTimeOffset">The date and time offset to be converted to the client's local time.</param>
    /// <returns>
    /// The date and time in the client's local time zone as a <see cref="DateTime"/> object.
    /// </returns>
    public static DateTime ToClientLocalTime(this HttpContext context, DateTimeOffset dateTimeOffset)
    {   
        // UtcDateTime keeps the instant and drops the offset before converting. For example,
        // 10:00+02:00 becomes 08:00 UTC, which is then shifted into the client zone.
        return ToClientLocalTime(context, dateTimeOffset.UtcDateTime);
    }
}
