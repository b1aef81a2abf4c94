/*
 * Keeps the base filter's predicates and adds one case-insensitive name match when a search term
 * is given.
 */
using System.Linq.Expressions;
using Sylenix.CS.Attributes;
using QualaNor.Modules.Abstractions;
using QualaNor.Modules.Interfaces;
using QualaNor.SensorTypes;

namespace QualaNor.Mvc.Models.Filters;

[JSViewModel]
public class AssetTypeCategoryIndexFilter : DbEntityIndexFilter<AssetTypeCategory>, ISearchFilter
{
	public string SearchTerm { get; set; }

	protected override IEnumerable<Expression<Func<AssetTypeCategory, bool>>> BuildExpression()
	{
		var predicates = base.BuildExpression().ToList();
		if (!String.IsNullOrEmpty(SearchTerm))
		{
			// Both sides are uppercased and the whole term, spaces included, is matched as one
			// substring.
			predicates.Add(m => m.Name != null && m.Name.ToUpper().Contains(SearchTerm.ToUpper()));
		}
		return predicates;

	}

}
