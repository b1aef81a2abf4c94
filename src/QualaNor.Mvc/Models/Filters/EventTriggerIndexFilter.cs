/*
 * Listing criteria for event triggers: the scope-managed base predicates plus, when a search term
 * is given, a case-insensitive substring test on Name that skips triggers with no name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using Sylenix.CS.Attributes;
using QualaNor.Core;
using QualaNor.Core.DbModels.Abstract;
using QualaNor.Core.Filters.Abstractions;
using QualaNor.Modules.Interfaces;

namespace QualaNor.Mvc.Models.Filters
{
    [JSViewModel]
    public class EventTriggerIndexFilter : ScopeManagedEntityFilter<EventTrigger>, ISearchFilter
    {
        public string SearchTerm { get; set; }
        protected override IEnumerable<Expression<Func<EventTrigger, bool>>> BuildExpression()
        {
            var expressions = base.BuildExpression().ToList();
            if (!string.IsNullOrEmpty(SearchTerm)) expressions.Add(m => m.Name != null && m.Name.ToUpper().Contains(SearchTerm.ToUpper()));
            return expressions;
        }
    }
}
