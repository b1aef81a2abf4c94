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
/// Filter for the user qualification index and its dropdown options.
/// </summary>
[JSViewModel]
public class UserQualificationIndexFilter : DbEntityIndexFilter<UserQualification>, ISearchFilter
{
    public string? SearchTerm { get; set; }

    protected override IEnumerable<Expression<Func<UserQualification, bool>>> BuildExpression()
    {
        var expressions = base.BuildExpression().ToList();

        // Every word must match the qualification code or name, or the holder's first or last
        // name, ignoring case.
        if (!string.IsNullOrEmpty(SearchTerm))
        {
            foreach (var searchTerm in SearchTerm.Split(' ', StringSplitOptions.RemoveEmptyEntries).Select(m => m.ToUpper()))
            {
                expressions.Add(m =>
                    (m.Type.Code != null && m.Type.Code.ToUpper().Contains(searchTerm))
                    || (m.Type.Name != null && m.Type.Name.ToUpper().Contains(searchTerm))
                    || (m.User.FirstName != null && m.User.FirstName.ToUpper().Contains(searchTerm))
                    || (m.User.LastName != null && m.User.LastName.ToUpper().Contains(searchTerm)));
            }
        }

        return expressions;
    }
}
