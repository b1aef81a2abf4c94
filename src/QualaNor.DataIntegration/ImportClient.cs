/*
 * Talks to the import server over HTTP through one HttpClient and handler, so cookies set during
 * login go out with later requests. LogIn posts the configured access token. CheckApiVersion and
 * ImportEntities then post to a controller whose name comes from an attribute on the model type.
 * Automatic redirects are off. Server certificates are checked against a thumbprint held in the
 * options, and when none is configured, the first handshake without policy errors fills it in.
 */
using System.Net;
using System.Security.Cryptography.X509Certificates;
using System.Text.Json;
using Sylenix;
using Sylenix.CS.Universal.Classes;
using Sylenix.Logging;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using QualaNor.Client.Shared.Helpers;
using QualaNor.Client.Shared.Http;
using Sylenix.Reflection;
using JsonContent = QualaNor.Client.Shared.Http.JsonContent;
using QualaNor.DataIntegration.DbModels.Interfaces;
using QualaNor.DataIntegration.Extensions;
using QualaNor.DataIntegration.Net.Requests;
using QualaNor.DataIntegration.Net.Responses;
using QualaNor.DataIntegration.Options;
using QualaNor.DataIntegration.Services;

namespace QualaNor.DataIntegration;

public class ImportClient
{
    readonly HttpClientHandler httpClientHandler;
    readonly HttpClient httpClient;

    readonly ImportClientOptions importClientOptions;
    readonly ImportOptions importOptions;

    readonly IPackageInformationService packageInfo;

    /// <summary>
    /// The logger is fetched on each access instead of being stored in a field.
    /// </summary>
    static ILogger log => LogHelper.GetLogger<ImportClient>();

    public ImportClient(IOptions<ImportClientOptions> importClientOptions, IOptions<ImportOptions> importOptions,
        IPackageInformationService packageInformationService)
    {
        this.importClientOptions = importClientOptions.Value;
        this.importOptions = importOptions.Value;
        packageInfo = packageInformationService;

        httpClientHandler = new HttpClientHandler
        {
            CookieContainer = new CookieContainer(),
            ServerCertificateCustomValidationCallback = ServerCertificateCustomValidationCallback,
            AllowAutoRedirect = false
        };

        httpClient = new HttpClient(httpClientHandler) { Timeout = this.importClientOptions.RequestTimeout };

        ServerUri = new Uri(this.importClientOptions.ServerUrl, UriKind.Absolute);
    }

    public Uri ServerUri { get; }

    /// <summary>
    /// Any exception, cancellation included, is logged at debug level and turned into false, so the
    /// caller sees no reason for the failure.
    /// </summary>
    public async Task<bool> TryLogIn(CancellationToken cancellationToken)
    {
        try
        {
            await LogIn(cancellationToken).ConfigureAwait(false);
            return true;
        }
        catch (Exception exception)
        {
            log.Debug("An error occurred when trying to log in.", exception);
            return false;
        }
    }

    public async Task LogIn(CancellationToken cancellationToken)
    {
        httpClientHandler.CookieContainer.ExpireCookies(ServerUri);

        var uri = new Uri(ServerUri, "Account/ValidateToken");
        using var content = new JsonContent(importClientOptions.AccessToken);
        var response = await httpClient.Post<ApiResponse>(uri, content, cancellationToken).ConfigureAwait(false);

        // An unsuccessful reply becomes a plain Exception carrying the server's message.
        if (!response.Successful)
        {
            throw new Exception(response.Message);
        }
    }

    public async Task CheckApiVersion<TImportModel>(CancellationToken cancellationToken)
        where TImportModel : IImportModel
    {
        string controller = GetController<TImportModel>();

        var uri = new Uri(ServerUri, controller + "/CheckApiVersion");
        // The client states the import API version it speaks; the server decides compatibility
        // and reports failure through the response.
        var versionInfo = new { AppName = packageInfo.Name, AppVersion = packageInfo.Version, ApiVersion = new Version(1,0) };
        
        var response = await httpClient.Post<ApiResponse>(uri, versionInfo, cancellationToken).ConfigureAwait(false);
        if (!response.Successful)
        {
            throw new Exception(response.Message);
        }
    }

    /// <summary>
    /// The method is not async, so a missing controller attribute throws at the call itself rather
    /// than from the returned task.
    /// </summary>
    public Task<ApiResponse<ImportResponse>> ImportEntities<TImportModel>(TImportModel[] imports,
        CancellationToken cancellationToken) where TImportModel : IImportModel
    {
        string controller = GetController<TImportModel>();

        var uri = new Uri(ServerUri, controller + "/Import");

        var request = new ImportRequest<TImportModel>
        {
            Options = importOptions,
            Models = imports
        };

        return httpClient.Post<ApiResponse<ImportResponse>>(uri, request, cancellationToken);
    }

    /// <summary>
    /// The route segment comes from ImportControllerAttribute on the model type. A type without it
    /// fails with a localized message that names the type and the attribute.
    /// </summary>
    static string GetController<TImportModel>() where TImportModel : IImportModel
    {
        var attr = typeof(TImportModel).GetAttribute<Attributes.ImportControllerAttribute>();

        if (attr == null)
        {
            throw new InvalidOperationException(string.Format(
                Resources.LocalizedText.ImportClient_Exception_MissingImportControllerAttribute,
                typeof(TImportModel).Name, nameof(Attributes.ImportControllerAttribute)));
        }

        return attr.Controller!;
    }

    bool ServerCertificateCustomValidationCallback(HttpRequestMessage request, X509Certificate2? certificate2,
        X509Chain? chain, System.Net.Security.SslPolicyErrors policyErrors)
    {
        // Set value in options, so that thumbprint can be viewed by importer.
        if (importClientOptions.AllowCertificateWithThumbprint == null)
        {
            // With no configured thumbprint, a handshake is rejected outright when there is no
            // certificate or when any policy error is reported.
            if (certificate2 == null || policyErrors != System.Net.Security.SslPolicyErrors.None)
            {
                return false;
            }

            // Storing the thumbprint changes the shared options object. After this, every later
            // handshake on this client is pinned to the first accepted certificate.
            importClientOptions.AllowCertificateWithThumbprint = certificate2.Thumbprint;
        }

        // The configured or just-stored thumbprint is handed to the shared helper, whose returned
        // callback makes the final decision with the original handshake arguments.
        return HttpHelper.ServerCertificateCustomValidationCallback(importClientOptions.AllowCertificateWithThumbprint)(
            request, certificate2, chain, policyErrors);
    }
}
