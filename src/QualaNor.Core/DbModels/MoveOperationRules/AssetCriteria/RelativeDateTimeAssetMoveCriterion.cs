/*
 * Checks a date and time against a moving reference point: the current UTC time shifted by Offset,
 * compared in the direction chosen by ComparisonType.
 */
using System;
using Sylenix.CS.Attributes;
using QualaNor.Core.Classes.Enums;
using QualaNor.Core.DbModels.Abstract;
using QualaNor.Core.DbModels.MoveOperationRules.AssetCriteria.Generic;
using QualaNor.Core.Resources;

namespace QualaNor.Core.DbModels.MoveOperationRules.AssetCriteria;

[JSViewModel]
public class RelativeDateTimeAssetMoveCriterion : AssetMoveCriterion<DateTime>
{
    [Display("RelativeDateTimeAssetMoveCriterion_ComparisonType", typeof(LocalizedText))]
    public ComparisonType ComparisonType { get; set; }

    [Display("RelativeDateTimeAssetMoveCriterion_Offset", typeof(LocalizedText))]
    public TimeSpan Offset { get; set; }

    protected override bool Evaluate(DateTime value)
    {
        // The reference is recomputed on every call, so the same value can pass now and fail
        // later; for example, an Offset of minus seven days with LessThan passes only values older
        // than seven days.
        var now = DateTime.UtcNow.Add(this.Offset);

        var result = this.ComparisonType switch
        {
            ComparisonType.GreaterThan => value > now,
            ComparisonType.GreaterThanOrEqualTo => value >= now,
            ComparisonType.LessThan => value < now,
            ComparisonType.LessThanOrEqualTo => value <= now,
            _ => throw new NotSupportedException($"{GetType().Name} does not support {this.ComparisonType} comparisons.")
        };

        return result;
    }
}
