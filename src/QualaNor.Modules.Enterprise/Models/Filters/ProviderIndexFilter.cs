/*
 * Matches providers whose display name contains the search term, ignoring case.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using QualaNor.Modules.Abstractions;
using QualaNor.Modules.Interfaces;
using QualaNor.Providers;

namespace QualaNor.Modules.Enterprise.Models.Filters
{
    public class ProviderIndexFilter
        : IndexFilter<Provider>, ISearchFilter
    {
        public string SearchTerm { get; set; }

        /// <summary>
        /// This is an iterator: an empty term yields an empty sequence, and the condition is
        /// produced only when the result is enumerated.
        /// </summary>
        protected override IEnumerable<Expression<Func<Provider, bool>>> BuildExpression()
        {
            if (!string.IsNullOrEmpty(SearchTerm))
            {
                yield return provider => provider.DisplayName.ToUpper().Contains(SearchTerm.ToUpper());
            }
        }
    }
}
