/*
 * Works out whether a routine test result passed or failed, and keeps each asset's set of state
 * relationships in line with its test schedule, its issue and enabled flags and its probe links.
 * GetState judges a finished result by comparing its field values with the failure conditions of
 * its definition. The public UpdateAsset overloads reduce their argument to asset ids and lead
 * into UpdateAssetStates. UpdateAssetStates loads every asset state once and passes the ids on in
 * chunks. UpdateAssetStateInternal works out the target state ids for one asset and stages
 * removals and additions on the shared context.
 */
using Microsoft.EntityFrameworkCore;
using QualaNor.Core.Database;
using QualaNor.Core.DbModels;
using QualaNor.Core.DbModels.Abstract;
using QualaNor.Core.DbModels.RoutineTesting;
using QualaNor.Core.DbModels.RoutineTesting.Abstractions;
using QualaNor.SensorTypes;
using QualaNor.SensorTypes.CustomFields;
using QualaNor.SensorTypes.CustomFields.Abstractions;
using System;
using System.Collections.Generic;
using System.Linq;

namespace QualaNor.Modules.RoutineTesting.Utils
{
    public partial class AssetStateManager
    {
        /// <summary>
        /// Every query and every staged change goes through this one context, so entities it tracks
        /// stay visible to later calls on the same instance.
        /// </summary>
        private readonly CoreDbContext db;

        public AssetStateManager(CoreDbContext dbContext)
        {
            db = dbContext;
        }

        /// <summary>
        /// An in-progress result stays in progress. Otherwise it fails when any non-deleted field
        /// of its definition holds a value equal to one of that field's failure conditions; fields
        /// with no value never fail it.
        /// </summary>
        public RoutineTestResultState GetState(RoutineTestResult routineTestResult)
        {
            var state = RoutineTestResultState.InProgress;
            if (routineTestResult.State != RoutineTestResultState.InProgress)
            {
                // First throws when no definition has the result's definition id. Failure
                // conditions are loaded eagerly here, so the check below runs in memory.
                var definition = db.RoutineTestDefinitions
                    .Include(m => m.RoutineTestFieldDefinitions.Where(n => !n.IsDeleted))
                    .ThenInclude(m => m.FailureConditions)
                    .First(m => m.ID == routineTestResult.RoutineTestDefinitionId);
                var hasFieldFailures = definition.RoutineTestFieldDefinitions.Any(fieldDefinition =>
                {
                    // When several values share a field definition id, only the first one is
                    // checked.
                    var fieldValue = routineTestResult.RoutineTestFieldValues
                        .FirstOrDefault(m => m.RoutineTestFieldDefinitionId == fieldDefinition.ID);
                    // One matching condition is enough: a field with conditions A and B whose
                    // value equals B makes the result Failed.
                    return fieldValue != null && fieldDefinition.FailureConditions.Any(failureCondition => fieldValue.CustomFieldValue.IsValueEqualTo(failureCondition));
                });
                // A definition with no non-deleted fields gives Passed.
                state = hasFieldFailures ? RoutineTestResultState.Failed : RoutineTestResultState.Passed;
            }
            return state;
        }

        public void UpdateAssetState(RoutineTestResult routineTestResult)
        {
            UpdateAssetState(routineTestResult.AssetId);
        }

        public void UpdateAllAssetStates(Guid[] managedStateIds)
        {
            // Ordering by name fixes the order in which assets fall into the batches of 500.
            var assetIds = db.Assets
                .OrderBy(m => m.Name)
                .Select(m => m.ID)
                .ToArray();
            UpdateAssetStates(assetIds, managedStateIds);
        }

        public void UpdateAssetState(AssetStateRelationship assetStateRelationship)
        {
            UpdateAssetState(assetStateRelationship.AssetId);
        }

        // Does not save changes to database
        public void UpdateAssetState(Asset asset)
        {
            UpdateAssetState(asset.ID);
        }

        // Does not save changes to database
        public void UpdateAssetState(Guid assetId)
        {
            UpdateAssetState(assetId, null);
        }

        public void UpdateAssetsState(RoutineTestDefinition routineTestDefinition, Guid[] managedStateIds = null)
        {
            // Wraps the single definition in a one-element collection and passes an empty second
            // collection, forwarding the managed ids unchanged.
            UpdateAssetsState([routineTestDefinition], [], managedStateIds);
        }

        private void UpdateAssetStateInternal(AssetStateInfo assetStateInfo, Guid[] originalManagedStateIds, IReadOnlyCollection<AssetRoutineTestScheduleInfo> schedule, IReadOnlyCollection<AssetState> assetStates)
        {
            // Taken once, so every schedule entry is measured against the same instant.
            var expiryDate = DateTimeOffset.UtcNow;
            var assetId = assetStateInfo.AssetId;
            // The linked asset's schedule is included so its failures can later be copied onto a
            // calibration-dependent probe.
            var scheduleAssetIds = assetStateInfo.LinkedAssetId != null
                ? [assetId, assetStateInfo.LinkedAssetId.Value]
                : new[] { assetId };
            var relevantSchedule = schedule
                .Where(m => scheduleAssetIds.Contains(m.AssetId))
                .ToArray();
            // Keeps plain tests, services without maintenance definitions and maintenance entries
            // with no service definition id. An interval entry fails when it has no scheduled date
            // or the date is already past. Other entries use IsFailed.
            var newIntervalBasedFailedStates = relevantSchedule
                .Where(m =>
                    !((!m.IsService || m.ServiceHasMaintenanceDefinitions)
                    && (!m.IsMaintenance || m.MaintenanceServiceDefinitionId != null))
                    || (!m.IsMaintenance && !m.IsService))
                .Where(m =>
                    m.HasInterval
                        ? m.ScheduledDate == null || m.ScheduledDate.Value < expiryDate
                        : m.IsFailed)
                .Select(m => new { FailureStateId = m.FailureStateId, AssetId = m.AssetId })
                .Distinct()
                .ToArray();
            // Services with maintenance definitions and maintenance entries tied to a service
            // definition are grouped by that definition, and only the newest entry by Timestamp
            // counts. If an older entry failed and a newer one passed, that definition adds no
            // failure state.
            var newLatestNonIntervalBasedFailedStates = relevantSchedule
                .Where(m => (m.IsService && m.ServiceHasMaintenanceDefinitions) || (m.IsMaintenance && m.MaintenanceServiceDefinitionId != null))
                .Select(m => new { m.Timestamp, m.FailureStateId, DefinitionId = m.IsMaintenance ? m.MaintenanceServiceDefinitionId : m.RoutineTestDefinitionId, IsFailed = m.HasInterval ? (m.ScheduledDate == null || m.ScheduledDate.Value < expiryDate) : m.IsFailed, m.AssetId })
                .ToArray()
                .GroupBy(m => m.DefinitionId)
                .Select(m => m.OrderByDescending(e => e.Timestamp).FirstOrDefault())
                .Where(m => m.IsFailed)
                .Select(m => new { FailureStateId = m.FailureStateId, AssetId = m.AssetId })
                .Distinct()
                .ToArray();
            // Keeps one entry per failure state and asset, so if the asset and its linked asset
            // both fail the same state, each keeps its own entry.
            var failedStates = newIntervalBasedFailedStates
                .Union(newLatestNonIntervalBasedFailedStates)
                .DistinctBy(m => new { m.FailureStateId, m.AssetId });

            // Every failure state named in the schedule counts as managed, failed or not, so a
            // state whose test now passes gets removed.
            var newFailedStateIds = relevantSchedule
                .Select(m => m.FailureStateId)
                .Distinct()
                .ToArray();
            // The states this method may add or remove: schedule failure states, default, issued,
            // disabled and detached states, and any ids the caller passes in.
            var managedStateIds = newFailedStateIds
                .Concat(assetStates.Where(m => m.IsDefault).Select(m => m.ID).ToArray())
                .Concat(assetStates.Where(m => m.IsIssuedState).Select(m => m.ID).ToArray())
                .Concat(assetStates.Where(m => m.IsDisabledState).Select(m => m.ID).ToArray())
                .Concat(assetStates.Where(m => m.IsDetachedState).Select(m => m.ID).ToArray())
                .Concat(originalManagedStateIds ?? Array.Empty<Guid>())
                .Distinct()
                .ToArray();
            var currentStateIds = assetStateInfo.AssetStateRelationships.Select(m => m.StateId).ToArray();
            // A single relationship outside the managed set blocks the default-state fallback
            // below.
            var hasUnknownStates = assetStateInfo.AssetStateRelationships.Any(relationship => !managedStateIds.Contains(relationship.StateId));
            var currentManagedStates = assetStateInfo.AssetStateRelationships.Where(relationship => managedStateIds.Contains(relationship.StateId));
            // Only failures recorded against this asset itself. Linked-asset failures are copied
            // further down, and only for calibration-dependent probes.
            var newRelationships = failedStates
                .Where(m => m.AssetId == assetId)
                .Select(m => new AssetStateRelationship { AssetId = assetId, StateId = m.FailureStateId })
                .ToList();
            // An issued asset receives every state marked as issued.
            if (assetStateInfo != null && assetStateInfo.IsIssued)
            {
                var issuedStates = assetStates.Where(m => m.IsIssuedState).Select(m => m.ID).ToArray();
                if (issuedStates.Any())
                {
                    // All the issued state types
                    var issuedNewRelationships = issuedStates
                        .Select(stateId => new AssetStateRelationship { AssetId = assetId, StateId = stateId });
                    newRelationships.AddRange(issuedNewRelationships);
                }
            }
            // A disabled asset receives every state marked as disabled.
            if (assetStateInfo != null && !assetStateInfo.IsEnabled)
            {
                var disabledStates = assetStates.Where(m => m.IsDisabledState).Select(m => m.ID).ToArray();
                if (disabledStates.Any())
                {
                    // All the disabled state types
                    var disabledNewRelationships = disabledStates
                        .Select(stateId => new AssetStateRelationship { AssetId = assetId, StateId = stateId });
                    newRelationships.AddRange(disabledNewRelationships);
                }
            }
            if (assetStateInfo.IsProbe)
            {
                var detachedState = assetStates.Where(m => m.IsDetachedState).Select(m => m.ID).ToArray();
                // A probe with no linked asset is marked with every detached state.
                if (assetStateInfo.LinkedAssetId == null && detachedState.Any())
                {
                    // All the detached state types
                    var detachedNewRelationships = detachedState
                        .Select(stateId => new AssetStateRelationship { AssetId = assetId, StateId = stateId });
                    newRelationships.AddRange(detachedNewRelationships);
                }
            }
            if (assetStateInfo != null && assetStateInfo.ProbeRequirement == ProbeRequirement.Optional)
            {
                var detachedState = assetStates.Where(m => m.IsDetachedState).Select(m => m.ID).ToArray();
                // When a probe is optional and none is attached, the asset is also treated as
                // detached.
                if (assetStateInfo.ProbeId == null && detachedState.Any())
                {
                    // All the detached state types
                    var detachedNewRelationships = detachedState
                        .Select(stateId => new AssetStateRelationship { AssetId = assetId, StateId = stateId });
                    newRelationships.AddRange(detachedNewRelationships);
                }
            }
            if (assetStateInfo.IsProbe)
            {
                if (assetStateInfo.LinkedAssetId != null)
                {
                    if (assetStateInfo.LinkedAssetPreventsUse)
                    {
                        // If the probe does not depend on calibration, a linked asset that
                        // prevents use only marks it detached. Otherwise the probe takes on each
                        // failure state of the linked asset under its own id.
                        if (!assetStateInfo.IsProbeCalibrationDependant)
                        {
                            var detachedStates = assetStates
                                .Where(m => m.IsDetachedState)
                                .Select(m => m.ID)
                                .ToArray();
                            if (detachedStates.Any())
                            {
                                // All the detached state types
                                var detachedNewRelationships = detachedStates
                                    .Select(stateId => new AssetStateRelationship { AssetId = assetId, StateId = stateId });
                                newRelationships.AddRange(detachedNewRelationships);
                            }
                        }
                        else
                        {
                            var failedLinkedStates = failedStates
                                .Where(m => m.AssetId == assetStateInfo.LinkedAssetId.Value)
                                .Select(m => new AssetStateRelationship { AssetId = assetId, StateId = m.FailureStateId });
                            newRelationships.AddRange(failedLinkedStates);
                        }
                    }
                    // A probe whose linked asset is issued shows the issued states as well.
                    if (assetStateInfo.LinkedAssetIsIssued)
                    {
                        var issuedStates = assetStates.Where(m => m.IsIssuedState).Select(m => m.ID).ToArray();
                        if (issuedStates.Any())
                        {
                            // All the issued state types
                            var issuedNewRelationships = issuedStates
                                .Select(stateId => new AssetStateRelationship { AssetId = assetId, StateId = stateId });
                            newRelationships.AddRange(issuedNewRelationships);
                        }
                    }
                }
            }
            if (assetStateInfo != null)
            {
                // An asset whose attached probe prevents use is marked detached.
                if (assetStateInfo.ProbeId != null && assetStateInfo.ProbePreventsUse)
                {
                    var detachedStateIds = assetStates.Where(m => m.IsDetachedState).Select(m => m.ID).ToArray();
                    if (detachedStateIds.Any())
                    {
                        // All the detached state types
                        var detachedRelationships = detachedStateIds
                            .Select(stateId => new AssetStateRelationship { AssetId = assetId, StateId = stateId });
                        newRelationships.AddRange(detachedRelationships);
                    }
                }
            }
            // Since every current state is managed here, currentState is just the new state ids.
            // An enabled, unissued asset with no failures therefore ends up with the default
            // states.
            if (!hasUnknownStates)
            {
                // Add If nothing else to work with
                var currentState = currentStateIds
                    .Except(currentManagedStates.Select(m => m.StateId))
                    .Concat(newRelationships.Select(m => m.StateId))
                    .ToArray();
                var defaultStateIds = assetStates.Where(m => m.IsDefault).Select(m => m.ID).ToArray();
                if (!currentState.Any() && defaultStateIds.Any())
                {
                    var defaultRelationships = defaultStateIds
                        .Select(stateId => new AssetStateRelationship { AssetId = assetId, StateId = stateId });
                    newRelationships.AddRange(defaultRelationships);
                }
            }

            // ExceptBy compares by state id and yields each key at most once. A state that several
            // branches above added twice is therefore added once, and a state that is still wanted
            // is neither removed nor re-added.
            var removeCurrent = currentManagedStates
                .ExceptBy(newRelationships, m => m.StateId);

            var addNew = newRelationships
                .ExceptBy(currentManagedStates, m => m.StateId);

            // Remove what is no longer there
            db.AssetStateRelationships.RemoveRange(removeCurrent);

            // Add what is now there
            // Remove duplicates that may exist in the local tracked list
            var localAssetStateIds = db.AssetStateRelationships.Local
                .Where(m => m.AssetId == assetId)
                .Select(m => m.StateId)
                .ToArray();
            if (localAssetStateIds.Any())
            {
                // Prevents a second tracked relationship when the same asset was already staged
                // earlier on this context.
                addNew = addNew.Where(m => !localAssetStateIds.Contains(m.StateId)).ToList();
            }
            // The added entities become part of Local, so later calls for this asset on the same
            // context see them.
            db.AssetStateRelationships.AddRange(addNew);
        }

        private void UpdateAssetState(Guid assetId, Guid[] originalManagedStateIds)
        {
            UpdateAssetStates([assetId], originalManagedStateIds);
        }

        private void UpdateAssetStates(IEnumerable<Guid> assetIds, Guid[] originalManagedStateIds)
        {
            // Duplicates are dropped first. An empty list returns before the state table is read.
            var uniqueAssetIds = assetIds.Distinct().ToArray();
            if (uniqueAssetIds.Length == 0)
            {
                return;
            }

            var processedAssetIds = new HashSet<Guid>();
            // Read once without tracking and shared by every chunk, so all batches judge against
            // the same state flags.
            var assetStates = db.AssetStates.AsNoTracking().ToArray();

            // Batches hold at most 500 ids, so 1,200 ids run as batches of 500, 500 and 200.
            foreach (var assetIdBatch in uniqueAssetIds.Chunk(500))
            {
                // Ids that an earlier batch reported as handled are skipped in later chunks.
                var requestedAssetIds = assetIdBatch.Where(assetId => !processedAssetIds.Contains(assetId)).ToArray();
                // Whatever ids the batch returns are recorded, which is what lets the filter above
                // skip them in later chunks.
                processedAssetIds.UnionWith(UpdateAssetStateBatch(requestedAssetIds, originalManagedStateIds, assetStates));
            }
        }
    }
}
