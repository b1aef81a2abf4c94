namespace QualaNor.Modules.RoutineTesting.Utils;

using QualaNor.Core.Authentication;
using QualaNor.Core.Database;
using QualaNor.Core.DbModels;
using QualaNor.Core.DbModels.Abstract;
using QualaNor.Core.DbModels.RoutineTesting;
using QualaNor.Core.DbModels.RoutineTesting.Abstractions;
using QualaNor.Observable.Models;
using Sylenix.Observable.EntityFramework;
using Sylenix.Observable.EventArguments;


/// <summary>
/// Monitors the database for calibration schedules and calibration results, updating the due dates of the assets as appropriate.
/// </summary>
public class CalibrationDueDateMonitor : IDisposable
{
    /// <summary>
    /// Subscribes to a static event, so the instance stays reachable and keeps handling saves until
    /// disposed.
    /// </summary>
    public CalibrationDueDateMonitor()
    {
        EfObservableDbTracker.SavedChanges += ObservableDbTracker_SavedChanges;
    }


    public void Dispose()
        => EfObservableDbTracker.SavedChanges -= ObservableDbTracker_SavedChanges;


    /// <summary>
    /// Witness data changes and update the calibration due dates of the assets that are affected by the changes.
    /// </summary>
    private void ObservableDbTracker_SavedChanges(object? sender, SavedChangesEventArgs e)
    {
        // Works in its own full-access context rather than the one that raised the event. That
        // context is disposed when the handler returns.
        var dbContext = new CoreDbContext(AuthContext.FullSystemAccess);
        using var manager = new CalibrationDueDateManager(dbContext);

        // Calibration definitions have been added or changed
        var changedDefinitions = e.AllChangedEntities
            .OfType<CalibrationDefinition>();

        // A definition applies to the assets of the asset types linked to it.
        if (changedDefinitions.Any())
        {
            foreach (var definition in changedDefinitions)
            {
                var assetIds = dbContext.AssetTypeRoutineTestDefinitionRelationships
                    .Where(m => m.RoutineTestDefinitionId == definition.ID)
                    .Join(dbContext.Assets, m => m.AssetTypeId, m => m.AssetTypeId, (relationship, asset) => asset.ID)
                    .ToArray();

                foreach (var assetId in assetIds)
                {
                    manager.UpdateCalibrationDueDate(assetId);
                }
            }
        }

        // Calibration results have been added or changed
        var changedResults = e.AllChangedEntities
            .OfType<CalibrationResult>();

        if (changedResults.Any())
        {
            foreach (var result in changedResults)
            {
                // A result updates the due date of the asset it belongs to.
                manager.UpdateCalibrationDueDate(result.AssetId);
            }
        }

        // Assets have been added or changed
        var changedAssets = e.AllChangedEntities
            .OfType<Asset>();

        if (changedAssets.Any())
        {
            foreach (var asset in changedAssets)
            {
                // The manager saves once per ID here, so one incoming save can lead to several
                // further saves.
                manager.UpdateCalibrationDueDate(asset.ID);
            }
        }
    }
}
