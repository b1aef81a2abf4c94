/*
 * Filter for the sync failure list by entity type, operation direction, state and exception type
 * name. BuildExpression keeps the base predicates and adds one predicate for each criterion that
 * is set. A null enum adds nothing, and neither does a null or empty string. All set criteria are
 * combined in the returned list, so leaving every criterion empty gives the base filter alone.
 */
using Sylenix.CS.Attributes;
using QualaNor.Core.DbModels;
using QualaNor.Modules.Abstractions;
using QualaNor.Modules.SyncQueueing.Resources;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;

namespace QualaNor.Modules.SyncQueueing.Models.Filters;

[JSViewModel]
public class SyncEntryFailureIndexFilter : DbEntityIndexFilter<SyncEntryFailure>
{
    [Display(nameof(LocalizedText.SyncEntryFailureIndexFilter_EntityClrTypeFullName), typeof(LocalizedText))]
    public string EntityClrTypeFullName { get; set; }

    [Display(nameof(LocalizedText.SyncEntryFailureIndexFilter_OperationDirection), typeof(LocalizedText))]
    public SyncOperationDirection? OperationDirection { get; set; }

    [Display(nameof(LocalizedText.SyncEntryFailureIndexFilter_State), typeof(LocalizedText))]
    public SyncEntryFailureState? State { get; set; }

    [Display(nameof(LocalizedText.SyncEntryFailureIndexFilter_ExceptionType), typeof(LocalizedText))]
    public string ExceptionType { get; set; }

    protected override IEnumerable<Expression<Func<SyncEntryFailure, bool>>> BuildExpression()
    {
        var expressions = base.BuildExpression().ToList();

        if (!string.IsNullOrEmpty(EntityClrTypeFullName))
        {
            expressions.Add(m => m.EntityClrTypeFullName == EntityClrTypeFullName);
        }

        if (OperationDirection != null)
        {
            // Added only when a direction is chosen; null shows failures in both directions.
            expressions.Add(m => m.OperationDirection == OperationDirection);
        }

        if (State != null)
        {
            // Comparing against a chosen state, for example Resolved, keeps only failures in that
            // exact state.
            expressions.Add(m => m.State == State);
        }

        if (!string.IsNullOrEmpty(ExceptionType))
        {
            // Compared with the exception's full type name, such as
            // System.InvalidOperationException, so a short name like InvalidOperationException
            // matches nothing.
            expressions.Add(m => m.ExceptionInfo.FullTypeName == ExceptionType);
        }

        return expressions;
    }
}
