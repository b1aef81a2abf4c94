/*
 * Turns optional query values into a list of LINQ predicates over issue/return records, appended
 * to the predicates produced by the base filter. Each property that is set adds at most one entry.
 * A comma-separated list becomes a single entry by joining one predicate per value with Or, while
 * each search word and each property stays a separate entry. Text comparisons upper-case both
 * sides, so matching ignores case. Properties left null or empty add nothing.
 */
using System.Linq.Expressions;
using Sylenix.CS.Attributes;
using Sylenix.Linq.Expressions;
using QualaNor.Core.DbModels;
using QualaNor.Core.Filters.Abstractions;
using QualaNor.Modules.Interfaces;
using QualaNor.SensorTypes;

namespace QualaNor.Modules.IssueReturn.Models.Filters;

[JSViewModel]
public class IssueReturnIndexFilter : ScopeManagedEntityFilter<IssueReturnRecord>, ISearchFilter
{
    public string? SearchTerm { get; set; }
    public string? AssetIds { get; set; }
    public string? AssetSerialNos { get; set; }
    public string? UserIds { get; set; }
    public string? UserNumbers { get; set; }
    public string? ActivityIds { get; set; }
    public string? ActivityCodes { get; set; }
    public string? ZoneIds { get; set; }
    public string? ZoneCodes { get; set; }
    public string? DepartmentIds { get; set; }
    public string? DepartmentCodes { get; set; }
    public bool? IsIssued { get; set; }
    public bool? IsReturned { get; set; }
    public bool? IsGroupedIssueRecord { get; set; }
    public DateTime? From { get; set; }
    public DateTime? DateIssuedFrom { get; set; }
    public DateTime? DateReturnedFrom { get; set; }
    public DateTime? To { get; set; }
    public DateTime? DateIssuedTo { get; set; }
    public DateTime? DateReturnedTo { get; set; }
    public IssueReturnRecordType? Type { get; set; }
    public int? MinDaysIssued { get; set; }

    /// <summary>
    /// Starts from the base list, copied with ToList so entries can be added, and returns it with
    /// this filter's predicates after it.
    /// </summary>
    protected override IEnumerable<Expression<Func<IssueReturnRecord, bool>>> BuildExpression()
    {
        var expressions = base.BuildExpression().ToList();
        // The search text is split on spaces with empty pieces dropped, and each word gets its own
        // predicate. For example, "ab  cd" yields two entries, one for "AB" and one for "CD", and
        // each can match any of seven asset, user or zone fields. Each field is null-checked with
        // its navigation before it is upper-cased.
        if (!string.IsNullOrEmpty(SearchTerm))
            foreach (var searchTerm in SearchTerm.Split(' ', StringSplitOptions.RemoveEmptyEntries)
                         .Select(m => m.ToUpper()))
                expressions.Add(m => m.Asset != null && m.Asset.SerialNo != null && m.Asset.SerialNo.ToUpper().Contains(searchTerm) ||
                                     m.Asset != null && m.Asset.Name != null && m.Asset.Name.ToUpper().Contains(searchTerm) ||
                                     m.Asset != null && m.Asset.UniqueCode != null && m.Asset.UniqueCode.ToUpper().Contains(searchTerm) ||
                                     m.User != null && m.User.FirstName != null && m.User.FirstName.ToUpper().Contains(searchTerm) ||
                                     m.User != null && m.User.LastName != null && m.User.LastName.ToUpper().Contains(searchTerm) ||
                                     m.User != null && m.User.UserNumber != null && m.User.UserNumber.ToUpper().Contains(searchTerm) ||
                                     m.Zone != null && m.Zone.Name != null && m.Zone.Name.ToUpper().Contains(searchTerm));

        // Each id matches either the record's AssetId or its asset's ProbeId. The split keeps
        // empty pieces, so a value that is not a GUID, including the empty piece from a trailing
        // comma, makes Guid.Parse throw.
        if (!string.IsNullOrEmpty(AssetIds))
            expressions.Add(AssetIds.Split(',')
                .Select(m => Guid.Parse(m))
                .Select(id => (Expression<Func<IssueReturnRecord, bool>>)(m => m.AssetId == id || m.Asset != null && m.Asset.ProbeId == id))
                .Or());

        // Unlike the search term, these values must equal the whole SerialNo or UniqueCode after
        // upper-casing, not just appear within it.
        if (!string.IsNullOrEmpty(AssetSerialNos))
            expressions.Add(AssetSerialNos.Split(',')
                .Select(m => m.ToUpper())
                .Select(serialNo => (Expression<Func<IssueReturnRecord, bool>>)(m =>
                    m.Asset != null && (m.Asset.SerialNo.ToUpper() == serialNo || m.Asset.UniqueCode.ToUpper() == serialNo)))
                .Or());

        if (!string.IsNullOrEmpty(UserIds))
            expressions.Add(UserIds.Split(',')
                .Select(m => Guid.Parse(m))
                .Select(m => (Expression<Func<IssueReturnRecord, bool>>)(s => s.UserId == m))
                .Or());

        if (!string.IsNullOrEmpty(UserNumbers))
            expressions.Add(UserNumbers.Split(',')
                .Select(m => m.ToUpper())
                .Select(userNo => (Expression<Func<IssueReturnRecord, bool>>)(m => m.User != null && m.User.UserNumber.ToUpper() == userNo))
                .Or());

        if (!string.IsNullOrEmpty(ActivityIds))
            expressions.Add(ActivityIds.Split(',')
                .Select(m => Guid.Parse(m))
                .Select(m => (Expression<Func<IssueReturnRecord, bool>>)(s => s.ActivityId == m))
                .Or());

        if (!string.IsNullOrEmpty(ActivityCodes))
            expressions.Add(ActivityCodes.Split(',')
                .Select(m => m.ToUpper())
                .Select(code => (Expression<Func<IssueReturnRecord, bool>>)(m => m.Activity != null && m.Activity.ActivityCode.ToUpper() == code))
                .Or());

        if (!string.IsNullOrEmpty(ZoneIds))
            expressions.Add(ZoneIds.Split(',')
                .Select(m => Guid.Parse(m))
                .Select(m => (Expression<Func<IssueReturnRecord, bool>>)(s => s.ZoneId == m))
                .Or());

        if (!string.IsNullOrEmpty(ZoneCodes))
            expressions.Add(ZoneCodes.Split(',')
                .Select(m => m.ToUpper())
                .Select(code => (Expression<Func<IssueReturnRecord, bool>>)(m => m.Zone != null && m.Zone.Code.ToUpper() == code))
                .Or());

        // The department is reached through the record's user, so records without a user never
        // match.
        if (!string.IsNullOrEmpty(DepartmentIds))
            expressions.Add(DepartmentIds.Split(',')
                .Select(m => Guid.Parse(m))
                .Select(m => (Expression<Func<IssueReturnRecord, bool>>)(s => s.User != null && s.User.DepartmentId == m))
                .Or());

        if (!string.IsNullOrEmpty(DepartmentCodes))
            expressions.Add(DepartmentCodes.Split(',')
                .Select(m => m.ToUpper())
                .Select(code => (Expression<Func<IssueReturnRecord, bool>>)(m => m.User != null && m.User.Department != null && m.User.Department.Code.ToUpper() == code))
                .Or());

        // True keeps records that have a DateIssued and false keeps those without one. IsReturned
        // does the same with DateReturned.
        if (IsIssued.HasValue)
            expressions.Add(m => m.DateIssued.HasValue == IsIssued.Value);

        if (IsReturned.HasValue)
            expressions.Add(m => m.DateReturned.HasValue == IsReturned.Value);

        // Lower bound, inclusive, on either date: a record passes if it was issued or returned on
        // or after this time. The value is copied to a local so the predicate captures a plain
        // DateTime rather than the nullable property.
        if (From.HasValue)
        {
            var from = From.Value;
            expressions.Add(m => m.DateIssued.HasValue && m.DateIssued.Value >= from || m.DateReturned.HasValue && m.DateReturned.Value >= from);
        }

        if (DateIssuedFrom.HasValue)
        {
            var dateIssuedFrom = DateIssuedFrom.Value;
            expressions.Add(m => m.DateIssued.HasValue && m.DateIssued.Value >= dateIssuedFrom);
        }

        if (DateReturnedFrom.HasValue)
        {
            var dateReturnedFrom = DateReturnedFrom.Value;
            expressions.Add(m => m.DateReturned.HasValue && m.DateReturned.Value >= dateReturnedFrom);
        }

        // Exclusive upper bound on either date, so From and To are checked independently. With
        // From 1 March and To 1 April, a record issued 15 February and returned 10 March passes
        // both, since its return date meets From and its issue date meets To.
        if (To.HasValue)
        {
            var to = To.Value;
            expressions.Add(m => m.DateIssued.HasValue && m.DateIssued.Value < to || m.DateReturned.HasValue && m.DateReturned.Value < to);
        }

        if (DateIssuedTo.HasValue)
        {
            var dateIssuedTo = DateIssuedTo.Value;
            expressions.Add(m => m.DateIssued.HasValue && m.DateIssued.Value < dateIssuedTo);
        }

        if (DateReturnedTo.HasValue)
        {
            var dateReturnedTo = DateReturnedTo.Value;
            expressions.Add(m => m.DateReturned.HasValue && m.DateReturned.Value < dateReturnedTo);
        }

        // Compares against the nullable property itself, which has a value here because of the
        // HasValue check.
        if (Type.HasValue)
            expressions.Add(m => m.Type == Type);

        // The cutoff is MinDaysIssued days before the current UTC time. With 7, only records
        // issued at least seven days ago and not yet returned are kept.
        if (MinDaysIssued.HasValue)
        {
            var from = DateTime.UtcNow.AddDays(-MinDaysIssued.Value);
            expressions.Add(m => m.DateIssued.HasValue && m.DateIssued.Value <= from && !m.DateReturned.HasValue);
        }

        // Only records whose asset type is a CustomAssetType can match. Records with any other
        // asset type are excluded whether the filter value is true or false.
        if (IsGroupedIssueRecord.HasValue)
            expressions.Add(m => m.Asset.AssetType is CustomAssetType && ((CustomAssetType)m.Asset.AssetType).SupportsGroupedIssue == IsGroupedIssueRecord.Value);
        // The list holds the base predicates first, then the ones added above in the order of the
        // checks.
        return expressions;
    }
}
