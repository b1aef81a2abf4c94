/*
 * Extends the base notification predicate list with an optional status match, so a null Status
 * leaves the base predicates unchanged.
 */
using Sylenix.CS.Attributes;
using QualaNor.Core.DbModels.Abstract;
using QualaNor.Modules.Abstractions;
using System;
using System.Collections.Generic;
using System.Linq;

namespace QualaNor.Mvc.Models.Filters
{
    [JSViewModel]
    public class NotificationIndexFilter : DbEntityIndexFilter<Notification>
    {
        public NotificationState? Status { get; set; }

        protected override IEnumerable<System.Linq.Expressions.Expression<Func<Notification, bool>>> BuildExpression()
        {
            var expressions = base.BuildExpression().ToList();

            if (Status != null)
            {
                // The lambda reads Status from this instance when the expression is evaluated, not
                // when the predicate is added.
                expressions.Add(m => m.Status == Status);
            }

            return expressions;
        }
    }
}
