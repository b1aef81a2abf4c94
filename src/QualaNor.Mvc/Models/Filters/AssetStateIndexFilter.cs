/*
 * Filters asset states by appending a case-insensitive substring match on the name to the base
 * filter's conditions.
 */
using System.Linq.Expressions;
using Sylenix.CS.Attributes;
using QualaNor.Core.DbModels;
using QualaNor.Modules.Abstractions;
using QualaNor.Modules.Interfaces;

namespace QualaNor.Mvc.Models.Filters;

/// <summary>
/// Matches asset states whose name contains the search term, ignoring case.
/// </summary>
[JSViewModel]
public class AssetStateIndexFilter : DbEntityIndexFilter<AssetState>, ISearchFilter
{
    public string? SearchTerm { get; set; }

    protected override IEnumerable<Expression<Func<AssetState, bool>>> BuildExpression()
    {
        var predicates = base.BuildExpression().ToList();
        // A null or empty term adds nothing, so every state the base conditions allow is kept.
        if (!string.IsNullOrEmpty(SearchTerm))
        {
            predicates.Add(m => m.Name != null && m.Name.ToUpper().Contains(SearchTerm.ToUpper()));
        }

        return predicates;
    }
}
