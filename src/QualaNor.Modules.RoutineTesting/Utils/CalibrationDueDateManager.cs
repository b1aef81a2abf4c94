/*
 * Recalculates an asset's stored calibration due date and saves it. The date is the earliest
 * scheduled date among calibration entries in the routine test schedule that belong to the asset,
 * or to any asset whose probe it is. UpdateCalibrationDueDate finds the asset by ID, then updates
 * the asset and its probe, if it has one. The instance owns the context passed in and disposes it.
 */
namespace QualaNor.Modules.RoutineTesting.Utils;

using QualaNor.Core.Database;
using QualaNor.Core.DbModels.Abstract;
using QualaNor.Core.DbModels.OwnedTypes;
using QualaNor.Core.DbModels.RoutineTesting;
using QualaNor.Core.Services;
using System.Data;
using System.Linq.Expressions;


public class CalibrationDueDateManager : IDisposable
{
    private readonly CoreDbContext dbContext;

    public CalibrationDueDateManager(CoreDbContext dbContext)
    {
        this.dbContext = dbContext;
    }


    public void Dispose()
        => this.dbContext.Dispose();


    public void UpdateCalibrationDueDate(Guid updatedAssetID)
    {
        // An ID with no matching asset is ignored without error.
        var updatedAsset = this.dbContext.Assets.FirstOrDefault(m => m.ID == updatedAssetID);
        if (updatedAsset is not null)
        {
            this.UpdateAssetCalibrationDueDate(updatedAsset);
        }
    }


    private void UpdateAssetCalibrationDueDate(Asset asset)
    {
        asset.CalculatedCalibrationDueDate = this.CalculateCalibrationDueDate(asset);

        // If this asset has a probe, we also need to update the calibration due date of that probe
        if (asset.ProbeId.HasValue)
        {
            var probe = this.dbContext.Assets.SingleOrDefault(m => m.ID == asset.ProbeId.Value);
            if (probe is not null)
            {
                probe.CalculatedCalibrationDueDate = this.CalculateCalibrationDueDate(probe);
            }
        }

        // One save persists both the asset and its probe.
        this.dbContext.SaveChanges();
    }


    private DateTimeOffset? CalculateCalibrationDueDate(Asset asset)
    {
        // Entries without a scheduled date are skipped. The result is null when nothing matches,
        // which clears the stored due date.
        return this.dbContext.RoutineTestSchedule
            .Where(m => m.ScheduledDate.HasValue)
            .Where(m => m.RoutineTestDefinition is CalibrationDefinition)
            .Where(m => m.AssetId == asset.ID || m.Asset.ProbeId == asset.ID)
            .OrderBy(m => m.ScheduledDate!.Value)
            .Select(m => m.ScheduledDate)
            .FirstOrDefault();
    }
}
