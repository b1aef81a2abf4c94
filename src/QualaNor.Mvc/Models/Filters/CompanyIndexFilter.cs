/*
 * Describes the criteria for listing companies. Each property left null or empty is ignored, and
 * each one that is set adds one predicate to the list taken from the base filter. Text criteria
 * match substrings case-insensitively by upper-casing both sides. The tag criterion matches
 * companies linked to the given tag.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using Sylenix.CS.Attributes;
using LinqKit;
using QualaNor.Core.DbModels;
using QualaNor.Modules.Abstractions;
using QualaNor.Modules.Interfaces;

namespace QualaNor.Mvc.Models.Filters
{
    [JSViewModel]
    public class CompanyIndexFilter : DbEntityIndexFilter<Company>, ISearchFilter
    {
        public string SearchTerm { get; set; }
        public string Name { get; set; }
        public string Code { get; set; }
        public string ContactName { get; set; }
        public Guid? TagId { get; set; }

        protected override IEnumerable<Expression<Func<Company, bool>>> BuildExpression()
        {
            var expressions = base.BuildExpression().ToList();
            if (!string.IsNullOrEmpty(SearchTerm))
            {
                // The search term matches if it appears in any one of name, code or contact name.
                // For example, "acme" matches a code of "ACME-01". Null columns are tested before
                // use, so they are skipped rather than dereferenced.
                expressions.Add(m => (m.Name != null && m.Name.ToUpper().Contains(SearchTerm.ToUpper()))
                || (m.Code != null && m.Code.ToUpper().Contains(SearchTerm.ToUpper()))
                || (m.ContactName != null && m.ContactName.ToUpper().Contains(SearchTerm.ToUpper())));
            }

            if (!string.IsNullOrEmpty(Name)) expressions.Add(m => m.Name != null && m.Name.ToUpper().Contains(Name.ToUpper()));
            if (!string.IsNullOrEmpty(ContactName)) expressions.Add(m => m.ContactName != null && m.ContactName.ToUpper().Contains(ContactName.ToUpper()));
            if (!string.IsNullOrEmpty(Code)) expressions.Add(m => m.Code != null && m.Code.ToUpper().Contains(Code.ToUpper()));
            if (TagId.HasValue) expressions.Add(m => m.Tags.Any(n => n.TagId == TagId.Value));
            return expressions;
        }
    }
}
