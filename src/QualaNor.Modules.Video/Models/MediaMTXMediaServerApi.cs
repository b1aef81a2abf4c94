/*
 * Talks to one MediaMTX server over its HTTP API. The constructor builds an HttpClient, adds Basic
 * credentials when configured, and hands it to the API client that every public method uses.
 * GetLiveFeedStatus and GetStatusAsync turn server replies and exceptions into status values.
 * RegisterLiveFeed, GetRegisteredPaths and UnregisterLiveFeed add, list and remove path
 * configurations. GetStatusAsync shares lastStatus, statusLogBackoff and nextStatusLogTimeUtc with
 * ShouldLogStatus and ResetStatusLogBackoff, so a failure status that repeats is logged at growing
 * intervals instead of on every poll.
 */
using QualaNor.Core.DbModels;
using QualaNor.Core.DbModels.Video;
using QualaNor.Core.Sync;
using System.Net.Http.Headers;
using System.Diagnostics.CodeAnalysis;
using System.Text;
using Sylenix.Logging;
using Sylenix.Linq;
using Microsoft.Extensions.Logging;

namespace QualaNor.Modules.Video.Models;

/// <summary>
/// Represents a class that implements the <see cref="IMediaServerApi"/> interface to interact with the MediaMTX media server.
/// </summary>
public sealed class MediaMTXMediaServerApi : IMediaServerApi, IDisposable
{
    #region Constants

    // Members
    static readonly TimeSpan INITIAL_STATUS_LOG_BACKOFF = TimeSpan.FromSeconds(30);
    /// <summary>
    /// The cap for the doubling backoff in ShouldLogStatus. From 30 seconds the gaps run 30, 60,
    /// 120, 240, 480, then 900 seconds, because 960 is clamped to 15 minutes.
    /// </summary>
    static readonly TimeSpan MAX_STATUS_LOG_BACKOFF = TimeSpan.FromMinutes(15);

    #endregion

    #region Service Dependencies

    // Private
    readonly MediaMTXOpenAPIClient apiClient;
    /// <summary>
    /// Owned by this instance and shared with apiClient, so its default headers apply to every API
    /// request.
    /// </summary>
    readonly HttpClient httpClient;
    readonly MediaServer mediaServer;

    #endregion

    #region State

    // Private
    MediaServerStatus? lastStatus;

    #endregion

    #region Computed Properties

    /// <summary>
    /// Built again on each access. Every message is prefixed with the server name and the
    /// HttpClient base address, which is why the rest of the format is appended as a literal "{0}"
    /// slot.
    /// </summary>
    Microsoft.Extensions.Logging.ILogger log => LogHelper.GetLogger<MediaMTXMediaServerApi>().WithFormat($"{mediaServer.Name} | {httpClient.BaseAddress} | " + "{0}");

    #endregion

    #region Methods

    /// <summary>
    /// Initializes a new instance of the <see cref="MediaMTXMediaServerApi"/> class.
    /// </summary>
    /// <param name="mediaServer">The media server.</param>
    public MediaMTXMediaServerApi(MediaServer mediaServer)
    {
        this.mediaServer = mediaServer ?? throw new ArgumentNullException(nameof(mediaServer));

        httpClient = new HttpClient();

        // Only password authentication adds a header. Any other type sends requests with no
        // Authorization header.
        if (mediaServer.AuthenticationType == MediaServerAuthenticationType.Password)
        {
            var credentials = $"{mediaServer.UserName}:{mediaServer.Password}";
            // Basic authentication expects "user:password" encoded as UTF-8 and then Base64.
            var encodedCredentials = Convert.ToBase64String(Encoding.UTF8.GetBytes(credentials));
            httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Basic", encodedCredentials);
        }

        // Requests go to plain http on the configured host and port. The BaseUrl is set on the API
        // client and not on the HttpClient.
        apiClient = new MediaMTXOpenAPIClient(httpClient)
        {
            BaseUrl = $"http://{mediaServer.Host}:{mediaServer.Port}"
        };
    }

    public void Dispose()
    {
        // apiClient uses this same HttpClient, so requests made through it fail after disposal.
        httpClient.Dispose();
    }

    /// <summary>
    /// Gets the status of the currently configured live feed.
    /// </summary>
    /// <param name="cancellationToken">The cancellation token.</param>
    /// <returns>The status of the live feed.</returns>
    public async Task<PathStatus> GetLiveFeedStatus(LiveFeed liveFeed, CancellationToken cancellationToken)
    {
        // Checks run from coarsest to finest, and the first failing check decides the result. For
        // example, a path that exists with a source but is not ready returns NotReady, and its
        // tracks are never looked at.
        try
        {
            // Get path info
            var pathInfo = await apiClient.PathsGetAsync(name: liveFeed.PathName, cancellationToken).ConfigureAwait(false);
            // A null reply is treated as a path the server does not know.
            if (pathInfo == null)
            {
                return PathStatus.Missing;
            }

            // Get source status
            if (pathInfo.Source == null)
            {
                return PathStatus.NoSource;
            }

            if (!pathInfo.Ready)
            {
                return PathStatus.NotReady;
            }

            // Get track status
            if (pathInfo.Tracks == null || pathInfo.Tracks.Count == 0)
            {
                return PathStatus.NoTracks;
            }

            // Get WebRTC sessions
            var webRtcSessions = await apiClient.WebrtcSessionsListAsync(cancellationToken: cancellationToken).ConfigureAwait(false);
            // Only the first WebRTC session on this path is examined. A path that has no session
            // counts as OK, because no viewer means nothing has failed to connect.
            var webRtcSession = webRtcSessions.Items.Where(i => i.Path == liveFeed.PathName).FirstOrDefault();
            if (webRtcSession != null)
            {
                // Get WebRTC session
                if (!webRtcSession.PeerConnectionEstablished)
                {
                    return PathStatus.PeerConnectionFailure;
                }
                else
                {
                    return PathStatus.OK;
                }
            }
            else
            {
                return PathStatus.OK;
            }
        }
        catch (Exception ex)
        {
            // The exception is logged, not rethrown, so callers never see errors from this method.
            log.Error(m => m("An unhandled exception occurred when attempting to get the live feed status."), ex);

            // Any failure, including cancellation, is reported as Missing rather than thrown.
            return PathStatus.Missing;
        }
    }

    /// <summary>
    /// Gets the overall status of the media server.
    /// </summary>
    /// <param name="cancellationToken">The cancellation token.</param>
    /// <returns>The overall status of the media server.</returns>
    public async Task<MediaServerStatus> GetStatusAsync(CancellationToken cancellationToken)
    {
        try
        {
            // Any successful info reply means OK. Its version and start time are only logged.
            var info = await apiClient.InfoAsync(cancellationToken).ConfigureAwait(false);

            log.Debug(m => m("A successful attempt to get info from the media server was made. Returning OK. (version: {0}, started: {1})", info.Version, info.Started));

            var status = MediaServerStatus.OK;
            // Setting lastStatus to OK makes the next failure count as a change, so that failure
            // is logged at once.
            ResetStatusLogBackoff(status);
            return status;
        }
        catch (HttpRequestException ex)
        {
            var status = MediaServerStatus.Offline;
            // Offline is suppressed by the backoff the same way API errors are.
            if (ShouldLogStatus(status))
            {
                log.Debug(m => m("HTTP request exception occurred when getting the status. Returning offline. (httpStatusCode: {0}) | {1}", ex.StatusCode?.ToString() ?? "null", ex.Message));
            }

            return status;
        }
        catch (ApiException ex)
        {
            // A 200 code that arrives as an exception becomes InvalidResponse, 401 becomes
            // Unauthorized, and any other code becomes UnknownApiError.
            var status = 
                ex.StatusCode switch
                {
                    200 /* OK */ => MediaServerStatus.InvalidResponse,
                    401 /* Unauthorized */ => MediaServerStatus.Unauthorized,
                    _ => MediaServerStatus.UnknownApiError
                };

            if (ShouldLogStatus(status))
            {
                log.Warn(m => m("API exception occurred when getting the status. Returning {0}. (statusCode: {1}) | {2}", status, ex.StatusCode, ex.Message));
            }

            return status;
        }
    }

    /// <summary>
    /// Returns true when a status should be logged. A status that differs from lastStatus is logged
    /// immediately and starts a 30-second window. The same status stays silent until the window
    /// passes, and each time it is logged again the window doubles, up to MAX_STATUS_LOG_BACKOFF.
    /// </summary>
    bool ShouldLogStatus(MediaServerStatus status)
    {
        // Uses DateTimeProvider rather than DateTime directly, so the clock can be substituted.
        var now = DateTimeProvider.Current.UtcNow;

        // Reset status
        if (lastStatus != status)
        {
            lastStatus = status;
            statusLogBackoff = INITIAL_STATUS_LOG_BACKOFF;
            nextStatusLogTimeUtc = now.Add(statusLogBackoff);
            return true;
        }

        if (now < nextStatusLogTimeUtc)
        {
            return false;
        }

        // Double the backoff up to the configured maximum.
        var nextTicks = Math.Min(statusLogBackoff.Ticks * 2, MAX_STATUS_LOG_BACKOFF.Ticks);
        statusLogBackoff = TimeSpan.FromTicks(nextTicks);
        nextStatusLogTimeUtc = now.Add(statusLogBackoff);

        return true;
    }

    void ResetStatusLogBackoff(MediaServerStatus status)
    {
        lastStatus = status;
        statusLogBackoff = INITIAL_STATUS_LOG_BACKOFF;
        // MinValue means any next check of the same status would pass the time test at once.
        nextStatusLogTimeUtc = DateTime.MinValue;
    }

    /// <summary>
    /// Declared after the methods but read and written only by ShouldLogStatus and
    /// ResetStatusLogBackoff. Both fields start as if no status had been logged yet.
    /// </summary>
    DateTime nextStatusLogTimeUtc = DateTime.MinValue;
    TimeSpan statusLogBackoff = INITIAL_STATUS_LOG_BACKOFF;

    /// <summary>
    /// Registers a live feed with the media server.
    /// </summary>
    /// <param name="liveFeed">The live feed to register.</param>
    /// <param name="cancellationToken">The cancellation token.</param>
    /// <returns>A boolean indicating whether the live feed was registered successfully.</returns>
    public async Task<bool> RegisterLiveFeed(LiveFeed liveFeed, CancellationToken cancellationToken)
    {
        ArgumentNullException.ThrowIfNull(liveFeed);
        // Validation throws before any request is made, and the path name is later used as the
        // server-side key.
        if (string.IsNullOrEmpty(liveFeed.PathName))
        {
            throw new ArgumentException("The live feed must have a valid path name before it can be registered.");
        }

        // Create path configuration
        var pathConfig =
            new PathConf
            {
                Name = liveFeed.PathName,
                Source = liveFeed.RtspEndpoint,
                SourceFingerprint = "",
                SourceOnDemand = false,
                SourceOnDemandStartTimeout = "5s",
                SourceOnDemandCloseAfter = "15s",
                MaxReaders = 0,
                RtspTransport = "tcp",
                RtspAnyPort = true,
                UseAbsoluteTimestamp = false,
                Record = false,
                OverridePublisher = false
            };

        // Check for existing path
        var pathList = await apiClient.PathsListAsync(cancellationToken: cancellationToken).ConfigureAwait(false);
        // Only the name is compared. A path that already exists keeps its current configuration
        // even if the RTSP endpoint has changed.
        if (pathList.Items.All(p => p.Name != liveFeed.PathName))
        {
            // Register path
            var response = await apiClient.ConfigPathsAddAsync(liveFeed.PathName, pathConfig, cancellationToken).ConfigureAwait(false);

            log.Info(m => m("Registered '{0}' live feed. (liveFeed.PathName: {1})", liveFeed.Name, liveFeed.PathName));

            // The info log above is written before the response status is checked, so it appears
            // even when this returns false.
            return response.Status == OKStatus.Ok;
        }
        else
        {
            log.Trace(m => m("Will not register '{0}' live feed since it is already registered. (liveFeed.PathName: {1})", liveFeed.Name, liveFeed.PathName));

            // false here means already present, not failure. Exceptions from the list or add calls
            // are not caught and reach the caller.
            return false;
        }
    }

    public async Task<IReadOnlyCollection<string>> GetRegisteredPaths(CancellationToken cancellationToken)
    {
        try
        {
            var pathList = await apiClient.PathsListAsync(cancellationToken: cancellationToken).ConfigureAwait(false);

            // The names are copied into an array once, so the log below and the caller share the
            // same snapshot.
            var registeredPaths = pathList.Items.Select(p => p.Name).ToArray();
            log.Trace(m => m("Currently registered paths: {0}", registeredPaths.Select(path => "'" + path + "'").StringJoin(", ")));

            return registeredPaths;
        }
        catch (Exception ex)
        {
            log.Error(m => m("An unhandled exception occurred when attempting to get the registered paths."), ex);

            // Errors produce an empty list, which callers cannot tell apart from a server with no
            // paths.
            return Array.Empty<string>();
        }
    }

    public async Task UnregisterLiveFeed(string path, CancellationToken cancellationToken)
    {
        // Unlike the other read methods, failures here are not caught, and the log below runs only
        // after a successful delete.
        await apiClient.ConfigPathsDeleteAsync(path, cancellationToken).ConfigureAwait(false);

        log.Info(m => m("Unregistered live feed. (liveFeed.PathName: {0})", path));
    }

    #endregion
}
