using System.Linq.Expressions;
using Sylenix.Linq;
using Microsoft.EntityFrameworkCore;
using QualaNor.Core.Classes.Extensions;
using QualaNor.Core.DbModels;

namespace QualaNor.Modules.IssueReturn.Extensions;

/// <summary>
/// Rolls dose adjustments into per-user daily, monthly, yearly and five-year DosePeriodSummary
/// rows, and reads the summary matching a dose limit's period. Quarterly totals are never stored;
/// they are summed from monthly rows on each read. Every lookup checks the tracked Local set before
/// the database, so rows added earlier in the same context are found and not added twice.
/// </summary>
public static class DosePeriodSummaryExtensions
{
    /// <summary>
    /// Local server date, not UTC. Daily rows are compared against this value, so a daily summary
    /// rolls over at local midnight.
    /// </summary>
    static DateOnly Today => DateOnly.FromDateTime(DateTimeOffset.Now.LocalDateTime);


    /// <summary>
    /// Adds the adjustments onto tracked summaries without saving; the caller must call
    /// SaveChanges. Running it twice with the same adjustments counts them twice. Adjustments may
    /// be negative, and a group whose totals net to zero is dropped at every level.
    /// </summary>
    public static void UpdateDoseSummaries(this DbSet<DosePeriodSummary> dosePeriodSummaries, IEnumerable<DoseSummaryAdjustment> doseSummaryAdjustments)
    {
        // -----------------------------------
        // Group dose adjustments by user first
        // -----------------------------------
        var userAdjustmentGroups = doseSummaryAdjustments.GroupBy(m => m.UserId);

        // Throws when an adjustment has a null UserId, because the group key's Value is read
        // directly.
        foreach (var userAdjustmentGroup in userAdjustmentGroups)
        {
            // This is a user id.
            Guid userId = userAdjustmentGroup.Key!.Value;

            // -----------------------------------
            // 1. Calculate daily summaries
            // -----------------------------------
            var dailyTotals = userAdjustmentGroup
                .GroupBy(g => g.Date)
                .Select(group => (PeriodDate: group.Key,
                                  TotalHp10: group.Sum(dsa => dsa.Hp10Dose),
                                  TotalHp07: group.Sum(dsa => dsa.Hp07Dose)))
                .Where(m => m.TotalHp10 != 0 || m.TotalHp07 != 0) // If dose was returned, it still needs to be added as to get counted as the latest summary
                .ToArray();

            // --------------------------------------------------------
            // 2. Calculate monthly summaries by summing daily summaries
            // --------------------------------------------------------
            var monthlyTotals = dailyTotals
                .GroupBy(g => g.PeriodDate.GetStartOfMonth())
                .Select(group => (PeriodDate: group.Key,
                                  TotalHp10: group.Sum(dsa => dsa.TotalHp10),
                                  TotalHp07: group.Sum(dsa => dsa.TotalHp07)))
               .Where(m => m.TotalHp10 != 0 || m.TotalHp07 != 0) // If dose was returned, it still needs to be added as to get counted as the latest summary
               .ToArray();

            // --------------------------------------------------------
            // 3. Calculate yearly summaries by summing monthly summaries
            // --------------------------------------------------------
            var yearlyTotals = monthlyTotals
                .GroupBy(g => g.PeriodDate.GetStartOfYear())
                .Select(group => (PeriodDate: group.Key,
                                  TotalHp10: group.Sum(dsa => dsa.TotalHp10),
                                  TotalHp07: group.Sum(dsa => dsa.TotalHp07)))
                .Where(m => m.TotalHp10 != 0 || m.TotalHp07 != 0) // If dose was returned, it still needs to be added as to get counted as the latest summary
                .ToArray();

            // ------------------------------------
            // Create daily summary for the today's
            // date only
            // ------------------------------------
            if (dailyTotals.Any(day => day.PeriodDate == Today, out var todaysSummary))
            {
                // Only an adjustment dated today touches the single daily row per user.
                // Adjustments for earlier days still reach the month, year and five-year totals.
                var dailySummary = dosePeriodSummaries.GetAddOrUpdateDailySummary(userId);

                // Added onto the existing value. GetAddOrUpdateDailySummary already zeroed a row
                // left over from an earlier day.
                dailySummary.Hp10Dose += todaysSummary.TotalHp10;
                dailySummary.Hp07Dose += todaysSummary.TotalHp07;
            }

            // ---------------------------------------------
            // Add/update monthly summaries for each user
            // ---------------------------------------------
            foreach (var monthlyData in monthlyTotals)
            {
                // Months are built only from dailyTotals that survived the zero filter, so a day
                // netting to zero adds nothing here.
                var monthlySummary = dosePeriodSummaries.GetOrAddMonthlySummary(monthlyData.PeriodDate, userId);

                monthlySummary.Hp10Dose += monthlyData.TotalHp10;
                monthlySummary.Hp07Dose += monthlyData.TotalHp07;
            }

            // -------------------------------------------
            // 5. Add/update yearly summaries for each user
            // -------------------------------------------
            foreach (var yearlyData in yearlyTotals)
            {
                // Yearly summaries
                var yearlySummary = dosePeriodSummaries.GetOrAddYearlySummary(yearlyData.PeriodDate, userId);
                // Yearly rows accumulate the same way monthly ones do; the amount is a delta and
                // never replaces the stored total.
                yearlySummary.Hp10Dose += yearlyData.TotalHp10;
                yearlySummary.Hp07Dose += yearlyData.TotalHp07;
                
                // Five-year summaries, relies on yearly data
                for (int i = 0; i < 5; i++)
                {
                    // A five-year row is keyed by the year its window starts and covers that year
                    // plus the next four. A dose in 2024 therefore goes into the rows starting
                    // 2024, 2023, 2022, 2021 and 2020, and each row ends up holding a rolling
                    // five-year sum.
                    var fiveYearDate = yearlyData.PeriodDate.AddYears(-i);
                    // Missing window rows are created here, so a single year's dose can add up to
                    // five new tracked rows.
                    var fiveYearSummary = dosePeriodSummaries.GetOrAddFiveYearSummary(fiveYearDate, userId);

                    // The full yearly delta goes into every overlapping window.
                    fiveYearSummary.Hp10Dose += yearlyData.TotalHp10;
                    fiveYearSummary.Hp07Dose += yearlyData.TotalHp07;
                }
            }
        }

    }


    #region Get Summaries

    /// <summary>
    /// Returns the summary for the limit's period that contains dateTimeOffset. Daily ignores
    /// dateTimeOffset and always means today. Unknown periods throw NotSupportedException. An
    /// "OrEmpty" result may be a new untracked entity, so mutating it does not persist anything.
    /// </summary>
    public static DosePeriodSummary GetDosePeriodSummaryOrEmpty(
        this DbSet<DosePeriodSummary> dosePeriodSummaries,
        DoseLimit doseLimit,
        DateTimeOffset dateTimeOffset,
        Guid userId)
    {
        // Quarterly is computed from monthly rows and never looked up, because no quarterly rows
        // are written.
        DosePeriodSummary summary = doseLimit.Period switch
        {
            DoseLimitPeriod.Yearly => dosePeriodSummaries.GetYearlySummaryOrEmpty(dateTimeOffset, userId),
            DoseLimitPeriod.Quarterly => dosePeriodSummaries.CreateQuarterlySummaryOrEmpty(dateTimeOffset, userId),
            DoseLimitPeriod.Monthly => dosePeriodSummaries.GetMonthlySummaryOrEmpty(dateTimeOffset, userId),
            DoseLimitPeriod.Daily => dosePeriodSummaries.GetDailySummaryOrEmpty(userId),
            _ => throw new NotSupportedException($"A dose limit with a period '{doseLimit.Period}' is not supported."),
        };

        return summary;
    }

    #region Daily

    /// <summary>
    /// Get daily summary
    /// Note, this method will return summary regardless of summary date.
    /// </summary>
    public static DosePeriodSummary? GetDailySummary(this DbSet<DosePeriodSummary> dosePeriodSummaries, Guid userId)
    {
        // Matches on type and user only, since each user is expected to have one daily row that is
        // reused each day.
        Expression<Func<DosePeriodSummary, bool>> filter =
            m => m.PeriodType == DosePeriodType.Daily
            && m.UserId == userId;

        // The filter is compiled for the in-memory Local set, and the expression form is passed to
        // the database query. Both must keep the same conditions.
        var summary = dosePeriodSummaries.Local.FirstOrDefault(filter.Compile())
         ?? dosePeriodSummaries.FirstOrDefault(filter);

        return summary;
    }

    /// <summary>
    /// Get daily summary, returns a completely new and empty one if
    /// the existing summary is not today's date.
    /// </summary>
    public static DosePeriodSummary GetDailySummaryOrEmpty(this DbSet<DosePeriodSummary> dosePeriodSummaries, Guid userId)
    {
        var summary = dosePeriodSummaries.GetDailySummary(userId);

        // A stored row from an earlier day counts as zero dose for today. The stored row is left
        // unchanged.
        if (summary == null || summary.PeriodStartDate != Today)
        {
            summary = new()
            {
                PeriodStartDate = Today,
                PeriodType = DosePeriodType.Daily,
                UserId = userId
            };
        }

        return summary;
    }

    /// <summary>
    /// Get daily summary, if none exists a new one is created and tracked,
    /// if the daily summary's date is not today, it's reset and rolled over to today.
    /// </summary>
    public static DosePeriodSummary GetAddOrUpdateDailySummary(this DbSet<DosePeriodSummary> dosePeriodSummaries, Guid userId)
    {
        // Find current summary
        var summary = dosePeriodSummaries.GetDailySummary(userId);

        // If no summary exists
        if (summary == null)
        {
            summary = new()
            {
                PeriodStartDate = Today,
                PeriodType = DosePeriodType.Daily,
                UserId = userId
            };

            // Added only when missing. An existing row is reused and its date moved forward.
            dosePeriodSummaries.Add(summary);
        }
        // If daily summary expired, reset it for today
        else if (summary.PeriodStartDate != Today)
        {
            // Yesterday's totals are discarded here. Only the month and higher rows keep that
            // history.
            summary.PeriodStartDate = Today;
            summary.Hp07Dose = 0;
            summary.Hp10Dose = 0;
        }

        return summary;
    }

    #endregion

    #region Monthly

    /// <summary>
    /// Get monthly summary
    /// </summary>
    public static DosePeriodSummary? GetMonthlySummary(this DbSet<DosePeriodSummary> dosePeriodSummaries, DateOnly periodDate, Guid userId)
    {
        // Matches on month and year rather than exact start date, so any periodDate inside the
        // month finds the row.
        Expression<Func<DosePeriodSummary, bool>> filter =
            m => m.PeriodStartDate.Month == periodDate.Month
              && m.PeriodStartDate.Year == periodDate.Year
              && m.PeriodType == DosePeriodType.Monthly
              && m.UserId == userId;

        // Checking Local first means a row added earlier in this context is found before it is
        // saved.
        var summary = dosePeriodSummaries.Local.FirstOrDefault(filter.Compile())
         ?? dosePeriodSummaries.FirstOrDefault(filter);

        return summary;
    }

    /// <summary>
    /// See <see cref="GetMonthlySummary(DbSet{DosePeriodSummary}, DateOnly, Guid)"/>
    /// </summary>
    public static DosePeriodSummary? GetMonthlySummary(this DbSet<DosePeriodSummary> dosePeriodSummaries, DateTimeOffset dateTimeOffset, Guid userId)
        => dosePeriodSummaries.GetMonthlySummary(DateOnly.FromDateTime(dateTimeOffset.LocalDateTime), userId);

    public static DosePeriodSummary GetMonthlySummaryOrEmpty(
        this DbSet<DosePeriodSummary> dosePeriodSummaries,
        DateOnly periodDate,
        Guid userId)
    {
        var summary = dosePeriodSummaries.GetMonthlySummary(periodDate, userId);

        summary = summary ?? new DosePeriodSummary()
        {
            UserId = userId,
            PeriodStartDate = periodDate.GetStartOfMonth(),
            PeriodType = DosePeriodType.Monthly,
        };

        return summary;
    }

    public static DosePeriodSummary GetMonthlySummaryOrEmpty(
        this DbSet<DosePeriodSummary> dosePeriodSummaries,
        DateTimeOffset dateTimeOffset,
        Guid userId)
        => dosePeriodSummaries.GetMonthlySummaryOrEmpty(DateOnly.FromDateTime(dateTimeOffset.LocalDateTime), userId);

    /// <summary>
    /// Get monthly summary, create and track a new one if no summary exists for the given month
    /// </summary>
    public static DosePeriodSummary GetOrAddMonthlySummary(this DbSet<DosePeriodSummary> dosePeriodSummaries, DateOnly periodDate, Guid userId)
    {
        // Find current summary
        var summary = dosePeriodSummaries.GetMonthlySummary(periodDate, userId);

        // If no summary exists
        if (summary == null)
        {
            // Stored with the first of the month as its start date, which is what the GetOrAdd and
            // lookup pairs expect.
            summary = new()
            {
                UserId = userId,
                PeriodStartDate = periodDate.GetStartOfMonth(),
                PeriodType = DosePeriodType.Monthly,
            };

            dosePeriodSummaries.Add(summary);
        }

        return summary;
    }

    #endregion

    #region Quarterly

    /// <summary>
    /// Get quarterly summary, creates it on the fly by summing up monthly summaries...
    /// </summary>
    public static DosePeriodSummary CreateQuarterlySummaryOrEmpty(
        this DbSet<DosePeriodSummary> dosePeriodSummaries,
        DateOnly periodDate,
        Guid userId)
    {
        var summary = dosePeriodSummaries.CreateQuarterlySummary(periodDate, userId);

        summary = summary ?? new DosePeriodSummary()
        {
            UserId = userId,
            PeriodStartDate = periodDate.GetStartOfQuarter(),
            PeriodType = DosePeriodType.Quarterly,
        };

        return summary;
    }

    /// <summary>
    /// Get quarterly summary, creates it on the fly by summing up monthly summaries...
    /// </summary>
    public static DosePeriodSummary CreateQuarterlySummaryOrEmpty(
        this DbSet<DosePeriodSummary> dosePeriodSummaries,
        DateTimeOffset dateTimeOffset,
        Guid userId)
        => dosePeriodSummaries.CreateQuarterlySummaryOrEmpty(DateOnly.FromDateTime(dateTimeOffset.LocalDateTime), userId);

    /// <summary>
    /// Get quarterly summary, creates it on the fly by summing up monthly summaries...
    /// </summary>
    public static DosePeriodSummary? CreateQuarterlySummary(this DbSet<DosePeriodSummary> dosePeriodSummaries, DateOnly periodDate, Guid userId)
    {
        var startOfQuarter = periodDate.GetStartOfQuarter();

        // Takes the three monthly rows of the quarter. startOfQuarter.Month is 1, 4, 7 or 10, so
        // Month + 3 never passes 13 and stays within the same year.
        Expression<Func<DosePeriodSummary, bool>> filter =
            m => m.UserId == userId
              && m.PeriodType == DosePeriodType.Monthly
              && m.PeriodStartDate.Year == startOfQuarter.Year
              && m.PeriodStartDate.Month >= startOfQuarter.Month
              && m.PeriodStartDate.Month < startOfQuarter.Month + 3;

        // Tracked rows come first because they may hold unsaved increments. Their IDs are excluded
        // from the database query so no month is counted twice.
        var localSummaries = dosePeriodSummaries.Local.Where(filter.Compile()).ToList();
        // Newly added rows may share a default ID, so this exclusion only targets rows that were
        // already persisted.
        var localSummaryIds = localSummaries.Select(m => m.ID).ToHashSet();

        // Deferred until the ToArray in the Concat, where it runs as one database query.
        var dbSummaries = dosePeriodSummaries
            .Where(filter)
            .Where(m => !localSummaryIds.Contains(m.ID));

        var summaries = localSummaries
            .Concat(dbSummaries)
            .ToArray();

        // Returns null when no month in the quarter has a row. The OrEmpty overloads turn that
        // into a zero summary.
        if (summaries.Length > 0)
        {
            // A new entity that is never added to the set, so it is not persisted.
            var quarterlyDoseSummary = new DosePeriodSummary()
            {
                UserId = userId,
                PeriodStartDate = startOfQuarter,
                PeriodType = DosePeriodType.Quarterly
            };

            quarterlyDoseSummary.Hp10Dose = summaries.Sum(m => m?.Hp10Dose ?? 0);
            quarterlyDoseSummary.Hp07Dose = summaries.Sum(m => m?.Hp07Dose ?? 0);

            return quarterlyDoseSummary;
        }

        return null;
    }

    /// <summary>
    /// See <see cref="CreateQuarterlySummary(DbSet{DosePeriodSummary}, DateOnly, Guid)"/>
    /// </summary>
    public static DosePeriodSummary? CreateQuarterlySummary(this DbSet<DosePeriodSummary> dosePeriodSummaries, DateTimeOffset dateTimeOffset, Guid userId)
        => dosePeriodSummaries.CreateQuarterlySummary(DateOnly.FromDateTime(dateTimeOffset.LocalDateTime), userId);

    #endregion

    #region Yearly

    /// <summary>
    /// Get yearly summary
    /// </summary>
    public static DosePeriodSummary? GetYearlySummary(this DbSet<DosePeriodSummary> dosePeriodSummaries, DateOnly periodDate, Guid userId)
    {
        // Matches any date in the year, and the row's start date is the first of January.
        Expression<Func<DosePeriodSummary, bool>> filter =
            m => m.PeriodStartDate.Year == periodDate.Year
              && m.PeriodType == DosePeriodType.Yearly
              && m.UserId == userId;

        var summary = dosePeriodSummaries.Local.FirstOrDefault(filter.Compile())
         ?? dosePeriodSummaries.FirstOrDefault(filter);

        return summary;
    }

    /// <summary>
    /// See <see cref="GetYearlySummary(DbSet{DosePeriodSummary}, DateOnly, Guid)"/>
    /// </summary>
    public static DosePeriodSummary? GetYearlySummary(this DbSet<DosePeriodSummary> dosePeriodSummaries, DateTimeOffset dateTimeOffset, Guid userId)
        => dosePeriodSummaries.GetYearlySummary(DateOnly.FromDateTime(dateTimeOffset.LocalDateTime), userId);

    public static DosePeriodSummary GetYearlySummaryOrEmpty(
        this DbSet<DosePeriodSummary> dosePeriodSummaries,
        DateOnly periodDate,
        Guid userId)
    {
        var summary = dosePeriodSummaries.GetYearlySummary(periodDate, userId);

        summary = summary ?? new DosePeriodSummary()
        {
            UserId = userId,
            PeriodStartDate = periodDate.GetStartOfYear(),
            PeriodType = DosePeriodType.Yearly,
        };

        return summary;
    }

    public static DosePeriodSummary GetYearlySummaryOrEmpty(
        this DbSet<DosePeriodSummary> dosePeriodSummaries,
        DateTimeOffset dateTimeOffset,
        Guid userId)
        => dosePeriodSummaries.GetYearlySummaryOrEmpty(DateOnly.FromDateTime(dateTimeOffset.LocalDateTime), userId);

    /// <summary>
    /// Get yearly summary, create and track a new one if no summary exists for the given year
    /// </summary>
    public static DosePeriodSummary GetOrAddYearlySummary(this DbSet<DosePeriodSummary> dosePeriodSummaries, DateOnly periodDate, Guid userId)
    {
        // Find current summary
        var summary = dosePeriodSummaries.GetYearlySummary(periodDate, userId);

        // If no summary exists
        if (summary == null)
        {
            summary = new()
            {
                UserId = userId,
                PeriodStartDate = periodDate.GetStartOfYear(),
                PeriodType = DosePeriodType.Yearly,
            };

            dosePeriodSummaries.Add(summary);
        }

        return summary;
    }

    #endregion

    #region Five Year

    /// <summary>
    /// Get 5 year summary
    /// </summary>
    public static DosePeriodSummary? GetFiveYearSummary(this DbSet<DosePeriodSummary> dosePeriodSummaries, DateOnly periodDate, Guid userId)
    {
        // Looked up by the window's start year. A window starting in year Y covers years Y through
        // Y+4.
        Expression<Func<DosePeriodSummary, bool>> filter =
            m => m.PeriodStartDate.Year == periodDate.Year
              && m.PeriodType == DosePeriodType.FiveYear
              && m.UserId == userId;

        var summary = dosePeriodSummaries.Local.FirstOrDefault(filter.Compile())
         ?? dosePeriodSummaries.FirstOrDefault(filter);

        return summary;
    }

    public static DosePeriodSummary GetFiveYearSummaryOrEmpty(
        this DbSet<DosePeriodSummary> dosePeriodSummaries,
        DateOnly periodDate,
        Guid userId)
    {
        var summary = dosePeriodSummaries.GetFiveYearSummary(periodDate, userId);

        // An empty five-year summary starts at the start of periodDate's year. This matches the
        // key GetOrAddFiveYearSummary uses, so a caller passing a window's start year reads that
        // window.
        summary = summary ?? new DosePeriodSummary()
        {
            UserId = userId,
            PeriodStartDate = periodDate.GetStartOfYear(),
            PeriodType = DosePeriodType.FiveYear,
        };

        return summary;
    }

    public static DosePeriodSummary GetFiveYearSummaryOrEmpty(
        this DbSet<DosePeriodSummary> dosePeriodSummaries,
        DateTimeOffset dateTimeOffset,
        Guid userId)
        => dosePeriodSummaries.GetFiveYearSummaryOrEmpty(DateOnly.FromDateTime(dateTimeOffset.LocalDateTime), userId);

    /// <summary>
    /// Get 5 yearly summary, create and track a new one if no summary exists for the given year
    /// </summary>
    public static DosePeriodSummary GetOrAddFiveYearSummary(this DbSet<DosePeriodSummary> dosePeriodSummaries, DateOnly periodDate, Guid userId)
    {
        // Find current summary
        var summary = dosePeriodSummaries.GetFiveYearSummary(periodDate, userId);

        // If no summary exists
        if (summary == null)
        {
            // Keyed on the window's start year. The caller picks which window this is by passing
            // the earlier start year.
            summary = new()
            {
                UserId = userId,
                PeriodStartDate = periodDate.GetStartOfYear(),
                PeriodType = DosePeriodType.FiveYear,
            };

            dosePeriodSummaries.Add(summary);
        }

        return summary;
    }

    #endregion

    #endregion
}
