/*
 * Builds the query predicates for filtering tags. It starts from the base filter's predicates and
 * appends one for the search term and one for each usage flag that is set. Each usage flag has
 * three states: null adds nothing, true keeps tags with at least one entity link of that kind, and
 * false keeps tags with none.
 */
using System.Linq.Expressions;

using Sylenix.CS.Attributes;

using QualaNor.Core;
using QualaNor.Core.DbModels;
using QualaNor.Core.Filters.Abstractions;
using QualaNor.Modules.Abstractions;
using QualaNor.Modules.Interfaces;

namespace QualaNor.Mvc.Models.Filters;

[JSViewModel]
public class TagIndexFilter : DbEntityIndexFilter<Tag>, ISearchFilter
{
    public string? SearchTerm { get; set; }

    public bool? IsUsedByDepartments { get; set; }

    public bool? IsUsedByUsers { get; set; }

    public bool? IsUsedByAssets { get; set; }

    public bool? IsUsedByCompanies { get; set; }

    protected override IEnumerable<Expression<Func<Tag, bool>>> BuildExpression()
    {
        // The base predicates are copied into a list so that further conditions can be appended to
        // them.
        var predicates = base.BuildExpression().ToList();
        if (!string.IsNullOrEmpty(SearchTerm))
        {
            // Both sides are upper-cased so the match ignores case: a search term "fin" matches
            // the tag value "Finance". Tags whose value is null never match.
            predicates.Add(m => m.Value != null && m.Value.ToUpper().Contains(SearchTerm.ToUpper()));
        }

        if (IsUsedByUsers.HasValue)
        {
            if (IsUsedByUsers.Value)
            {
                // A link counts as use by users only when its UserId is set, so a tag linked only
                // to companies fails this predicate.
                predicates.Add(tag => tag.EntityTags.Any(m => m.UserId != null));
            }
            else
            {
                predicates.Add(tag => !tag.EntityTags.Any(m => m.UserId != null));
            }
        }

        if (IsUsedByCompanies.HasValue)
        {
            if (IsUsedByCompanies.Value)
            {
                predicates.Add(tag => tag.EntityTags.Any(m => m.CompanyId != null));
            }
            else
            {
                predicates.Add(tag => !tag.EntityTags.Any(m => m.CompanyId != null));
            }
        }

        if (IsUsedByDepartments.HasValue)
        {
            if (IsUsedByDepartments.Value)
            {
                predicates.Add(tag => tag.EntityTags.Any(m => m.DepartmentId != null));
            }
            else
            {
                predicates.Add(tag => !tag.EntityTags.Any(m => m.DepartmentId != null));
            }
        }

        if (IsUsedByAssets.HasValue)
        {
            if (IsUsedByAssets.Value)
            {
                predicates.Add(tag => tag.EntityTags.Any(m => m.AssetId != null));
            }
            else
            {
                predicates.Add(tag => !tag.EntityTags.Any(m => m.AssetId != null));
            }
        }

        return predicates;
    }
}
