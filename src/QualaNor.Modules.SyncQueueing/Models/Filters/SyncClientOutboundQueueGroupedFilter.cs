/*
 * Filter for the grouped view of the client outbound queue, offering only an entity-type
 * criterion. It derives directly from the index filter, not from the shared sync-entry filter, so
 * it has no change-type criterion. BuildExpression keeps the base predicates and adds an exact
 * entity-type match when the name is not null or empty.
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
public class SyncClientOutboundQueueGroupedFilter : DbEntityIndexFilter<OutboundClientChangeEntry>
{
    [Display(nameof(LocalizedText.SyncChangeEntryBaseFilter_EntityClrTypeFullName), typeof(LocalizedText))]
    public string EntityClrTypeFullName { get; set; }

    protected override IEnumerable<Expression<Func<OutboundClientChangeEntry, bool>>> BuildExpression()
    {
        var expressions = base.BuildExpression().ToList();

        if (!string.IsNullOrEmpty(EntityClrTypeFullName))
        {
            expressions.Add(m => m.EntityClrTypeFullName == EntityClrTypeFullName);
        }

        return expressions;
    }
}
