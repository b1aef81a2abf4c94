/*
 * Lists the four ways a value can be compared with a threshold; each member's label is the
 * LocalizedText entry its Display attribute names.
 */
using Sylenix.CS.Attributes;
using QualaNor.Core.Resources;
using static QualaNor.Core.Resources.LocalizedText;

namespace QualaNor.Core.Classes.Enums;

/// <summary>
/// How a value is compared with a threshold.
/// </summary>
public enum ComparisonType
{
    /// <summary>
    /// The values are implicit and run from 0 to 3 in this order, so inserting or reordering a
    /// member renumbers the ones after it.
    /// </summary>
    [Display(nameof(ComparisonType_GreaterThan), typeof(LocalizedText))]
    GreaterThan,

    [Display(nameof(ComparisonType_GreaterThanOrEqualTo), typeof(LocalizedText))]
    GreaterThanOrEqualTo,

    [Display(nameof(ComparisonType_LessThan), typeof(LocalizedText))]
    LessThan,

    [Display(nameof(ComparisonType_LessThanOrEqualTo), typeof(LocalizedText))]
    LessThanOrEqualTo
}
