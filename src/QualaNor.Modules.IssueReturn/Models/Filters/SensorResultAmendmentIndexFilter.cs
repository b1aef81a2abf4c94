/*
 * Turns the optional filter properties into predicates over sensor result amendments. Each
 * property that is set adds one condition, and each unset one adds none, so an empty filter
 * returns an empty list.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;

using Sylenix.CS.Attributes;

using QualaNor.Core.DbModels;
using QualaNor.Modules.Abstractions;

namespace QualaNor.Modules.IssueReturn.Models.Filters;

[JSViewModel]
public class SensorResultAmendmentIndexFilter : IndexFilter<SensorResultAmendment>
{
    public Guid? SensorResultId { get; set; }
    public Guid? IssueReturnRecordId { get; set; }
    public DateTime? From { get; set; }
    public DateTime? To { get; set; }

    protected override IEnumerable<Expression<Func<SensorResultAmendment, bool>>> BuildExpression()
    {
        var filters = new List<Expression<Func<SensorResultAmendment, bool>>>();

        if (From != null)
        {
            DateTime fromDate = From.Value;
            filters.Add(m => m.AmendmentDate >= fromDate);
        }

        if (To != null)
        {
            // The whole To day is included by adding one day and comparing with strict less-than.
            // For example, a To at midnight of day D keeps amendments dated before midnight of day
            // D+1.
            DateTime toDate = To.Value.AddDays(1);
            filters.Add(m => m.AmendmentDate < toDate);
        }

        if (SensorResultId != null)
            filters.Add(m => m.SensorResultId == SensorResultId);

        if (IssueReturnRecordId != null)
            filters.Add(m => m.IssueReturnRecordId == IssueReturnRecordId);

        return filters;
    }
}
