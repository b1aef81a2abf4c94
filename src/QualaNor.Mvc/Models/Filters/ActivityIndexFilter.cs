/*
 * Builds the query conditions for activities by starting from the scope conditions of the base
 * filter and appending one predicate per criterion that is set, so the caller gets a list whose
 * predicates must all hold together. FilterMode picks between whole-value equality and a
 * case-insensitive substring match for the two text criteria, and leaves the other criteria alone.
 */
using System.Linq.Expressions;
using Sylenix.CS.Attributes;
using QualaNor.Core.DbModels;
using QualaNor.Core.Filters;
using QualaNor.Core.Filters.Abstractions;
using QualaNor.Modules.Interfaces;

namespace QualaNor.Mvc.Models.Filters;

/// <summary>
/// Every criterion that is set adds one condition and all must hold. Date keeps the activities
/// running on that day; ZoneId keeps the activities of that zone, and with IncludeAllZones also
/// the activities that have no zone.
/// </summary>
[JSViewModel]
public class ActivityIndexFilter : ScopeManagedEntityFilter<Activity>, ISearchFilter
{
    public FilterMode FilterMode { get; set; }

    public string? SearchTerm { get; set; }

    public string? ActivityCode { get; set; }

    public Guid? SensorTypeId { get; set; }

    public bool? IsEnabled { get; set; }

    public DateTime? Date { get; set; }

    public Guid? ZoneId { get; set; }

    public bool IncludeAllZones { get; set; }

    protected override IEnumerable<Expression<Func<Activity, bool>>> BuildExpression()
    {
        var predicates = base.BuildExpression().ToList();

        if (!string.IsNullOrEmpty(SearchTerm))
        {
            // In exact mode the term must equal the whole name or the whole code; otherwise both
            // sides are upper-cased, so the term "pump" matches the name "Main PUMP 2".
            if (FilterMode == FilterMode.ExactMatch)
                predicates.Add(m => m.Name == SearchTerm || m.ActivityCode == SearchTerm);
            else
                predicates.Add(m => (m.Name != null && m.Name.ToUpper().Contains(SearchTerm.ToUpper()))
                    || (m.ActivityCode != null && m.ActivityCode.ToUpper().Contains(SearchTerm.ToUpper())));
        }

        // This check is applied on top of any SearchTerm condition, so a set ActivityCode narrows
        // the results further and does not widen them.
        if (!string.IsNullOrEmpty(ActivityCode))
        {
            if (FilterMode == FilterMode.ExactMatch)
                predicates.Add(m => m.ActivityCode == ActivityCode);
            else
                predicates.Add(m => m.ActivityCode != null && m.ActivityCode.ToUpper().Contains(ActivityCode.ToUpper()));
        }

        if (SensorTypeId.HasValue)
            predicates.Add(m => m.AssetTypeId == SensorTypeId.Value);

        if (IsEnabled.HasValue)
            predicates.Add(m => m.IsEnabled == IsEnabled.Value);

        if (Date.HasValue)
        {
            // The DateTimeOffset takes its offset from the Kind of Date: UTC gives +00:00, while
            // Local or Unspecified gives the server's local offset. The full value is compared,
            // time of day included.
            var date = new DateTimeOffset(Date.Value);
            // A null start or end counts as open, so an activity with neither date matches any
            // Date.
            predicates.Add(m => (m.StartDate == null || m.StartDate <= date) && (m.EndDate == null || m.EndDate >= date));
        }

        // Without a ZoneId no zone condition is added at all, whatever IncludeAllZones says.
        if (ZoneId.HasValue)
        {
            if (IncludeAllZones)
                predicates.Add(m => m.ZoneId == null || m.ZoneId == ZoneId.Value);
            else
                predicates.Add(m => m.ZoneId == ZoneId.Value);
        }

        return predicates;
    }
}
