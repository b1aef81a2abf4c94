using System;
using System.Net;
using System.Net.Http;
using System.Net.Security;
using System.Reflection;
using System.Security.Cryptography.X509Certificates;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using QualaNor.Client.Shared.Extensions;
using QualaNor.Client.Shared.Helpers;
using Sylenix.CS.Universal.Classes;
using Sylenix.Logging;

namespace QualaNor.Core.Dtos.SyncShared
{
    public class QualaNorClientOptions
    {
        public Uri ServerUri { get; set; }

        /// <summary>Limit of one request; infinite when not set.</summary>
        public TimeSpan Timeout { get; set; } = System.Threading.Timeout.InfiniteTimeSpan;
    }
}

namespace QualaNor.Core.Sync.Helpers
{
    using QualaNor.Core.Dtos.SyncShared;

    /// <summary>The outcome of signing in to a sync host with an access token.</summary>
    public class LoginResult
    {
        public bool Success { get; init; }
        public string Message { get; init; }
    }

    /// <summary>
    /// A server's client of another QualaNor server (its sync host): sign-in (session cookies kept
    /// for the hub connection, see AuthState), the host's API version and sync server id, and sync
    /// access tokens. The host's certificate is accepted as HttpHelper decides for the given thumbprint.
    /// </summary>
    public class QualaNorClient : IDisposable
    {
        /// <summary>The API major version this server speaks (api/IssueReturnRecords/CheckApiVersion).</summary>
        private static readonly Version API_VERSION = new(14, 0);

        private static ILogger log => LogHelper.GetLogger<QualaNorClient>();

        private readonly HttpClientHandler httpClientHandler;

        public QualaNorClient(Uri serverUri, string allowCertificateWithThumbprint)
            : this(new QualaNorClientOptions { ServerUri = serverUri }, allowCertificateWithThumbprint)
        {
        }

        public QualaNorClient(string serverUri, string allowCertificateWithThumbprint)
            : this(new Uri(serverUri, UriKind.Absolute), allowCertificateWithThumbprint)
        {
        }

        public QualaNorClient(QualaNorClientOptions options, string allowCertificateWithThumbprint)
        {
            ServerUri = options.ServerUri;
            AllowCertificateWithThumbprint = allowCertificateWithThumbprint;

            httpClientHandler = new HttpClientHandler
            {
                ServerCertificateCustomValidationCallback = ValidateServerCertificate,
                CookieContainer = new CookieContainer(),
                AllowAutoRedirect = false
            };
            HttpClient = new HttpClient(httpClientHandler) { Timeout = options.Timeout };
        }

        public Uri ServerUri { get; }

        public string AllowCertificateWithThumbprint { get; }

        public HttpClient HttpClient { get; }

        /// <summary>The thumbprint of the certificate the host last presented.</summary>
        public string LastServerThumbprint { get; private set; }

        /// <summary>The session cookies of the host, as a Cookie header.</summary>
        public string AuthState => httpClientHandler.CookieContainer.GetCookieHeader(ServerUri);

        /// <summary>Signs in with an access token (Account/ValidateToken).</summary>
        public async Task<LoginResult> Login(string accessToken, CancellationToken cancellationToken = default)
        {
            try
            {
                var response = await HttpClient.Post<ApiResponse<object>>(new Uri(ServerUri, "Account/ValidateToken"), new QualaNor.Client.Shared.Http.JsonContent(accessToken), cancellationToken).ConfigureAwait(false);
                return new LoginResult { Success = response?.Successful == true, Message = response?.Message };
            }
            catch (HttpRequestException e)
            {
                return new LoginResult { Success = false, Message = e.Message };
            }
        }

        /// <summary>Signs in with a user name and password (Account/Login); null when they are refused.</summary>
        public Task<UserDetails> Login(LoginCredentials credentials)
            => HttpClient.Post<UserDetails>(new Uri(ServerUri, "Account/Login"), new { credentials.Username, credentials.Password }, CancellationToken.None);

        public Task<ApiResponse> CheckApiVersion()
            => HttpClient.Post<ApiResponse>(new Uri(ServerUri, "api/IssueReturnRecords/CheckApiVersion"), new
            {
                AppName = "QualaNor",
                AppVersion = typeof(QualaNorClient).Assembly.GetName().Version,
                ApiVersion = API_VERSION
            }, CancellationToken.None);

        public Task<ApiResponse<string>> GetSyncServerId()
            => HttpClient.Post<ApiResponse<string>>(new Uri(ServerUri, "SyncQueueing/GetSyncServerId"), null, CancellationToken.None);

        /// <summary>A new access token of the signed-in user's host, with admin rights, named after this client.</summary>
        public Task<string> GetSyncAccessToken(string clientName)
            => HttpClient.Post(new Uri(ServerUri, "Account/GenerateSyncAccessToken"), new { tokenName = clientName }, CancellationToken.None);

        public void Dispose()
        {
            HttpClient.Dispose();
            httpClientHandler.Dispose();
        }

        private bool ValidateServerCertificate(HttpRequestMessage request, X509Certificate2 certificate, X509Chain chain, SslPolicyErrors policyErrors)
        {
            if (certificate == null)
            {
                log.Warn(m => m("A null certificate has been received from '{0}'. This is considered invalid. (policyErrors: {1})", request.RequestUri, policyErrors));
                return false;
            }

            LastServerThumbprint = certificate.Thumbprint;
            return HttpHelper.ServerCertificateCustomValidationCallback(AllowCertificateWithThumbprint)(request, certificate, chain, policyErrors);
        }
    }
}
