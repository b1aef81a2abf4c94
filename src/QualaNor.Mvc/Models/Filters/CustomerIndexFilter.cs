/*
 * Listing criteria for customers. The base filter's predicates are copied into a list, and each
 * non-empty text property adds a case-insensitive substring test on its matching column, skipping
 * rows where that column is null. If every property is null or empty, only the base predicates are
 * returned.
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
    public class CustomerIndexFilter : DbEntityIndexFilter<Customer>, ISearchFilter
    {
        public string SearchTerm { get; set; }
        public string Name { get; set; }
        public string ContactName { get; set; }
        public string EmailAddress { get; set; }
        public string Telephone { get; set; }
        protected override IEnumerable<Expression<Func<Customer, bool>>> BuildExpression()
        {
            var expressions = base.BuildExpression().ToList();
            // Unlike the company filter, the search term only looks at Name. A term of a single
            // space is not empty, so it still adds a test.
            if (!string.IsNullOrEmpty(SearchTerm)) expressions.Add(m => m.Name != null && m.Name.ToUpper().Contains(SearchTerm.ToUpper()));
            if (!string.IsNullOrEmpty(Name)) expressions.Add(m => m.Name != null && m.Name.ToUpper().Contains(Name.ToUpper()));
            if (!string.IsNullOrEmpty(ContactName)) expressions.Add(m => m.ContactName != null && m.ContactName.ToUpper().Contains(ContactName.ToUpper()));
            if (!string.IsNullOrEmpty(EmailAddress)) expressions.Add(m => m.EmailAddress != null && m.EmailAddress.ToUpper().Contains(EmailAddress.ToUpper()));
            if (!string.IsNullOrEmpty(Telephone)) expressions.Add(m => m.Telephone != null && m.Telephone.ToUpper().Contains(Telephone.ToUpper()));
            return expressions;
        }
    }
}
