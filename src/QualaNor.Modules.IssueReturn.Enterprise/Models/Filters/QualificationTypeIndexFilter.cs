using Sylenix.CS.Attributes;
using QualaNor.Core.DbModels;
using QualaNor.Modules.Abstractions;
using QualaNor.Modules.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;

namespace QualaNor.Modules.IssueReturn.Enterprise.Models.Filters;

/// <summary>
/// Filter for the qualification type index and its dropdown options.
/// </summary>
[JSViewModel]
public class QualificationTypeIndexFilter : DbEntityIndexFilter<QualificationType>, ISearchFilter
{
    public string? SearchTerm { get; set; }

    protected override IEnumerable<Expression<Func<QualificationType, bool>>> BuildExpression()
    {
        var expressions = base.BuildExpression().ToList();

        // Every word must match the code or the name, ignoring case.
        if (!string.IsNullOrEmpty(SearchTerm))
        {
            foreach (var searchTerm in SearchTerm.Split(' ', StringSplitOptions.RemoveEmptyEntries).Select(m => m.ToUpper()))
            {
                expressions.Add(m =>
                    (m.Code != null && m.Code.ToUpper().Contains(searchTerm))
                    || (m.Name != null && m.Name.ToUpper().Contains(searchTerm)));
            }
        }

        return expressions;
    }
}
