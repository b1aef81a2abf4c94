/*
 * Turns the optional filter fields into predicates over DoseLimit rows and appends them to those
 * the base filter builds. A null field, or an empty search term, adds no predicate.
 */
using Sylenix.CS;
using Sylenix.CS.Attributes;
using Microsoft.AspNetCore.Authorization;
using Microsoft.EntityFrameworkCore;
using QualaNor.Core.Database;
using QualaNor.Core.DbModels;
using QualaNor.Modules.Abstractions;
using QualaNor.Modules.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Net.Http;

namespace QualaNor.Modules.IssueReturn.Models.Filters
{
    [JSViewModel]
    public class DoseLimitIndexFilter : DbEntityIndexFilter<DoseLimit>, ISearchFilter
    {
        public string SearchTerm { get; set; }
        public bool? IsDefault { get; set; }
        public DoseLimitPeriod? Period { get; set; }
        public bool? IsClassified { get; set; }

        protected override IEnumerable<Expression<Func<DoseLimit, bool>>> BuildExpression()
        {
            // ToList copies the base predicates into a list that the extra ones can be appended
            // to.
            var result = base.BuildExpression().ToList();

            if (IsDefault != null)
            {
                result.Add(m => m.IsDefault == IsDefault.Value);
            }

            if (IsClassified != null)
            {
                // Rows with no classification match either value, so unclassified limits appear
                // whether IsClassified is true or false.
                result.Add(m => m.IsClassified == null || m.IsClassified == IsClassified.Value);
            }

            if (Period != null)
            {
                result.Add(m => m.Period == Period.Value);
            }

            if (!string.IsNullOrEmpty(SearchTerm))
            {
                // Upper-casing both sides makes the match case-insensitive; rows with a null Name
                // never match.
                result.Add(m => m.Name != null && m.Name.ToUpper().Contains(SearchTerm.ToUpper()));
            }

            return result;
        }
    }
}
