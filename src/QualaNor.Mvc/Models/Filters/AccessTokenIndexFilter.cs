/*
 * Builds access-token search predicates by keeping the base filter's list and adding
 * case-insensitive name matches for the search term and the name.
 */
using System.Linq.Expressions;
using Sylenix.CS.Attributes;
using QualaNor.Core.DbModels;
using QualaNor.Modules.Abstractions;
using QualaNor.Modules.Interfaces;

namespace QualaNor.Mvc.Models.Filters;

[JSViewModel]
public class AccessTokenIndexFilter : DbEntityIndexFilter<AccessToken>, ISearchFilter
{
	public string SearchTerm { get; set; }
	public string Name { get; set; }

	protected override IEnumerable<Expression<Func<AccessToken, bool>>> BuildExpression()
	{
		var predicates = base.BuildExpression().ToList();
		if (!String.IsNullOrEmpty(SearchTerm))
		{
			// Each space-separated word adds its own predicate: "api key" adds one match for "API"
			// and one for "KEY".
			foreach (var searchTerm in SearchTerm.Split(' ', StringSplitOptions.RemoveEmptyEntries).Select(m => m.ToUpper()))
				predicates.Add(m => m.Name != null && m.Name.ToUpper().Contains(searchTerm));
		}
		// Name is matched as a single substring, spaces included.
		if (!String.IsNullOrEmpty(Name))
		{
			predicates.Add(m => m.Name!=null && m.Name.ToUpper().Contains(Name.ToUpper()));
		}

		return predicates;

	}

}
