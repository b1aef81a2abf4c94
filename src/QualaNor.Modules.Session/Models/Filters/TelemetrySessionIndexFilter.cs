/*
 * Builds the query conditions for the telemetry session index by adding zone and date-range tests
 * to those of the base filter; a property left null adds no condition.
 */
using Sylenix.CS.Attributes;
using QualaNor.Core.DbModels;
using QualaNor.Core.Filters.Abstractions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;


namespace QualaNor.Modules.Session.Models.Filters;

[JSViewModel]
public class TelemetrySessionIndexFilter : ScopeManagedEntityFilter<TelemetrySession>
{
    #region Properties

    public Guid? ZoneId { get; set; }

    public DateTime? From { get; set; }

    public DateTime? To { get; set; }

    #endregion

    #region Protected

    protected override IEnumerable<Expression<Func<TelemetrySession, bool>>> BuildExpression()
    {
        List<Expression<Func<TelemetrySession, bool>>> expressions = [.. base.BuildExpression()];

        if (ZoneId != null)
        {
            expressions.Add(m => m.ZoneId == ZoneId);
        }

        if (From != null)
        {
            var from = From.Value;

            expressions.Add(m => m.DateStarted >= from);
        }

        if (To != null)
        {
            // Adding a minute to a strict bound keeps sessions ending within the chosen minute,
            // e.g. To 10:30 gives DateEnded < 10:31, so 10:30:45 passes.
            var to = To.Value.AddMinutes(1); // to capture end dates

            expressions.Add(m => m.DateEnded < to);
        }

        return expressions;
    }

    #endregion
}
