/*
 * Narrows reference sample point requests to one reference point by adding a predicate to the list
 * the inherited scope-managed filter builds.
 */
using Sylenix.CS.Attributes;
using QualaNor.Core.DbModels;
using QualaNor.Core.Filters.Abstractions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;

namespace QualaNor.Modules.Survey.Models.Filters
{
    [JSViewModel]
    public class ReferenceSamplePointRequestIndexFilter : ScopeManagedEntityFilter<ReferenceSamplePointRequest>
    {
        /// <summary>
        /// Null means no reference point restriction.
        /// </summary>
        public Guid? ReferencePointId { get; set; }

        protected override IEnumerable<Expression<Func<ReferenceSamplePointRequest, bool>>> BuildExpression()
        {
            List<Expression<Func<ReferenceSamplePointRequest, bool>>> expressions = base.BuildExpression().ToList();

            // When the ID is null, only the base predicates are returned, so every request the
            // base filters allow is kept.
            if (ReferencePointId.HasValue)
            {
                // Added after the base predicates, so results must match both this ID and every
                // inherited condition.
                expressions.Add(m => m.ReferencePointId == ReferencePointId.Value);
            }

            return expressions;
        }
    }
}
