/*
 * Takes the inherited index filter conditions and adds one case-insensitive name-containment
 * condition for each word of the search term.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using QualaNor.Core.DbModels;
using QualaNor.Modules.Abstractions;
using QualaNor.Modules.Interfaces;

namespace QualaNor.Modules.Simulation.Models.Filters;

[Sylenix.CS.Attributes.JSViewModel]
public class ScenarioMeasurementGroupIndexFilter : DbEntityIndexFilter<ScenarioMeasurementGroup>, ISearchFilter
{
    public String? SearchTerm { get; set; }

    protected override IEnumerable<System.Linq.Expressions.Expression<Func<ScenarioMeasurementGroup, bool>>> BuildExpression()
    {
        List<System.Linq.Expressions.Expression<Func<ScenarioMeasurementGroup, bool>>> result = base.BuildExpression().ToList();

        if (string.IsNullOrEmpty(SearchTerm) == false)
        {
            // Splitting on spaces and slashes drops empty pieces, so "a  /b" gives "A" and "B";
            // both sides are upper-cased so case does not matter.
            var searchExpression = SearchTerm
                .Split(new[] { ' ', '/' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(m => m.ToUpper());

            foreach (var searchTerm in searchExpression)
            {
                // Groups with a null name never match.
                result.Add(m => m.Name != null && m.Name.ToUpper().Contains(searchTerm));
            }
        }

        return result;
    }
}
