/*
 * Shifts DateTimeOffset values by a DateTimeInterval (a quantity and a unit) and clamps them into
 * a range. AddInterval picks the add method by unit, and SubtractInterval negates the quantity and
 * reuses AddInterval. Year and month quantities may be fractional: the whole part goes to AddYears
 * or AddMonths and the remainder cascades down, years into months and months into days.
 */
using System;
using QualaNor.Core.DbModels.OwnedTypes;

namespace System;

public static partial class DateTimeOffsetExtensions
{
    public static DateTimeOffset AddInterval(this DateTimeOffset dto, DateTimeInterval? interval)
    {
        if(interval is null) return dto;
        // Any unit not listed here, including Day, falls to the default arm and is added as days.
        return interval.Unit switch
        {
            DateTimeIntervalUnit.Year => dto.AddYearsAsDouble(interval.Quantity),
            DateTimeIntervalUnit.Second => dto.AddSeconds(interval.Quantity),
            DateTimeIntervalUnit.Minute => dto.AddMinutes(interval.Quantity),
            DateTimeIntervalUnit.Hour => dto.AddHours(interval.Quantity),
            DateTimeIntervalUnit.Month => dto.AddMonthsAsDouble(interval.Quantity),
            _ => dto.AddDays(interval.Quantity),
        };
    }

    public static DateTimeOffset SubtractInterval(this DateTimeOffset dto, DateTimeInterval? interval)
    {
        if (interval is null) return dto;
        // Negating and reusing AddInterval keeps subtraction on the same fractional rules; 1.5
        // years back becomes AddInterval with -1.5 years.
        var negativeInterval = new DateTimeInterval(-interval.Quantity, interval.Unit);
        var modifiedDto = AddInterval(dto, negativeInterval);
        return modifiedDto;
    }

    public static DateTimeOffset AddYearsAsDouble(this DateTimeOffset dto, double years)
    {        
        // The int cast truncates toward zero, so 1.5 gives 1 year plus 0.5 and -1.5 gives -1 year
        // plus -0.5; either fraction then becomes ±6 months.
        int fullYears = (int)years;
        double fractionalYear = years - fullYears;
        dto = dto.AddYears(fullYears);

        // Handle the fractional part as months
        if (fractionalYear != 0)
        {
            var month = dto.AddMonthsAsDouble(fractionalYear * 12);
            dto = month;
        }
        return dto;
    }

    public static DateTimeOffset AddMonthsAsDouble(this DateTimeOffset dto, double months)
    {        
        int fullMonths = (int)months;
        double fractionalMonth = months - fullMonths;
        dto = dto.AddMonths(fullMonths);
        
        // Handle the fractional part as days
        if (fractionalMonth != 0)
        {
            // Days are counted in the month reached after adding the whole months, so 0.5 month
            // from a January date adds 15.5 days.
            var daysInMonth = DateTime.DaysInMonth(dto.Year, dto.Month);
            var month = dto.AddDays(fractionalMonth * daysInMonth);
            dto = month;
        }
        return dto;
    }

    public static DateTimeOffset Clamp(this DateTimeOffset value, DateTimeOffset min, DateTimeOffset max)
    {
        // Equal bounds are allowed and return that bound.
        if (min > max)
            throw new ArgumentException("min should be less than or equal to max.");
        if (value < min)
            return min;
        if (value > max)
            return max;
        return value;
    }
}
