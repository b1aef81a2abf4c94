/*
 * Builds the predicates for listing occupational categories. It extends the base filter's
 * expressions with one predicate per search word, an optional code match and an optional enabled
 * flag, and returns the combined list.
 */
using Sylenix.CS.Attributes;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using QualaNor.Core.DbModels;
using QualaNor.Modules.Abstractions;
using QualaNor.Modules.Interfaces;

namespace QualaNor.Modules.DcsCompatibility.Models.Filters
{
    [JSViewModel]
    public class OccupationalCategoryIndexFilter : DbEntityIndexFilter<OccupationalCategory>, ISearchFilter
    {
        public  string? SearchTerm { get; set; }
        public  string? Code {  get; set; } 
        public  bool?   IsEnabled { get; set; }

        protected override IEnumerable<Expression<Func<OccupationalCategory, bool>>> BuildExpression()
        {
            List<Expression<Func<OccupationalCategory, bool>>>  expressions = base.BuildExpression().ToList();

            if (!string.IsNullOrEmpty(SearchTerm))
            {
                // Each space-separated word becomes its own upper-cased predicate; e.g. "ab  cd"
                // yields "AB" and "CD", and the empty entry from the double space is dropped.
                foreach (string searchTerm in SearchTerm.Split(' ', StringSplitOptions.RemoveEmptyEntries).Select(m => m.ToUpper()))
                {
                    // && binds tighter than ||, so this reads (description contains the word) or
                    // (code text contains it). The null check guards only the description.
                    expressions.Add(m => m.Description != null && m.Description.ToUpper().Contains(searchTerm) ||
                                         m.Code.ToString().ToUpper().Contains(searchTerm));
                }
            }

            if (!string.IsNullOrEmpty(Code))
            {
                // Here only the search value is upper-cased, not the code text, unlike the
                // search-term match above.
                expressions.Add(m => m.Code.ToString().Contains(Code.ToUpper()));
            }

            if (IsEnabled.HasValue)
            {
                // A null IsEnabled adds no predicate, so enabled and disabled categories both
                // pass.
                expressions.Add(m => m.IsEnabled == IsEnabled.Value);
            }

            return expressions;
        }
    }
}
