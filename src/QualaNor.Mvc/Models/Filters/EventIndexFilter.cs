/*
 * Listing criteria for events, built on the scope-managed base filter. Each property that is set
 * adds one predicate; properties left null add nothing. Some tests look at subtypes: the user test
 * only matches dosimetry events, and the open test only covers telemetry events. The class also
 * exposes a timestamp selector and a period for rolling windows, but BuildExpression never reads
 * RollingPeriod.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using Sylenix.CS.Attributes;
using LinqKit;
using QualaNor.Core;
using QualaNor.Core.Classes.Enums;
using QualaNor.Core.DbModels;
using QualaNor.Core.DbModels.Abstract;
using QualaNor.Core.Filters.Abstractions;
using QualaNor.Modules.Interfaces;
using QualaNor.Mvc.Resources;

namespace QualaNor.Mvc.Models.Filters
{
    [JSViewModel]
    public class EventIndexFilter : ScopeManagedEntityFilter<Event>, ISearchFilter, IRollingFilter<Event>
    {
        public string SearchTerm { get; set; }
        public EventStatus? EventStatus { get; set; }
        public EventPriority? EventPriority { get; set; }
        public Guid? TriggerId { get; set; }
        public Guid? UserId { get; set; }
        public Guid? SensorId { get; set; }
        public bool? IsBlocking { get; set; }
        public bool? IsOpenOrUnacknowledged { get; set; }
        public DateTime? From { get; set; }
        public DateTime? To { get; set; }

        public Expression<Func<Event, DateTimeOffset>> RollingTimestampExpression { get; } = m => m.Timestamp;
        public TimeSpan? RollingPeriod { get; set; }

        protected override IEnumerable<Expression<Func<Event, bool>>> BuildExpression()
        {
            var expressions = base.BuildExpression().ToList();
            if (!string.IsNullOrEmpty(SearchTerm)) expressions.Add(m => m.Name != null && m.Name.ToUpper().Contains(SearchTerm.ToUpper()));
            // Both sides are cast to int? so that status and priority are compared by numeric
            // value.
            if (EventStatus.HasValue) expressions.Add(m => (int?)m.EventStatus == (int?)EventStatus);
            if (EventPriority.HasValue) expressions.Add(m => (int?)m.Priority == (int?)EventPriority);
            if (TriggerId.HasValue) expressions.Add(m => m.TriggerId == TriggerId.Value);
            if (UserId.HasValue) expressions.Add(m => m is DosimetryEvent && (m as DosimetryEvent).UserId == UserId.Value);
            if (IsOpenOrUnacknowledged.HasValue)
            {
                // The fully qualified name is needed because the EventStatus property hides the
                // enum type here. True selects open telemetry events or any unacknowledged event.
                // False selects the negation, which is acknowledged events that are not open
                // telemetry events.
                Expression<Func<Event, bool>> predicate = m => (m is TelemetryEvent && (m as TelemetryEvent).IsOpen) || m.EventStatus != global::QualaNor.Core.DbModels.Abstract.EventStatus.Acknowledged;
                if (IsOpenOrUnacknowledged.Value) expressions.Add(predicate);
                else expressions.Add(predicate.Not());
            }
            if (SensorId.HasValue) expressions.Add(m => m.SensorId == SensorId.Value);
            if (IsBlocking.HasValue) expressions.Add(m => m.IsBlocking == IsBlocking.Value);
            // From is inclusive and To is exclusive, so an event exactly at a shared bound falls
            // into only one of two adjacent ranges.
            if (From.HasValue) expressions.Add(m => m.Timestamp >= From.Value);
            if (To.HasValue) expressions.Add(m => m.Timestamp < To.Value);

            return expressions;
        }
    }
}
