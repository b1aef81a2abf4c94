using System.Threading;
using System.Diagnostics;
using System.Linq.Expressions;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging;
using Sylenix.CS.EventArguments;
using Sylenix.Logging;
using Sylenix.Observable.EntityFramework;
using Sylenix.Observable.EventArguments;
using SavedChangesEventArgs = Sylenix.Observable.EventArguments.SavedChangesEventArgs;
using QualaNor.Core.DbModels;
using QualaNor.Core.DbModels.Abstract;
using QualaNor.Core.Database;
using QualaNor.Core.Authentication;
using QualaNor.Modules.RoutineTesting.Utils;
using QualaNor.Core.DbModels.RoutineTesting.Abstractions;

namespace QualaNor.Modules.RoutineTesting.Monitoring;

/// <summary>
/// Reacts to database changes and due routine testing results so asset states stay up to date.
/// </summary>
public class AssetStateMonitor : IDisposable {
    private static ILogger log => LogHelper.GetLogger<AssetStateMonitor>();

    private readonly CancellationTokenSource cts = new();
    private CancellationTokenSource? currentCycleCts = new();
    private readonly AsyncLocal<int> assetStateUpdateDepth = new();

    public AssetStateMonitor() {
        EfObservableDbTracker.SavedChanges += ObservableDbTracker_SavedChanges;

        _ = Task.Run(() => {
            try {
                using var db = new CoreDbContext(AuthContext.FullSystemAccess);
                // With no asset states configured there is no state to compute, so the startup
                // recalculation is skipped.
                if (!db.AssetStates.Any()) return; // Asset states not configured
                // Only definitions with an interval can expire, so only these are recalculated at
                // startup.
                var routineTestDefinitions = db.RoutineTestDefinitions.Where(m => m.Interval != null).ToArray();
                Tick(assetStateManager => assetStateManager.UpdateAssetsState(routineTestDefinitions, []));
            } catch (Exception ex) {
                log.Error("An error occurred during startup of the asset state monitor.", ex);
            }
        });
    }

    public void Dispose() {
        EfObservableDbTracker.SavedChanges -= ObservableDbTracker_SavedChanges;
        cts.Cancel();
        cts.Dispose();
    }

    public bool IsStopRequested => cts.IsCancellationRequested;

    public async void Start() {
        try {
            // Taken once before the loop and only moved forward to handled expiries, so expiries
            // that passed while the service was down are not retried by this loop. The startup
            // task recalculates interval tests instead.
            var cycleTimestamp = DateTimeOffset.UtcNow;
            while (!IsStopRequested) {
                using var cycleCts = new CancellationTokenSource();
                using var linkedCts = CancellationTokenSource.CreateLinkedTokenSource(cts.Token, cycleCts.Token);

                try {
                    currentCycleCts = cycleCts;

                    bool hasAssetStates = HasAssetStates();
                    if (!hasAssetStates) {
                        // No asset states are configured, so there is nothing to do except wait for one to be added.
                        await DelayWithoutThrowing(TimeSpan.FromDays(1), linkedCts.Token).ConfigureAwait(false);
                        continue;
                    }

                    DateTimeOffset? nextScheduledDate;
                    using (var db = new CoreDbContext(AuthContext.FullSystemAccess)) {
                        nextScheduledDate = GetCurrentScheduledResults(db)
                            .Where(result => cycleTimestamp < result.ExpiryDate!.Value)
                            .OrderBy(result => result.ExpiryDate!.Value)
                            .Select(result => result.ExpiryDate)
                            .FirstOrDefault();
                    }

                    if (nextScheduledDate is not null) {
                        // Delay can be zero or negative if the expiry passed while querying; then
                        // it is handled at once without waiting.
                        var delay = nextScheduledDate.Value - DateTimeOffset.UtcNow;
                        // Waits longer than a day are capped so the loop re-queries at least
                        // daily. A schedule two days away causes two one-day waits instead of one
                        // long one.
                        if (delay > TimeSpan.FromDays(1)) {
                            // Drift protection: an intermittent tick can push this
                            // timer way into the future, so do not sleep past the one day nightly
                            // safety check.
                            await DelayWithoutThrowing(TimeSpan.FromDays(1), linkedCts.Token).ConfigureAwait(false);
                            continue;
                        }

                        if (delay > TimeSpan.Zero) {
                            // An interrupted wait goes back to the top of the loop, so a changed
                            // schedule is re-read before any expiry is processed.
                            if (!await DelayWithoutThrowing(delay, linkedCts.Token).ConfigureAwait(false)) continue;
                        }

                        // Moving the timestamp to the expiry just handled makes the next query use
                        // a strict "later than" check, so results expiring at this exact moment
                        // are not picked up twice. Example: with expiries at 09:00 and 10:00,
                        // after 09:00 is handled only 10:00 qualifies.
                        cycleTimestamp = nextScheduledDate.Value;
                        Guid[] nextScheduledAssetIds;
                        using (var db = new CoreDbContext(AuthContext.FullSystemAccess)) {
                            nextScheduledAssetIds = GetCurrentScheduledResults(db)
                                .Where(result => result.ExpiryDate == cycleTimestamp)
                                .Select(result => result.AssetId)
                                .Distinct()
                                .ToArray();
                        }

                        Tick(assetStateManager => assetStateManager.UpdateAssetsState([], nextScheduledAssetIds));
                        continue;
                    }

                    // No scheduled expiry are currently outstanding. Sleep until a schedule is added.
                    // This should ideally be covered by  any expiry dates being set, but just in case something gets missed,
                    // we will do a one day safety check.
                    await DelayWithoutThrowing(TimeSpan.FromDays(1), linkedCts.Token).ConfigureAwait(false);
                } catch (Exception ex) {
                    log.Error("An error occurred during a routine test management cycle.", ex);
                    // The one-minute pause after an error keeps a persistent failure from spinning
                    // the loop. A stop or a database change can still cut it short.
                    await DelayWithoutThrowing(TimeSpan.FromMinutes(1), linkedCts.Token).ConfigureAwait(false);
                } finally {
                    // Cleared so a change arriving between cycles cancels nothing. The cycle
                    // source is disposed when the loop iteration ends, and this keeps a disposed
                    // source from being cancelled.
                    currentCycleCts = null;
                }
            }
        } catch (TaskCanceledException) { } catch (Exception ex) {
            log.Error("An error occurred when managing routine tests.", ex);
        }
    }


    private void ObservableDbTracker_SavedChanges(object? sender, SavedChangesEventArgs? e) {
        // AsyncLocal keeps the depth per async flow, so a save made by this monitor's own Tick is
        // ignored while saves from other requests on other threads are still handled.
        if (e == null || assetStateUpdateDepth.Value > 0) return; // Ignore changes caused by our own asset state updates

        try {
            bool isRelevantChange = e.AllChangedEntities.Any(entity => entity is RoutineTestDefinition or RoutineTestResult or Asset or IssueReturnRecord or AssetStateRelationship or AssetState)
                || e.OldItems.Any(entity => entity is RoutineTestDefinition or Asset or AssetState)
                || e.ModifiedItems.Any(item => item.Entity is RoutineTestDefinition or Asset or AssetState);
            if (!isRelevantChange) return;

            bool hasAssetStates = HasAssetStates();
            if (!hasAssetStates) return; // Asset states are not configured, so there is nothing to do until they are added


            Guid[] managedStateIds;

            // Determine what failure states, if any, were referenced by routine test definitions before the database change that triggered this method.
            // Okay, this looks a bit complicated, but here are the steps:
            //   1. From the original versions of modified items and the list of old items removed by this change, select all the objects that are a RoutineTestDefinition into `m` variables.
            //   2. Get the failure state id from each of these old routine test definitions where there is one.
            Guid[] oldFailureStateIdsWithoutNulls = e.ModifiedItems
                .Select(m => m.OriginalEntity)
                .Concat(e.OldItems.Cast<object>())
                .OfType<RoutineTestDefinition>()
                .Where(m => m.FailureStateId != null)
                .Select(m => m.FailureStateId!.Value)
                .ToArray();

            // This code accomplishes a similar task to that above, but in this step, we are working with the modified items.
            // We are first getting all the routine test definitions that have been modified,
            //   then filtering out the ones that were not enabled or disabled (only using the ones that have been enabled and disabled)
            //   then getting the distinct ids from this.
            // We cannot do this by directly checking for any routine test definitions in ModifiedItems since there is no guarantee
            //   that the IsEnabled property was involved.
            var modifiedRoutineTestDefinitions = e.AllChangedEntities
                .OfType<RoutineTestDefinition>()
                .DistinctBy(routineTestDefinition => routineTestDefinition.ID)
                .ToArray();
            var enabledRoutineTestDefinitions = e.NewItems
                .OfType<RoutineTestDefinition>()
                .Where(m => m.IsEnabled && m.FailureStateId != null);
            var disabledRoutineTestDefinitions = e.OldItems
                .OfType<RoutineTestDefinition>()
                .Where(m => m.IsEnabled && m.FailureStateId != null);
            // Enable and disable toggles count only when the definition has a failure state,
            // because only then can they change which states are managed.
            var changedRoutineTestDefinitions = enabledRoutineTestDefinitions
                .Concat(disabledRoutineTestDefinitions)
                .Concat(e.ModifiedItems.Where(m => m.Entity 
                    is RoutineTestDefinition
                    && m.ModifiedProperties.Any(p => p.PropertyName == nameof(RoutineTestDefinition.IsEnabled)))
                    .Select(m => m.Entity)
                    .Cast<RoutineTestDefinition>())
                .Where(m => m.FailureStateId != null)
                .DistinctBy(routineTestDefinition => routineTestDefinition.ID)
                .ToArray();


            // Determine what assets have been affected in some other way than by a routine test change.
            // In this case, we only need to know what asset IDs have been affected since these
            //   will be the same as asset state IDs.
            IEnumerable<Guid> changedAssetIds = e.AllChangedEntities
                .OfType<RoutineTestResult>()
                .Select(routineTestResult => routineTestResult.AssetId)
                .Concat(
                    e.AllChangedEntities.OfType<Asset>()
                    .Select(asset => asset.ID)
                );

            // Probe IDs from the original and removed assets are added as asset IDs, so the asset
            // a probe refers to is recalculated when that link changes.
            Guid[] deletedAssetProbeIds = [.. e.ModifiedItems
                .Select(m => m.OriginalEntity)
                .Concat(e.OldItems.Cast<object>())
                .OfType<Asset>()
                .Where(m => m.ProbeId != null)
                .Select(m => m.ProbeId!.Value)
            ];
            Guid[] assetProbeIdChanges = [.. e.ModifiedItems
                .Where(m => m.Entity is Asset)
                .Where(m => m.ModifiedProperties.Any(p => p.PropertyName == nameof(Asset.ProbeId)))
                .Select(m => m.Entity as Asset)
                .Cast<Asset>()
                .Where(m => m.ProbeId != null)
                .Select(m => m.ProbeId!.Value)
            ];
            Guid[] addedAssetProbeIds = [.. e.NewItems
                .OfType<Asset>()
                .Where(m => m.ProbeId != null)
                .Select(m => m.ProbeId!.Value)
            ];

            changedAssetIds = changedAssetIds
                .Concat(deletedAssetProbeIds)
                .Concat(assetProbeIdChanges)
                .Concat(addedAssetProbeIds)
                .Concat(
                    e.AllChangedEntities
                        .OfType<IssueReturnRecord>()
                        .Where(record => record.AssetId != null)
                        .Select(record => record.AssetId!.Value)
                )
                .Concat(
                    e.AllChangedEntities
                        .OfType<AssetStateRelationship>()
                        .Select(assetStateRelationship => assetStateRelationship.AssetId)
                );

            Guid[] distinctChangedAssetIds = [.. changedAssetIds.Distinct()];


            // Only new or removed states that carry one of the special flags trigger a full
            // recalculation. Plain states are covered by the per-asset path.
            IEnumerable<AssetState> newAssetStates = e.NewItems
                .OfType<AssetState>()
                .Where(m => m.IsDefault || m.IsIssuedState || m.IsDisabledState || m.IsDeleted || m.IsDetachedState);
            IEnumerable<AssetState> oldAssetStates = e.OldItems
                .OfType<AssetState>()
                .Where(m => m.IsDefault || m.IsIssuedState || m.IsDisabledState || m.IsDeleted || m.IsDetachedState);
            IEnumerable<AssetState> modifiedAssetStates = e.ModifiedItems
                .Where(m => m.Entity is AssetState)
                .Where(m => m.ModifiedProperties.Any(p => p.PropertyName == nameof(AssetState.IsDefault) ||
                    p.PropertyName == nameof(AssetState.IsIssuedState) ||
                    p.PropertyName == nameof(AssetState.IsDisabledState) ||
                    p.PropertyName == nameof(AssetState.IsDeleted) ||
                    p.PropertyName == nameof(AssetState.IsDetachedState))
                )
                .Select(m => m.Entity)
                .Cast<AssetState>();

            AssetState[] changedAssetStates = [
                .. newAssetStates
                    .Concat(oldAssetStates)
                    .Concat(modifiedAssetStates)
                    .DistinctBy(assetState => assetState.ID)
            ];

            // Any change to a definition's enabled state or to a special state can move every
            // asset, so all assets are recalculated instead of only the listed IDs.
            bool requiresAllAssetUpdate = changedRoutineTestDefinitions.Any() || changedAssetStates.Any();


            // Update asset states
            if (requiresAllAssetUpdate || modifiedRoutineTestDefinitions.Any() || distinctChangedAssetIds.Any()) {
                // As of now, all managed asset state updates are set to return to non-managed on any change, so we only want to do all asset state-related logic once.
                // Otherwise, it will be updated immediately when the first asset state is updated, then the next asset state is detected as being a change in its own right needing updating, just because it was changed by a non-managed updater.
                // Another reason that this is important for the update of all assets is that, for this case, we need to know all affected asset state IDs.
                managedStateIds = [..
                    oldFailureStateIdsWithoutNulls
                        .Concat(changedRoutineTestDefinitions.Select(test => test.FailureStateId!.Value))
                        .Concat(changedAssetStates.Select(state => state.ID))
                        .Distinct()
                ];

                // The full update receives only the managed state IDs. The partial update also
                // receives the changed definitions and the asset IDs.
                Tick(assetStateManager => {
                    if (requiresAllAssetUpdate) assetStateManager.UpdateAllAssetStates(managedStateIds);
                    else assetStateManager.UpdateAssetsState(modifiedRoutineTestDefinitions, distinctChangedAssetIds, managedStateIds);
                });

                // Cancel any cycle that started BEFORE this change so it re-evaluates
                // and picks up the new schedule data instead of sleeping through it.
                currentCycleCts?.Cancel();
            }
        } catch (Exception ex) {
            log.Error("Error monitoring database changes for asset state changes", ex);
        }
    }


    /// <summary>
    /// Runs the action on a fresh context up to three times, saving after each pass, so states
    /// derived from other states can settle. It stops early on the first pass that leaves nothing
    /// to save.
    /// </summary>
    private void Tick(Action<AssetStateManager> action) {
        // Bump the depth so any SavedChanges firing synchronously within this tick is ignored.
        assetStateUpdateDepth.Value++;
        var stopwatch = Stopwatch.StartNew();
        int passCount = 0;
        try {
            // Loop until the queries finish with no save.
            // Since I honestly don't think we need to worry about this,
            //   I've limited this to three attempts.
            // I'm just being a bit paranoid, but since the procedure to update asset states is theoretically rather
            //   complex, theres a bit of risk involved with, for example, a failure state being based on another
            //   failure state, so an earlier change may not apply until the state that it derives from is also changed.
            for (int pass = 0; pass < 3; pass++) {
                using var db = new CoreDbContext(AuthContext.FullSystemAccess);
                var assetStateManager = new AssetStateManager(db);
                action(assetStateManager);
                passCount++;

                // A pass with no tracked changes means the states are stable, so later passes are
                // skipped. After the third save no further pass checks whether more changes would
                // follow.
                if (!db.ChangeTracker.HasChanges()) return;
                db.SaveChanges();
            }
        } finally {
            // This finally block will run once we "return" within the for loop IF there was no save, or
            //   after the third iteration IF there were changes to save and they were saved.
            assetStateUpdateDepth.Value--;
            stopwatch.Stop();
            if (stopwatch.Elapsed >= TimeSpan.FromSeconds(1)) {
                log.LogInformation(
                    "Synchronous asset state update completed in {ElapsedMilliseconds} ms over {PassCount} pass(es).",
                    stopwatch.ElapsedMilliseconds,
                    passCount
                );
            }
        }
    }

    private static async Task<bool> DelayWithoutThrowing(TimeSpan delay, CancellationToken cancellationToken) {
        // SuppressThrowing makes cancellation end the wait normally instead of throwing, so
        // cancelling one cycle never unwinds the loop.
        await Task.Delay(delay, cancellationToken).ConfigureAwait(ConfigureAwaitOptions.SuppressThrowing);
        // False means the wait was cut short by a stop or by a database change, not by reaching
        // the target time.
        return !cancellationToken.IsCancellationRequested;
    }

    /// <summary>
    /// Returns untracked queries that are composed and run on the server, so callers can add
    /// filters and ordering without loading rows.
    /// </summary>
    private static IQueryable<RoutineTestResult> GetCurrentScheduledResults(CoreDbContext db) {
        // Subquery: results that have completed, used to find results superseded by a newer one.
        var completedResults = db.RoutineTestResults
            .AsNoTracking()
            .Where(result => result.State != RoutineTestResultState.InProgress
                && result.State != RoutineTestResultState.Voided);


        // Find the results that are currently scheduled:
        // - The test is currently enabled and has an interval.
        // - ExpiryDate is set.
        // - The asset's type is still linked to the test definition.
        // - It has NOT been superseded by a newer completed result for the same asset and test.
        return db.RoutineTestResults
            .AsNoTracking()
            .Where(result => result.State != RoutineTestResultState.InProgress)
            .Where(result => result.State != RoutineTestResultState.Voided)
            .Where(result => result.ExpiryDate.HasValue && result.RoutineTestDefinition != null && result.RoutineTestDefinition.IsEnabled && result.RoutineTestDefinition.Interval != null)
            .Where(result => db.AssetTypeRoutineTestDefinitionRelationships
                .AsNoTracking()
                .Any(relationship => relationship.AssetTypeId == result.Asset!.AssetTypeId && relationship.RoutineTestDefinitionId == result.RoutineTestDefinitionId)
            )
            .Where(result => !completedResults
                .Any(otherResult => otherResult.AssetId == result.AssetId
                    && otherResult.RoutineTestDefinitionId == result.RoutineTestDefinitionId
                    && otherResult.Timestamp > result.Timestamp)
            );
    }

    /// <summary>
    /// Uses a separate short-lived context so the check sees rows committed by other contexts.
    /// </summary>
    private bool HasAssetStates() {
        using var db = new CoreDbContext(AuthContext.FullSystemAccess);
        return db.AssetStates.Any();
    }
}
