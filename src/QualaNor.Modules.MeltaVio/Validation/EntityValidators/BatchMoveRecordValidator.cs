/*
 * Rejects added or modified batch move records that break movement rules, throwing a
 * ValidationException at the first problem found. Each record goes through checks in order: its
 * batch number must not be used by another live record in a different group, an issue must target
 * an offsite zone, every compulsory batch move rule stored in the database must pass, and none of
 * its assets may already sit in its target zone. Every check queries the database context, and the
 * records are checked one at a time.
 */
using System;
using System.Linq;
using Sylenix.Observable.EntityFramework.Extensions;
using Sylenix.Observable.Validation;
using Sylenix.Linq;
using Microsoft.Linq.Translations;
using QualaNor.Core.Database;
using QualaNor.Core.Database.Validation;
using QualaNor.Core.Database.Validation.EntityValidators.Abstractions;
using QualaNor.Core.DbModels;
using QualaNor.Core.DbModels.Abstract;
using QualaNor.Core.DbModels.MoveOperationRules;
using QualaNor.Core.Resources;

namespace QualaNor.Modules.MeltaVio.Validation.EntityValidators
{
    public class BatchMoveRecordValidator : EntityValidator<BatchMoveRecord>
    {
        #region Overrides of EntityValidator<BatchMoveRecord>

        /// <summary>
        /// Up to this many assets already in the zone are named in the message; from six onward,
        /// only their count is given.
        /// </summary>
        private const int ASSET_DISPLAY_LIMIT = 5;

        /// <inheritdoc />
        public override void Validate(CoreDbContext dbContext, DbValidationRequest validationRequest)
        {
            // Only entries that are added or report IsModified are checked, so records in any
            // other state are not checked here.
            var batchMoveOperations = validationRequest.Entries
                .Where(m => m.IsModified() || m.State == Microsoft.EntityFrameworkCore.EntityState.Added)
                .Select(m => m.Entity)
                .OfType<BatchMoveRecord>()
                .ToArray();

            // initial movement checks
            for (int i = 0; i < batchMoveOperations.Length; i++)
            {
                var batchMoveOperation = batchMoveOperations[i];

                // A batch number may repeat within one group but not across groups; the record's
                // own row is excluded by ID, and soft-deleted rows are ignored.
                if (dbContext.BatchMoveRecords.Any(m =>
                        m.ID != batchMoveOperation.ID && m.BatchNo == batchMoveOperation.BatchNo &&
                        m.GroupId != batchMoveOperation.GroupId && m.IsDeleted == false))
                {
                    throw new ValidationException(string.Format(LocalizedText.BatchMoveRecordValidator_ExceptionFormat_MoveOperationNotAllowed_MultipleGroupsWithSameBatchNumber, batchMoveOperation.BatchNo));
                }

                // An issue with no Zone loaded skips the offsite check entirely.
                if (batchMoveOperation.MoveType == Core.DbModels.MoveType.Issue && batchMoveOperation.Zone != null)
                {
                    if (batchMoveOperation.Zone.IsOffsite == false)
                    {
                        throw new ValidationException(LocalizedText.BatchMoveRecordValidator_Exception_IssueBatchMoveRecordZoneMustBeOffsite);
                    }
                }

                var relevantBatchMoveOperationRules = dbContext.MoveOperationRules.OfType<BatchMoveOperationRule>();
                // Rules with MoveType Any apply to every move type; others only to their own.
                // Only compulsory rules are checked, and the first failing one stops validation.
                foreach (var relevantBatchMoveOperationRule in relevantBatchMoveOperationRules.Where(m =>
                             m.IsCompulsory && (m.MoveType == Core.DbModels.MoveType.Any ||
                                                m.MoveType == batchMoveOperation.MoveType)))
                {
                    if (relevantBatchMoveOperationRule.Evaluate(batchMoveOperation) == false)
                    {
                        // When the broken rule is tied to an asset type, that type's display name
                        // is added to the message.
                        if (relevantBatchMoveOperationRule.AssetType != null)
                            throw new ValidationException(string.Format(LocalizedText.MoveValidator_ExceptionFormat_BreaksBatchMoveRuleWithSensorType, relevantBatchMoveOperationRule.Name, relevantBatchMoveOperationRule.AssetType.DisplayName));
                        else
                            throw new ValidationException(string.Format(LocalizedText.MoveValidator_ExceptionFormat_BreaksBatchMoveRuleNoSensorType, relevantBatchMoveOperationRule.Name));
                    }
                }

                // Collects the distinct assets named by this record's move records, then narrows
                // them to those whose current zone already equals the record's target zone.
                var assets = dbContext.Assets.Where(m =>
                    batchMoveOperation.MoveRecords.Select(m => m.AssetId).Distinct().Contains(m.ID));

                assets = assets.Where(m => m.CurrentMoveZoneId == (Guid?)(batchMoveOperation.ZoneId));

                // Sorting by serial number gives the listed names a stable order.
                assets = assets.OrderBy(m => m.SerialNo);
                
                // WithTranslations lets the computed FullName be expressed in the database query.
                var assetStrings = assets.Select(m => m.FullName)
                    .WithTranslations();

                // The count runs as its own query, and First or StringJoin below query again for
                // the names.
                var assetCount = assetStrings.Count();

                if (assetCount > 0)
                {
                    if (assetCount == 1)
                    {
                        // A single asset gets the singular message, with the zone filled into the
                        // format by its string form.
                        throw new ValidationException(string.Format(LocalizedText.BatchMoveRecordValidator_ExceptionFormat_AssetAlreadyAtLocation, assetStrings.First(), batchMoveOperation.Zone));
                    }
                    else if (assetCount <= ASSET_DISPLAY_LIMIT)
                    {
                        throw new ValidationException(string.Format(LocalizedText.BatchMoveRecordValidator_ExceptionFormat_AssetsAlreadyAtLocation_List, assetStrings.StringJoin(", ", " & "), batchMoveOperation.Zone));
                    }
                    else
                    {
                        // For more than ASSET_DISPLAY_LIMIT assets, for example 6, the message
                        // gives just 6 and the zone.
                        throw new ValidationException(string.Format(LocalizedText.BatchMoveRecordValidator_ExceptionFormat_AssetsAlreadyAtLocation_Count, assetCount, batchMoveOperation.Zone));
                    }
                    
                }
            }
        }

        #endregion
    }
}
