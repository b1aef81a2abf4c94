/*
 * Picks the next batch number for new batch move records and provides helpers that compute
 * calendar period boundaries. GetNextBatchNo starts from the most recently created record's
 * number, increments it through StringHelper.TryIncrement, and skips any value already stored. If
 * there are no records or the number cannot be incremented, it falls back to a configured or
 * caller-supplied initial value. The two range classes turn a date into the start of its year,
 * quarter, month or day, with the end set to the start of the following period.
 */
using QualaNor.Core.DbModels;
using QualaNor.Core.Database;
using QualaNor.Core.Options;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Options;

namespace QualaNor.Core.Classes
{
  public class BatchMoveRecordManager
  {
    private readonly CoreDbContext db;
    private readonly IOptions<BatchOptions> optionsAccessor;

    public BatchMoveRecordManager(CoreDbContext dbContext, IOptions<BatchOptions> optionsAccessor)
    {
      this.db = dbContext;
      this.optionsAccessor = optionsAccessor;
    }

    /// <summary>
    /// Gets the next available batch number using the definition for <see cref="BatchOptions.InitialBatchNumber"/>.
    /// </summary>
    /// <param name="defaultValue">An optional override for the initial batch number value.</param>
    /// <returns>The next appropriate batch number.</returns>
    public string GetNextBatchNo(string? defaultValue = null)
    {
      // An empty or null override counts as absent, so the configured InitialBatchNumber is used.
      var fallback = optionsAccessor.Value.InitialBatchNumber;
      var initial = string.IsNullOrEmpty(defaultValue) ? fallback : defaultValue;

      // The newest record is chosen by creation date, not by the highest number. This yields null
      // when the table is empty.
      var latest = db.BatchMoveRecords
        .OrderByDescending(b => b.DateCreated)
        .Select(b => b.BatchNo)
        .FirstOrDefault();

      // The initial value returned here is not checked against stored numbers.
      if (string.IsNullOrEmpty(latest) || !StringHelper.TryIncrement(latest, out var candidate))
      {
        return initial;
      }

      // A single existence query settles the common case before all numbers are loaded.
      if (!db.BatchMoveRecords.Any(b => b.BatchNo == candidate))
      {
        return candidate;
      }

      // All distinct numbers are loaded once, so the loop below runs in memory instead of querying
      // once per step.
      var existing = db.BatchMoveRecords
        .Select(b => b.BatchNo)
        .Distinct()
        .ToList();

      var candidates = new HashSet<string>(existing);
      // Keeps incrementing until an unused number is found, and gives up with the initial value if
      // an increment fails partway through.
      while (candidates.Contains(candidate))
      {
        if (!StringHelper.TryIncrement(candidate, out var next))
        {
          return initial;
        }

        candidate = next;
      }

      return candidate;
    }
  }


  public class DateTimeOffsetRange
  {
    public DateTimeOffsetRange() { }
    public DateTimeOffsetRange(DateTimeOffset? startDate, DateTimeOffset? endDate)
    {
      StartDate = startDate;
      EndDate = endDate;
    }
    public DateTimeOffset? StartDate { get; set; }
    public DateTimeOffset? EndDate { get; set; }

    public static DateTimeOffsetRange GetAnnualRange(DateTimeOffset date)
    {
      // Midnight on 1 January with offset zero, taken from the year as seen in the date's own
      // offset.
      var year = new DateTimeOffset(date.Year, 1, 1, 0, 0, 0, TimeSpan.Zero);
      return new DateTimeOffsetRange(year, year.AddYears(1));
    }
    public static DateTimeOffsetRange GetQuarterlyRange(DateTimeOffset date)
    {
      // Months map to quarters 1 to 4. For example, month 5 gives (5+2)/3 = 2, so the start month
      // is 2*3-2 = 4. Month 12 gives 14/3 = 4, so the start month is 10.
      var quarter = (date.Month + 2) / 3;
      var quarterStart = new DateTimeOffset(date.Year, ((quarter * 3) - 2), 1, 0, 0, 0, TimeSpan.Zero);
      return new DateTimeOffsetRange(quarterStart, quarterStart.AddMonths(3));
    }
    public static DateTimeOffsetRange GetMonthlyRange(DateTimeOffset date)
    {
      var month = new DateTimeOffset(date.Year, date.Month, 1, 0, 0, 0, TimeSpan.Zero);
      return new DateTimeOffsetRange(month, month.AddMonths(1));
    }
    public static DateTimeOffsetRange GetDailyRange(DateTimeOffset date)
    {
      // Only the calendar day in the input's offset is kept. For example, 23:00 at +02:00 on some
      // day becomes 00:00 at +00:00 on that same day.
      var day = new DateTimeOffset(date.Year, date.Month, date.Day, 0, 0, 0, TimeSpan.Zero);
      return new DateTimeOffsetRange(day, day.AddDays(1));
    }
  }


  public class DateTimeRange
  {
    public DateTime? StartDate { get; set; }
    public DateTime? EndDate { get; set; }

    public static DateTimeRange GetAnnualRange(DateTime date)
    {
      // These DateTime constructors produce values of Unspecified kind, whatever the kind of the
      // input.
      var year = new DateTime(date.Year, 1, 1, 0, 0, 0);
      return new DateTimeRange { StartDate = year, EndDate = year.AddYears(1) };
    }

    public static DateTimeRange GetQuarterlyRange(DateTime date)
    {
      var quarter = (date.Month + 2) / 3;
      var quarterStart = new DateTime(date.Year, ((quarter * 3) - 2), 1, 0, 0, 0);
      return new DateTimeRange { StartDate = quarterStart, EndDate = quarterStart.AddMonths(3) };
    }

    public static DateTimeRange GetMonthlyRange(DateTime date)
    {
      var month = new DateTime(date.Year, date.Month, 1, 0, 0, 0);
      return new DateTimeRange { StartDate = month, EndDate = month.AddMonths(1) };
    }

    public static DateTimeRange GetDailyRange(DateTime date)
    {
      var day = new DateTime(date.Year, date.Month, date.Day, 0, 0, 0);
      return new DateTimeRange { StartDate = day, EndDate = day.AddDays(1) };
    }
  }
}
