/*
 * Works out expiry dates for passed routine test results. The base date is the result's timestamp
 * plus the definition's interval, moved forward when the test was an early renewal. For
 * radioactive sources the date is also clamped to working life periods and capped at the source's
 * effective expiry date. GetExpiryDate is the entry point: it loads the definition if needed and
 * picks the asset or the source path. RecalculateRoutineTestResultExpiryDates applies it to one
 * source's passed results for one definition. It changes tracked entities but never saves them.
 */
namespace QualaNor.Modules.RoutineTesting.Utils;

using Sylenix.Linq;
using Microsoft.EntityFrameworkCore;
using QualaNor.Core.Database;
using QualaNor.Core.DbModels;
using QualaNor.Core.DbModels.OwnedTypes;
using QualaNor.Core.DbModels.RoutineTesting;
using QualaNor.Core.DbModels.RoutineTesting.Abstractions;
using System.Diagnostics.CodeAnalysis;


public class RoutineTestExpiryDateCalculator
{
    private readonly CoreDbContext db;


    public RoutineTestExpiryDateCalculator(CoreDbContext db)
    {
        this.db = db;
    }


    /// <summary>
    /// Recalculation happens only when the source has a working life extension. That extension's
    /// definition ID decides which results are recalculated.
    /// </summary>
    public void RecalculateRoutineTestResultExpiryDates(RadioactiveSource source)
    {
        // Only do work if there is a current working life extension
        if (
            this.db.RadioactiveSourceWorkingLifeExtensions
                .OrderByDescending(m => m.DateCreated)
                .Any(m => m.RadioactiveSourceId == source.ID, out var currentWorkingLifeExtension))
        {
            // Ascending timestamp order matters. The early-renewal check queries earlier results,
            // and the context returns already tracked instances, so a later result sees its
            // predecessor's recalculated expiry date.
            var results = this.db.RoutineTestResults
                .Where(m => m.AssetId == source.ID && m.State == RoutineTestResultState.Passed && m.RoutineTestDefinitionId == currentWorkingLifeExtension.RoutineTestDefinitionId)
                .OrderBy(m => m.Timestamp)
                .ToList();

            foreach (var result in results)
            {
                result.ExpiryDate = this.GetExpiryDate(result);
            }
        }
    }


    public DateTimeOffset? GetExpiryDate(RoutineTestResult routineTestResult)
    {
        // No expiry date for inconclusive, failed, or scheduled results
        if (routineTestResult.State != RoutineTestResultState.Passed)
        {
            return null;
        }

        // Make sure the routine test definition is loaded
        if (routineTestResult.RoutineTestDefinition is null)
        {
            // First throws if the definition ID has no matching row.
            routineTestResult.RoutineTestDefinition = this.db.RoutineTestDefinitions.First(m => m.ID == routineTestResult.RoutineTestDefinitionId);
        }

        // No expiry date if there's no interval
        if (routineTestResult.RoutineTestDefinition.Interval is null)
        {
            return null;
        }

        // The Include only loads extensions when the asset is a RadioactiveSource. A missing asset
        // throws with its ID.
        var asset =
            this.db.Assets
            .Include(m => ((RadioactiveSource)m).WorkingLifeExtensions)
            .FirstOrDefault(m => m.ID == routineTestResult.AssetId)
            ?? throw new NullReferenceException($"An asset with the ID '{routineTestResult.AssetId}' cannot be found.");

        var expiryDate = asset is RadioactiveSource radioactiveSource ?
            this.GetRadioactiveSourceExpiryDate(routineTestResult, radioactiveSource) :
            this.GetAssetExpiryDate(routineTestResult);
        return expiryDate;
    }


    private DateTimeOffset GetAssetExpiryDate(RoutineTestResult routineTestResult)
    {
        // GetExpiryDate loads the definition before calling this method.
        if (routineTestResult.RoutineTestDefinition is null)
        {
            throw new ArgumentException("The routine test definition must be loaded before calculating the expiry date.", nameof(routineTestResult));
        }

        var expiryDate = routineTestResult.Timestamp.AddInterval(routineTestResult.RoutineTestDefinition.Interval);

        // There's an early renewal period configured and we need to calculate whether or not this result falls into the early renewal period, so that we know
        // whether the result was performed early or late...
        if (routineTestResult.RoutineTestDefinition.EarlyRenewalPeriod is not null)
        {
            // Picks the latest earlier result for the same definition and asset, whatever its
            // state.
            var previousResult = this.db.RoutineTestResults
                .Where(r => r.ID != routineTestResult.ID && r.RoutineTestDefinitionId == routineTestResult.RoutineTestDefinitionId && r.AssetId == routineTestResult.AssetId && r.Timestamp < routineTestResult.Timestamp)
                .OrderBy(m => m.Timestamp)
                .LastOrDefault();

            if (previousResult is not null && previousResult.ExpiryDate.HasValue)
            {
                var previousExpiryDate = previousResult.ExpiryDate.Value;
                var renewalPeriodStartDate = previousExpiryDate.SubtractInterval(routineTestResult.RoutineTestDefinition.EarlyRenewalPeriod);

                // If this result was performed during the early renewal period, the new expiry date must be based on the expiry date of the
                // previous routine test result rather than the current date.
                var isEarlyRenewal = renewalPeriodStartDate < routineTestResult.Timestamp && routineTestResult.Timestamp < previousExpiryDate;
                if (isEarlyRenewal)
                {
                    expiryDate = previousExpiryDate.AddInterval(routineTestResult.RoutineTestDefinition.Interval);
                }
            }
        }

        return expiryDate;
    }


    private DateTimeOffset GetRadioactiveSourceExpiryDate(RoutineTestResult routineTestResult, RadioactiveSource radioactiveSource)
    {
        var expiryDate = this.GetAssetExpiryDate(routineTestResult);

        // The source's base life runs from manufacture to its base expiry and uses the
        // definition's interval.
        var baseWorkingLifePeriod = new WorkingLifePeriod()
        {
            StartDate = radioactiveSource.ManufactureDate,
            EndDate = radioactiveSource.BaseExpiryDate,
            Interval = routineTestResult.RoutineTestDefinition!.Interval
        };

        var workingLifePeriods = radioactiveSource.WorkingLifeExtensions
                .Select(m => new WorkingLifePeriod()
                {
                    StartDate = m.StartDate,
                    EndDate = m.EndDate,
                    Interval = m.Interval
                })
                .Append(baseWorkingLifePeriod);

        // Only periods ending after the result count, latest start first, so the base period
        // clamps last. Example: result at day 100, period starting at day 50 with a 90-day
        // interval: expiry is held within days 50 to 190.
        foreach (var workingLifePeriod in workingLifePeriods
            .Where(m => routineTestResult.Timestamp < m.EndDate)
            .OrderByDescending(m => m.StartDate))
        {
            var startDate = workingLifePeriod.StartDate;
            var endDate = routineTestResult.Timestamp.AddInterval(workingLifePeriod.Interval);
            if (startDate < endDate)
            {
                expiryDate = expiryDate.Clamp(startDate, endDate);
            }
        }

        // No calculated date may pass the source's effective expiry date.
        if (expiryDate > radioactiveSource.EffectiveExpiryDate)
        {
            return radioactiveSource.EffectiveExpiryDate;
        }

        return expiryDate;
    }


    /// <summary>
    /// Puts the base life and each extension into one shape so they are clamped the same way.
    /// </summary>
    private class WorkingLifePeriod
    {
        public DateTimeOffset StartDate { get; set; }
        public DateTimeOffset EndDate { get; set; }
        public DateTimeInterval Interval { get; set; } = null!;
    }
}
