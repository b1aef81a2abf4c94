/*
 * Interval units numbered by declaration order, not by size: Day 0, Month 1, Year 2, Second 3,
 * Minute 4 and Hour 5. Comparing the numbers does not rank the units; for example, Second (3)
 * compares above Year (2).
 */
using Sylenix.CS.Attributes;
using QualaNor.Core.Resources;
using static QualaNor.Core.Resources.LocalizedText;

namespace QualaNor.Core.DbModels.OwnedTypes;

public enum DateTimeIntervalUnit
{
    [Display(nameof(DateTimeIntervalUnit_Day), typeof(LocalizedText))]
    Day,

    [Display(nameof(DateTimeIntervalUnit_Month), typeof(LocalizedText))]
    Month,

    [Display(nameof(DateTimeIntervalUnit_Year), typeof(LocalizedText))]
    Year,

    [Display(nameof(DateTimeIntervalUnit_Second), typeof(LocalizedText))]
    Second,

    [Display(nameof(DateTimeIntervalUnit_Minute), typeof(LocalizedText))]
    Minute,

    [Display(nameof(DateTimeIntervalUnit_Hour), typeof(LocalizedText))]
    Hour,
}
