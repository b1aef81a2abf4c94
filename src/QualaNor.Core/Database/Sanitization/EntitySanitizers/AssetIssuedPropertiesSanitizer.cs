/*
 * Keeps an asset's issued-state fields (issue zone, current user, issue date, issue-return
 * activity and IsIssued) in step with pending issue/return records that have both DateIssued and
 * AssetId. For each such record, it finds the newest other saved record for the asset that is
 * still open, meaning issued and not returned. It then decides which record now holds the asset
 * and writes that record's fields to the asset, and recursively to the asset reached through
 * ProbeId.
 */
using Microsoft.EntityFrameworkCore;
using QualaNor.Core.Database.Sanitization.EntitySanitizers.Interfaces;
using QualaNor.Core.DbModels;
using QualaNor.Core.DbModels.Abstract;
using System;
using System.Linq;

namespace QualaNor.Core.Database.Sanitization.EntitySanitizers
{
   public class AssetIssuedPropertiesSanitizer : IEntitySanitizer
   {
      public void Sanitize(CoreDbContext dbContext, SaveRequest saveRequest)
      {
         // Records in the Unchanged state are skipped; added, modified and deleted records are all
         // processed.
         var issueReturnRecords = dbContext.ChangeTracker.Entries<IssueReturnRecord>().Where(m => m.State != EntityState.Unchanged).Select(m => m.Entity);
         foreach (var issueReturnRecord in issueReturnRecords)
         {
            if (issueReturnRecord.DateIssued != null)
            {
               if (issueReturnRecord.AssetId != null)
                  UpdateAssetIssuedProperties(issueReturnRecord, dbContext);
            }
         }
      }

      private void UpdateAssetIssuedProperties(IssueReturnRecord issueReturnRecord, CoreDbContext dbContext)
      {
         Asset asset = issueReturnRecord.Asset ?? dbContext.Assets.Find(issueReturnRecord.AssetId);
         if (asset != null)
         {
            // FirstOrDefault with a predicate returns the open record with the latest DateIssued,
            // ignoring closed ones, so the records sorted ahead of it do not matter.
            var lastIssuedReturnRecord = dbContext.IssueReturnRecords.Where(m => m.AssetId == asset.ID && m.ID != issueReturnRecord.ID)
            .OrderByDescending(m => m.DateIssued)
            .ThenByDescending(m => m.DateReturned)
            .FirstOrDefault(m => m.DateIssued != null && m.DateReturned == null);

            bool isIssued;
            IssueReturnRecord lastInstrumentMoveRecord;
            // A record being deleted is treated like a returned one: it can no longer hold the
            // asset.
            bool isDeleted = dbContext.Entry(issueReturnRecord).State == EntityState.Deleted;

            // With no other open record, the asset counts as issued only while this record is
            // itself unreturned and not deleted, and a returned or deleted record clears the holder fields.
            if (lastIssuedReturnRecord == null)
            {
               if (issueReturnRecord.DateReturned == null && !isDeleted)
               {
                  isIssued = true;
                  lastInstrumentMoveRecord = issueReturnRecord;
               }
               else
               {
                  isIssued = false;
                  lastInstrumentMoveRecord = null;
               }
            }
            else
            {
               // Another open record exists, so the asset stays issued whatever this record's own
               // state is.
               isIssued = true;
               // Example: a saved open record issued on day 1 and this unreturned record issued on
               // day 3 make this record the holder. If both were issued on the same date, the
               // strict > leaves the saved record as holder.
               if (issueReturnRecord.DateReturned == null && !isDeleted)
               {
                  //Since this return is either not returned or if it is returned, the last issued row is actualy returned
                  if (issueReturnRecord.DateIssued.Value > lastIssuedReturnRecord.DateIssued.Value)
                     lastInstrumentMoveRecord = issueReturnRecord;
                  else
                     lastInstrumentMoveRecord = lastIssuedReturnRecord;
               }
               else
                  lastInstrumentMoveRecord = lastIssuedReturnRecord;
            }
            UpdateProperties(asset, dbContext, isIssued, lastInstrumentMoveRecord);
         }
      }

      /// <summary>
      /// A null record clears the zone, user, date and activity to null while IsIssued is still set
      /// from the flag.
      /// </summary>
      private void UpdateProperties(Asset asset, CoreDbContext dbContext, bool isIssued, IssueReturnRecord issueReturnRecord = null)
      {
         asset.CurrentIssueZoneId = issueReturnRecord?.ZoneId;
         asset.CurrentUserId = issueReturnRecord?.UserId;
         asset.DateIssued = issueReturnRecord?.DateIssued;
         asset.CurrentIssueReturnActivityId = issueReturnRecord?.ActivityId;
         asset.IsIssued = isIssued;
         if (asset.ProbeId != null)
         {
            // A ProbeId that matches no asset throws InvalidOperationException, which aborts this
            // sanitize pass.
            var probe = asset.Probe ?? dbContext.Assets.Find(asset.ProbeId) ?? throw new InvalidOperationException($"Unable to find item of type '{typeof(Asset).Name}' with {nameof(Asset.ID)} '{asset.ProbeId}'.");
            UpdateProperties(probe, dbContext, isIssued, issueReturnRecord);

         }
      }
   }
}
