/*
 * Builds the conditions for scheduled routine test results: one equality check per criterion that
 * is set, and all of them must hold.
 */
using System.Linq.Expressions;
using Sylenix.CS.Attributes;
using QualaNor.Core.DbModels.RoutineTesting;
using QualaNor.Modules.Abstractions;

namespace QualaNor.Mvc.Models.Filters;

/// <summary>
/// Each value that is set adds one condition, and all must hold.
/// </summary>
[JSViewModel]
public class ScheduledRoutineTestResultIndexFilter : IndexFilter<ScheduledRoutineTestResult>
{
    public Guid? AssetId { get; set; }

    public Guid? RoutineTestDefinitionId { get; set; }

    public bool? IsFailed { get; set; }

    protected override IEnumerable<Expression<Func<ScheduledRoutineTestResult, bool>>> BuildExpression()
    {
        // The list starts empty and takes nothing from the base class, so when no criterion is set
        // no condition is returned.
        var predicates = new List<Expression<Func<ScheduledRoutineTestResult, bool>>>();

        if (AssetId.HasValue)
        {
            predicates.Add(m => m.AssetId == AssetId.Value);
        }

        if (RoutineTestDefinitionId.HasValue)
        {
            predicates.Add(m => m.RoutineTestDefinitionId == RoutineTestDefinitionId.Value);
        }

        if (IsFailed.HasValue)
        {
            // False keeps only the passed results; null keeps both kinds.
            predicates.Add(m => m.IsFailed == IsFailed.Value);
        }

        return predicates;
    }
}
