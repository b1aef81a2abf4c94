/*
 * Builds the predicates for a query of sync occurrences. It appends to the base predicates one
 * predicate each for client, sync state and whether failures exist, and only for those that are
 * set.
 */
using Sylenix.CS.Attributes;
using QualaNor.Core.DbModels;
using QualaNor.Modules.Abstractions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;

namespace QualaNor.Modules.Sync.Models.Filters
{
    [JSViewModel]
    public class SyncOccurrenceIndexFilter : DbEntityIndexFilter<SyncOccurrence>
    {
        public Guid? SyncClientId { get; set; }
        public SyncState? SyncState { get; set; }
        public bool? HasFailures { get; set; }


        protected override IEnumerable<Expression<Func<SyncOccurrence, bool>>> BuildExpression()
        {
            var listExpressions = base.BuildExpression().ToList();

            if (SyncClientId.HasValue)
            {
                // This matches the occurrence's own client foreign key. The filter value is
                // non-null in this branch.
                listExpressions.Add((SyncOccurrence m) => m.SyncClientId == SyncClientId);
            }
            if (SyncState.HasValue)
            {
                listExpressions.Add((SyncOccurrence m) => m.SyncState == SyncState);
            }

            if (HasFailures.HasValue)
            {
                // When HasFailures is true, only occurrences with at least one failure are kept.
                // When it is false, only occurrences whose Failures collection is empty are kept.
                listExpressions.Add((SyncOccurrence m) => m.Failures.Any() == HasFailures);
            }

            return listExpressions;
        }
    }
}
