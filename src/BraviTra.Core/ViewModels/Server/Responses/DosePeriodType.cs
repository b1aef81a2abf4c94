/*
 * Dose period kinds, starting with None and running from Daily to FiveYear.
 */
namespace BraviTra.Core.ViewModels.Server.Responses;

public enum DosePeriodType
{
    None,
    Daily,
    Monthly,
    Quarterly,
    Yearly,
    FiveYear,
}
