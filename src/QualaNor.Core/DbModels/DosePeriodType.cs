/*
 * Enumerates dose periods with fixed values from None 0 through FiveYear 5, each tagged with a
 * LocalizedText display key.
 */
using Sylenix.CS.Attributes;

using QualaNor.Core.Resources;

namespace QualaNor.Core.DbModels;

public enum DosePeriodType
{
    /// <summary>
    /// Zero is also the default value, so an unset field of this type reads as None.
    /// </summary>
    [Display("DosePeriodType_None", typeof(LocalizedText))]
    None = 0,

    [Display("DosePeriodType_Daily", typeof(LocalizedText))]
    Daily = 1,

    [Display("DosePeriodType_Monthly", typeof(LocalizedText))]
    Monthly = 2,

    [Display("DosePeriodType_Quarterly", typeof(LocalizedText))]
    Quarterly = 3,

    [Display("DosePeriodType_Yearly", typeof(LocalizedText))]
    Yearly = 4,

    [Display("DosePeriodType_FiveYear", typeof(LocalizedText))]
    FiveYear = 5
}
