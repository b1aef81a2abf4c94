/*
 * Turns optional filter parameters into one LINQ predicate over IssueReturnRecord. Each
 * comma-separated id list becomes an OR of equality tests. From and To each become a bound on the
 * issued or returned date. All active filters are then joined with AND.
 */
using Sylenix.Linq.Expressions;
using Sylenix.Observable.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;

namespace BraviTra.Core.ViewModels.Server.Filters {
  public class IssueReturnIndexFilter : ApiObservableGetter {
    #region Properties

    public string? SensorIds { get; set; }
    public string? UserIds { get; set; }
    public string? ActivityIds { get; set; }
    public string? ZoneIds { get; set; }
    public DateTime? From { get; set; }
    public DateTime? To { get; set; }

    #endregion

    #region Methods

    public Expression<Func<IssueReturnRecord, bool>> GetExpression() {
      List<Expression<Func<IssueReturnRecord, bool>>> expressions = [];

      if (!string.IsNullOrEmpty(SensorIds)) {
        // Guid.Parse throws FormatException on any malformed item, including the empty entry left
        // by a trailing comma.
        var sidsExpr = SensorIds.Split(',').Select(m => Guid.Parse(m)).Select(m => (Expression<Func<IssueReturnRecord, bool>>)(s => s.AssetId == m));
        expressions.Add(sidsExpr.Or());
      }

      if (!string.IsNullOrEmpty(UserIds)) {
        var uidsExpr = UserIds.Split(',').Select(m => Guid.Parse(m)).Select(m => (Expression<Func<IssueReturnRecord, bool>>)(s => s.UserId == m));
        expressions.Add(uidsExpr.Or());
      }

      if (!string.IsNullOrEmpty(ActivityIds)) {
        var aidsExpr = ActivityIds.Split(',').Select(m => Guid.Parse(m)).Select(m => (Expression<Func<IssueReturnRecord, bool>>)(s => s.ActivityId == m));
        expressions.Add(aidsExpr.Or());
      }

      if (!string.IsNullOrEmpty(ZoneIds)) {
        var zidsExpr = ZoneIds.Split(',').Select(m => Guid.Parse(m)).Select(m => (Expression<Func<IssueReturnRecord, bool>>)(s => s.ZoneId == m));
        expressions.Add(zidsExpr.Or());
      }

      if (From != null) {
        // The bound is copied into a local first, so the expression holds a fixed value and not a
        // reference back to this filter.
        DateTime from = From.Value;
        // A record passes if either its issued or its returned date is at or after From.
        expressions.Add(m => (m.DateIssued.HasValue && m.DateIssued >= from) || (m.DateReturned.HasValue && m.DateReturned.Value >= from));
      }

      if (To != null) {
        // Adding a day makes To cover all of that day. For example, To at midnight becomes the
        // next midnight, used as an exclusive bound. If To carries a time of day, the bound moves
        // by that time too.
        DateTime to = To.Value.AddDays(1);
        expressions.Add(m => (m.DateIssued.HasValue && m.DateIssued < to) || (m.DateReturned.HasValue && m.DateReturned.Value < to));
      }

      // With no filters set, the predicate lets every record through.
      return expressions.Any() ? expressions.And() : m => true;
    }

    #endregion
  }
}
