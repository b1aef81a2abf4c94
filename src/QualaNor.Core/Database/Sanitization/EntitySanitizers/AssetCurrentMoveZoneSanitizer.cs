/*
 * For each added, modified or deleted instrument move record that has an asset, this recomputes
 * the asset's CurrentMoveZoneId from whichever move record is latest, ordered by batch issue
 * period and then batch creation time. Sanitize collects the pending records, and
 * UpdateAssetCurrentMoveZone compares each one with the newest other saved record for the same
 * asset. If the pending record wins and is not being deleted, its batch zone is copied to the
 * asset and to the asset it is paired with by ProbeId. Otherwise the asset falls back to the saved
 * record's zone, or to null when there is none.
 */
using Microsoft.EntityFrameworkCore;
using QualaNor.Core.Database.Sanitization.EntitySanitizers.Interfaces;
using QualaNor.Core.DbModels;
using QualaNor.Core.DbModels.Abstract;
using System;
using System.Linq;

namespace QualaNor.Core.Database.Sanitization.EntitySanitizers
{
    public class AssetCurrentMoveZoneSanitizer : IEntitySanitizer
    {
        public void Sanitize(CoreDbContext dbContext, SaveRequest saveRequest)
        {
            // Unchanged entries are skipped; the query is deferred and only runs when the foreach
            // enumerates it.
            var issueReturnRecords = dbContext.ChangeTracker.Entries<InstrumentMoveRecord>().Where(m => m.State != EntityState.Unchanged).Select(m => m.Entity);
            foreach(var issueReturnRecord in issueReturnRecords)
            {
                if (issueReturnRecord.AssetId != Guid.Empty)
                    UpdateAssetCurrentMoveZone(issueReturnRecord, dbContext);
            }
        }

        private void UpdateAssetCurrentMoveZone(InstrumentMoveRecord instrumentMoveRecord, CoreDbContext dbContext)
        {
            // The navigation property is used when it is loaded; Find checks tracked entities
            // before it queries. An asset that cannot be found is skipped.
            Asset asset = instrumentMoveRecord.Asset ?? dbContext.Assets.Find(instrumentMoveRecord.AssetId);
            if(asset != null)
            {
                // The current record's own ID is excluded so that its stored, pre-edit row cannot
                // compete with the pending version.
                var lastInstrumentMoveRecord = dbContext.InstrumentMoveRecords.Where(m => m.AssetId == asset.ID && m.ID != instrumentMoveRecord.ID)
               .OrderByDescending(m => m.BatchMoveRecord.IssuePeriod)
               .ThenByDescending(m => m.BatchMoveRecord.DateCreated)
               .Select(m => new { m.BatchMoveRecord.IssuePeriod, m.BatchMoveRecord.DateCreated, m.BatchMoveRecord.ZoneId })
               .FirstOrDefault();
                // A DateCreated still at MinValue counts as now, so an unsaved record wins ties
                // within its issue period: with the same period and a saved DateCreated of
                // yesterday, now ≥ yesterday.
                var currentInstrumentDateCreated = instrumentMoveRecord.BatchMoveRecord.DateCreated == DateTimeOffset.MinValue ? DateTimeOffset.UtcNow : instrumentMoveRecord.BatchMoveRecord.DateCreated;
                var isDeleted = dbContext.Entry(instrumentMoveRecord).State == EntityState.Deleted;
                // Because the comparison is >=, an exact tie on both keys also goes to the pending
                // record.
                if (!isDeleted && (lastInstrumentMoveRecord == null || instrumentMoveRecord.BatchMoveRecord.IssuePeriod > lastInstrumentMoveRecord.IssuePeriod
               || (instrumentMoveRecord.BatchMoveRecord.IssuePeriod == lastInstrumentMoveRecord.IssuePeriod && currentInstrumentDateCreated >= lastInstrumentMoveRecord.DateCreated)))
                {
                    if(asset.ProbeId != null)
                    {
                        var probe = asset.Probe ?? dbContext.Assets.Find(asset.ProbeId);
                        probe.CurrentMoveZoneId = instrumentMoveRecord.BatchMoveRecord.ZoneId;
                    }
                    else
                    {
                        // When the asset has no probe, it may itself be a probe, so this looks for
                        // the asset whose ProbeId points back at it.
                        var linkedAsset = asset.LinkedAsset ?? dbContext.Assets.FirstOrDefault(m => m.ProbeId == asset.ID);
                        if (linkedAsset != null)
                            linkedAsset.CurrentMoveZoneId = instrumentMoveRecord.BatchMoveRecord.ZoneId;
                    }
                    asset.CurrentMoveZoneId = instrumentMoveRecord.BatchMoveRecord.ZoneId;
                }
                else
                    asset.CurrentMoveZoneId = lastInstrumentMoveRecord?.ZoneId;
            }
        }
    }
}
