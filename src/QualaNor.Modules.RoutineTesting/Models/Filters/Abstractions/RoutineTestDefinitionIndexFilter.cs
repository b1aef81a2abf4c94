using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using QualaNor.Core.DbModels.RoutineTesting.Abstractions;
using QualaNor.Modules.Abstractions;
using QualaNor.Modules.Interfaces;

namespace QualaNor.Modules.RoutineTesting.Models.Filters.Abstractions
{
    /// <summary>
    /// Filters routine test definitions of one kind by a search on their code, name or
    /// description, and by whether they are enabled.
    /// </summary>
    public class RoutineTestDefinitionIndexFilter<TEntity> : DbEntityIndexFilter<TEntity>, ISearchFilter
        where TEntity : RoutineTestDefinition
    {
        public string SearchTerm { get; set; }
        public bool? IsEnabled { get; set; }

        protected override IEnumerable<Expression<Func<TEntity, bool>>> BuildExpression()
        {
            var expressions = base.BuildExpression().ToList();

            // Every word must match the code, name or description, ignoring case.
            if (!string.IsNullOrEmpty(SearchTerm))
            {
                foreach (var searchTerm in SearchTerm.Split(' ', StringSplitOptions.RemoveEmptyEntries).Select(m => m.ToUpper()))
                {
                    expressions.Add(m =>
                        (m.Code != null && m.Code.ToUpper().Contains(searchTerm))
                        || (m.Name != null && m.Name.ToUpper().Contains(searchTerm))
                        || (m.Description != null && m.Description.ToUpper().Contains(searchTerm)));
                }
            }

            if (IsEnabled.HasValue)
            {
                expressions.Add(m => m.IsEnabled == IsEnabled.Value);
            }

            return expressions;
        }
    }
}
