/*
 * Filters system alert levels by a case-insensitive name search and by an exact priority. These
 * conditions are added to the predicates built by the base index filter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using Sylenix.CS.Attributes;
using QualaNor.Core.Classes.Enums;
using QualaNor.Core.DbModels;
using QualaNor.Modules.Abstractions;
using QualaNor.Modules.Interfaces;

namespace QualaNor.Mvc.Models.Filters
{
    [JSViewModel]
    public class SystemAlertLevelIndexFilter : DbEntityIndexFilter<SystemAlertLevel>, ISearchFilter
    {
        public string SearchTerm { get; set; }
        public SystemAlertLevelPriority? Priority { get; set; }

        protected override IEnumerable<Expression<Func<SystemAlertLevel, bool>>> BuildExpression()
        {
            var expression = base
                .BuildExpression()
                .ToList();

            if (!string.IsNullOrEmpty(SearchTerm))
            {
                // Whenever a search term is given, levels with an empty or null name are excluded.
                // Both sides are upper-cased, so a search for "crit" matches "Critical".
                expression.Add(m => !string.IsNullOrEmpty(m.Name) && m.Name.ToUpper().Contains(SearchTerm.ToUpper()));
            }

            if (Priority.HasValue)
            {
                // The priorities are compared as their integer values.
                expression.Add(m => (int)m.Priority == (int)Priority.Value);
            }

            return expression;
        }
    }
}
