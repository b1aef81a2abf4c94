/*
 * Listing criteria for custom provider definitions: it starts from the predicates of the
 * scope-managed base filter and adds case-insensitive name matches.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using Sylenix.CS.Attributes;
using QualaNor.Core;
using QualaNor.Core.DbModels;
using QualaNor.Core.Filters.Abstractions;
using QualaNor.Modules.Interfaces;

namespace QualaNor.Mvc.Models.Filters
{
    [JSViewModel]
    public class CustomProviderDefinitionIndexFilter : ScopeManagedEntityFilter<CustomProviderDefinition>, ISearchFilter
    {
        public string SearchTerm { get; set; }
        public string Name { get; set; }

        protected override IEnumerable<Expression<Func<CustomProviderDefinition, bool>>> BuildExpression()
        {
            var expressions = base.BuildExpression().ToList();
            // The search term and the Name property build the same substring test on Name, so
            // setting both adds that test twice.
            if (!string.IsNullOrEmpty(SearchTerm)) expressions.Add(m => m.Name != null && m.Name.ToUpper().Contains(SearchTerm.ToUpper()));
            if (!string.IsNullOrEmpty(Name)) expressions.Add(m => m.Name != null && m.Name.ToUpper().Contains(Name.ToUpper()));
            return expressions;
        }
    }
}
