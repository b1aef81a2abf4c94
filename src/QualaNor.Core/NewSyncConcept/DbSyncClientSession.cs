/*
 * Runs one database sync against a remote host and records it as a SyncOccurrence row. Initialize
 * refuses to start while any row is in the Running state, and otherwise inserts a new Running row;
 * the private Run then does either a first sync or a host session. A host session logs in, opens a
 * SignalR connection, sends the client's sync window, exchanges per-table change summaries, and
 * hands each table with changes to a DbSetSyncClientSession. The static activeSync field holds the
 * operation in progress, so CancelCurrentSync can cancel it and a repeated first-sync request can
 * await it. The row's final state, error and duration are written back through
 * UpdateCurrentSyncOccurrence.
 */
using Sylenix.CS.EventArguments;
using Sylenix.CS.Universal.Extensions;
using Sylenix.Mvc.Antipattern;
using Microsoft.AspNetCore.SignalR.Client;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging;
using QualaNor.Authentication;
using QualaNor.Core.Authentication;
using QualaNor.Core.Classes;
using QualaNor.Core.Database;
using QualaNor.Core.DbModels;
using QualaNor.Core.Extensions;
using QualaNor.Core.Sync;
using QualaNor.Core.Sync.Extensions;
using QualaNor.Core.Sync.Helpers;
using QualaNor.Core.Dtos.SyncShared;
using QualaNor.Core.Sync.Interfaces;
using QualaNor.Core.Sync.Processors.Abstractions;
using System;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Sylenix.CS.Universal.Classes;
using QualaNor.Core.Resources;
using QualaNor.Core.SignalR.Hubs;
using QualaNor.Core.SignalR.HubProxies;

namespace QualaNor.Core.NewSyncConcept;

#nullable enable

public partial class DbSyncClientSession
{
    /// <summary>
    /// Describes the sync in progress while it is published in activeSync: the token source lets
    /// CancelCurrentSync stop it, and the task lets a second first-sync request wait for the same
    /// run.
    /// </summary>
    private class SyncOperation
    {
        public required bool IsFirstSync { get; init; }
        public required CancellationTokenSource CancellationTokenSource { get; init; }
        public required Task Task { get; init; }
    }

    private readonly ISyncConfig syncConfig;
    private readonly IServiceProvider serviceProvider;

    private static ILogger log => Sylenix.Logging.LogHelper.GetLogger<DbSyncClientSession>();

    /// <summary>
    /// Static, so it is shared by every instance; the private Run sets it before awaiting its task
    /// and clears it in a finally block.
    /// </summary>
    private static SyncOperation? activeSync;

    public DbSyncClientSession(ISyncConfig syncConfig)
    {
        this.syncConfig = syncConfig;
        this.serviceProvider = CallContextServiceLocator.Locator?.ServiceProvider!;
        // Every CoreDbContext created in this class uses this context, which has full access to
        // the configured domain.
        this.AuthContext = QualaNor.Core.Authentication.AuthContext.GetFullDomainAccess(syncConfig.DomainId);
    }

    public IAuthContext AuthContext { get; }

    public static void CancelCurrentSync()
    {
        // The field is read once into a local, so clearing it concurrently cannot turn it null
        // between the check and the Cancel call.
        SyncOperation? currentSync = activeSync;
        if (currentSync is null)
        {
            log.Info("A request to cancel the current sync was received, but there is no active sync to cancel.");
            return;
        }

        log.Info("Cancelling the current sync...");
        // Only the operation's own source is cancelled; the caller's token that is linked into the
        // sync is left as it is.
        currentSync.CancellationTokenSource.Cancel();
        log.Info("Cancelled the current sync.");
    }

    /// <summary>
    /// A first sync is awaited inline. Any other sync is started with Task.Run and not awaited, so
    /// the method returns once Initialize has written the Running row, and failures of that
    /// background run are only logged. An exception from Initialize reaches the caller in both
    /// modes.
    /// </summary>
    public async Task RunAsync(
        bool isFirstSync,
        CancellationToken cancellationToken
    )
    {
        SyncOperation? currentSync = activeSync;
        // A first-sync request that arrives while a first sync is active joins it and awaits the
        // same task. If the active sync is a regular one, the request falls through to Initialize,
        // which throws while that run's row is still Running.
        if (isFirstSync && currentSync is not null && currentSync.IsFirstSync)
        {
            await currentSync.Task.ConfigureAwait(false);
            return;
        }

        SyncOccurrence syncOccurrence = this.Initialize();

        if (isFirstSync)
        {
            log.Info("Starting FirstSync async.");
            await this.Run(syncOccurrence, isFirstSync, cancellationToken).ConfigureAwait(false);
            log.Info("Finished FirstSync async.");
        }
        else
        {
            Task.Run(async () =>
            {
                try
                {
                    await this.Run(syncOccurrence, isFirstSync, cancellationToken).ConfigureAwait(false);
                }
                catch (Exception ex)
                {
                    log.Error("An error occurred during sync.", ex);
                }
            });
        }
    }

    /// <summary>
    /// Runs a regular sync and awaits it, logging any failure of the run itself. Initialize sits
    /// outside the try, so its "already in progress" exception still propagates.
    /// </summary>
    public async Task Run(
        CancellationToken cancellationToken
    )
    {
        SyncOccurrence syncOccurrence = this.Initialize();
        try
        {
            await this.Run(syncOccurrence, false, cancellationToken).ConfigureAwait(false);
        }
        catch (Exception ex)
        {
            log.Error("An error occurred during sync.", ex);
        }
    }

    /// <summary>
    /// Uses a short-lived context that is disposed on return. The private Run therefore reloads the
    /// returned entity by its ID rather than using it directly.
    /// </summary>
    private SyncOccurrence Initialize()
    {
        using CoreDbContext dbContext = new(this.AuthContext);

        // Ensure no other sync is in progress.
        if (dbContext.SyncOccurrences.Any(m => m.SyncState == SyncState.Running))
        {
            throw new InvalidOperationException(LocalizedText.SyncHelper_InitiateSync_SyncAlreadyInProgessException);
        }

        // Create a new sync occurrence record.
        log.Debug("Starting new sync occurrence.");

        // ClientTimestamp is the moment this sync began. It becomes the end of this run's
        // ClientSyncWindow, and the window's start is taken from the most recent completed
        // occurrence.
        SyncOccurrence syncOccurrence = new()
        {
            SyncState = SyncState.Running,
            ClientTimestamp = DateTimeOffset.UtcNow,
            SyncHostUrl = this.syncConfig.SyncHostUrl,
        };
        dbContext.SyncOccurrences.Add(syncOccurrence);
        dbContext.SaveChanges();

        return syncOccurrence;
    }

    private async Task Run(
        SyncOccurrence syncOccurrence,
        bool isFirstSync,
        CancellationToken cancellationToken
    )
    {
        // The operation gets its own source, separate from the caller's token, so
        // CancelCurrentSync can cancel a run whose caller token it does not own.
        var syncOperationCts = new CancellationTokenSource();
        Task task = Task.Run(async Task () =>
        {
            log.Debug("Starting sync.");
            var stopwatch = Stopwatch.StartNew();

            string? hostFaultedErrorMessage = null;
            SyncOccurrence? currentSyncOccurrence = null;
            bool isCompleted = false;

            // Cancelling either the caller's token or syncOperationCts cancels cts.Token, which is
            // passed to every later step.
            var cts = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken, syncOperationCts.Token);
            try
            {
                using (CoreDbContext dbContext = new CoreDbContext(this.AuthContext))
                {
                    // The row is loaded in its own context, which is then disposed. Later changes
                    // are made in memory, and UpdateCurrentSyncOccurrence copies them onto a
                    // freshly loaded row.
                    currentSyncOccurrence = dbContext.SyncOccurrences.First(m => m.ID == syncOccurrence.ID);
                }

                try
                {
                    if (isFirstSync)
                    {
                        log.Info("Starting first sync...");
                        await this.FirstSync(cts.Token).ConfigureAwait(false);
                        isCompleted = true;
                        log.Info("Finished first sync.");
                    }
                    else
                    {
                        QualaNorClient qualaNorClient = new(new QualaNorClientOptions()
                        {
                            ServerUri = this.syncConfig.SyncHostUri,
                            Timeout = TimeSpan.FromMinutes(60)
                        }, this.syncConfig.SyncHostCertificateThumbprint);

                        try
                        {
                            log.Debug("Logging in to QualaNor.");
                            await qualaNorClient.Login(this.syncConfig.SyncHostAccessToken, cts.Token).ConfigureAwait(false);

                            log.Debug("Establishing SignalR connection with host.");
                            HubConnectionManager<DbSyncHub> hubConnectionManager = new(this.syncConfig.SyncHostUri, this.syncConfig.SyncHostCertificateThumbprint, qualaNorClient.AuthState);
                            await using (hubConnectionManager.ConfigureAwait(false))
                            {
                                await hubConnectionManager.EnsureConnection(cts.Token).ConfigureAwait(false);

                                log.Debug("Starting sync session with host.");

                                // ClientSyncId is dereferenced with .Value below; a null value
                                // throws there, inside the try, so the run is marked Faulted.
                                Guid? syncSourceId = this.syncConfig.ClientSyncId;

                                StartSyncSessionRequest? startSyncSessionRequest = null;
                                using (CoreDbContext coreDbContext = new(this.AuthContext))
                                {
                                    string? efMigrationId = coreDbContext.GetLastSqliteMigration();

                                    SyncOccurrence? lastSyncOccurrence = coreDbContext.SyncOccurrences.AsNoTracking().GetMostRecentCompleted();

                                    // The window runs from the last completed occurrence's
                                    // ClientTimestamp to this one's. With a previous run at T1 and
                                    // this run at T2, the host is told about changes between T1
                                    // and T2. With no completed run, the start is null.
                                    startSyncSessionRequest = new StartSyncSessionRequest()
                                    {
                                        SessionId = Guid.NewGuid(),
                                        ClientInfo = new SyncClient()
                                        {
                                            ID = syncSourceId!.Value,
                                            MachineName = ClientSyncManager.MachineName,
                                            ApplicationVersion = LicenseInfo.None.ApplicationVersion,
                                            EfMigrationId = efMigrationId,
                                        },
                                        ClientSyncWindow = new DateTimeOffsetRange(lastSyncOccurrence?.ClientTimestamp, currentSyncOccurrence.ClientTimestamp),
                                        PreviousSyncOccurrence = lastSyncOccurrence
                                    };
                                }

                                using CoreDbContext syncCoreDbContext = new CoreDbContext(this.AuthContext);

                                // All session calls go through this proxy on the managed
                                // connection; its SyncErrorReceived event reports host-side
                                // failures.
                                DbSyncClient hubProxy = new(hubConnectionManager.Connection);

                                using CancellationTokenSource hostCts = new();
                                // hostCts is cancelled only by the handlers below. Linking it with
                                // cts means a host error, a lost connection, the caller's token or
                                // CancelCurrentSync can each stop the pending hub calls through
                                // cts2.
                                using var cts2 = CancellationTokenSource.CreateLinkedTokenSource(hostCts.Token, cts.Token);

                                EventHandler<EventArgs<ApiResponse>> syncErrorReceivedHandler = (sender, args) =>
                                {
                                    // The host's message is stored before cancelling, so the catch
                                    // block records it instead of the message of the exception
                                    // that the cancellation then causes.
                                    hostFaultedErrorMessage = args.Item.Message;
                                    hostCts.Cancel();
                                };
                                // Reconnecting is handled the same way as Closed, so any reconnect
                                // aborts the sync rather than resuming it.
                                Func<Exception?, Task> connectionClosedOrReconnecting = e =>
                                {
                                    hostFaultedErrorMessage = LocalizedText.DbSyncClientSession_ConnectionClosed_ErrorMessage;
                                    hostCts.Cancel();
                                    return Task.CompletedTask;
                                };

                                try
                                {
                                    // The handlers are attached before the first hub call and
                                    // detached in the finally block, so they cover the whole
                                    // session and do not outlive it.
                                    hubConnectionManager.Connection.Reconnecting += connectionClosedOrReconnecting;
                                    hubConnectionManager.Connection.Closed += connectionClosedOrReconnecting;
                                    hubProxy.SyncErrorReceived += syncErrorReceivedHandler;

                                    log.Debug("Start listening for host changes.");

                                    // The wait for the host summary begins before the session
                                    // request is sent, so it is already listening when the session
                                    // starts.
                                    Task<SyncSessionSummary> waitForHostSyncSummaryTask = hubProxy.WaitForHostSyncSummary(cts2.Token);
                                    var response = await hubProxy.StartSyncSession(startSyncSessionRequest!, cts2.Token).ThrowOnFailure().ConfigureAwait(false);
                                    // The end of the host's window is saved to the row at once, so
                                    // the host timestamp is kept even if a later step fails.
                                    currentSyncOccurrence.HostTimestamp = response.Data!.HostSyncWindow.EndDate!.Value;
                                    this.UpdateCurrentSyncOccurrence(currentSyncOccurrence);

                                    log.Debug("Building client sync summary...");

                                    ClientSyncManager clientManager = new ClientSyncManager(syncCoreDbContext);

                                    SyncSessionSummary clientSummary = new()
                                    {
                                        SessionId = startSyncSessionRequest!.SessionId,
                                        TableSummaries = clientManager.Processors.Select(processor => processor.CountChanges(syncSourceId, startSyncSessionRequest.ClientSyncWindow)).ToArray()
                                    };

                                    log.Debug(m => m("Built client sync summary: {0}", clientSummary));

                                    // The client summary is sent and must succeed before the host
                                    // summary is awaited; a failed response throws through
                                    // ThrowOnFailure.
                                    Task<ApiResponse> clientSummaryTask = hubProxy.ClientSummary(clientSummary, cts2.Token).ThrowOnFailure();
                                    log.Debug("Exchanging sync summaries with host.");
                                    await clientSummaryTask.ConfigureAwait(false);

                                    var hostSummary = await waitForHostSyncSummaryTask.ConfigureAwait(false);
                                    log.Debug(m => m("Received host sync summary: {0}", hostSummary));

                                    // Each processor is paired with the client and host summaries
                                    // by SyncProcessorFullName; First throws if either side lacks
                                    // that processor. A table is kept if either side has changes,
                                    // for example a client count of 0 and a host count of 3.
                                    var tableSummaries = clientManager.Processors
                                        .Select(processor => new
                                        {
                                            Processor = processor,
                                            ClientTableSummary = clientSummary.TableSummaries.First(m => m.SyncProcessorFullName == processor.FullName),
                                            HostTableSummary = hostSummary.TableSummaries.First(m => m.SyncProcessorFullName == processor.FullName),
                                        })
                                        .Where(m => m.ClientTableSummary.TotalCount != 0 || m.HostTableSummary.TotalCount != 0)
                                        .Select(m => new DbSetSyncClientSession(
                                            this,
                                            m.Processor,
                                            m.ClientTableSummary,
                                            m.HostTableSummary))
                                        .ToArray();
                                    try
                                    {
                                        // Every table session is started before any table is
                                        // processed.
                                        foreach (DbSetSyncClientSession tableSyncSession in tableSummaries)
                                        {
                                            tableSyncSession.Start(hubProxy);
                                        }

                                        // New and modified rows are handled in processor order,
                                        // one table at a time.
                                        foreach (DbSetSyncClientSession tableSummary in tableSummaries)
                                        {
                                            await tableSummary.ProcessNewAndModified(hubProxy, startSyncSessionRequest, cts2.Token).ConfigureAwait(false);
                                        }

                                        // Deletes walk the same tables in reverse order, after all
                                        // inserts and updates have finished.
                                        foreach (var tableSummary in tableSummaries.Reverse())
                                        {
                                            await tableSummary.ProcessDeletes(hubProxy, startSyncSessionRequest, cts2.Token).ConfigureAwait(false);
                                        }
                                    }
                                    finally
                                    {
                                        // Every started table session is stopped, whether
                                        // processing succeeded, failed or was cancelled.
                                        foreach (DbSetSyncClientSession tableSummary in tableSummaries)
                                        {
                                            tableSummary.Stop();
                                        }
                                    }
                                }
                                finally
                                {
                                    hubProxy.SyncErrorReceived -= syncErrorReceivedHandler;
                                    hubConnectionManager.Connection.Closed -= connectionClosedOrReconnecting;
                                    hubConnectionManager.Connection.Reconnecting -= connectionClosedOrReconnecting;
                                }
                            }
                        }
                        finally
                        {
                            qualaNorClient.Dispose();
                        }
                    }

                    // This state is reached only when no exception was thrown. It is set in memory
                    // and persisted by the finally block below.
                    currentSyncOccurrence.SyncState = SyncState.RanToCompletion;
                }
                catch (Exception ex)
                {
                    // The host's message, when present, takes precedence over the exception's own
                    // message. The exception is rethrown after the finally block runs, so the
                    // callers log it.
                    currentSyncOccurrence.SyncState = SyncState.Faulted;
                    currentSyncOccurrence.ErrorMessage = string.IsNullOrEmpty(hostFaultedErrorMessage)
                        ? ex.GetDisplayMessage()
                        : hostFaultedErrorMessage;
                    throw;
                }
            }
            finally
            {
                // currentSyncOccurrence is null only if the reload at the start failed, in which
                // case nothing is written. It is persisted when isCompleted is false, which covers
                // every regular sync and any first sync that failed.
                if (currentSyncOccurrence is not null)
                {
                    currentSyncOccurrence.Duration = stopwatch.Elapsed;
                    if (!isCompleted)
                    {
                        this.UpdateCurrentSyncOccurrence(currentSyncOccurrence);
                    }
                }

                cts.Dispose();
            }

            log.Debug(m => m("Finished sync. (duration: {0})", currentSyncOccurrence.Duration));
        });

        try
        {
            // The operation is published just after the work is queued. It is cleared once the
            // task ends, whether it succeeded or failed.
            activeSync = new()
            {
                IsFirstSync = isFirstSync,
                CancellationTokenSource = syncOperationCts,
                Task = task
            };

            await task.ConfigureAwait(false);
        }
        finally
        {
            activeSync = null;
        }
    }

    /// <summary>
    /// Copies state, error message, host timestamp and duration onto a freshly loaded row. A
    /// missing row is logged as a warning. Any exception is logged and swallowed, so a failed write
    /// does not change how the sync itself ends.
    /// </summary>
    private void UpdateCurrentSyncOccurrence(SyncOccurrence syncOccurrence)
    {
        try
        {
            using CoreDbContext dbContext = new(this.AuthContext);
            SyncOccurrence? dbSyncOccurrence = dbContext.SyncOccurrences.FirstOrDefault(m => m.ID == syncOccurrence.ID);
            if (dbSyncOccurrence is not null)
            {
                dbSyncOccurrence.SyncState = syncOccurrence.SyncState;
                dbSyncOccurrence.ErrorMessage = syncOccurrence.ErrorMessage;
                dbSyncOccurrence.HostTimestamp = syncOccurrence.HostTimestamp;
                dbSyncOccurrence.Duration = syncOccurrence.Duration;
                dbContext.SaveChanges();
            }
            else
            {
                log.Warn(m => m("Could not find sync occurrence with ID {0} to update. (ErrorMessage: '{1}', SyncState: {2})",
                    syncOccurrence.ID,
                    syncOccurrence.ErrorMessage,
                    syncOccurrence.SyncState));
            }
        }
        catch (Exception ex)
        {
            log.Error(m => m("Error updating sync occurrence with ID {0}.", syncOccurrence?.ID), ex);
        }
    }
}
