/*
 * Turns the filter's optional criteria into a list of predicates over MapLayer, starting from
 * whatever the scope-managed base filter produces. Each criterion that is set adds one predicate.
 * A criterion left null or empty adds nothing, so an empty filter yields only the base predicates.
 */
using Sylenix.CS.Attributes;
using QualaNor.Core.DbModels;
using QualaNor.Core.Filters.Abstractions;
using QualaNor.Modules.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;

namespace QualaNor.Modules.Map.Models.Filters
{
    [JSViewModel]
    public class MapLayerIndexFilter : ScopeManagedEntityFilter<MapLayer>, ISearchFilter
    {
        public string SearchTerm { get; set; }
        public string Name { get; set; }
        public bool? IsEnabled { get; set; }

        protected override IEnumerable<Expression<Func<MapLayer, bool>>> BuildExpression()
        {
            var result = base.BuildExpression().ToList();

            // Case-insensitive substring match made by uppercasing both sides, e.g. SearchTerm
            // "map" matches Name "Base Map" because "BASE MAP" contains "MAP".
            if (!String.IsNullOrEmpty(SearchTerm))
            {
                result.Add(m => m.Name.ToUpper().Contains(SearchTerm.ToUpper()));
            }
            // Name uses the same match as SearchTerm, so setting both adds two separate predicates
            // on the same column.
            if (!String.IsNullOrEmpty(Name))
            {
                result.Add(m => m.Name.ToUpper().Contains(Name.ToUpper()));
            }
             // A null IsEnabled means no filtering on status, not a match on false.
             if (IsEnabled.HasValue)
            {
                result.Add(m => m.IsEnabled == IsEnabled.Value);
            }
            
            return result;
        }
    }
}
