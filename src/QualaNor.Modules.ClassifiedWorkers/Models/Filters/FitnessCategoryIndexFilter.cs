/*
 * Builds the list of filter predicates used to query fitness categories, starting from the base
 * filter's list and adding one entry per active criterion. Free text matches against code or
 * description, and the Code and Description fields do case-insensitive substring matches. The two
 * nullable flags filter only when set.
 */
using Sylenix.CS.Attributes;
using Sylenix.Observable.EntityFramework;
using QualaNor.Core.DbModels;
using QualaNor.Modules.Abstractions;
using QualaNor.Modules.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;

namespace QualaNor.Modules.ClassifiedWorkers.Models.Filters
{
    [JSViewModel]
    public class FitnessCategoryIndexFilter : DbEntityIndexFilter<FitnessCategory>, ISearchFilter
    {
        public string SearchTerm { get; set; }
        public string Code { get; set; }
        public string Description { get; set; }
        public bool? IsRcaAccessBlocked { get; set; }
        public bool? IsCommentRequired { get; set; }

        protected override IEnumerable<Expression<Func<FitnessCategory, bool>>> BuildExpression()
        {
            // The base predicates are copied into a list first, so the conditions below are
            // appended to them rather than replacing them.
            var ls = base.BuildExpression().ToList();

            if (!string.IsNullOrEmpty(SearchTerm))
            {
                // Splitting on spaces with empty entries removed means extra spaces yield no empty
                // terms. For example, "ab  cd" gives "AB" and "CD", and each word becomes its own
                // predicate matching either field.
                foreach (var searchTerm in SearchTerm.Split(' ', StringSplitOptions.RemoveEmptyEntries).Select(m => m.ToUpper()))
                {
                    ls.Add(m =>
                        (m.Code != null && m.Code.ToUpper().Contains(searchTerm))
                        || (m.Description != null && m.Description.ToUpper().Contains(searchTerm)));
                }

            }

            if (!string.IsNullOrEmpty(Code))
            {
                // Both sides are upper-cased, so "x1" matches a stored "AX12".
                ls.Add(m => m.Code != null && m.Code.ToUpper().Contains(Code.ToUpper()));
            }

            if (!string.IsNullOrEmpty(Description))
            {
                ls.Add(m => m.Description != null && m.Description.ToUpper().Contains(Description.ToUpper()));
            }

            // A null flag means no filtering. False still filters, keeping only rows whose flag is
            // false.
            if (IsRcaAccessBlocked.HasValue)
            {
                ls.Add(m => m.IsRcaAccessBlocked == IsRcaAccessBlocked.Value);
            }


            if (IsCommentRequired.HasValue)
            {
                ls.Add(m => m.IsCommentRequired == IsCommentRequired.Value);
            }


            return ls;
        }
    }
}
