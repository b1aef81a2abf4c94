/*
 * Filters report view paths by a case-insensitive substring of their display name, and adds no
 * clause when the search term is null or empty.
 */
using Sylenix.CS.Attributes;
using QualaNor.Modules.Abstractions;
using QualaNor.Modules.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;

namespace QualaNor.Modules.Reporting.Models.Filters
{
	public class ReportViewPathFilter : IndexFilter<ReportViewPath>, ISearchFilter
    {
        public string? SearchTerm { get; set; }
        protected override IEnumerable<Expression<Func<ReportViewPath, bool>>> BuildExpression()
        {
            var expressions = new List<Expression<Func<ReportViewPath, bool>>>();

            if (!string.IsNullOrEmpty(SearchTerm))
            {
                // Both sides are upper-cased, so "sales" matches the display name "Monthly Sales".
                expressions.Add(m => m.DisplayName.ToUpper().Contains(SearchTerm.ToUpper()));
            }

            return expressions;
        }
    }
}
