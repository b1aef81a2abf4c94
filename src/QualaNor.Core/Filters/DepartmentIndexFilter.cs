/*
 * Builds the query predicates for listing departments: it starts from the base filter's predicates
 * and appends one for each filter value that is set. Unset values add nothing, so they don't
 * restrict the result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using Sylenix.CS.Attributes;
using QualaNor.Core.DbModels;
using QualaNor.Modules.Abstractions;
using QualaNor.Modules.Interfaces;

namespace QualaNor.Core.Filters
{
    [JSViewModel]
    public class DepartmentIndexFilter : DbEntityIndexFilter<Department>, ISearchFilter
    {
        public String SearchTerm { get; set; }
        public String Name { get; set; }
        public Guid? CompanyId { get; set; }
        public Guid? TagId { get; set; }


        protected override IEnumerable<Expression<Func<Department, bool>>> BuildExpression()
        {
            var result = base.BuildExpression().ToList();

            // SearchTerm and Name both do a case-insensitive substring match on Name, and a
            // department with a null Name never matches either one.
            if (!String.IsNullOrEmpty(SearchTerm))
                result.Add(m => m.Name != null && m.Name.ToUpper().Contains(SearchTerm.ToUpper()));

            if (!String.IsNullOrEmpty(Name))
                result.Add(m => m.Name != null && m.Name.ToUpper().Contains(Name.ToUpper()));

            if (CompanyId != null)
                result.Add(m => m.CompanyId == CompanyId);

            if (TagId.HasValue)
                result.Add(m => m.Tags.Any(n => n.TagId == TagId.Value));

            return result;
        }
    }
}
