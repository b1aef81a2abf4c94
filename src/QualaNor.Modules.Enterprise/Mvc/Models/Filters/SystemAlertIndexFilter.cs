/*
 * Narrows system alerts by alert level and by whether each alert is active now. These conditions
 * are added to the predicates built by the base scope filter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using Sylenix.CS.Attributes;
using QualaNor.Core;
using QualaNor.Core.DbModels;
using QualaNor.Core.Filters.Abstractions;

namespace QualaNor.Mvc.Models.Filters
{
    [JSViewModel]
    public class SystemAlertIndexFilter : ScopeManagedEntityFilter<SystemAlert>
    {
        public Guid? AlertLevelId { get; set; }
        public bool? IsActive { get; set; }

        protected override IEnumerable<Expression<Func<SystemAlert, bool>>> BuildExpression()
        {
            // Captured once, so every row is compared against the same instant.
            var queryTimestamp = DateTimeOffset.UtcNow;

            var expression = base
                .BuildExpression()
                .ToList();

            if (AlertLevelId.HasValue)
            {
                expression.Add(m => m.AlertLevelId == AlertLevelId.Value);
            }

            if (IsActive.HasValue)
            {
                // An alert counts as active when it started at or before now and either has no end
                // date or ends at or after now. Passing IsActive=false selects the rest, meaning
                // alerts that have not started yet or have already ended.
                expression.Add(m => (m.DateStarted <= queryTimestamp && (!m.DateEnded.HasValue || queryTimestamp <= m.DateEnded.Value)) == IsActive.Value);
            }

            return expression;
        }
    }
}
