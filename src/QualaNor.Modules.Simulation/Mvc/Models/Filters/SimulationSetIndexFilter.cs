/*
 * Builds the filter conditions for listing simulation sets. It keeps the conditions of the
 * scope-managed base filter and adds one name condition for each word of the search term.
 */
using QualaNor.Core.DbModels.Simulation;
using QualaNor.Core.Filters.Abstractions;
using System.Linq.Expressions;

namespace QualaNor.Mvc.Models.Filters;

[Sylenix.CS.Attributes.JSViewModel]
public class SimulationSetIndexFilter : ScopeManagedEntityFilter<Core.DbModels.SimulationSet>, Modules.Interfaces.ISearchFilter
{
    public string SearchTerm { get; set; }


    protected override IEnumerable<Expression<Func<Core.DbModels.SimulationSet, bool>>> BuildExpression()
    {
        var expressions = base.BuildExpression().ToList();

        if (!string.IsNullOrEmpty(SearchTerm))
        {
            // Spaces and slashes separate words and empty pieces are dropped, so "pump/ north"
            // gives "PUMP" and "NORTH". A term made only of separators adds nothing.
            var searchTerms = SearchTerm.Split(new[] { ' ', '/' }, StringSplitOptions.RemoveEmptyEntries).Select(m => m.ToUpper());

            foreach (var searchTerm in searchTerms)
            {
                // Upper-casing both sides makes the match ignore case, and sets with no name never
                // match.
                expressions.Add(m => m.Name != null && m.Name.ToUpper().Contains(searchTerm));
            }
        }

        return expressions;
    }
}
