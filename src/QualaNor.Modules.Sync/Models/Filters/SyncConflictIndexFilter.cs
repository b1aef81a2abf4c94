/*
 * Builds the predicates for a query of sync conflicts. It appends to the base predicates one
 * predicate for each set property: status, a search on the entity type name, and an exact type
 * name. Unset strings and a null status contribute nothing.
 */
using Sylenix.CS.Attributes;
using Microsoft.AspNetCore.Mvc.ModelBinding;
using QualaNor.Core.DbModels;
using QualaNor.Core.Resources;
using QualaNor.Modules.Abstractions;
using QualaNor.Modules.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;

namespace QualaNor.Modules.Sync.Models.Filters
{
    [JSViewModel]
    public class SyncConflictIndexFilter : DbEntityIndexFilter<SyncConflict>, ISearchFilter
    {
        public SyncConflictStatus? Status { get; set; }
        public string SearchTerm { get; set; }
        public string EntityClrTypeFullName { get; set; }

        protected override IEnumerable<Expression<Func<SyncConflict, bool>>> BuildExpression()
        {
            var listExpressions = base.BuildExpression().ToList();

            if (!string.IsNullOrEmpty(SearchTerm))
            {
                // This is a case-insensitive substring search on the entity type name, and
                // conflicts with no type name are skipped.
                listExpressions.Add((SyncConflict m) => m.EntityClrTypeFullName != null && m.EntityClrTypeFullName.ToUpper().Contains(SearchTerm.ToUpper()));
            }

            if (Status.HasValue)
            {
                // The nullable Status is compared directly, but this branch runs only when it has
                // a value, so it acts as a plain status match.
                listExpressions.Add((SyncConflict m) => m.Status == Status);
            }

            if (!string.IsNullOrEmpty(EntityClrTypeFullName))
            {
                // This is an exact match, while SearchTerm above matches part of the name. When
                // both are set, each adds its own predicate.
                listExpressions.Add((SyncConflict m) => m.EntityClrTypeFullName == EntityClrTypeFullName);
            }

            return listExpressions;
        }
    }
}
