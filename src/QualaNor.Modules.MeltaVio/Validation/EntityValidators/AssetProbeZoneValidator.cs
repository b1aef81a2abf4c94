/*
 * Rejects saving an asset and its linked probe while they sit in different zones.
 */
namespace QualaNor.Modules.MeltaVio.Validation.EntityValidators;

using Microsoft.EntityFrameworkCore;
using QualaNor.Core.DbModels.Abstract;
using QualaNor.Core.Database;
using QualaNor.Core.Database.Validation;
using QualaNor.Core.Database.Validation.EntityValidators.Abstractions;
using QualaNor.Modules.MeltaVio.Resources;
using Sylenix.Observable.Validation;

/// <summary>
/// Pairing works in both directions. An asset with a ProbeId is the source and its probe is the
/// target. An asset without a ProbeId is treated as a possible probe, and the asset pointing at it
/// becomes the source. The first conflicting pair throws, which stops validation for the remaining
/// entries.
/// </summary>
public class AssetProbeZoneValidator : EntityValidator<Asset>
{
    public override void Validate(CoreDbContext dbContext, DbValidationRequest validationRequest)
    {
        // Covers every state except Unchanged, so added, modified and deleted assets are all
        // checked. The list is materialized so that later Find and query calls, which can start
        // tracking more entities, don't alter the collection being looped over.
        IEnumerable<Asset> changedEntries = dbContext.ChangeTracker.Entries<Asset>()
            .Where(m => m.State != EntityState.Unchanged)
            .Select(m => m.Entity)
            .ToList();

        foreach (Asset entity in changedEntries)
        {
            Asset source;
            Asset target;

            if (entity.ProbeId != null)
            {
                source = entity;
                // The loaded navigation is used when available. Otherwise Find checks tracked
                // entities before going to the database.
                target = entity.Probe ?? dbContext.Assets.Find(entity.ProbeId);
            }
            else
            {
                target = entity;
                source = entity.LinkedAsset ?? dbContext.Assets.FirstOrDefault(m => m.ProbeId == entity.ID);
            }

            // An asset with no partner on either side has nothing to compare against.
            if (source == null || target == null)
                continue;

            // A missing zone on either side passes. Only two set zones that differ throw: source
            // zone 3 and target zone 5 raise the error, while zone 3 with no target zone does not.
            if (source.CurrentZoneId.HasValue)
            {
                if (target.CurrentZoneId.HasValue)
                {
                    if (source.CurrentZoneId.Value != target.CurrentZoneId.Value)
                    {
                        throw new ValidationException(
                            string.Format(LocalizedText.AssetProbeZoneValidator_ZoneConflict_ExceptionFormat,
                                source.GetDisplayName(), target.GetDisplayName()));
                    }
                }
            }
        }
    }
}
