/*
 * Extends the base list filter for report subscriptions with a case-insensitive substring search
 * on the subscription name.
 */
using Sylenix.CS.Attributes;
using QualaNor.Core.DbModels.Reporting;
using QualaNor.Modules.Abstractions;
using QualaNor.Modules.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;

namespace QualaNor.Modules.Reporting.Models.Filters
{
	[JSViewModel]
	public class ReportSubscriptionIndexFilter : DbEntityIndexFilter<ReportSubscription>, ISearchFilter
	{
		public string? SearchTerm { get; set; }
		protected override IEnumerable<Expression<Func<ReportSubscription, bool>>> BuildExpression()
		{
			var expressions = base.BuildExpression().ToList();

			// Only null skips this clause; an empty term still adds it, and then it keeps just the
			// subscriptions whose Name is not null.
			if (SearchTerm != null)
			{
				expressions.Add(m => m.Name != null && m.Name.ToUpper().Contains(SearchTerm.ToUpper()));
			}

			return expressions;
		}
	}
}
