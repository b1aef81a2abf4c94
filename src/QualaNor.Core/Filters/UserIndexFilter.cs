/*
 * Turns user search settings into query predicates appended to those from the scoped base filter.
 * Each property that is set adds its own predicate, and null or empty ones add nothing. FilterMode
 * decides how text fields are compared: ExactMatch uses plain equality, and any other value uses a
 * null-safe, case-insensitive substring test. SearchTerm is a free-text search that, outside exact
 * mode, also tries to read each word as a date of birth.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using Sylenix.CS.Attributes;
using QualaNor.Core.Classes.Enums;
using QualaNor.Core.DbModels;
using QualaNor.Core.Filters.Abstractions;
using QualaNor.Modules.Interfaces;

namespace QualaNor.Core.Filters
{
    [JSViewModel]
    public class UserIndexFilter : ScopeManagedEntityFilter<User>, ISearchFilter
    {
        /// <summary>
        /// These formats are tried on each search word, parsed with the invariant culture, to read
        /// it as a date of birth. A six-digit word can give several dates: "010203" gives 1 Feb
        /// 2003 with ddMMyy, 2 Jan 2003 with MMddyy and 3 Feb 2001 with yyMMdd.
        /// </summary>
        private static readonly IReadOnlyCollection<String> DATE_SEARCH_FORMATS = new[] { "ddMMyy", "ddMMyyyy", "MMddyy", "MMddyyyy", "yyMMdd", "yyyyMMdd" };

        public FilterMode FilterMode { get; set; }
        public Boolean? IsEnabled { get; set; }
        public String UserNumber { get; set; }
        public String FirstName { get; set; }
        public Guid? RoleId { get; set; }
        public String LastName { get; set; }
        public String FullName { get; set; }
        public String SearchTerm { get; set; }
        public Guid? CompanyId { get; set; }
        public Guid? DepartmentId { get; set; }
        public Guid? TagId { get; set; }
        public Boolean? IsClassified { get; set; }
        public WorkerType? WorkerType { get; set; }
        public Guid? OccupationalCategoryId { get; set; }
        public Boolean? InhibitEntry { get; set; }
        public String SecondaryId { get; set; }

        protected override IEnumerable<Expression<Func<User, Boolean>>> BuildExpression()
        {
            var result = base.BuildExpression().ToList();

            if (!String.IsNullOrEmpty(SearchTerm))
            {
                // Exact mode compares the whole term only to UserNumber, case-sensitively, and
                // searches neither the name fields nor the date of birth.
                if (this.FilterMode == FilterMode.ExactMatch)
                    result.Add(m => m.UserNumber != null && m.UserNumber == SearchTerm);
                else
                {
                    // Words are split on spaces and upper-cased once, so the ToUpper calls on the
                    // fields below make the match case-insensitive. Each word adds its own
                    // predicate, and because a foreach variable is fresh on every iteration, each
                    // predicate keeps its own word.
                    var searchTerms = SearchTerm.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries).Select(m => m.ToUpper());

                    foreach (var searchTerm in searchTerms)
                    {
                        // Collects every format under which the word parses as a date. A word such
                        // as "smith" yields none, so only the text fields can match it.
                        var dobs = DATE_SEARCH_FORMATS.Select(format =>
                        {
                            if (!DateTime.TryParseExact(searchTerm, format, System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out var dob))
                                return (DateTime?)null;

                            return dob;
                        }).Where(m => m.HasValue);

                        // A word matches a user if it is a substring of the first, middle or last
                        // name, the user number or the initials, or if any date read from it
                        // equals the user's date of birth.
                        result.Add(m =>
                            (m.FirstName != null && m.FirstName.ToUpper().Contains(searchTerm)) ||
                            (m.MiddleName != null && m.MiddleName.ToUpper().Contains(searchTerm)) ||
                            (m.LastName != null && m.LastName.ToUpper().Contains(searchTerm)) ||
                            (m.UserNumber != null && m.UserNumber.ToUpper().Contains(searchTerm)) ||
                            (m.DoB != null && dobs.Contains(m.DoB)) ||
                            (m.Initials != null && m.Initials.ToUpper().Contains(searchTerm)));
                    }
                }
            }

            if (!String.IsNullOrEmpty(UserNumber))
            {
                switch (this.FilterMode)
                {
                    case FilterMode.ExactMatch:
                        result.Add(m => m.UserNumber == this.UserNumber);
                        break;
                    case FilterMode.Normal:
                    // Any mode other than ExactMatch falls through to here. This is a
                    // case-insensitive substring match.
                    default:
                        result.Add(m => m.UserNumber != null && m.UserNumber.ToUpper().Contains(UserNumber.ToUpper()));
                        break;
                }
            }

            // FirstName, LastName and SecondaryId follow the same rule as UserNumber above, so in
            // substring mode a null field never matches.
            if (!String.IsNullOrEmpty(FirstName))
            {
                switch (this.FilterMode)
                {
                    case FilterMode.ExactMatch:
                        result.Add(m => m.FirstName == this.FirstName);
                        break;
                    case FilterMode.Normal:
                    default:
                        result.Add(m => m.FirstName != null && m.FirstName.ToUpper().Contains(FirstName.ToUpper()));
                        break;
                }
            }

            if (!String.IsNullOrEmpty(LastName))
            {
                switch (this.FilterMode)
                {
                    case FilterMode.ExactMatch:
                        result.Add(m => m.LastName == this.LastName);
                        break;
                    case FilterMode.Normal:
                    default:
                        result.Add(m => m.LastName != null && m.LastName.ToUpper().Contains(LastName.ToUpper()));
                        break;
                }
            }

            if (!String.IsNullOrEmpty(FullName))
            {
                switch (this.FilterMode)
                {
                    case FilterMode.ExactMatch:
                        // Exact mode compares the whole FullName string, spaces included.
                        result.Add(m => m.FullName == this.FullName);
                        break;
                    case FilterMode.Normal:
                    default:
                        // Each word of FullName becomes a separate substring predicate on
                        // FullName, so "Ann Lee" checks for ANN and for LEE on their own, in
                        // either order.
                        var fullNameTerms = FullName.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries).Select(m => m.ToUpper());
                        foreach (var fullNameTerm in fullNameTerms)
                        {
                            result.Add(m => m.FullName != null && m.FullName.ToUpper().Contains(fullNameTerm));
                        }
                        break;
                }
            }

            if (!String.IsNullOrEmpty(SecondaryId))
            {
                switch (this.FilterMode)
                {
                    case FilterMode.ExactMatch:
                        result.Add(m => m.SecondaryId == this.SecondaryId);
                        break;
                    case FilterMode.Normal:
                    default:
                        result.Add(m => m.SecondaryId != null && m.SecondaryId.ToUpper().Contains(SecondaryId.ToUpper()));
                        break;
                }
            }

            // The id, flag and enum filters below compare for equality and apply in every
            // FilterMode.
            if (RoleId != null)
                result.Add(m => m.RoleId == this.RoleId);

            if (CompanyId != null)
                result.Add(m => m.CompanyId == this.CompanyId);

            if (DepartmentId != null)
                result.Add(m => m.DepartmentId == this.DepartmentId);

            if (IsEnabled != null)
                result.Add(m => m.IsEnabled == this.IsEnabled.Value);

            if (TagId.HasValue)
                result.Add(m => m.Tags.Any(n => n.TagId == this.TagId.Value));

            if (IsClassified.HasValue)
                result.Add(m => m.IsClassified == this.IsClassified.Value);

            if (WorkerType.HasValue)
                result.Add(m => m.WorkerType == this.WorkerType.Value);

            if (InhibitEntry.HasValue)
                result.Add(m => m.InhibitEntry == this.InhibitEntry.Value);

            if (OccupationalCategoryId.HasValue)
                result.Add(m => m.OccupationalCategoryId == this.OccupationalCategoryId);

            return result;
        }
    }
}
