/*
 * Builds the query predicates for filtering zones. It appends one condition for each criterion
 * that is set to the base scope-managed filter's predicates. FilterMode governs both text
 * criteria, SearchTerm and Name, and chooses between exact equality and a case-insensitive
 * contains. Empty or null text adds nothing, and the nullable criteria add a condition only when
 * they hold a value.
 */
using System.Linq.Expressions;

using Sylenix.CS.Attributes;

using QualaNor.Core;
using QualaNor.Core.DbModels;
using QualaNor.Core.Filters;
using QualaNor.Core.Filters.Abstractions;
using QualaNor.Modules.Interfaces;

namespace QualaNor.Mvc.Models.Filters;

[JSViewModel]
public class ZoneIndexFilter : ScopeManagedEntityFilter<Zone>, ISearchFilter
{
    /// <summary>
    /// Defines the way the text filters should be applied.
    /// </summary>
    public FilterMode FilterMode { get; set; }

    public string? SearchTerm { get; set; }

    public string? Name { get; set; }

    public bool? IsIssueSupported { get; set; }

    public bool? IsOffsite { get; set; }

    public Guid? ParentId { get; set; }

    protected override IEnumerable<Expression<Func<Zone, bool>>> BuildExpression()
    {
        var predicates = base.BuildExpression().ToList();

        if (!string.IsNullOrEmpty(SearchTerm))
        {
            switch (FilterMode)
            {
                // ExactMatch compares exactly, leaving case to the database collation; any other mode
                // falls back to a case-insensitive contains.
                case FilterMode.ExactMatch:
                    predicates.Add(m => m.Name != null && m.Name == SearchTerm);
                    break;
                default:
                    // In any mode other than ExactMatch, a SearchTerm of "north" matches a zone
                    // named "North Wing".
                    predicates.Add(m => m.Name != null && m.Name.ToUpper().Contains(SearchTerm.ToUpper()));
                    break;
            }
        }

        if (!string.IsNullOrEmpty(Name))
        {
            switch (FilterMode)
            {
                case FilterMode.ExactMatch:
                    predicates.Add(m => m.Name == Name);
                    break;
                default:
                    predicates.Add(m => m.Name.ToUpper().Contains(Name.ToUpper()));
                    break;
            }
        }

        // A null value leaves issue support unfiltered, while true or false keeps only zones whose
        // flag equals it.
        if (IsIssueSupported.HasValue)
        {
            predicates.Add(m => m.IsIssueSupported == IsIssueSupported.Value);
        }

        if (IsOffsite.HasValue)
        {
            predicates.Add(m => m.IsOffsite == IsOffsite.Value);
        }

        if (ParentId.HasValue)
        {
            // This compares the direct parent only, so deeper descendants of the given zone are
            // not matched by this predicate.
            predicates.Add(m => m.ParentId == ParentId.Value);
        }

        return predicates;
    }
}
