/*
 * Listing criteria for facilities. Each property that is set adds one predicate to the base list:
 * text properties add case-insensitive substring tests, and the customer adds an exact identifier
 * match. Null or empty properties add nothing.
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
    public class FacilityIndexFilter : DbEntityIndexFilter<Facility>, ISearchFilter
    {
        public string SearchTerm { get; set; }
        public string Name { get; set; }
        public Guid? CustomerId { get; set; }
        public string ContactName { get; set; }
        public string EmailAddress { get; set; }
        public string Telephone { get; set; }

        protected override IEnumerable<Expression<Func<Facility, bool>>> BuildExpression()
        {
            var expressions = base.BuildExpression().ToList();
            // The search term tests Name only, which is the same test the Name property builds, so
            // setting both adds it twice.
            if (!string.IsNullOrEmpty(SearchTerm)) expressions.Add(m => m.Name != null && m.Name.ToUpper().Contains(SearchTerm.ToUpper()));
            if (!string.IsNullOrEmpty(Name)) expressions.Add(m => m.Name != null && m.Name.ToUpper().Contains(Name.ToUpper()));
            // Only facilities whose CustomerId equals the given value match, so once this filter
            // is set, facilities without that customer are excluded.
            if (CustomerId.HasValue) expressions.Add(m => m.CustomerId == CustomerId);
            if (!string.IsNullOrEmpty(ContactName)) expressions.Add(m => m.ContactName != null && m.ContactName.ToUpper().Contains(ContactName.ToUpper()));
            if (!string.IsNullOrEmpty(EmailAddress)) expressions.Add(m => m.EmailAddress != null && m.EmailAddress.ToUpper().Contains(EmailAddress.ToUpper()));
            if (!string.IsNullOrEmpty(Telephone)) expressions.Add(m => m.Telephone != null && m.Telephone.ToUpper().Contains(Telephone.ToUpper()));

            return expressions;
        }
    }
}
