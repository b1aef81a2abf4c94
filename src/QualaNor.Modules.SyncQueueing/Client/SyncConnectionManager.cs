using Sylenix.CS.Universal.Classes;
using Sylenix.Logging;
using Sylenix.Mvc;
using Microsoft.AspNetCore.SignalR.Client;
using Microsoft.Extensions.Logging;
using Nito.AsyncEx;
using QualaNor.Authentication;
using QualaNor.Core.Classes;
using QualaNor.Core.DbModels;
using QualaNor.Core.Dtos.SyncShared;
using QualaNor.Core.Extensions;
using QualaNor.Core.Sync.Helpers;
using QualaNor.Core.Sync.Interfaces;
using Sylenix.Json;
using QualaNor.Modules.SyncQueueing.Messages;
using QualaNor.Modules.SyncQueueing.Client.SyncFailure;
using System;
using System.Net.Http;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;

namespace QualaNor.Modules.SyncQueueing.Client;

public class SyncConnectionManager : IDisposable
{
    readonly QualaNorClient qualaNorClient;
    readonly ISyncConfig syncConfig;
    readonly ISyncStatePersistenceService syncStateTracker;
    readonly QueueBuildCoordinator queueBuildCoordinator;

    /// <summary>
    /// The logger is built on each access, so every message carries the instance number and domain
    /// id.
    /// </summary>
    private ILogger log => LogHelper.GetLogger<SyncConnectionManager>().WithFormat($"[Instance {instanceId}] | {{0}} (domainId: {syncConfig.DomainId})");
    private readonly CancellationTokenSource cts = new();
    private readonly long instanceId = InstanceCounter.Default.Increment<SyncConnectionManager>();


    public SyncConnectionManager(ISyncConfig syncConfig,
        ISyncStatePersistenceService syncStateTracker,
        QueueBuildCoordinator queueBuildCoordinator)
    {
        this.syncConfig = syncConfig;
        this.syncStateTracker = syncStateTracker;
        this.queueBuildCoordinator = queueBuildCoordinator;

        var certThumbprint = syncConfig.SyncHostCertificateThumbprint;

        this.qualaNorClient = new QualaNorClient(new QualaNorClientOptions
        {
            ServerUri = syncConfig.SyncHostUri,
        }, certThumbprint
        );
    }

    public void Dispose()
    {
        // Cancelling the token ends the connection loop. It also completes the current session
        // wait through the registration made for that session.
        cts.Cancel();
        cts.Dispose();
    }

    public void Start()
    {
        Start(cts.Token);
    }

    /// <summary>
    /// The loop reconnects until the token is cancelled. Each pass logs in, opens a connection, and
    /// then waits until that session ends.
    /// </summary>
    async void Start(CancellationToken cancellationToken)
    {
        // Attempt to connect multiple times until told to stop.
        while (!cancellationToken.IsCancellationRequested)
        {
            log.Debug(m => m("Starting persistent connection to the sync host at '{0}'.", syncConfig.SyncHostUrl));

            try
            {
                // Log the connection in to the DNA host.
                var loginResponse = await qualaNorClient.Login(syncConfig.ApiKey, cancellationToken).ConfigureAwait(false);
                if (!loginResponse.Success)
                {
                    log.Error(m => m("Failed to authenticate sync host at '{0}'. {1}", syncConfig.SyncHostUrl, loginResponse.Message));

                    // A cancellation during this delay throws TaskCanceledException, which ends
                    // the loop instead of retrying.
                    await Task.Delay(5000, cancellationToken).ConfigureAwait(false);
                    continue;
                }

                // The connection is disposed when this pass of the loop ends, whether it ends
                // normally or by an exception.
                await using var connectionManager = new SyncQueueHubConnectionManager(syncConfig, syncConfig.SyncHostUri, syncConfig.SyncHostCertificateThumbprint, qualaNorClient.AuthState);
                await connectionManager.EnsureConnection(cancellationToken).ConfigureAwait(false);

                // Every state change is persisted, including the final one before the connection
                // is disposed.
                connectionManager.ConnectionStateChanged += (o, e) =>
                {
                    syncStateTracker.PersistSyncConnectionState(syncConfig, connectionManager.Connection.State);
                };

                // Connect to the host but also setup an awaitable task that will only complete when the connection
                // is closed. This will ensure this coroutine does not "end" until the connection is closed so the
                // connection can be handled independently of the async calls.


                var processEndedTcs = new TaskCompletionSource<bool>();
                // Any state other than Connected ends this session, including Reconnecting and
                // Disconnected. The outer loop then logs in again and builds a new connection.
                connectionManager.ConnectionStateChanged += (o, e) =>
                {
                    if (connectionManager.Connection.State != HubConnectionState.Connected)
                    {
                        // TrySetResult is used because a connection drop, a cancellation and a
                        // finished or faulted process can all fire, and only the first one counts.
                        processEndedTcs.TrySetResult(true);
                    }
                };
                // The registration is disposed at the end of each pass, so callbacks from earlier
                // connections do not build up on the token.
                using var cancellationRegistration = cancellationToken.Register(() =>
                {
                    log.Warn(m => m("Cancellation requested."));
                    processEndedTcs.TrySetResult(true);
                });


                var signalRSyncClient = new SignalRSyncClientService(connectionManager.Connection);
                using var hostChangeReader = new HostChangeReader(signalRSyncClient);
                using var processManager = new SyncProcessManager(signalRSyncClient,
                    new SyncClientOutboundQueueReader(syncConfig),
                    new SyncClientOutboundQueueWriter(syncConfig),
                    new ClientSyncConflictResolver(),
                    new SyncFailureQueueReader(syncConfig),
                    hostChangeReader);

                using var clientStatisticsSender = new ClientStatisticsSender(signalRSyncClient, syncConfig);

                processManager.StateChanged += (o, e) =>
                {
                    if (processManager.State == SyncProcessManagerState.Completed || processManager.State == SyncProcessManagerState.Faulted)
                    {
                        processEndedTcs.TrySetResult(true);
                    }
                };

                // Processing does not start here. It starts only when the first update passes
                // through updateProcessState.
                var processState = SyncProcessState.Running;
                var processStateLock = new object();
                // Every state change goes through this lock, so the transform and the matching
                // start or stop run together. Processing runs only while the state is exactly
                // Running, with no flags set. For example, if PausedByHost is removed while
                // WaitingForFullSyncHostQueueToBeBuilt is still set, processing stays stopped.
                Action<Func<SyncProcessState, SyncProcessState>> updateProcessState = transform =>
                {
                    lock (processStateLock)
                    {
                        processState = transform(processState);

                        if (processState == SyncProcessState.Running && !processManager.IsRunning)
                        {
                            processManager.StartProcessing();
                        }
                        else if (processState != SyncProcessState.Running && processManager.IsRunning)
                        {
                            processManager.StopProcessing();
                        }
                    }
                };

                Action waitForClientFullSyncQueueBuild = () =>
                {
                    Task.Run(async () =>
                    {
                        try
                        {
                            await queueBuildCoordinator.WaitForCurrentBuildAsync(syncConfig.DomainId, cancellationToken).ConfigureAwait(false);
                        }
                        catch (OperationCanceledException) when (cancellationToken.IsCancellationRequested)
                        {
                            log.Trace(m => m("Waiting for the client full-sync queue to be rebuilt was canceled."));
                        }
                        catch (Exception ex)
                        {
                            log.Error(m => m("Error while waiting for the client full-sync queue to be rebuilt."), ex);
                        }
                        finally
                        {
                            // The flag is cleared in finally, so a cancelled or failed wait still
                            // lets processing resume once no other flag is set.
                            updateProcessState(s => s.RemoveFlag(SyncProcessState.WaitingForFullSyncClientQueueToBeBuilt));
                        }
                    }, cancellationToken);
                };

                connectionManager.BeginListeningForHostNotifications(
                    onHostFullSyncRebuilt: () =>
                    {
                        // Both wait flags are set before the rebuild is resumed, so processing
                        // stops before the client queue is rebuilt under it.
                        updateProcessState(s => s.AddFlag(SyncProcessState.WaitingForFullSyncClientQueueToBeBuilt));
                        updateProcessState(s => s.AddFlag(SyncProcessState.WaitingForFullSyncHostQueueToBeBuilt));

                        queueBuildCoordinator.ResumeFullSyncQueueBuild(syncConfig.DomainId);

                        // Wait for the client queue to be built.
                        waitForClientFullSyncQueueBuild();
                    },
                    onHostChangeAvailable: () =>
                    {
                        // The reader is signalled before the host-queue flag is removed, so a
                        // restart of processing can pick up the pending change.
                        hostChangeReader.SignalChangeAvailable();

                        // Assume there'll be a change soon, so if we were previously waiting for the host full-sync queue to be built,
                        // we can stop waiting now.
                        updateProcessState(s => s.RemoveFlag(SyncProcessState.WaitingForFullSyncHostQueueToBeBuilt));
                    },
                    onHostStatisticsUpdated: hostStatistics =>
                    {
                        // Pending and Building both mean the host queue is not ready yet. Any
                        // other status clears the wait.
                        if (hostStatistics.FullSyncQueueStatus == FullSyncQueueStatus.Pending || hostStatistics.FullSyncQueueStatus == FullSyncQueueStatus.QueueBuilding)
                        {
                            updateProcessState(s => s.AddFlag(SyncProcessState.WaitingForFullSyncHostQueueToBeBuilt));
                        }
                        else
                        {
                            updateProcessState(s => s.RemoveFlag(SyncProcessState.WaitingForFullSyncHostQueueToBeBuilt));
                        }

                        if (hostStatistics.IsSyncPaused)
                        {
                            log.Debug(m => m("Sync has been paused by the host."));
                            updateProcessState(s => s.AddFlag(SyncProcessState.PausedByHost));
                        }
                        else
                        {
                            log.Debug(m => m("Sync has been resumed by the host."));
                            updateProcessState(s => s.RemoveFlag(SyncProcessState.PausedByHost));
                        }
                    });

                // Sent once the handlers listen: the host answers with its statistics, which start the
                // processing.
                log.Debug(m => m("Sending client statistics to '{0}'...", syncConfig.SyncHostUrl));

                await new SignalRSyncClientService(connectionManager.Connection).SendClientStatistics(await ClientStatistics.CreateAsync(syncConfig.DomainId), cancellationToken)
                    .ConfigureAwait(false);

                log.Debug(m => m("Sent client statistics to '{0}'.", syncConfig.SyncHostUrl));

                // Blocking and persistent call. This will halt until the connection to the host is lost.
                log.Debug(m => m("Waiting for connection to '{0}' to be closed...", syncConfig.SyncHostUrl));

                // Wait for a task that will only complete once the connection has closed.
                await processEndedTcs.Task.ConfigureAwait(false);

                log.Debug(m => m("Connection to '{0}' has been closed.", syncConfig.SyncHostUrl));
            }
            catch (TaskCanceledException)
            {
                log.Warn(m => m("Persistent connection to the sync host at '{0}' has been cancelled.", syncConfig.SyncHostUrl));

                break;
            }
            // Explicitly catch exceptions here, we don't want any exceptions going unhandled before the next retry method (it'll stop working).
            // This will be a permanent state until the application is restarted.
            catch (Exception er) when (er is HttpRequestException)
            {
                // Check to see if it was a transient network issue or something else. Transient network issues can just be skipped, whereas more
                // severe exceptions result in the persistent connection ending entirely.
                // We want to know if the host is reachable but just not pinging it back, meaning it'll end up on an ACTIVE state anyway.
                if (er.InnerException is
                    SocketException { SocketErrorCode: SocketError.NetworkDown or SocketError.NetworkUnreachable or SocketError.NetworkDown
                        or SocketError.HostNotFound
                        or SocketError.TryAgain or SocketError.TimedOut or SocketError.HostUnreachable or SocketError.HostDown
                        or SocketError.ConnectionRefused or SocketError.ConnectionReset
                    }
                 )
                {
                    log.Warn(m => m("A transient network failure occurred when attempting to connect to the sync host at '{0}'. {1}", syncConfig.SyncHostUrl,
                        er.GetDisplayMessage()));

                    // Transient failures wait 3 seconds, while other HTTP errors and failed logins
                    // wait 5 seconds.
                    await Task.Delay(3000, cancellationToken).ContinueWith(_ => { }, TaskScheduler.Default).ConfigureAwait(false);
                    continue;
                }

                log.Warn(m => m("An error occurred when attempting to connect to the sync host at '{0}'.", syncConfig.SyncHostUrl), er);
                await Task.Delay(5000, cancellationToken).ContinueWith(_ => { }, TaskScheduler.Default).ConfigureAwait(false);
            }
            catch (Exception e)
            {
                log.Warn(m => m("Persistent connection to the sync host at '{0}' has been cancelled.", syncConfig.SyncHostUrl), e);
                break;
            }
        }


        // This is reached whenever the loop exits, whether by cancellation, an unhandled error, or
        // the token being cancelled between passes.
        log.Error(m => m("An error occurred when persisting a connection to sync host at '{0}'. No further connection attempts will be made.", syncConfig.SyncHostUrl));

    }

}
