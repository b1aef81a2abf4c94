/*
 * Matches an asset's tags against a comma-separated list of tag names. Contains passes when any
 * listed name is on the asset, and DoesNotContain passes when none is. Validate rejects a blank
 * Value, which Evaluate then splits.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Sylenix.CS.Attributes;
using Sylenix.Observable.Validation;
using QualaNor.Core.Classes.Enums;
using QualaNor.Core.DbModels.Abstract;
using QualaNor.Core.DbModels.MoveOperationRules.AssetCriteria.Generic;
using QualaNor.Core.Resources;

namespace QualaNor.Core.DbModels.MoveOperationRules.AssetCriteria;

[JSViewModel]
public class TagsAssetMoveCriterion : AssetMoveCriterion<ICollection<DbEntityTag>>
{
    [Display("TagsAssetMoveCriterion_ComparisonType", typeof(LocalizedText))]
    public CollectionComparisonType ComparisonType { get; set; }

    [Display("TagsAssetMoveCriterion_Value", typeof(LocalizedText))]
    public string Value { get; set; }

    protected override bool Evaluate(ICollection<DbEntityTag> value)
    {
        // Split trims surrounding spaces, so "a, b" looks for "b"; matching is exact and case
        // sensitive.
        var comparisonValues = Value.Split(",", StringSplitOptions.TrimEntries);
        // Each entity tag is reduced to its Tag.Value string, so both sides compare as plain
        // strings.
        var entityTagsValues = value.Select(m => m.Tag.Value);

        var result = this.ComparisonType switch
        {
            CollectionComparisonType.Contains => comparisonValues.Intersect(entityTagsValues).Any(),
            CollectionComparisonType.DoesNotContain => !comparisonValues.Intersect(entityTagsValues).Any(),
            _ => throw new NotSupportedException($"{GetType().Name} does not support {this.ComparisonType} comparisons.")
        };

        return result;
    }

    public override void Validate()
    {
        base.Validate();

        // Whitespace-only text counts as missing, since splitting it with TrimEntries would leave
        // only an empty name.
        if (string.IsNullOrWhiteSpace(this.Value))
        {
            throw new ValidationException(LocalizedText.TagsAssetMoveCriterion_Exception_ValueRequired);
        }
    }
}
