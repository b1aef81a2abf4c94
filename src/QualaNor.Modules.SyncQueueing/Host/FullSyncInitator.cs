/*
 * Starts a host-side full sync for one sync client whenever that client's FullSyncQueueStatus
 * becomes Pending, either when it is already stored at Start or through a later save seen on
 * EfObservableDbTracker.SavedChanges. Each initiation runs on a background task. The task notifies
 * the client through HostToClientMessenger, saves QueueBuilding and builds the queue with
 * IFullSyncApplicator. It then saves QueueBuildCompleted and notifies the client again. Start
 * subscribes, Stop unsubscribes, and Dispose stops and cancels the shared token source, after
 * which neither Start nor a new initiation is allowed.
 */
using Sylenix.CS.Universal.Concurrency;
using Sylenix.Logging;
using Sylenix.Observable.EntityFramework;
using Sylenix.Observable.EventArguments;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.Extensions.Logging;
using QualaNor.Core.Authentication;
using QualaNor.Core.Database;
using QualaNor.Core.DbModels;
using QualaNor.Modules.SyncQueueing.FullSync;
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace QualaNor.Modules.SyncQueueing.Host;

public class FullSyncInitator
{
    private readonly Guid domainId;
    private readonly HostToClientMessenger messenger;
    /// <summary>
    /// Shared by every background initiation; Dispose cancels it, and its cancelled state is also
    /// how Start and InitiateFullSync detect disposal.
    /// </summary>
    private readonly CancellationTokenSource cancellationTokenSource;

    private static ILogger log
    {
        get { return LogHelper.GetLogger<FullSyncInitator>(); }
    }

    public FullSyncInitator(HostToClientMessenger messenger, Guid syncClientId, Guid syncDomainId)
    {
        this.messenger = messenger;
        this.SyncClientId = syncClientId;
        this.domainId = syncDomainId;
        cancellationTokenSource = new CancellationTokenSource();
    }

    private readonly ActionMutex disposeMutex = new ActionMutex();

    /// <summary>
    /// Unsubscribing first means no new save can start an initiation while the token source is
    /// being torn down. Cancel runs before dispose so IsCancellationRequested stays true for later
    /// checks, and in-flight builds see a cancelled token.
    /// </summary>
    public void Dispose()
    {
        Stop();

        disposeMutex.InvokeOnce(() =>
            {
                cancellationTokenSource.Cancel();
                cancellationTokenSource.Dispose();
            });
    }

    public Guid SyncClientId { get; }

    /// <summary>
    /// Subscribing before the database check means a switch to Pending saved after the check is
    /// still caught by the handler.
    /// </summary>
    public void Start()
    {
        if (cancellationTokenSource.IsCancellationRequested)
            throw new ObjectDisposedException($"The {nameof(FullSyncInitator)} has been disposed and cannot be started again.");

        log.Debug(m => m("Starting the full sync initiator for the sync client with ID '{0}'...", SyncClientId));

        EfObservableDbTracker.SavedChanges += EfObservableDbTracker_SavedChanges;

        using (var dbContext = new CoreDbContext(AuthContext.GetFullDomainAccess(domainId)))
        {
            // A Pending status already stored, for example one set while no initiator was
            // listening, starts the full sync immediately.
            if (dbContext.SyncClients.Any(m => m.ID == SyncClientId && m.FullSyncQueueStatus == FullSyncQueueStatus.Pending))
            {
                // A full sync is pending. Initiate it now.
                this.InitiateFullSync();
            }
        }

        log.Debug(m => m("Started the full sync initiator for the sync client with ID '{0}'.", SyncClientId));
    }

    public void Stop()
    {
        log.Debug(m => m("Stopping the full sync initiator for the sync client with ID '{0}'...", SyncClientId));

        EfObservableDbTracker.SavedChanges -= EfObservableDbTracker_SavedChanges;

        log.Debug(m => m("Stopped the full sync initiator for the sync client with ID '{0}'.", SyncClientId));
    }

    /// <summary>
    /// Only a transition into Pending for this client counts. An original of QueueBuildCompleted
    /// with a modified value of Pending triggers. A save that keeps Pending, or one for another
    /// client ID, is ignored, so re-saving a Pending row does not start a second build.
    /// </summary>
    private void EfObservableDbTracker_SavedChanges(object sender, Sylenix.Observable.EventArguments.SavedChangesEventArgs e)
    {
        if (e.ModifiedItems.Where(item => item.Entity is SyncClient)
                           .Select(item => new { OriginalSyncClient = (SyncClient)item.OriginalEntity, ModifiedSyncClient = (SyncClient)item.Entity })
                           .Where(x => x.ModifiedSyncClient.ID == this.SyncClientId)
                           .Any(x => x.ModifiedSyncClient.FullSyncQueueStatus == FullSyncQueueStatus.Pending &&
                                     x.OriginalSyncClient.FullSyncQueueStatus != FullSyncQueueStatus.Pending))
        {
            // The full sync was initiated by the user.
            InitiateFullSync();
        }
    }

    /// <summary>
    /// Returns at once; the work runs on a thread-pool task whose failures are logged, not thrown
    /// to the caller.
    /// </summary>
    private void InitiateFullSync()
    {
        if (this.cancellationTokenSource.IsCancellationRequested)
        {
            throw new ObjectDisposedException($"A full sync cannot be initiated after the {nameof(FullSyncInitator)} has been disposed.");
        }

        // Read here, while the source is still undisposed, because the Token property of a
        // disposed source throws.
        var cancellationToken = this.cancellationTokenSource.Token;

        Task.Run(async () =>
        {
            try
            {
                log.Debug(m => m("Initiating a full sync for the sync client with ID '{0}'...", SyncClientId));

                using (var dbContext = new CoreDbContext(AuthContext.GetFullDomainAccess(this.domainId)))
                {
                    // A missing row throws outside the inner try, so the outer catch only logs it
                    // and the stored status stays Pending.
                    var syncClient = dbContext.SyncClients.SingleOrDefault(m => m.ID == this.SyncClientId)
                                     ?? throw new NullReferenceException($"Cannot find a sync client with ID '{this.SyncClientId}'.");

                    // If the client is not connected, SendFullSyncNotification throws before
                    // QueueBuilding is saved, and the catch below moves the status straight from
                    // Pending to QueueBuildFailed.
                    try
                    {
                        // Tell the client to start preparing for a full sync.
                        await this.messenger.SendFullSyncNotification(syncClient, cancellationToken).ConfigureAwait(continueOnCapturedContext: false);

                        // Note: At this point, we are pausing the sync, knowing that the client will follow since it was
                        // notified of a pending full-sync and that occurs (in the client) before a pause.
                        syncClient.FullSyncQueueStatus = FullSyncQueueStatus.QueueBuilding;
                        dbContext.SaveChanges();

                        var builder = dbContext.GetService<IFullSyncApplicator>();
                        await builder.BuildFullSyncQueueForClient(this.domainId, syncClient, cancellationToken)
                                     .ConfigureAwait(continueOnCapturedContext: false);

                        // Note: At this point, we are done with creating the queue and are letting the client continue.
                        // We are doing this knowing that we won't be able to stop it again, so far as we know, until some
                        // time _after_ the full-sync queue has been built.
                        syncClient.FullSyncQueueStatus = FullSyncQueueStatus.QueueBuildCompleted;
                        dbContext.SaveChanges();
                        await this.messenger.SendHostFullSyncQueueBuiltNotification(syncClient, cancellationToken)
                                  .ConfigureAwait(continueOnCapturedContext: false);
                    }
                    catch (Exception ex)
                    {
                        log.Error(m => m("An error occurred when building the full sync queue on the host for {0}. (clientId: {1})", syncClient, this.SyncClientId), ex);
                        // Any failure in the notify, build and notify sequence, cancellation
                        // included, ends here with QueueBuildFailed. Because the row leaves
                        // Pending, a later switch back to Pending triggers a new build through the
                        // handler.
                        syncClient.FullSyncQueueStatus = FullSyncQueueStatus.QueueBuildFailed;
                        dbContext.SaveChanges();
                    }
                }

                log.Info(m => m("Initiated a full sync for the sync client with ID '{0}'.", this.SyncClientId));
            }
            catch (OperationCanceledException) when (cancellationToken.IsCancellationRequested)
            {
                // Reached only for cancellation raised outside the inner try, since the inner
                // catch takes every exception from the build steps.
                log.Warn(m => m("Initiating a full sync for the sync client with ID '{0}' was cancelled.", this.SyncClientId));
            }
            catch (Exception ex)
            {
                log.Error(m => m("An error occurred when initiating a full sync for the sync client with ID '{0}'.", this.SyncClientId), ex);
            }
        });
    }
}
