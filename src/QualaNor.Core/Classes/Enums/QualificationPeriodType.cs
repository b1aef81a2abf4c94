using Sylenix.CS.Attributes;
using QualaNor.Core.Resources;
using static QualaNor.Core.Resources.LocalizedText;

namespace QualaNor.Core.Classes.Enums;

/// <summary>
/// Automatic (0) works the expiry out from the period; Manual (1) takes it as entered.
/// </summary>
public enum QualificationPeriodType
{
    [Display(nameof(QualificationPeriodType_Automatic), typeof(LocalizedText))]
    Automatic,

    [Display(nameof(QualificationPeriodType_Manual), typeof(LocalizedText))]
    Manual
}
