/*
 * Serves HTTP POST actions for endpoints: replaying an uploaded log file into an inbound endpoint
 * in the background, checking or cancelling that replay, a paged overview with outbound queue
 * statistics, saving endpoints, and reprocessing failed outbound queue items. Replay state lives
 * in a static dictionary of cancellation sources keyed by endpoint ID. It is shared by every
 * controller instance and guarded by locking the dictionary itself. ReplayLogFile adds an entry,
 * CheckEndpointReplayStatus and CancelReplay read it, and the background replay task removes it
 * when it ends. Each action wraps its work in ApiResponseBuilder.Create and reaches data through
 * the inherited db context.
 */
using System.Collections.Concurrent;
using Sylenix.CS.Universal.Classes;
using Sylenix.CS.Universal.Extensions;
using Sylenix.SignalR.MvcServer.Controllers;
using Microsoft.AspNetCore.Mvc;
using MediaTypeNames = System.Net.Mime.MediaTypeNames;
using QualaNor.Core.Database;
using QualaNor.Core.DbModels.Abstract;
using Endpoint = QualaNor.Core.DbModels.Abstract.Endpoint;
using QualaNor.Core.DbModels.Endpoints;
using QualaNor.Core.Handlers;
using QualaNor.Core.Extensions;
using QualaNor.Modules.Paging;
using QualaNor.Modules.Enterprise.Models;
using QualaNor.Modules.Enterprise.Models.Filters;
using QualaNor.TableStorage;
using Sylenix.Mvc.Builders;
using QualaNor.Core.Endpoints.Logging.Replaying;
using QualaNor.Authentication;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using QualaNor.Modules.Enterprise.Resources;

namespace QualaNor.Modules.Enterprise.Controllers;

public class EndpointsController(
    CoreDbContext dbContext,
    IAuthContext authContext,
    ITableStorage tableStorage,
    OutboundEndpointMonitor outboundEndpointMonitor,
    IServiceScopeFactory serviceScopeFactory
) : ApiController<CoreDbContext, Endpoint>(dbContext)
{
    #region Fields

    /// <summary>
    /// Expression-bodied, so the logger is fetched from LogHelper on every access rather than
    /// stored.
    /// </summary>
    private static ILogger log => Sylenix.Logging.LogHelper.GetLogger<EndpointsController>();
    private readonly IAuthContext authContext = authContext;
    private readonly ITableStorage tableStorage = tableStorage;
    private readonly IServiceScopeFactory serviceScopeFactory = serviceScopeFactory;
    private readonly OutboundEndpointMonitor outboundEndpointMonitor = outboundEndpointMonitor;
    /// <summary>
    /// Static so that replay state outlives the per-request controller. It holds one entry per
    /// endpoint that is currently replaying, and that entry is the source CancelReplay triggers. It
    /// is a plain Dictionary, so every read and write happens inside a lock on it.
    /// </summary>
    private static readonly Dictionary<Guid, CancellationTokenSource> endpointReplayCancellationTokens = new();

    #endregion

    #region Methods

    /// <summary>
    /// The request completes once the upload has been copied into memory and the replay is running
    /// in a background task, not when the replay ends. Failures before that point, such as a replay
    /// already running or a failed copy, reach the caller; later failures are only logged.
    /// replaySpeed is passed to the replayer unchanged.
    /// </summary>
    [HttpPost]
    public Task<ApiResponse> ReplayLogFile(IFormCollection formData, Guid endpointId, int replaySpeed)
    {
        return ApiResponseBuilder.Create(async () =>
        {
            if (endpointId == Guid.Empty)
                throw new NullReferenceException(LocalizedText.ReplayLogFile_NoEndpointSelected_Exception);

            // SingleOrDefault throws if more than one file is posted, so exactly one file is
            // accepted. Missing form data or no file gives the localized NullReferenceException.
            var file = formData?.Files.SingleOrDefault();
            if (file == null)
                throw new NullReferenceException(LocalizedText.ReplayLogFile_NoFileSelected_Exception);

            // The comparison is exact, so a type with parameters, such as "text/plain;
            // charset=utf-8", is rejected.
            if (file.ContentType != MediaTypeNames.Text.Plain)
                throw new InvalidOperationException(LocalizedText.ReplayLogFile_SelectTxtFile_Exception);

            // Single throws when no endpoint has this ID. Replay is refused while logging is
            // enabled on the endpoint.
            var endpoint = db.Endpoints.Single(m => m.ID == endpointId);
            if (endpoint.IsLoggingEnabled)
                throw new InvalidOperationException(LocalizedText.ReplayLogFile_EndpointLoggingEnabled_Exception);

            if (endpoint is not InboundEndpoint inboundEndpoint)
                throw new NotSupportedException(string.Format(
                    LocalizedText.ReplayLogFile_EndpointNotSupported_Exception,
                    endpoint.GetType()?.Name));

            // Completes the awaiting request. It is set once the file is read, or faulted by the
            // background task; once it is completed, later TrySet calls have no effect.
            var tcs = new TaskCompletionSource();

            // Not awaited, so the replay keeps running after the request returns.
            _ = Task.Run(async () =>
            {
                try
                {
                    using var cts = new CancellationTokenSource();
                    try
                    {
                        lock (endpointReplayCancellationTokens)
                        {
                            // The throw happens before the try whose finally removes the entry, so
                            // a refused second replay leaves the running replay's registration in
                            // place.
                            if (!endpointReplayCancellationTokens.TryAdd(endpointId, cts))
                            {
                                throw new InvalidOperationException(
                                    LocalizedText.ReplayLogFile_ReplayAlreadyRunning_Exception);
                            }
                        }

                        try
                        {
                            using var memoryStream = new MemoryStream();
                            // The scope and the copy are made before TrySetResult, while the
                            // request is still awaiting, so the uploaded file and the auth context
                            // are read before the request finishes.
                            using var scope = serviceScopeFactory.CreateAuthScope(authContext);

                            file.CopyTo(memoryStream);
                            // Rewinds so the replayer reads from the first byte.
                            memoryStream.Position = 0;

                            tcs.TrySetResult();

                            var replayer = new EndpointLogReplayer(scope.ServiceProvider);
                            await replayer.StartReadingDataFromLogs(inboundEndpoint, memoryStream, file.FileName,
                                replaySpeed, cts.Token).ConfigureAwait(false);
                        }
                        finally
                        {
                            // Removed under the same lock CancelReplay uses, and before the using
                            // disposes cts, so any source CancelReplay finds has not yet been
                            // disposed.
                            lock (endpointReplayCancellationTokens)
                                endpointReplayCancellationTokens.Remove(endpointId);
                        }
                    }
                    catch (OperationCanceledException) when (cts.IsCancellationRequested)
                    {
                        // Only a cancellation from this replay's own source is logged as a
                        // warning; any other OperationCanceledException falls through to the error
                        // handler.
                        log.Warn(m => m(
                            "Replaying '{0}' ({1}) was cancelled. (contentType: {2})",
                            file.FileName,
                            file.Length.ToFriendlyString(),
                            file.ContentType
                        ));
                        tcs.TrySetCanceled();
                    }
                }
                catch (Exception ex)
                {
                    // Also catches the already-running refusal. TrySetException reaches the
                    // request only if tcs has not already completed.
                    log.Error(m => m(
                        "An error occurred when replaying '{0}' ({1}). (contentType: {2})",
                        file.FileName,
                        file.Length.ToFriendlyString(),
                        file.ContentType
                    ), ex);
                    tcs.TrySetException(ex);
                }
            });

            await tcs.Task.ConfigureAwait(false);
        });
    }

    [HttpPost]
    public ApiResponse CheckEndpointReplayStatus(Guid endpointId)
    {
        // Returns true from ReplayLogFile's registration until the replay task's finally removes
        // the entry, including while the file is still being copied.
        return ApiResponseBuilder.Create(() =>
        {
            lock (endpointReplayCancellationTokens)
                return endpointReplayCancellationTokens.ContainsKey(endpointId);
        });
    }

    [HttpPost]
    public ApiResponse CancelReplay(Guid endpointId)
    {
        // Does nothing when no replay is registered. It only signals the token; the replay task
        // removes the entry when it stops.
        return ApiResponseBuilder.Create(() =>
        {
            lock (endpointReplayCancellationTokens)
            {
                if (endpointReplayCancellationTokens.TryGetValue(endpointId, out var cts))
                {
                    cts.Cancel();
                }
            }
        });
    }

    [HttpPost]
    public async Task<ApiResponse> GetOverview(
        PagingRequest<Endpoint, EndpointIndexFilter> request,
        CancellationToken cancellationToken
    )
    {
        // Builds a paged, projected query. The callback then adds queue statistics to each
        // outbound item of the executed page.
        return await ApiResponseBuilder.Create(async () => await this.BuildDbQuery(dbContext =>
            {
                // Entities are not tracked, but rows with the same key map to the same instance
                // within the query.
                var query = dbContext.Endpoints
                    .AsNoTrackingWithIdentityResolution()
                    .Page(request)
                    .Select(e => new EndpointOverviewViewModel { Endpoint = e });
                // Runs after the page is fetched. Each of the three GetQueueInfo calls is blocked
                // on synchronously, and each makes three reads, so one outbound endpoint costs
                // nine sequential storage reads.
                query.RegisterExecutionCallback(response =>
                    {
                        foreach (var item in response.Items)
                        {
                            if (item.Endpoint is OutboundEndpoint outboundEndpoint)
                            {
                                item.OutboundQueueInfo =
                                    GetQueueInfo(outboundEndpoint, "OutboundQueue")
                                        .GetAwaiter().GetResult();
                                item.AlarmedQueueInfo =
                                    GetQueueInfo(outboundEndpoint, "OutboundQueue_Alarmed")
                                        .GetAwaiter().GetResult();
                                item.FailedQueueInfo =
                                    GetQueueInfo(outboundEndpoint, "OutboundQueue_Failed")
                                        .GetAwaiter().GetResult();
                            }
                        }

                        // Sets the response to expire one second after the statistics are filled
                        // in.
                        response.ExpiresAt = DateTimeOffset.UtcNow.AddSeconds(1);
                    });
                return query;
            })
            .Subscribe<Endpoint>()
            .Execute(cancellationToken).ConfigureAwait(false)
        ).ConfigureAwait(false);
    }

    /// <summary>
    /// An empty ID creates a new endpoint; otherwise it updates the existing endpoint found within
    /// the caller's customer and facility scope.
    /// </summary>
    [HttpPost]
    public ApiResponse Save(Endpoint viewModel)
    {
        return ApiResponseBuilder.Create(() =>
        {
            var scopeCustomerId = authContext.CustomerId;
            var scopeFacilityId = authContext.FacilityId;

            if (viewModel.ID == Guid.Empty)
            {
                viewModel.ID = Guid.NewGuid();
                viewModel.CustomerId = scopeCustomerId ?? viewModel.CustomerId;
                // The scope from the auth context wins. Otherwise a facility is kept only when a
                // customer is given. For example, an unscoped caller posting no customer and
                // facility X saves a null facility.
                viewModel.FacilityId = scopeFacilityId ?? (viewModel.CustomerId != null
                    ? viewModel.FacilityId
                    : null);
                db.Endpoints.Add(viewModel);
            }
            else
            {
                // Update an existing endpoint
                var endpoint = db.Endpoints.First(m => m.ID == viewModel.ID
                    && (scopeCustomerId == null || m.CustomerId == scopeCustomerId)
                    && (scopeFacilityId == null || m.FacilityId == scopeFacilityId));
                // The lookup above throws if the ID is outside the caller's scope. Ownership is
                // then reassigned with the same rule used on creation.
                endpoint.CustomerId = authContext.CustomerId ?? viewModel.CustomerId;
                endpoint.FacilityId = authContext.FacilityId ?? (viewModel.CustomerId != null
                    ? viewModel.FacilityId
                    : null);
                endpoint.IsEnabled = viewModel.IsEnabled;
                endpoint.IsLoggingEnabled = viewModel.IsLoggingEnabled;

                // Each block casts viewModel to the stored entity's type, so a posted model of a
                // different type throws InvalidCastException. The checks are separate ifs, so an
                // entity matching several types receives every matching block.
                if (endpoint is InboundEndpoint inbound)
                {
                    inbound.ProviderName = ((InboundEndpoint)viewModel).ProviderName;
                    inbound.SensorType = ((InboundEndpoint)viewModel).SensorType;
                    inbound.SerialNo = ((InboundEndpoint)viewModel).SerialNo;
                    inbound.IsAutoCreateSensorsEnabled = ((InboundEndpoint)viewModel).IsAutoCreateSensorsEnabled;

                    if (inbound is HttpEndpoint http)
                    {
                        http.Template = ((HttpEndpoint)viewModel).Template;
                        http.AuthenticationType = ((HttpEndpoint)viewModel).AuthenticationType;
                    }
                    if (inbound is TcpEndpoint tcp)
                    {
                        tcp.EncryptionType = ((TcpEndpoint)viewModel).EncryptionType;
                        tcp.EncryptionKey = ((TcpEndpoint)viewModel).EncryptionKey;
                        tcp.Port = ((TcpEndpoint)viewModel).Port;
                    }
                    if (inbound is TcpClientEndpoint client)
                    {
                        client.Host = ((TcpClientEndpoint)viewModel).Host;
                    }
                    if (inbound is SerialEndpoint serial)
                    {
                        serial.Name = ((SerialEndpoint)viewModel).Name;
                        serial.ComPort = ((SerialEndpoint)viewModel).ComPort;
                        serial.Mode = ((SerialEndpoint)viewModel).Mode;
                    }
                }
                // Only HttpOutboundEndpoint gets type-specific fields; other outbound types keep
                // just the common fields copied above.
                if (endpoint is OutboundEndpoint outbound)
                {
                    if (outbound is HttpOutboundEndpoint httpOutbound)
                    {
                        httpOutbound.Name = ((HttpOutboundEndpoint)viewModel).Name;
                        httpOutbound.ServerUrl = ((HttpOutboundEndpoint)viewModel).ServerUrl;
                        httpOutbound.AccessToken = ((HttpOutboundEndpoint)viewModel).AccessToken;
                    }
                }
            }

            // One SaveChanges commits either the add or the update.
            db.SaveChanges();
        });
    }

    /// <summary>
    /// Makes three separate awaited reads (oldest, newest, count) against the named queue of the
    /// given outbound endpoint.
    /// </summary>
    private async Task<QueueInfo> GetQueueInfo(OutboundEndpoint outboundEndpoint, string queueName)
    {
        var queueReaderWriter = new OutboundQueueReaderWriter(tableStorage, outboundEndpoint, queueName);

        var oldest = await queueReaderWriter.GetOldest().ConfigureAwait(false);
        var newest = await queueReaderWriter.GetMostRecent().ConfigureAwait(false);

        return new QueueInfo
        {
            Count = await queueReaderWriter.Count().ConfigureAwait(false),
            Oldest = oldest,
            Newest = newest,
        };
    }

    [HttpPost]
    public async Task<ApiResponse> ProcessFailedQueue(Guid id)
    {
        // First throws for an unknown ID. A non-outbound endpoint leaves the call with nothing
        // done. Failed items are moved by the endpoint's active processor, with no cancellation
        // token passed through.
        return await ApiResponseBuilder.Create(async () =>
        {
            var endpoint = db.Endpoints.First(e => e.ID == id);

            if (endpoint is OutboundEndpoint outboundEndpoint)
            {
                var processor = outboundEndpointMonitor.ActiveProcessors
                    .Where(activeProcessor => activeProcessor.OutboundEndpointId == outboundEndpoint.ID)
                    .FirstOrDefault();

                await processor.MoveFailedItems(CancellationToken.None).ConfigureAwait(false);
            }
        }).ConfigureAwait(false);
    }

    #endregion
}
