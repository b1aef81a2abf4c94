/*
 * Narrows the capability index to names that contain the search term, on top of the predicates the
 * base filter yields.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using Sylenix.CS.Attributes;
using QualaNor.Core.Authentication.Capabilities.Abstractions;
using QualaNor.Modules.Abstractions;
using QualaNor.Modules.Interfaces;

namespace QualaNor.Mvc.Models.Filters
{
    [JSViewModel]
    public class CapabilityIndexFilter : DbEntityIndexFilter<Capability>, ISearchFilter
    {
        public string SearchTerm { get; set; }

        protected override IEnumerable<Expression<Func<Capability, bool>>> BuildExpression()
        {
            // The base predicates are copied into a list so the search predicate can be appended.
            var expression = base
                .BuildExpression()
                .ToList();

            // A null or empty term adds nothing, so capabilities with blank names are excluded
            // only while searching.
            if (!string.IsNullOrEmpty(SearchTerm))
            {
                // Matching ignores case because both sides are upper-cased.
                expression.Add(m => !string.IsNullOrEmpty(m.Name) && m.Name.ToUpper().Contains(SearchTerm.ToUpper()));
            }

            return expression;
        }
    }
}
