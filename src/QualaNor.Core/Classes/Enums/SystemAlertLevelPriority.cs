/*
 * Lists the five alert level priorities; each member's label comes from the LocalizedText entry
 * named in its Display attribute.
 */
using Sylenix.CS.Attributes;
using QualaNor.Core.Resources;
using static QualaNor.Core.Resources.LocalizedText;

namespace QualaNor.Core.Classes.Enums;

/// <summary>
/// Lowest first, so a higher value is more urgent.
/// </summary>
public enum SystemAlertLevelPriority
{
    /// <summary>
    /// The members and their order match EventPriority, so both enums give the same number to each
    /// level, from Low 0 to Immediate 4. A comparison between two members depends on this order.
    /// </summary>
    [Display(nameof(SystemAlertLevelPriority_Low), typeof(LocalizedText))]
    Low,

    [Display(nameof(SystemAlertLevelPriority_Normal), typeof(LocalizedText))]
    Normal,

    [Display(nameof(SystemAlertLevelPriority_High), typeof(LocalizedText))]
    High,

    [Display(nameof(SystemAlertLevelPriority_Urgent), typeof(LocalizedText))]
    Urgent,

    [Display(nameof(SystemAlertLevelPriority_Immediate), typeof(LocalizedText))]
    Immediate
}
