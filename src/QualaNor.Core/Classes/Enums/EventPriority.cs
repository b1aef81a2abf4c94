/*
 * Lists the five event priorities; each member's label is the LocalizedText entry named in its
 * Display attribute.
 */
using Sylenix.CS.Attributes;
using QualaNor.Core.Resources;
using static QualaNor.Core.Resources.LocalizedText;

namespace QualaNor.Core.Classes.Enums;

/// <summary>
/// Lowest first, so a higher value is more urgent.
/// </summary>
public enum EventPriority
{
    /// <summary>
    /// The values are implicit, from Low 0 to Immediate 4, so a comparison such as Urgent &gt;
    /// Normal depends on this order.
    /// </summary>
    [Display(nameof(EventPriority_Low), typeof(LocalizedText))]
    Low,

    [Display(nameof(EventPriority_Normal), typeof(LocalizedText))]
    Normal,

    [Display(nameof(EventPriority_High), typeof(LocalizedText))]
    High,

    [Display(nameof(EventPriority_Urgent), typeof(LocalizedText))]
    Urgent,

    [Display(nameof(EventPriority_Immediate), typeof(LocalizedText))]
    Immediate
}
