/*
 * These are the database queries behind recomputing asset states. UpdateAssetsState turns routine
 * test definitions into the IDs of the assets whose types they apply to, adds the explicitly given
 * assets, and hands everything to UpdateAssetStates. For one batch, UpdateAssetStateBatch loads
 * per-asset flags and the asset's state relationships, then builds the routine test schedule of
 * the batch and its linked assets through GetSchedule. It then calls UpdateAssetStateInternal for
 * each asset. Asset and schedule reads are untracked, while the state relationships are loaded
 * tracked, and nothing here calls SaveChanges.
 */
using Microsoft.EntityFrameworkCore;
using QualaNor.Core.DbModels;
using QualaNor.Core.DbModels.RoutineTesting;
using QualaNor.Core.DbModels.RoutineTesting.Abstractions;
using System;
using System.Collections.Generic;
using System.Linq;

namespace QualaNor.Modules.RoutineTesting.Utils
{
    public partial class AssetStateManager
    {
        /// <summary>
        /// Recomputes the given assets and every asset whose type the given definitions apply to.
        /// Does not save changes to database.
        /// </summary>
        public void UpdateAssetsState(RoutineTestDefinition[] routineTestDefinitions, Guid[] assetIds, Guid[] managedStateIds = null)
        {
            // Only the IDs are kept, so that definitionIds.Contains can be translated into the
            // database query.
            var definitionIds = routineTestDefinitions.Select(m => m.ID).ToArray();
            // With no definitions, the database is not queried at all. Otherwise every asset whose
            // type has a relationship to any of the definitions is selected. Example: if
            // definition D1 is linked to asset type T, and assets A and B have type T, then both
            // IDs are returned.
            var definitionAssetIds = definitionIds.Length == 0
                ? Array.Empty<Guid>()
                : db.Assets
                    .Where(asset => db.AssetTypeRoutineTestDefinitionRelationships
                        .Any(relationship => relationship.AssetTypeId == asset.AssetTypeId && definitionIds.Contains(relationship.RoutineTestDefinitionId)))
                    .Select(m => m.ID)
                    .ToArray();

            // Concat keeps duplicates, so an asset that is passed directly and also matches
            // through its type appears twice in the sequence handed on. managedStateIds is passed
            // through unchanged and may be null.
            UpdateAssetStates(assetIds.Concat(definitionAssetIds), managedStateIds);
        }

        /// <summary>
        /// Loads the state flags and the routine test schedule of one batch of assets (and of the
        /// assets linked to them) and updates each asset's state relationships. Returns the IDs of
        /// the assets that were updated.
        /// </summary>
        private IEnumerable<Guid> UpdateAssetStateBatch(Guid[] assetIds, Guid[] originalManagedStateIds, IReadOnlyCollection<AssetState> assetStates)
        {
            // All flags are computed inside a single query. LinkedAssetPreventsUse and
            // ProbePreventsUse are true when the linked asset or probe has any state with
            // PreventsUse set. IDs that match no asset produce no info, so those assets are
            // neither updated nor returned.
            var assetStateInfos = db.Assets
                .AsNoTracking()
                .Where(m => assetIds.Contains(m.ID))
                .Select(m => new AssetStateInfo
                {
                    AssetId = m.ID,
                    LinkedAssetId = m.LinkedAsset != null ? m.LinkedAsset.ID : null,
                    LinkedAssetIsIssued = m.LinkedAsset != null && m.LinkedAsset.IsIssued,
                    IsIssued = m.IsIssued,
                    IsEnabled = m.IsEnabled,
                    IsProbe = m.AssetType.IsProbe,
                    IsProbeCalibrationDependant = m.AssetType.IsCalibrationDependant,
                    ProbeRequirement = m.AssetType.ProbeRequirement,
                    ProbeId = m.ProbeId,
                    LinkedAssetPreventsUse = m.LinkedAsset != null && m.LinkedAsset.States.Any(s => s.State.PreventsUse),
                    ProbePreventsUse = m.Probe != null && m.Probe.States.Any(s => s.State.PreventsUse),
                })
                .ToArray();

            // The relationships are tracked, so the ones no longer wanted can be removed.
            var relationships = db.AssetStateRelationships
                .Where(m => assetIds.Contains(m.AssetId))
                .ToArray();

            // Each asset gets its own relationships from the single array loaded above, and an
            // asset with none gets an empty array.
            foreach (var assetStateInfo in assetStateInfos)
            {
                assetStateInfo.AssetStateRelationships = relationships.Where(m => m.AssetId == assetStateInfo.AssetId).ToArray();
            }

            // Linked assets are added so that their schedule entries are loaded along with the
            // batch. Distinct stops an asset from being loaded twice when it is both in the batch
            // and linked from another asset in it.
            var scheduleAssetIds = assetIds
                .Concat(assetStateInfos.Where(m => m.LinkedAssetId != null).Select(m => m.LinkedAssetId.Value))
                .Distinct()
                .ToArray();

            var schedule = GetSchedule(scheduleAssetIds);

            foreach (var assetStateInfo in assetStateInfos)
            {
                // The same originalManagedStateIds, schedule and assetStates are shared by every
                // asset of the batch.
                UpdateAssetStateInternal(assetStateInfo, originalManagedStateIds, schedule, assetStates);
            }

            // Only assets found in the database are returned, which can be fewer than the IDs
            // requested.
            return assetStateInfos.Select(m => m.AssetId).ToArray();
        }

        /// <summary>
        /// One entry per asset and enabled routine test definition with a failure state that applies
        /// to the asset's type, carrying the asset's latest passed or failed result for it.
        /// </summary>
        private IReadOnlyCollection<AssetRoutineTestScheduleInfo> GetSchedule(Guid[] assetIds)
        {
            // Each asset is paired with every definition related to its type. Definitions that are
            // disabled or have no failure state are dropped. Only Passed and Failed results count
            // toward the latest result. Example: with Passed at t1, Failed at t2 and a result of
            // another state at t3, the latest counted result is the Failed one at t2, so IsFailed
            // is true.
            var schedule =
                from asset in db.Assets.AsNoTracking()
                where assetIds.Contains(asset.ID)
                from relationship in db.AssetTypeRoutineTestDefinitionRelationships.AsNoTracking()
                where relationship.AssetTypeId == asset.AssetTypeId
                let definition = relationship.RoutineTestDefinition
                where definition.IsEnabled && definition.FailureStateId != null
                let latestResult = db.RoutineTestResults
                    .Where(result => result.AssetId == asset.ID
                        && result.RoutineTestDefinitionId == definition.ID
                        && (result.State == RoutineTestResultState.Passed || result.State == RoutineTestResultState.Failed))
                    .OrderByDescending(result => result.Timestamp)
                    .FirstOrDefault()
                select new AssetRoutineTestScheduleInfo
                {
                    // Without a counted result, IsFailed is false and both ScheduledDate and
                    // Timestamp are null. ScheduledDate takes the latest result's ExpiryDate.
                    // MaintenanceServiceDefinitionId is set only for maintenance definitions.
                    AssetId = asset.ID,
                    RoutineTestDefinitionId = definition.ID,
                    FailureStateId = definition.FailureStateId.Value,
                    HasInterval = definition.Interval != null,
                    IsMaintenance = definition is MaintenanceDefinition,
                    IsService = definition is ServiceDefinition,
                    MaintenanceServiceDefinitionId = definition is MaintenanceDefinition ? ((MaintenanceDefinition)definition).ServiceDefinitionId : null,
                    ServiceHasMaintenanceDefinitions = definition is ServiceDefinition && ((ServiceDefinition)definition).MaintenanceDefinitions.Any(),
                    IsFailed = latestResult != null && latestResult.State == RoutineTestResultState.Failed,
                    ScheduledDate = latestResult != null ? latestResult.ExpiryDate : null,
                    Timestamp = latestResult != null ? latestResult.Timestamp : null,
                };

            // The query is materialized once, so callers can enumerate the schedule repeatedly
            // without further database round trips.
            return schedule.ToArray();
        }
    }
}
