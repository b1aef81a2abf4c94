/*
 * Filters strings by a case-insensitive substring search on SearchTerm; with a null or empty term
 * it adds no condition, so every string passes.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using QualaNor.Modules.Abstractions;
using QualaNor.Modules.Interfaces;

namespace QualaNor.Modules.Models.Filters;

[Sylenix.CS.Attributes.JSViewModel]
public class StringFilter : IndexFilter<string>, ISearchFilter
{
    public string? SearchTerm { get; set; }
    protected override IEnumerable<Expression<Func<string, bool>>> BuildExpression()
    {
        var list = new List<Expression<Func<string, bool>>>();
        if (!string.IsNullOrEmpty(SearchTerm))
        {
            // Null strings never match; both sides are upper-cased, so the term "ab" matches
            // "xABy".
            list.Add(m => m != null && m.ToUpper().Contains(SearchTerm.ToUpper()));
        }
        return list;
    }
}
