/*
 * Wraps the MediaMTX HTTP control API. Each public method builds a relative v3 path, escaping path
 * names and appending any paging query, and passes it to SendAsync. SendAsync joins that path to
 * BaseUrl, sends the request through the injected HttpClient and reads the whole body as text. It
 * then throws ApiException on a non-success status or deserialises the body with Newtonsoft.Json.
 * BaseUrl must be set before any call, because SendAsync calls TrimEnd on it. The configuration
 * calls read no result, and ConfigPathsAddAsync builds its OKResponse locally.
 */
using System.Net.Http;
using System.Text;
using Newtonsoft.Json;

namespace QualaNor.Modules.Video.Models;

public enum OKStatus
{
    /// <summary>
    /// EnumMember supplies the wire name "ok" to any serializer that honours it.
    /// </summary>
    [System.Runtime.Serialization.EnumMember(Value = @"ok")]
    Ok = 0,
}

/// <summary>
/// The answer to a configuration change that the server accepted.
/// </summary>
public class OKResponse
{
    /// <summary>
    /// When built by ConfigPathsAddAsync this is always Ok; it is not read from the server's body.
    /// </summary>
    public OKStatus Status { get; set; }
}

/// <summary>
/// A response the client did not expect: a status code other than success, or a body it could not read.
/// </summary>
public class ApiException : Exception
{
    /// <summary>
    /// statusCode and response keep the HTTP status and raw body text, so a catcher can see what
    /// the server sent.
    /// </summary>
    public ApiException(string message, int statusCode, string response, Exception innerException)
        : base(message, innerException)
    {
        StatusCode = statusCode;
        Response = response;
    }

    public int StatusCode { get; }

    public string Response { get; }
}

/// <summary>
/// Client of the MediaMTX control API (v3) for the calls the media server API makes.
/// </summary>
public class MediaMTXOpenAPIClient
{
    /// <summary>
    /// Supplied by the caller; this class never disposes it.
    /// </summary>
    private readonly HttpClient httpClient;

    public MediaMTXOpenAPIClient(HttpClient httpClient)
    {
        this.httpClient = httpClient;
    }

    /// <summary>
    /// May end with or without a slash. For example, "X/" plus "v3/info" gives "X/v3/info", and "X"
    /// plus "v3/info" gives the same result.
    /// </summary>
    public string BaseUrl { get; set; }

    public Task<Info> InfoAsync(CancellationToken cancellationToken = default)
        => SendAsync<Info>(HttpMethod.Get, "v3/info", null, cancellationToken);

    /// <summary>
    /// A paging argument left null is left out of the query string.
    /// </summary>
    public Task<PathList> PathsListAsync(int? itemsPerPage = null, int? page = null, CancellationToken cancellationToken = default)
        => SendAsync<PathList>(HttpMethod.Get, "v3/paths/list" + PageQuery(itemsPerPage, page), null, cancellationToken);

    /// <summary>
    /// EscapeDataString turns "/" into "%2F", so a nested name such as "a/b" stays one path
    /// segment.
    /// </summary>
    public Task<Path> PathsGetAsync(string name, CancellationToken cancellationToken = default)
        => SendAsync<Path>(HttpMethod.Get, "v3/paths/get/" + Uri.EscapeDataString(name), null, cancellationToken);

    public Task<WebRTCSessionList> WebrtcSessionsListAsync(int? itemsPerPage = null, int? page = null, CancellationToken cancellationToken = default)
        => SendAsync<WebRTCSessionList>(HttpMethod.Get, "v3/webrtcsessions/list" + PageQuery(itemsPerPage, page), null, cancellationToken);

    /// <summary>
    /// The reply body is ignored because T is object. Success means only that no ApiException was
    /// thrown.
    /// </summary>
    public async Task<OKResponse> ConfigPathsAddAsync(string name, PathConf body, CancellationToken cancellationToken = default)
    {
        await SendAsync<object>(HttpMethod.Post, "v3/config/paths/add/" + Uri.EscapeDataString(name), body, cancellationToken).ConfigureAwait(false);
        return new OKResponse { Status = OKStatus.Ok };
    }

    /// <summary>
    /// Like the add call, it returns no result and throws ApiException on a non-success status.
    /// </summary>
    public Task ConfigPathsDeleteAsync(string name, CancellationToken cancellationToken = default)
        => SendAsync<object>(HttpMethod.Delete, "v3/config/paths/delete/" + Uri.EscapeDataString(name), null, cancellationToken);

    /// <summary>
    /// (10, null) gives "?itemsPerPage=10", (10, 2) gives "?itemsPerPage=10&amp;page=2", and (null,
    /// null) gives "".
    /// </summary>
    private static string PageQuery(int? itemsPerPage, int? page)
    {
        var query = new List<string>();
        if (itemsPerPage.HasValue) query.Add("itemsPerPage=" + itemsPerPage.Value);
        if (page.HasValue) query.Add("page=" + page.Value);
        return query.Count == 0 ? "" : "?" + string.Join("&", query);
    }

    /// <summary>
    /// Sends one request; a non-success status, or a missing or unreadable body where one is
    /// expected (T other than object), raises an ApiException with the status code.
    /// </summary>
    private async Task<T> SendAsync<T>(HttpMethod method, string path, object body, CancellationToken cancellationToken)
        where T : class
    {
        // TrimEnd('/') prevents a double slash when BaseUrl ends with one.
        using var request = new HttpRequestMessage(method, BaseUrl.TrimEnd('/') + "/" + path);
        if (body != null)
        {
            // A null body sends no content at all, not the JSON text "null".
            request.Content = new StringContent(JsonConvert.SerializeObject(body), Encoding.UTF8, "application/json");
        }

        // ResponseContentRead buffers the whole body before the call returns.
        using var response = await httpClient.SendAsync(request, HttpCompletionOption.ResponseContentRead, cancellationToken).ConfigureAwait(false);
        var status = (int)response.StatusCode;
        // The body is read before the status check, so an error still carries the server's text.
        var text = await response.Content.ReadAsStringAsync(cancellationToken).ConfigureAwait(false);

        if (!response.IsSuccessStatusCode)
        {
            throw new ApiException($"The HTTP status code of the response was not expected ({status}).", status, text, null);
        }

        // A caller passing object wants no result, so the body is not parsed even when present.
        if (typeof(T) == typeof(object))
        {
            return null;
        }

        try
        {
            // A body of "null" deserialises to null, which is turned into an ApiException.
            return JsonConvert.DeserializeObject<T>(text)
                ?? throw new ApiException("Response was null which was not expected.", status, text, null);
        }
        catch (JsonException ex)
        {
            // Malformed JSON surfaces as ApiException, with the parser's exception kept as the
            // inner exception.
            throw new ApiException("Could not deserialize the response body.", status, text, ex);
        }
    }
}
