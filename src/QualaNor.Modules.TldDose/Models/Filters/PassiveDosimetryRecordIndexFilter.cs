using Sylenix.CS.Attributes;
using QualaNor.Core.DbModels;
using QualaNor.Modules.Abstractions;
using QualaNor.Modules.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;

namespace QualaNor.Modules.TldDose.Models.Filters;

/// <summary>
/// Filter for the passive dosimetry record index and its dropdown options.
/// </summary>
[JSViewModel]
public class PassiveDosimetryRecordIndexFilter : DbEntityIndexFilter<PassiveDosimetryRecord>, ISearchFilter
{
    public string? SearchTerm { get; set; }

    protected override IEnumerable<Expression<Func<PassiveDosimetryRecord, bool>>> BuildExpression()
    {
        var expressions = base.BuildExpression().ToList();

        // Every word must match the wearer's first name, last name or user number.
        if (!string.IsNullOrEmpty(SearchTerm))
        {
            foreach (var searchTerm in SearchTerm.Split(' ', StringSplitOptions.RemoveEmptyEntries).Select(m => m.ToUpper()))
            {
                expressions.Add(m =>
                    (m.User.FirstName != null && m.User.FirstName.ToUpper().Contains(searchTerm))
                    || (m.User.LastName != null && m.User.LastName.ToUpper().Contains(searchTerm))
                    || (m.User.UserNumber != null && m.User.UserNumber.ToUpper().Contains(searchTerm)));
            }
        }

        return expressions;
    }
}
