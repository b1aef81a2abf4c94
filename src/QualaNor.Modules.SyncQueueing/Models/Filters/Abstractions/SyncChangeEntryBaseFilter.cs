/*
 * Shared index filter for sync change entries that adds optional change-type and entity-type
 * criteria. BuildExpression keeps every predicate from the base filter and adds one more for each
 * criterion that is set. An unset criterion adds nothing, so an empty filter behaves exactly like
 * the base.
 */
using Sylenix.CS.Attributes;
using QualaNor.Core.DbModels;
using QualaNor.Modules.Abstractions;
using QualaNor.Modules.SyncQueueing.Resources;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;

namespace QualaNor.Modules.SyncQueueing.Models.Filters.Abstractions;

public abstract class SyncChangeEntryBaseFilter<TEntity> : DbEntityIndexFilter<TEntity>
    where TEntity : SyncChangeEntryBase
{
    [Display(nameof(LocalizedText.SyncChangeEntryBaseFilter_ChangeType), typeof(LocalizedText))]
    public ChangeType? ChangeType { get; set; }

    [Display(nameof(LocalizedText.SyncChangeEntryBaseFilter_EntityClrTypeFullName), typeof(LocalizedText))]
    public string EntityClrTypeFullName { get; set; }

    protected override IEnumerable<Expression<Func<TEntity, bool>>> BuildExpression()
    {
        var expressions = base.BuildExpression().ToList();

        if (ChangeType != null)
        {
            // The lambda reads ChangeType from this filter object, so its value when the query is
            // built is what counts.
            expressions.Add(m => m.ChangeType == ChangeType);
        }

        // Null and empty strings both mean no entity-type filter; any other value must match
        // exactly.
        if (!string.IsNullOrEmpty(EntityClrTypeFullName))
        {
            expressions.Add(m => m.EntityClrTypeFullName == EntityClrTypeFullName);
        }

        return expressions;
    }
}
