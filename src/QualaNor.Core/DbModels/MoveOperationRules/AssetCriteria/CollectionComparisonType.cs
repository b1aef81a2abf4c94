using Sylenix.CS.Attributes;
using QualaNor.Core.Resources;
using static QualaNor.Core.Resources.LocalizedText;

namespace QualaNor.Core.DbModels.MoveOperationRules.AssetCriteria;

/// <summary>
/// Whether a collection must or must not contain the value.
/// </summary>
public enum CollectionComparisonType
{
    [Display(nameof(CollectionComparisonType_Contains), typeof(LocalizedText))]
    Contains,

    [Display(nameof(CollectionComparisonType_DoesNotContain), typeof(LocalizedText))]
    DoesNotContain
}
