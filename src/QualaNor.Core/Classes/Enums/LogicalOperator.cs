using Sylenix.CS.Attributes;
using QualaNor.Core.Resources;
using static QualaNor.Core.Resources.LocalizedText;

namespace QualaNor.Core.Classes.Enums;

/// <summary>
/// How several criteria combine: all (And) or any (Or).
/// </summary>
public enum LogicalOperator
{
    [Display(nameof(LogicalOperator_And), typeof(LocalizedText))]
    And,

    [Display(nameof(LogicalOperator_Or), typeof(LocalizedText))]
    Or
}
