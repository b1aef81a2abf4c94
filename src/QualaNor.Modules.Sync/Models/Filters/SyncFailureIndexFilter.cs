/*
 * Builds the predicates for a query of sync failures. Base predicates come first, then one is
 * added for each set property. A failure can be narrowed by client, by a single occurrence, or by
 * its entity type name. The client is reached through the failure's occurrence.
 */
using Sylenix.CS.Attributes;
using QualaNor.Core.DbModels;
using QualaNor.Core.Resources;
using QualaNor.Modules.Abstractions;
using QualaNor.Modules.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;

namespace QualaNor.Modules.Sync.Models.Filters
{
    [JSViewModel]
    public class SyncFailureIndexFilter : DbEntityIndexFilter<SyncFailure>, ISearchFilter
    {
        public Guid? SyncClientId { get; set; }
        public Guid? SyncOccurrenceId { get; set; }


        public string SearchTerm { get; set; }

        /// <summary>
        /// The label for this property is looked up in the LocalizedText resources under this key.
        /// </summary>
        [Display("SyncFailureIndexFilter_EntityClrTypeFullName", typeof(LocalizedText))]
        public string EntityClrTypeFullName { get; set; }

        protected override IEnumerable<Expression<Func<SyncFailure, bool>>> BuildExpression()
        {
            var listExpressions = base.BuildExpression().ToList();

            if (!string.IsNullOrEmpty(SearchTerm))
            {
                // This is a case-insensitive substring match on the entity type name, and failures
                // with no type name never match.
                listExpressions.Add((SyncFailure m) => m.EntityClrTypeFullName != null && m.EntityClrTypeFullName.ToUpper().Contains(SearchTerm.ToUpper()));
            }

            if (SyncClientId.HasValue)
            {
                // A failure has no direct client id here, so the client is matched through its
                // SyncOccurrence. Failures without a loaded or linked occurrence are excluded.
                listExpressions.Add((SyncFailure m) => m.SyncOccurrence != null && m.SyncOccurrence.SyncClientId == SyncClientId);
            }

            if (SyncOccurrenceId.HasValue)
            {
                // This compares the failure's own occurrence foreign key and needs no navigation.
                listExpressions.Add((SyncFailure m) => m.SyncOccurrenceId == SyncOccurrenceId);
            }

            if (!string.IsNullOrEmpty(EntityClrTypeFullName))
            {
                // This is an exact match on the type name, unlike the partial match from
                // SearchTerm.
                listExpressions.Add((SyncFailure m) => m.EntityClrTypeFullName == EntityClrTypeFullName);
            }

            return listExpressions;
        }
    }
}
