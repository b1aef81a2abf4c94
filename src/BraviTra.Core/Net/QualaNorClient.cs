/*
 * Wraps one HttpClient, tied to a single server base URI, in typed calls to the server's
 * controller routes. Nearly all of them POST JSON to a route resolved against ServerUri, and all
 * of them that pass the shared token are cancelled together when Dispose fires it. A shared cookie
 * container carries the session: a login call sets the cookies and AuthState reads them back. The
 * token-based login also stores the user details that the add methods need for scoping and that
 * SaveEntity requires. ValidateServer chains the licence, configured and version checks, and the
 * list, paging and single-entity readers share private helpers that post a filter or an ID and
 * unwrap the response items.
 */
using Sylenix.CS.Universal.Classes;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using BraviTra.Core.Net.Filters;
using BraviTra.Core.Paginators.Paging;
using BraviTra.Core.ViewModels.Server;
using BraviTra.Core.ViewModels.Server.Responses;
using BraviTra.Core.ViewModels.Server.RoutineTesting;
using QualaNor.Client.Shared;
using QualaNor.Client.Shared.Helpers;
using QualaNor.Client.Shared.Http;
using QualaNor.Client.Shared.Interfaces;
using QualaNor.SensorTypes;
using QualaNor.SensorTypes.CustomFields.Abstractions;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Security;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System;
using System.Globalization;
using Sylenix.Logging;
using Microsoft.AspNetCore.SignalR.Client;
using HttpResponseMessage = System.Net.Http.HttpResponseMessage;
using BraviTra.Core.Net.Filters.Abstractions;
using BraviTra.Core.Models.Settings;
using BraviTra.Core.Resources;
using ApiResponse = Sylenix.CS.Universal.Classes.ApiResponse;
using IndexFilter = BraviTra.Core.Net.Filters.Abstractions.IndexFilter;
using System.Security.Cryptography.X509Certificates;
using HttpClientExtensions = System.Net.Http.HttpClientExtensions;
using System.Net.Security;
using Sylenix.CS.Universal.Models;
using BraviTra.Core.ViewModels.Server.RoutineTesting.Abstractions;
using Sylenix.CS.Models;
using BraviTra.Core.Models;

namespace BraviTra.Core.Net;

/// <summary>
/// This class defines the QualaNor client functionality.
/// </summary>
public class QualaNorClient : NotifyPropertyChanged, IQualaNorClient
{
    /// <summary>
    /// Expression-bodied, so the logger is fetched from LogHelper on every access rather than held
    /// in a field.
    /// </summary>
    private static ILogger log => LogHelper.GetLogger<QualaNorClient>();

    /// <summary>
    /// Retry limit for CheckServerCompatibility; because the counter is compared before it is
    /// incremented, up to four attempts are made before the result becomes Unknown.
    /// </summary>
    private const int SERVER_COMPATIBILITY_ATTEMPTS = 3;
    /// <summary>
    /// One token source shared by every request that passes cts.Token; Dispose cancels it, which
    /// ends all such pending calls together.
    /// </summary>
    protected readonly CancellationTokenSource cts;

    private static readonly TimeSpan DEFAULT_CLIENT_TIMEOUT = TimeSpan.FromSeconds(30);

    private readonly HttpClientHandler httpClientHandler;
    /// <summary>
    /// Set only by the access-token LogIn overload and cleared to null when that login fails.
    /// AddSensor and AddEntity read its customer, domain and facility IDs, and SaveEntity refuses
    /// to run while it is null.
    /// </summary>
    private UserDetailsViewModel userDetails;

    public QualaNorClient(Uri serverUri, string allowCertificateWithThumbprint)
    {
        cts = new CancellationTokenSource();
        ServerUri = serverUri;
        AllowCertificateWithThumbprint = allowCertificateWithThumbprint;
        
        // Auto-redirect is off, so 3xx responses reach the caller unchanged. The handler's cookie
        // container is the session store that both LogIn overloads and AuthState work against.
        httpClientHandler = new HttpClientHandler
        {
            ServerCertificateCustomValidationCallback = ServerCertificateCustomValidationCallback,
            CookieContainer = new CookieContainer(),
            AllowAutoRedirect = false
        };

        // An infinite timeout means no client-wide limit applies; any limit must be supplied per
        // call, as InitiateSync does with one hour.
        HttpClient = new HttpClient(httpClientHandler)
        {
            Timeout = Timeout.InfiniteTimeSpan
        };
        // These headers are fixed when the client is built, so a later change of culture or
        // daylight-saving offset is not reflected. For example, at UTC+05:30 the offset header is
        // "330", formatted with the invariant culture.
        HttpClient.DefaultRequestHeaders.Add("Accept-Language", CultureInfo.CurrentUICulture.Name);
        HttpClient.DefaultRequestHeaders.Add("TimezoneOffset", DateTimeOffset.Now.Offset.TotalMinutes.ToString(CultureInfo.InvariantCulture.NumberFormat));
        HttpClient.DefaultRequestHeaders.Add("TimeZone", TimeZoneInfo.Local.Id);
    }

    /// <summary>
    /// Called by the handler for every TLS connection. It returns the verdict of the shared
    /// HttpHelper validator, built with AllowCertificateWithThumbprint, and logs the certificate
    /// details only when the thumbprint differs from the last one seen.
    /// </summary>
    private bool ServerCertificateCustomValidationCallback(HttpRequestMessage request, X509Certificate2 certificate2, X509Chain chain, SslPolicyErrors policyErrors)
    {
        // A missing certificate is rejected outright, before the helper validator or the
        // thumbprint tracking run.
        if (certificate2 == null)
        {
            log.Warn(m => m("A null certificate has been received from '{0}'. This is considered invalid. (policyErrors: {1})", request.RequestUri, policyErrors));
            return false;
        }
        bool isValid = HttpHelper.ServerCertificateCustomValidationCallback(AllowCertificateWithThumbprint)(request, certificate2, chain, policyErrors);

        // log the certificate if it has changed since we last checked
        
        if (LastServerThumbprint != certificate2.Thumbprint)
        {
            // The thumbprint is recorded before logging, so each new certificate is logged once.
            // If two certificates alternate, every switch is logged again, because only the most
            // recent thumbprint is kept.
            LastServerThumbprint = certificate2.Thumbprint;
            // A rejected certificate is logged as a warning and an accepted one as information,
            // with the same detail block either way.
            var logType = isValid ? LogLevel.Information : LogLevel.Warning;
            log.Log(logType, m => m("The certificate received from '{0}' is {1}.\r\n" +
                "\tPolicy Errors: {2}\r\n" +
                "\tCertificate Info:\r\n" +
                "\t\tIssuer: {3}\r\n" +
                "\t\tSubject: {4}\r\n" +
                "\t\tThumbprint: {5}\r\n" +
                "\t\tSerial Number: {6}\r\n" +
                "\t\tVersion: {7}\r\n" +
                "\t\tValid From: {8}\r\n" +
                "\t\tValid Until: {9}\r\n" +
                "\t\tPublic Key: {10}\r\n" +
                "\t\tSignature Algorithm: {11}\r\n" +
                "\t\tHas Private Key: {12}\r\n" +
                "\t\tFriendly Name: {13}",
                request?.RequestUri, isValid ? "valid" : "invalid", policyErrors,
                certificate2.Issuer, certificate2.Subject, certificate2.Thumbprint, certificate2.SerialNumber,
                certificate2.Version, certificate2.NotBefore, certificate2.NotAfter,
                certificate2.PublicKey.Oid.FriendlyName, certificate2.SignatureAlgorithm?.FriendlyName,
                certificate2.HasPrivateKey, certificate2.FriendlyName));
        }
        return isValid;
    }

    /// <summary>
    /// Cancels first, so awaits that use cts.Token stop before the client and then its handler are
    /// disposed. The instance is not usable afterwards.
    /// </summary>
    public void Dispose()
    {
        log.Debug(m => m("Disposing QualaNor client..."));
        cts.Cancel();
        HttpClient.Dispose();
        httpClientHandler.Dispose();
        log.Info(m => m("Disposed QualaNor client."));
    }

    public string AuthState
    {
        get
        {
            var cookie = new UriBuilder(ServerUri.Scheme, ServerUri.DnsSafeHost);
            return httpClientHandler.CookieContainer.GetCookieHeader(cookie.Uri);
        }
    }

    public Uri ServerUri { get; }

    public string AllowCertificateWithThumbprint { get; }

    public HttpClient HttpClient { get; }

    /// <summary>
    /// Updated only inside the certificate callback, and stays null until the first certificate
    /// with a thumbprint arrives.
    /// </summary>
    public string LastServerThumbprint { get; private set; }

    /// <summary>
    /// Checks if the server has been configured.
    /// </summary>
    /// <returns>True if Account/IsSystemConfigured returns OK and a true boolean value (JSON) </returns>
    /// <remarks>
    /// This is effectively a fairly complicated "IsServerRunning" flag. When we try to CheckIsSystemConfigured
    /// we really want to know that (a) the server is up, and (b) the server is set up.
    /// </remarks>
    public async Task<bool> CheckIsSystemConfigured()
    {
        // Stays false only when the server answers with JSON false. An HttpRequestException flips
        // it to true, and any other exception, such as a JSON or cancellation error, propagates to
        // the caller.
        var result = false;
        var aUri = new Uri(ServerUri, "Account/IsSystemConfigured");
        try
        {
            // POST with no body; the returned string must be a JSON boolean such as "true" for the
            // deserialize call to succeed.
            var routeResult = await HttpClient.Post(aUri, null, cts.Token);
            result = JsonConvert.DeserializeObject<bool>(routeResult);
        }
        catch (HttpRequestException ex)
        {
            // An HTTP-level failure is read as "server running but erroring", so the method
            // reports the system as configured rather than failing.
            log.Warn(m => m("Got an unexpected response from calling {0}, assuming system is configured", aUri), ex);
            // if we get this exception, the server might be running but not responding as expected.
            // likely cause is an unhandled exception
            result = true;
        }
        return result;
    }

    /// <summary>
    /// Check if the server can run the client (based on Hardware ID binding and DB connection)
    /// </summary>
    /// <returns>The license status of the server.</returns>
    /// <exception cref="HttpRequestException">Thrown when there is an error with HTTP communication.</exception>
    public async Task<ApiResponse> CheckServerLicense()
    {
        try
        {
            // Any HttpRequestException is logged at debug level and rethrown. JSON errors from the
            // deserialize call are not caught here and propagate unlogged.
            var aUri = new Uri(ServerUri, "License/CheckLicense");
            var result = await HttpClient.Post(aUri, null, cts.Token);
            return JsonConvert.DeserializeObject<ApiResponse>(result);
        }
        catch (HttpRequestException e)
        {
            log.Debug("An error occurred whilst checking server licence", e);
            throw;
        }
    }

    public async Task<LicenceInfo> GetServerLicense()
    {
        // Stays null only if the body deserializes to null.
        LicenceInfo licence = null;
        var relativeUri = "License";
        var aUri = new Uri(ServerUri, relativeUri);
        // Uses SendAsync directly with an empty string body and an X-Requested-With header instead
        // of the Post helpers. The status code is not checked, so an error response body is handed
        // to the deserializer as well.
        using (var content = new StringContent(""))
        using (var request = new HttpRequestMessage(HttpMethod.Post, aUri) { Content = content })
        {
            request.Headers.Add("X-Requested-With", "JSON");
            using (var responseMessage = await HttpClient.SendAsync(request, cts.Token)
                       .ConfigureAwait(false))
                licence = JsonConvert.DeserializeObject<LicenceInfo>(await responseMessage.Content
                    .ReadAsStringAsync().ConfigureAwait(false));
        }

        return licence;
    }

    /// <summary>
    /// Runs three checks in order: the licence, then the configured flag, then the API version.
    /// Each failing step returns its own ServerCompatibility value, and the licence check can throw
    /// HttpRequestException whatever throwOnError is set to.
    /// </summary>
    public async Task<ServerCompatibilityResult> ValidateServer(bool throwOnError = false)
    {
        var licenceResult = await CheckServerLicense().ConfigureAwait(false);
        if (licenceResult.Successful)
        {
            var isConfigured = await CheckIsSystemConfigured().ConfigureAwait(false);
            if (!isConfigured)
            {
                return new ServerCompatibilityResult(ServerUri, ServerCompatibility.NoAdminAccount);
            }
            return await CheckServerCompatibility(throwOnError).ConfigureAwait(false);
        }
        // The licence message is carried into the result so the caller can show why the licence
        // was rejected.
        return new ServerCompatibilityResult(ServerUri, ServerCompatibility.InvalidLicense, licenceResult.Message);
    }

    /// <summary>
    /// Verifies the remote server is compatible with the local client
    /// </summary>
    /// <returns>True if server and client are compatible</returns>
    public async Task<ServerCompatibilityResult> CheckServerCompatibility(bool throwOnError = false)
    {
        ServerCompatibilityResult result = null;
        var retryAttempts = 0;
        // Ends on the first response, on exhausted retries, or on cancellation. If cts was already
        // cancelled or is cancelled between attempts, the method returns null.
        while (result == null && !cts.IsCancellationRequested)
        {
            try
            {
                log.Trace(m => m("Checking if '{0}' is available... attempt {1}", ServerUri, retryAttempts));
                // The package information is resolved again on every attempt and supplies the app
                // name and version sent to the server.
                var packageInfoService = ServiceLocator.ServiceProvider.GetService<IPackageInformationService>();
                var args = new
                {
                    AppName = packageInfoService.Name,
                    AppVersion = packageInfoService.Version,
                    ApiVersion = new Version(14, 0)
                };
                var aUri = new Uri(ServerUri, "IssueReturnRecords/CheckApiVersion");
                var apiResponse = await HttpClient.PostJson<ApiResponse>(aUri, args, cts.Token);
                result = apiResponse.Successful
                    ? new ServerCompatibilityResult(ServerUri, ServerCompatibility.Compatible)
                    : new ServerCompatibilityResult(ServerUri, ServerCompatibility.NotCompatible, apiResponse.Message);
                log.Trace(m => m("'{0}' is available.", ServerUri));
            }
            catch (Exception e)
            {
                // HTTP failures count as ordinary unavailability and are not logged as errors. Any
                // other exception is logged as an error, and all of them are still retried.
                if (e is not HttpRequestException)
                {
                    log.Error(m => m("An error occurred when checking if '{0}' is available.", ServerUri), e);
                }

                // With throwOnError set, the first failure of any kind escapes and no retry
                // happens.
                if (throwOnError)
                {
                    throw;
                }

                // Trace: the counter goes 0, 1, 2 and 3 over four failures, each followed by a
                // one-second wait; the fourth failure sees 3 >= 3 and yields Unknown with that
                // exception's message.
                if (retryAttempts++ >= SERVER_COMPATIBILITY_ATTEMPTS)
                {
                    result = new ServerCompatibilityResult(ServerUri, ServerCompatibility.Unknown, e.Message);
                }
                else
                {
                    // The delay does not take the token, so cancelling during the wait is noticed
                    // only when the loop condition is checked next.
                    await Task.Delay(TimeSpan.FromSeconds(1));
                }
            }
        }
        return result;
    }

    public async Task<bool> LogIn(string accessToken)
    {
        try
        {
            // The server's existing cookies are expired first, so the token validation and
            // user-details calls start from an empty session.
            httpClientHandler.CookieContainer.ExpireCookies(ServerUri);

            var relativeUri = "Account/ValidateToken";
            var aUri = new Uri(ServerUri, relativeUri);
            using (var content = new QualaNor.Client.Shared.Http.JsonContent(accessToken))
            {
                // GetResult unwraps the validation response; its value is discarded, and the call
                // is made so that a failed validation throws before the user details are
                // requested.
                await HttpClient.Post<ApiResponse<object>>(aUri, content, cts.Token).GetResult().ConfigureAwait(false);
            }

            relativeUri = "Account/GetUserDetails";
            aUri = new Uri(ServerUri, relativeUri);
            // This call depends on the session cookies set by the validation call above, so the
            // two requests must stay in this order.
            userDetails = await HttpClient.Post<UserDetailsViewModel>(aUri, null, cts.Token).ConfigureAwait(false);
            // The domain of the logged-in user becomes the app-wide current domain.
            AppState.Instance.Domain = new DomainItem { ID = userDetails.DomainId };
        }
        catch (Exception ex)
        {
            // Every failure, including cancellation, is logged and turned into a false return with
            // userDetails cleared, so later saves see a logged-out client.
            log.Error(m => m("An error occurred when logging in to '{0}'.", ServerUri),ex);
            userDetails = null;
        }

        return userDetails != null;
    }

    /// <summary>
    /// Posts the credentials and returns true on success; every failure surfaces as a
    /// SecurityException instead of false.
    /// </summary>
    public async Task<bool> CreateAdminUser(string username, string password)
    {
        var aUri = new Uri(ServerUri, "Account/CreateAdminUser");
        var args = new SimpleLoginModel
        {
            Username = username,
            Password = password
        };
        var result = await HttpClient
            .PostJson<ApiResponse<UserDetails>>(aUri, args, cts.Token)
            .ConfigureAwait(false);
        // Evaluated as result == null || (!Successful && Message == null): a missing response, or
        // a failure with no server message, gets the localized generic message.
        if (result == null || !result.Successful && result.Message == null)
        {
            
            throw new SecurityException(LocalizedText.QualaNorClient_Exception_UnableToCreateAdminUser);
        }

        // A failure that carries a server message rethrows that message verbatim.
        if (!result.Successful)
        {
            throw new SecurityException(result.Message);
        }

        // Always true at this point, since both null and unsuccessful results have already thrown.
        return result != null;
    }

    public async Task<bool> LogIn(string username, string password)
    {
        // Expires existing cookies like the token login does. Unlike that overload, this one does
        // not store userDetails, so SaveEntity, AddEntity and AddSensor still need a token login
        // first.
        httpClientHandler.CookieContainer.ExpireCookies(ServerUri);

        var aUri = new Uri(ServerUri, "Account/Login");
        var args = new SimpleLoginModel
        {
            Username = username,
            Password = password
        };
        var user = await HttpClient
            .PostJson<UserDetails>(aUri, args, cts.Token)
            .ConfigureAwait(false);
        // Only a null user is handled here; exceptions from PostJson propagate unchanged, so this
        // method either returns true or throws.
        if (user == null)
        {
            throw new SecurityException(LocalizedText.QualaNorClient_Exception_UnableToLoginWithCredentials);
        }
        // Sets the current domain the same way the token login does.
        AppState.Instance.Domain = new DomainItem { ID = user.DomainId };

        return user != null;
    }

    /// <summary>
    /// Gets the secret code used to arm the connected reader with.
    /// </summary>
    /// <returns>The access code from the remote server</returns>
    public async Task<string> GetAccessToken(ZoneItem zone)
    {
        var packageInfoService = ServiceLocator.ServiceProvider.GetService<IPackageInformationService>();

        var machineName = Environment.MachineName;
        // With display name "App", zone "Bay" and machine "PC1", the token name becomes "App - Bay
        // (PC1)"; without a machine name it is "App - Bay".
        var readerName = string.IsNullOrEmpty(machineName)
            ? $"{packageInfoService.DisplayName} - {zone.Name}"
            : $"{packageInfoService.DisplayName} - {zone.Name} ({Environment.MachineName})";

        var aUri = new Uri(ServerUri, "Account/GenerateReaderAccessToken");
        var args = new
        {
            TokenName = readerName,
            ZoneId = zone.ID
        };
        // The untyped PostJson overload returns the response as a string, which is passed back
        // unchanged.
        var result = await HttpClient.PostJson(aUri, args, cts.Token).ConfigureAwait(false);

        return result;
    }

    public async Task<IssueReturnInfo> GetIssueReturnInfo(AssetType assetType, string serialNo, int? issueCount = null)
    {
        // Only the asset type ID is sent; the full AssetType object is attached to the result
        // afterwards.
        var sensorTypeId = assetType.ID;
        var relativeUri = "IssueReturnRecords/GetIssueReturnInfo";
        var aUri = new Uri(ServerUri, relativeUri);
        var args = new
        {
            sensorTypeId,
            serialNo,
            IssueCount = issueCount
        };
        // GetResult unwraps the ApiResponse, so the payload is an IssueReturnInfo or null.
        var issueReturnInfo = await HttpClient
            .PostJson<ApiResponse<IssueReturnInfo>>(aUri, args, cts.Token)
            .GetResult()
            .ConfigureAwait(false);
        if (issueReturnInfo != null)
        {
            // Reattaches the caller's AssetType, since only its ID was sent to the server.
            issueReturnInfo.SensorType = assetType;
        }
        return issueReturnInfo;
    }
    

    public async Task<ApiResponse> SetupOfflineSync(OfflineSyncSetupViewModel request)
    {
        // The caller's object is changed here: its SyncInterval is cleared before posting and
        // stays cleared after the call.
        request.SyncInterval = null;
        var aUri = new Uri(ServerUri, "SyncClients/SetupOfflineSync");
        var result = await HttpClient.PostJson<ApiResponse>(aUri, request, cts.Token).ConfigureAwait(false);

        return result;
    }

    public async Task<ApiResponse<string>> CheckValidSyncHostUrl(string syncHostUrl)
    {
        var aUri = new Uri(ServerUri, "SyncClients/CheckValidSyncHostUrl");
        // The URL is posted as a bare JSON string body, and the server's ApiResponse comes back
        // unchecked for the caller to inspect.
        var result = await HttpClient.PostJson<ApiResponse<string>>(aUri, syncHostUrl, cts.Token).ConfigureAwait(false);
        return result;
    }

    public async Task<ApiResponse<UserDetails>> LoginToSyncHost(LoginViewModel loginViewModel)
    {
        var aUri = new Uri(ServerUri, "SyncClients/LoginToSyncHost");
        var result = await HttpClient.PostJson<ApiResponse<UserDetails>>(aUri, loginViewModel, cts.Token)
            .ConfigureAwait(false);
        return result;
    }
    
    public async Task<ApiResponse> CancelCurrentSync()
    {
        var aUri = new Uri(ServerUri, "Client/CancelCurrentSync");
        // This PostJson overload is called with only the URI and token, so no body object is
        // supplied.
        var result = await HttpClient.PostJson<ApiResponse>(aUri, cts.Token).ConfigureAwait(false);
        return result;
    }

    /// <summary>
    /// Runs a queued 2-Way Sync and returns ApiResponse
    /// </summary>
    /// <returns>The server response</returns>
    public async Task<ApiResponse> InitiateSync()
    {
        var aUri = new Uri(ServerUri, "Client/InitiateSync");
        // The ShouldQueue flag is sent through JsonUrlEncodedContent rather than as a plain JSON
        // body.
        var urlEncodedContent = new JsonUrlEncodedContent(new { ShouldQueue = true } );
        // A sync can run long, so this call passes its own one-hour timeout instead of relying on
        // the client's, which is infinite.
        var response = await HttpClient.Post(aUri, urlEncodedContent, TimeSpan.FromHours(1), cts.Token).ConfigureAwait(false);
        
        // Deserialized with the shared JSON settings exposed as
        // HttpClientExtensions.JSON_DESERIALIZE_SETTINGS.
        return JsonConvert.DeserializeObject<ApiResponse>(response, HttpClientExtensions.JSON_DESERIALIZE_SETTINGS);
    }

    public async Task<IssueReturnInfo> GetIssueReturnInfoById(Guid assetId, int? issueCount = null)
    {
        var relativeUri = "IssueReturnRecords/GetIssueReturnInfoById";
        var aUri = new Uri(ServerUri, relativeUri);
        var args = new
        {
            AssetId = assetId,
            IssueCount = issueCount
        };
        // Same unwrapping as GetIssueReturnInfo, but the SensorType is not filled in because only
        // the asset ID is known here.
        var issueReturnInfo = await HttpClient
            .PostJson<ApiResponse<IssueReturnInfo>>(aUri, args, cts.Token)
            .GetResult()
            .ConfigureAwait(false);
        return issueReturnInfo;
    }

    /// <summary>
    /// Gets the latest issue or return record for a given asset ID or null if none exists.
    /// </summary>
    /// <remarks>
    /// As we know that the latest record is being retrieved, we don't need to worry about a reader number.
    /// If the latest record was an issue, the reader number doesn't make a difference because it's checked
    /// in before any further processing is submitted.
    /// </remarks>
    public async Task<IssueReturnRecord> GetLatestIssueReturnRecord(Guid assetId)
    {
        var relativeUri = "IssueReturnRecords/GetLatestIssueReturnRecord";
        var aUri = new Uri(ServerUri, relativeUri);
        var args = new
        {
            AssetId = assetId
        };

        // GetResult unwraps the ApiResponse, so the caller receives the record itself, or null
        // when the asset has none.
        var issueReturnInfo = await HttpClient
            .PostJson<ApiResponse<IssueReturnRecord>>(aUri, args, cts.Token)
            .GetResult()
            .ConfigureAwait(false);
        return issueReturnInfo;
    }
    
    public async Task<Guid?> GetDefaultDoseLimitId()
    {
        var relativeUri = "DoseLimits/GetOptions";
        var aUri = new Uri(ServerUri, relativeUri);

        var jsonObject = new { getDefault = true };
        // Asks the options route for the default entry only, capped at one row.
        var take = 1;
        var args = new { jsonObject, take };
        var response = await HttpClient
            .PostJson<ApiResponse<Select2QueryResponse>>(aUri, args, cts.Token)
            .GetResult()
            .ConfigureAwait(false);
        var firstDoseLimitOption = response.results.FirstOrDefault();
        // The option ID is a loosely typed value; if it is not a string or does not parse as a
        // Guid, the method returns null rather than throwing.
        return Guid.TryParse(firstDoseLimitOption?.id as string, out var idAsGuid) ? idAsGuid : null;
    }

    public async Task<Sensor> FindSensor(Guid sensorTypeId, string serialNo)
    {
        // The server filters by type and serial; the exact serial comparison below is then applied
        // on the client as well.
        var filter = new SensorIndexFilter { AssetTypeId = sensorTypeId, SerialNo = serialNo };
        var allSensorsForSensorTypeAndSerialNo = await GetSensors(filter).ConfigureAwait(false);
        // OrderByDescending on a bool puts enabled sensors first, so an enabled match wins over a
        // disabled one with the same serial. The comparison is case-sensitive, and the result is
        // null when no sensor matches.
        return allSensorsForSensorTypeAndSerialNo
            .OrderByDescending(m => m.IsEnabled)
            .FirstOrDefault(m => m.SerialNo == serialNo);
    }
    
    public Task<IReadOnlyCollection<Sensor>> GetSensors(SensorIndexFilter filter)
    {
        return GetFilteredCollection<Sensor>(filter, "Sensors/GetSensors");
    }

    public Task<IReadOnlyCollection<User>> GetUsers(UserIndexFilter filter)
    {
        return GetFilteredCollection<User>(filter, "Users/GetUsers");
    }

    public async Task<IReadOnlyCollection<ViewModels.Server.Abstract.Asset>> GetAssets(AssetIndexFilter filter)
    {
        // The filter is set through the Filter property rather than the constructor, and results
        // are sorted by FullName.
        var pagingRequest = new PagingRequest(null)
        {
            Filter = filter,
            OrderBy = new OrderSelectorCollection
            {
                new OrderSelector { PropertyName = "FullName" }
            }
        };
        var pagingResponse = await GetPagingCollection<AssetIndexRowViewModel>(pagingRequest, "Assets/GetFilteredAssets")
            .ConfigureAwait(false);
        // Each row view model is projected to its Asset, which drops the row-level data.
        return pagingResponse.Select(m => m.Asset).ToArray();
    }

    public async Task<IReadOnlyCollection<AssetType>> GetAssetTypes(AssetTypeIndexFilter filter)
    {
        var pagingRequest = new PagingRequest(null)
        {
            Filter = filter,
            OrderBy = new OrderSelectorCollection
            {
                new OrderSelector { PropertyName = "Name" }
            }
        };
        var pagingResponse = await GetPagingCollection<AssetTypeRowViewModel>(pagingRequest, "AssetTypes/GetFilteredAssetTypes").ConfigureAwait(false);
        return pagingResponse.Select(m => m.AssetType).ToArray();
    }

    public Task<IReadOnlyCollection<CustomResource>> GetCustomResources(CustomResourceIndexFilter filter)
    {
        return GetFilteredCollection<CustomResource>(filter, "CustomResources/GetCustomResources");
    }

    public Task<IReadOnlyCollection<IssueReturnPrompt>> GetIssueReturnPrompts(IssueReturnPromptIndexFilter filter)
    {
        return GetFilteredCollection<IssueReturnPrompt>(filter, "ActivityIssueReturnPrompts/GetActivityIssueReturnPrompts");
    }

    public async Task<IReadOnlyCollection<Activity>> GetActivities(ActivityIndexFilter filter, bool loadThresholds = false, int limitRecords = 10)
    {
        // Here the filter goes through the constructor; Take caps the result at limitRecords,
        // which is 10 by default, ordered by Name and then ActivityCode.
        var pagingRequest = new PagingRequest(filter)
        {
            Take = limitRecords,
            OrderBy = new OrderSelectorCollection
            {
                new OrderSelector { PropertyName = "Name" },
                new OrderSelector { PropertyName = "ActivityCode" }
            }
        };
        var result = await GetFilteredCollection<ActivityIndexRowViewModel, ActivityIndexFilter>(pagingRequest, "Activities/GetFilteredActivities")
            .ConfigureAwait(false);
        var activities = result.Select(m => m.Activity).ToArray();
        if (loadThresholds)
        {
            // Thresholds are fetched one activity at a time, so loading them costs one extra
            // request per activity returned.
            foreach (var activity in activities)
            {
                activity.SensorSettings = await GetActivityThresholds(activity).ConfigureAwait(false);
            }
        }
        return activities;
    }

    public async Task<IReadOnlyCollection<RoutineTestFieldDefinition>> GetRoutineTestFieldDefinitions(RoutineTestDefinition routineTestDefinition)
    {
        var relativeUri = "RoutineTestDefinitions/GetFieldDefinitions";
        var aUri = new Uri(ServerUri, relativeUri);
        var args = new {
            EntityId = routineTestDefinition.ID
        };
        var routineTestFieldDefinitionsResponse = await HttpClient.PostJson<ApiResponse<ObservableResponse<RoutineTestFieldDefinition>>>(aUri, args, cts.Token)
            .GetResult()
            .ConfigureAwait(false);
        return routineTestFieldDefinitionsResponse.Items.ToArray();
    }

    public Task<CustomFieldDefinition> GetCustomFieldDefinition(RoutineTestFieldDefinition routineTestFieldDefinition)
    {
        return GetOne<CustomFieldDefinition>(routineTestFieldDefinition.CustomFieldDefinitionId, "CustomFieldDefinitions");
    }

    public async Task<IReadOnlyCollection<AssetTypeIssueReturnPrompt>> GetAssetTypeIssueReturnPrompts(AssetTypeIssueReturnPromptIndexFilter filter, bool loadDefinitions = false)
    {
        // No ordering or Take is set, so the server's defaults apply.
        var pagingRequest = new PagingRequest(null) { Filter = filter };
        var prompts = await GetPagingCollection<AssetTypeIssueReturnPrompt>(pagingRequest, "AssetTypeIssueReturnPrompts/GetFilteredIssueReturnPrompts")
            .ConfigureAwait(false);
        if (loadDefinitions)
        {
            foreach (var prompt in prompts)
            {
                // Prompts without a routine test definition are left as returned, with no
                // definition loaded.
                if (!prompt.RoutineTestDefinitionId.HasValue) continue;
                // Each prompt with a definition costs one definition request, one field-list
                // request and one request per field, all sent one after another.
                prompt.RoutineTestDefinition = await GetServiceDefinition(prompt).ConfigureAwait(false);
                var field = await GetRoutineTestFieldDefinitions(prompt.RoutineTestDefinition).ConfigureAwait(false);
                foreach (var f in field)
                {
                    f.CustomFieldDefinition = await GetCustomFieldDefinition(f).ConfigureAwait(false);
                }
                // The loaded fields are appended to whatever the definition's collection already
                // holds rather than replacing it.
                prompt.RoutineTestDefinition.RoutineTestFieldDefinitions.AddRange(field);
            }
        }
        return prompts;
    }

    public Task<IReadOnlyCollection<Zone>> GetZones(ZoneIndexFilter filter)
    {
        return GetFilteredCollection<Zone>(filter, "Zones/GetZones");
    }

    public Task<byte[]> GetActivityRdlFile(Activity activity)
    {
        // A plain GET through the client's own byte-array helper; it does not pass cts.Token, so
        // Dispose does not cancel it.
        var uri = new Uri(ServerUri, $"Activities/DownloadRwpFile/{activity.ID}");
        return HttpClient.GetByteArrayAsync(uri);
    }
    
    /// <summary>
    /// Posts an IndexFilter and reads an ObservableResponse; the list helper used by the simple
    /// Get* methods.
    /// </summary>
    private async Task<IReadOnlyCollection<T>> GetFilteredCollection<T>(IndexFilter filter, string relativeUri)
    {
        var aUri = new Uri(ServerUri, relativeUri);
        var result = await HttpClient
            .PostJson<ApiResponse<ObservableResponse<T>>>(aUri, filter, cts.Token)
            .GetResult()
            .ConfigureAwait(false);

        return result.Items.ToArray();
    }
    
    /// <summary>
    /// Posts a full PagingRequest and reads a PagingResponse, returning only its items as an array.
    /// </summary>
    private async Task<IReadOnlyCollection<T>> GetPagingCollection<T>(PagingRequest pagingRequest, string relativeUri)
    {
        var aUri = new Uri(ServerUri, relativeUri);
        var result = await HttpClient
            .PostJson<ApiResponse<PagingResponse<T>>>(aUri, pagingRequest, cts.Token)
            .GetResult()
            .ConfigureAwait(false);

        return result.Items.ToArray();
    }
    
    /// <summary>
    /// Posts and reads the same shapes as GetPagingCollection; TFilter appears only in the type
    /// constraint.
    /// </summary>
    private async Task<IReadOnlyCollection<T>> GetFilteredCollection<T, TFilter>(PagingRequest filter, string relativeUri)
        where TFilter : IndexFilter
    {
        var aUri = new Uri(ServerUri, relativeUri);
        var result = await HttpClient
            .PostJson<ApiResponse<PagingResponse<T>>>(aUri, filter, cts.Token)
            .GetResult()
            .ConfigureAwait(false);

        return result.Items.ToArray();
    }

    /// <summary>
    /// Unlike the helpers above, returns the whole PagingResponse, not just its items, so callers
    /// keep its paging data.
    /// </summary>
    public async Task<PagingResponse<T>> Page<T>(PagingRequest request, string relativeUri)
    {
        var aUri = new Uri(ServerUri, relativeUri);
        var result = await HttpClient
            .PostJson<ApiResponse<PagingResponse<T>>>(aUri, request, cts.Token)
            .GetResult()
            .ConfigureAwait(false);
        return result;
    }
    
    public async Task<SensorSettings> GetActivityThresholds(Activity activity)
    {
        SensorSettings activityThreshold = null;
        // An activity with no SensorSettingsId yields null without contacting the server.
        if (activity.SensorSettingsId.HasValue)
        {
            var aUri = new Uri(ServerUri, "SensorSettings/GetOne");
            var args = new { EntityId = activity.SensorSettingsId };
            var result = await HttpClient
                .PostJson<ApiResponse<ObservableResponse<SensorSettings>>>(aUri, args, cts.Token)
                .GetResult()
                .ConfigureAwait(false);
            // First throws if the server returns no items for an ID the activity references.
            activityThreshold = result.Items.First();
        }
        return activityThreshold;
    }

    public async Task<IReadOnlyCollection<IssueReturnPrompt>> GetActivityIssueReturnPrompts(Guid activityId)
    {
        var aUri = new Uri(ServerUri, "Activities/GetActivityIssueReturnPrompts");
        var args = new {
            EntityId = activityId
        };
        var result = await HttpClient
            .PostJson<ApiResponse<ObservableResponse<IssueReturnPrompt>>>(aUri, args, cts.Token)
            .GetResult()
            .ConfigureAwait(false);
        return result.Items.ToArray();
    }

    public Task<ServiceDefinition> GetServiceDefinition(AssetTypeIssueReturnPrompt prompt)
    {
        return GetOne<ServiceDefinition>(prompt.RoutineTestDefinitionId.Value, "ServiceDefinitions");
    }

    public Task<Sensor> GetSensor(Guid sensorId)
    {
        return GetOne<Sensor>(sensorId, "Sensors");
    }

    public Task<User> GetUser(Guid userId)
    {
        return GetOne<User>(userId, "Users");
    }

    public Task<Domain> GetDomain(Guid domainId)
    {
        return GetOne<Domain>(domainId, "Domains");
    }

    public async Task<byte[]> GetDbFileEntityContent(Guid fileEntityId)
    {
        var uri = new Uri(ServerUri, "DbFileEntities/GetContent");
        var query = $"id={fileEntityId}";
        // GET with the ID in the query string. It has no cancellation token, and a non-success
        // status becomes an HttpException carrying the response.
        using (var httpResponse = await HttpClient.GetAsync(uri + "?" + query).ConfigureAwait(false))
        {
            if (!httpResponse.IsSuccessStatusCode)
            {
                throw new HttpException(LocalizedText.QualaNorClient_Exception_GetDbFileEntityContentFailed, httpResponse);
            }
            var content = await httpResponse.Content.ReadAsStringAsync().ConfigureAwait(false);
            // The body is JSON; Newtonsoft reads a base64 JSON string into a byte array.
            var response = JsonConvert.DeserializeObject<byte[]>(content);
            return response;
        }
    }

    /// <summary>
    /// Posts EntityId to "{controller}/GetOne"; with "Sensors" the route is "Sensors/GetOne". It
    /// returns null when the response has no items.
    /// </summary>
    private async Task<T> GetOne<T>(Guid entityId, string controller)
    {
        var aUri = new Uri(ServerUri, controller + "/GetOne");
        var args = new {
            EntityId = entityId
        };
        var result = await HttpClient
            .PostJson<ApiResponse<ObservableResponse<T>>>(aUri, args, cts.Token)
            .GetResult()
            .ConfigureAwait(false);
        return result.Items.FirstOrDefault();
    }

    public Task AddSensor(Guid sensorTypeId, string serialNo)
    {
        // An empty ID makes the server treat this as a new sensor. Customer, domain and facility
        // come from userDetails, so a null userDetails throws here before SaveSensor runs.
        var sensor = new Sensor
        {
            ID = Guid.Empty,
            SensorTypeId = sensorTypeId,
            SerialNo = serialNo,
            CustomerId = userDetails.CustomerId,
            DomainId = userDetails.DomainId,
            FacilityId = userDetails.FacilityId,
            IsEnabled = true,
            IdleTimeout = TimeSpan.FromSeconds(30)
        };
        return SaveSensor(sensor);
    }

    public Task SaveSensor(Sensor sensor)
    {
        var aUri = new Uri(ServerUri, "Sensors/Save");
        var args = new { Asset = sensor };

        // GetResult is awaited through the returned task, so the response payload is discarded and
        // only its completion or failure reaches the caller.
        return HttpClient
            .PostJson<ApiResponse<object>>(aUri, args, cts.Token)
            .GetResult();
    }

    public async Task<ApiResponse> VerifyUserPin(Guid userID, string pin)
    {
        var aUri = new Uri(ServerUri, "Users/VerifyUserPin");
        var args = new {
            Id = userID,
            Pin = pin
        };
        var result = await HttpClient
            .PostJson<ApiResponse<object>>(aUri, args, cts.Token).ConfigureAwait(false);
        // A null response throws with the localized message. An unsuccessful response is returned
        // as is, so the caller must check Successful.
        return result ?? throw new NullReferenceException(LocalizedText.QualaNorClient_Exception_GetResultsFailed);
    }

    public Task<ApiResponse<object>> CheckCanIssue(IssueReturnRecord record)
    {
        return IssueOrReturn<object>(record, "IssueReturnRecords/CheckCanIssue");
    }
    
    public Task<ApiResponse<object>> Issue(IssueReturnRecord record)
    {
        return IssueOrReturn<object>(record, "IssueReturnRecords/Issue");
    }

    public async Task<ApiResponse<ReturnResponse>> Return(IssueReturnRecord record)
    {
        var relativeUri = "IssueReturnRecords/Return";
        var aUri = new Uri(ServerUri, relativeUri);
        // Wraps the single record in the range request. Only manual returns carry the app's
        // current zone as the alternate zone, and that is null when no zone is set.
        var request = new NewReturnRequest
        {
            Records = new[] { record },
            AlternateZoneId = record.IsManual ? AppState.Instance.Zone?.ID : null,
            Reason = record.Reason
        };
        var result = await HttpClient.PostJson<ApiResponse<ReturnResponse>>(aUri, request, cts.Token).ConfigureAwait(false);
        return result;
    }

    public async Task<ApiResponse<object>> NewIssue(NewIssueRequest request)
    {
        var relativeUri = "IssueReturnRecords/NewIssueProcess";
        var aUri = new Uri(ServerUri, relativeUri);
        var result = await HttpClient.PostJson<ApiResponse<object>>(aUri, request, cts.Token).ConfigureAwait(false);
        return result;
    }

    public async Task<ApiResponse<ReturnResponse>> ReturnRange(NewReturnRequest request)
    {
        // Posts to the same route as Return but with a caller-built request that can hold several
        // records.
        var relativeUri = "IssueReturnRecords/Return";
        var aUri = new Uri(ServerUri, relativeUri);
        var result = await HttpClient.PostJson<ApiResponse<ReturnResponse>>(aUri, request, cts.Token).ConfigureAwait(false);
        return result;
    }

    public async Task<IReadOnlyCollection<ReturnCheckResult>> CheckCanReturn(NewReturnRequest request)
    {
        var relativeUri = "IssueReturnRecords/CheckCanReturn";
        var aUri = new Uri(ServerUri, relativeUri);
        // GetResult unwraps the ApiResponse to the check results themselves.
        var result = await HttpClient.PostJson<ApiResponse<IReadOnlyCollection<ReturnCheckResult>>>(aUri, request, cts.Token).GetResult().ConfigureAwait(false);
        return result;
    }

    private async Task<ApiResponse<T>> IssueOrReturn<T>(IssueReturnRecord record, string relativeUri)
    {
        var aUri = new Uri(ServerUri, relativeUri);
        // Shared by CheckCanIssue and Issue; the record is posted as is and the wrapped response
        // is returned without unwrapping.
        var result = await HttpClient.PostJson<ApiResponse<T>>(aUri, record, cts.Token).ConfigureAwait(false);
        return result;
    }

    public async Task<ApiResponse<IssueReturnRecord>> CheckInEpd(IssueReturnRecord record)
    {
        var aUri = new Uri(ServerUri, "IssueReturnRecords/CheckInEpd");
        var result = await HttpClient.PostJson<ApiResponse<IssueReturnRecord>>(aUri, record, cts.Token).ConfigureAwait(false);
        return result;
    }


    public async Task<ApiResponse<IssueReturnRecord>> AlarmUpdateEpd(IssueReturnRecord record)
    {
        var aUri = new Uri(ServerUri, "IssueReturnRecords/AlarmUpdateEpd");
        var result = await HttpClient.PostJson<ApiResponse<IssueReturnRecord>>(aUri, record, cts.Token).ConfigureAwait(false);
        return result;
    }

    public async Task<bool> SetSystemLicenceKey(string licenceKey)
    {
        var result = false;
        var relativeUri = "License/Index";
        var aUri = new Uri(ServerUri, relativeUri);
        // The key is sent as a single XML part in a multipart form upload.
        var licenceContent = new MultipartFormDataContent();
        licenceContent.Add(new StringContent(licenceKey,Encoding.UTF8,"application/xml"));
        var response = await HttpClient.PostAsync(aUri, licenceContent, cts.Token).ConfigureAwait(false);
        // Only a null response counts as an upload failure; the status code is not checked here.
        if (response == null)
        {
            throw new SecurityException(LocalizedText.QualaNorClient_Exception_UnableToSetLicence);
        }
        result = true;
        // Success is then judged by re-running the licence check. A rejected licence throws with
        // the server's message followed by the localized message naming ServerUri.
        var licenceResult = await CheckServerLicense().ConfigureAwait(false);
        if (!licenceResult.Successful)
        {
            throw new HttpRequestException(licenceResult.Message + Environment.NewLine + string.Format(LocalizedText.QualaNorClient_Exception_InvalidLicense_Format, ServerUri));
        }
        return result;
    }


    public Task AddActivity(Activity activity)
    {
        // Refused outright unless task creation during issue is enabled in settings.
        if (!Settings.Instance.IsTaskCreationDuringIssueEnabled) throw new InvalidOperationException(LocalizedText.QualaNorClient_Exception_TaskCreationDuringIssueDisabled);
        return AddEntity(activity, "Activities/Save");
    }

    public async Task<TelemetrySession> AddTelemetrySession(TelemetrySession telemetrySession)
    {
        // The ID is cleared so AddEntity's empty-ID precondition passes; the server-assigned ID is
        // then written back onto this same object.
        telemetrySession.ID = Guid.Empty;
        await AddEntity(telemetrySession, "TelemetrySessions/Save").ConfigureAwait(false);
        return telemetrySession;
    }
    
    public async Task<TelemetrySession> SaveTelemetrySession(TelemetrySession telemetrySession)
    {
        // The ID returned by SaveEntity is ignored, and the caller's object is returned unchanged.
        await SaveEntity(telemetrySession, "TelemetrySessions/Save").ConfigureAwait(false);
        return telemetrySession;
    }

    /// <summary>
    /// Resolves the asset IDs of the session's assets and drops those that cannot be found,
    /// then adds the session if it has no ID yet or saves it otherwise.
    /// </summary>
    public async Task<TelemetrySession> AddOrSaveTelemetrySessionOnReconnect(TelemetrySession telemetrySession)
    {
        foreach (var assetRelationShip in telemetrySession.Assets)
        {
            // Each asset is looked up by type and serial, one request at a time, and an asset that
            // cannot be found gets Guid.Empty as a marker.
            var asset = await FindSensor(assetRelationShip.AssetTypeId, assetRelationShip.SerialNo).ConfigureAwait(false);
            assetRelationShip.AssetId = asset?.ID ?? Guid.Empty;
        }

        // The Guid.Empty marker set above is what selects the assets to drop.
        var missingAssets = telemetrySession.Assets.Where(m=> m.AssetId == Guid.Empty);
        telemetrySession.Assets.RemoveRange(missingAssets);

        // An empty session ID means the server has never stored this session, so it is added;
        // otherwise it is saved.
        if (telemetrySession.ID == Guid.Empty)
        {
            return await AddTelemetrySession(telemetrySession).ConfigureAwait(false);
        }
        return await SaveTelemetrySession(telemetrySession).ConfigureAwait(false);
    }
    
    public async Task AddUser(User user)
    {
        // Refused unless client user creation is enabled in settings. New users get the server's
        // default dose limit, which may be null.
        if (!Settings.Instance.IsClientUserCreationEnabled) throw new InvalidOperationException(LocalizedText.QualaNorClient_Exception_ClientUserCreationDisabled);
        var defaultDoseLimitId = await GetDefaultDoseLimitId().ConfigureAwait(false);
        user.DoseLimitId = defaultDoseLimitId;
        await AddEntity(user, "Users/Save").ConfigureAwait(false);
    }
    
    public async Task<ApiResponse<ServiceResult>> SaveServiceResult(ServiceResult serviceResult)
    {
        // Always saved as new, and the server assigns the ID.
        serviceResult.ID = Guid.Empty;
        foreach (var routineTestFieldValue in serviceResult.RoutineTestFieldValues)
        {
            // Each value's custom field value is given the definition ID from its routine test
            // field definition before posting.
            routineTestFieldValue.CustomFieldValue.CustomFieldDefinitionId = routineTestFieldValue.RoutineTestFieldDefinition.CustomFieldDefinitionId;
        }
        var aUri = new Uri(ServerUri, "ServiceResults/SaveNew");
        var value = await HttpClient.PostJson<ApiResponse<ServiceResult>>(aUri, serviceResult, cts.Token).ConfigureAwait(false);
        return value;
    }

    private async Task AddEntity(ViewModels.Server.Abstract.ScopeManagedEntity entity, string relativeUri)
    {
        // Only new entities may be added; a non-empty ID throws before any request is made.
        if (entity.ID != Guid.Empty)
        {
            throw new InvalidOperationException("An entity must have an empty ID when being added. The server then will assign an ID and return it in the response.");
        }
        // Scopes the entity to the logged-in user's customer and facility. A null userDetails
        // throws here, before SaveEntity's own logged-in check runs.
        entity.CustomerId = userDetails.CustomerId;
        entity.FacilityId = userDetails.FacilityId;
        var id = await SaveEntity(entity, relativeUri).ConfigureAwait(false);
        // The server's returned ID is written onto the entity; a null ID throws with the localized
        // message.
        entity.ID = id ?? throw new NullReferenceException(LocalizedText.QualaNorClient_Exception_GetResultsFailed);
    }

    public async Task<Guid?> SaveEntity(ViewModels.Server.Abstract.Entity entity, string relativeUri)
    {
        // Needs a prior token login, since only that path sets userDetails.
        if (userDetails == null)
        {
            throw new InvalidOperationException("An entity cannot be saved until the client is logged in.");
        }
        var aUri = new Uri(ServerUri, relativeUri);
        // GetResult unwraps the response to the saved entity's ID, which can be null.
        var id = await HttpClient.PostJson<ApiResponse<Guid?>>(aUri, entity, cts.Token).GetResult().ConfigureAwait(false);
        return id;
    }
}
