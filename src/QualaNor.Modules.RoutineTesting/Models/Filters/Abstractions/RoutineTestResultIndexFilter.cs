/*
 * Builds the filter conditions for routine test results. It starts from the base filter's
 * expressions and adds one condition for each optional property that is set, so unset properties
 * leave the query unrestricted on that field.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using QualaNor.Core.DbModels.RoutineTesting.Abstractions;
using QualaNor.Modules.Abstractions;

namespace QualaNor.Modules.RoutineTesting.Models.Filters.Abstractions
{
    /// <summary>
    /// Filters routine test results of one kind by asset, definition and period.
    /// </summary>
    public class RoutineTestResultIndexFilter<TEntity> : DbEntityIndexFilter<TEntity>
        where TEntity : RoutineTestResult
    {
        public Guid? AssetId { get; set; }
        public Guid? RoutineTestDefinitionId { get; set; }
        public DateTime? From { get; set; }
        public DateTime? To { get; set; }

        protected override IEnumerable<Expression<Func<TEntity, bool>>> BuildExpression()
        {
            var expressions = base.BuildExpression().ToList();

            if (AssetId.HasValue)
            {
                expressions.Add(m => m.AssetId == AssetId.Value);
            }

            if (RoutineTestDefinitionId.HasValue)
            {
                expressions.Add(m => m.RoutineTestDefinitionId == RoutineTestDefinitionId.Value);
            }

            if (From.HasValue)
            {
                // The bound is copied into a local variable, so the expression captures a fixed
                // DateTimeOffset rather than the filter's property. The implicit conversion from
                // DateTime takes a zero offset for UTC values and the local offset otherwise.
                DateTimeOffset from = From.Value;
                expressions.Add(m => m.Timestamp >= from);
            }

            // The upper bound is exclusive and covers the whole of the chosen day.
            if (To.HasValue)
            {
                // Example: To at midnight of day D gives to = midnight of D+1, so a result stamped
                // 23:59 on D still matches and one at 00:00 on D+1 does not.
                DateTimeOffset to = To.Value.AddDays(1);
                expressions.Add(m => m.Timestamp < to);
            }

            return expressions;
        }
    }
}
