/*
 * Narrows color band configuration queries by building a list of predicates. The scope predicates
 * from the base class come first. Then SearchTerm and Name, when set, each add their own
 * case-insensitive containment test on Name.
 */
namespace QualaNor.Core.Models.Filters
{
	using System;
	using System.Collections.Generic;
    using System.Linq;
    using System.Linq.Expressions;
    using Sylenix.CS.Attributes;
    using DbModels;
    using QualaNor.Core.Filters.Abstractions;
    using QualaNor.Modules.Interfaces;

    [JSViewModel]
	public class ColorBandConfigurationIndexFilter : ScopeManagedEntityFilter<ColorBandConfiguration>, ISearchFilter
	{
		
		public string SearchTerm { get; set; }

		public string Name { get; set; }
        
		protected override IEnumerable<Expression<Func<ColorBandConfiguration, bool>>> BuildExpression()
		{
			var expressions = base.BuildExpression().ToList();
			
            // A null or empty term adds nothing. Uppercasing both sides lets "red" match a Name of
            // "Dark Red".
            if (!string.IsNullOrEmpty(SearchTerm))
			{
				expressions.Add(m => m.Name.ToUpper().Contains(SearchTerm.ToUpper()));
			}
            if (!string.IsNullOrEmpty(Name))
			{
				expressions.Add(m => m.Name.ToUpper().Contains(Name.ToUpper()));
			}

			return expressions;
		}
	}
}
