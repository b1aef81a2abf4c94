/*
 * Extension methods that POST to a URI and return the response body, either as a string or
 * deserialized with shared Newtonsoft settings. The overloads call one another in a chain:
 * PostJson wraps the model in JsonUrlEncodedContent, Post<T> deserializes the string that Post
 * returns, and that Post supplies the 30-second default before the timeout-aware Post does the
 * work. The last method numbers each request from a static counter, logs send and receive lines,
 * and disposes the content. It turns timeouts into a descriptive TaskCanceledException and throws
 * HttpException for non-success status codes. A non-network failure is logged as an error only
 * when its message differs from the last one seen for the same URI, and that record is shared by
 * all threads.
 */
using System.Diagnostics;
using Sylenix;
using Sylenix.CS.Universal.Classes;
using Sylenix.CS.Universal.Concurrency;
using Sylenix.Logging;
using Newtonsoft.Json;
using BraviTra.Core.Json;
using BraviTra.Core.Net;
using BraviTra.Core.Resources;
using BraviTra.Core.ViewModels.Server.Abstract;
using QualaNor.SensorTypes;
using QualaNor.SensorTypes.Ams4;
using QualaNor.SensorTypes.Arm1000;
using QualaNor.SensorTypes.Dmc;
using QualaNor.SensorTypes.Epd;
using QualaNor.SensorTypes.Epd.Neutron;
using QualaNor.SensorTypes.RadEye;
using QualaNor.SensorTypes.RadFlash;
using QualaNor.SensorTypes.RadioactiveSource;
using QualaNor.SensorTypes.Rpc1000;
using QualaNor.SensorTypes.Wam500;
using BraviTra.Core;
using Microsoft.Extensions.Logging;
using Sylenix.Serialization.Custom;
using QualaNor.SensorTypes.CustomFields.Abstractions;
using BraviTra.Core.Json.Attributes;
using BraviTra.Core.ViewModels.Server.CustomFields;
using QualaNor.SensorTypes.Adr1500;

namespace System.Net.Http;

public static partial class HttpClientExtensions
{
    /// <summary>
    /// Applied to every typed response. Each JsonDerivedTypeConverter lets a member declared as the
    /// base type or interface be read as one of the listed concrete types. The resolver skips the
    /// listed SensorType members and keeps property names as declared.
    /// </summary>
    public static readonly JsonSerializerSettings JSON_DESERIALIZE_SETTINGS = new()
    {
        Converters =
        [
            new JsonDerivedTypeConverter<SensorResult>(
                typeof(EpdResult),
                typeof(NeutronEpdResult),
                typeof(RadFlashResult),
                typeof(RadEyeResult),
                typeof(DmcResult)
            ),
            new JsonDerivedTypeConverter<IEpdResult>(
                typeof(EpdResult),
                typeof(NeutronEpdResult),
                typeof(RadFlashResult),
                typeof(RadEyeResult),
                typeof(DmcResult)
            ),
            new JsonDerivedTypeConverter<SensorSettings>(
                typeof(EpdSettings),
                typeof(NeutronEpdSettings),
                typeof(RadFlashSettings),
                typeof(RadEyeSettings),
                typeof(Adr1500Settings),
                typeof(DmcSettings)
            ),
            new JsonDerivedTypeConverter<AssetType>(
                typeof(SensorType),
                typeof(CustomAssetType),
                typeof(RadioactiveSourceType)
            ),
            new JsonDerivedTypeConverter<BraviTra.Core.ViewModels.Server.Abstract.Asset>(
                typeof(BraviTra.Core.ViewModels.Server.Sensor),
                typeof(BraviTra.Core.ViewModels.Server.CustomAsset),
                typeof(BraviTra.Core.ViewModels.Server.RadioactiveSource)
            ),
            new JsonDerivedTypeConverter<CustomFieldDefinition>(
                typeof(BooleanFieldDefinition),
                typeof(DateOnlyFieldDefinition),
                typeof(TextFieldDefinition),
                typeof(OptionFieldDefinition)
            )
        ],
        ContractResolver = new IgnorePropertiesDataContractResolver()
        {
            NamingStrategy = new Newtonsoft.Json.Serialization.DefaultNamingStrategy()
        }
            .Ignore<SensorType>(nameof(SensorType.MeasurementType))
            .Ignore<SensorType>(nameof(SensorType.Type))
            .Ignore<SensorType>(nameof(SensorType.SettingsType))
            .Ignore<SensorType>(nameof(SensorType.ResultsType))
            .Ignore<SensorType>(nameof(SensorType.SettingsProperties))
            .Ignore<SensorType>(nameof(SensorType.ResultProperties))
            .Ignore<SensorType>(nameof(SensorType.MeasurementProperties))
        ,
    };

    /// <summary>
    /// Shared by all calls and clients. It is incremented with Interlocked so that concurrent
    /// requests get distinct numbers, which pair each SEND log line with its RECV line.
    /// </summary>
    private static long totalRequestCount = 0;

    /// <summary>
    /// Holds the last error message for each request URI, so a repeated failure is logged at Debug
    /// instead of Error.
    /// </summary>
    private static readonly ThreadSafeDictionary<Uri, string> previousErrorMessages = [];

    private static readonly TimeSpan DEFAULT_REQUEST_TIMEOUT = TimeSpan.FromSeconds(30);

    private static ILogger log => LogHelper.GetLogger(nameof(HttpClientExtensions));

    public static Task<T?> PostJson<T>(this HttpClient httpClient, Uri requestUri,
        CancellationToken cancellationToken)
    {
        // Sends no request body at all.
        return httpClient.Post<T>(requestUri, content: null, cancellationToken);
    }

    public static Task<T?> PostJson<T>(this HttpClient httpClient, Uri requestUri, object? requestModel,
        CancellationToken cancellationToken)
    {
        var httpContent = new JsonUrlEncodedContent(requestModel);
        return httpClient.Post<T>(requestUri, httpContent, cancellationToken);
    }

    public static Task<string> PostJson(this HttpClient httpClient, Uri requestUri, object? requestModel,
        CancellationToken cancellationToken)
    {
        var httpContent = new JsonUrlEncodedContent(requestModel);
        return httpClient.Post(requestUri, httpContent, cancellationToken);
    }

    public static async Task<T?> Post<T>(this HttpClient httpClient, Uri requestUri, HttpContent? content,
        CancellationToken cancellationToken)
    {
        var responseContent = await httpClient.Post(requestUri, content, cancellationToken);
        // Deserialization errors reach the caller directly, because the string Post has already
        // returned and does not wrap this step.
        return JsonConvert.DeserializeObject<T>(responseContent, JSON_DESERIALIZE_SETTINGS);
    }

    public static async Task<string> Post(this HttpClient httpClient, Uri requestUri, HttpContent? content,
        CancellationToken cancellationToken)
    {
        return await httpClient.Post(requestUri, content, DEFAULT_REQUEST_TIMEOUT, cancellationToken);
    }

    public static async Task<string> Post(this HttpClient httpClient, Uri requestUri, HttpContent? content, TimeSpan timeout, 
        CancellationToken cancellationToken)
    {
        string responseContent = default!;

        try
        {
            var requestCount = Interlocked.Increment(ref totalRequestCount);

            var requestContentString = (string?)null;
            // The format {0:D4} zero-pads the request number, so request 7 logs as POST SEND 0007
            // followed by the URI. Placeholders for content length and body are appended only when
            // they apply. string.Format ignores the extra arguments when their placeholders are
            // absent.
            var requestLogFormat = "POST SEND {0:D4} {1}";

            if (content != null)
            {
                requestLogFormat += $" | {{2}}";

                if (log.IsEnabled(LogLevel.Debug))
                {
                    if (content is JsonUrlEncodedContent jsonContent)
                    {
                        // At Debug level, a JSON model is serialized with indentation through
                        // SensitiveJsonConvert. Any other content logs only its ToString.
                        requestContentString = SensitiveJsonConvert.SerializeObject(jsonContent.Value, Newtonsoft.Json.Formatting.Indented);
                    }
                    else
                    {
                        requestContentString = content.ToString();
                    }

                    requestLogFormat += $"{Environment.NewLine}{{3}}";
                }

            }

            log.Debug(m => m(requestLogFormat,
                                    requestCount,
                                    requestUri,
                                    content?.Headers.ContentLength.ToFriendlyString("? KB"),
                                    requestContentString
            ));

            // The content is disposed when the request finishes or fails, so callers must not
            // reuse it. When content is null, a no-op disposable keeps the using statement valid.
            using ((IDisposable?)content ?? new NoOpDisposable())
            {
                // Sets a timeout which is suitably small to allow retries to be embedded (e.g. within a ping loop).
                using var timeoutCts = new CancellationTokenSource(timeout);

                // Links the timeout cancellation token together with the original cancellation token, in case the original cancellation token is cancelled (first) of the pair of cancellations.
                using var linkedCts = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken, timeoutCts.Token);

                try
                {
                    // The stopwatch covers sending and reading the whole body, so the logged time
                    // includes the download.
                    var stopwatch = Stopwatch.StartNew();

                    using (var httpResponse = await httpClient.PostAsync(requestUri, content, linkedCts.Token))
                    {
                        log.Trace(m => m("Reading response from '{0}'...", requestUri));

                        responseContent = await httpResponse.Content.ReadAsStringAsync().ConfigureAwait(false);

                        var responseTime = stopwatch.Elapsed;

                        var responseLogFormat = "POST RECV {0:D4} {1} | {2} ({3}) | {4:N2}ms | {5}";

                        if (log.IsEnabled(LogLevel.Trace))
                        {
                            // The full response body is added to the log only at Trace level.
                            responseLogFormat += $"{Environment.NewLine}{{6}}";
                        }

                        log.Debug(m => m(responseLogFormat,
                            requestCount,
                            requestUri,
                            (int)httpResponse.StatusCode,
                            httpResponse.StatusCode.ToDisplayString(),
                            responseTime.TotalMilliseconds,
                            httpResponse.Content.Headers.ContentLength.ToFriendlyString("? KB"),
                            responseContent
                        ));

                        // This check comes after logging, so failed responses are still logged
                        // with their body. The HttpException then goes to the outer catch like any
                        // other failure.
                        if (!httpResponse.IsSuccessStatusCode)
                        {
                            throw new HttpException(
                                string.Format(LocalizedText.QualaNorClient_Exception_PostContentErrorOccurred_Format,
                                    requestUri,
                                    (int)httpResponse.StatusCode,
                                    httpResponse.StatusCode.ToDisplayString(),
                                    responseContent),
                                httpResponseMessage: httpResponse);
                        }
                    }
                }
                catch (TaskCanceledException canceledException) when (timeoutCts.IsCancellationRequested)
                {
                    // Only cancellation caused by the timeout is rewrapped with the timeout in its
                    // message. Cancellation by the caller's token passes through unchanged.
                    throw new TaskCanceledException($"The request was canceled due to the timeout of {timeout.ToFriendlyString()} elapsing.", canceledException);
                }
            }

            log.Trace(m => m("Finished posting content to '{0}'.", requestUri));
        }
        catch (TaskCanceledException)
        {
            // Cancellations skip error logging and leave the stored message for the URI untouched.
            throw;
        }
        catch (Exception er)
        {
            // If this is a connection exception (timeout, resolve etc), only show it on trace,
            // otherwise this creates a lot of unnecessary noise in application logging for a device which
            // is frequently taken out of range i.e. requiring refresh excessively.
            if (er is HttpRequestException)
            {
                // Connection failures are still recorded below, so the next failure on this URI is
                // compared with this message.
                log.Debug(m => m("An error occurred when posting to '{0}'. {1}", requestUri, er.Message));
            }
            else if (!er.Message.Equals(previousErrorMessages[requestUri]))
            {
                // Logs the full exception at Error only when the message differs from the stored
                // one. For example, two identical 500 responses in a row log one Error and then
                // one repeat line at Debug.
                log.Error(m => m("An error occurred when posting to '{0}'.", requestUri), er);
            }
            else 
            {
                log.Debug(m => m("(repeat) An error occurred when posting to '{0}'. {1}", requestUri, er.Message));
            }

            // Updated after every failure that is not a cancellation, so two messages that
            // alternate are each logged as Error every time.
            previousErrorMessages[requestUri] = er.Message;

            // Throws the exception to be handled higher up in the call stack.
            throw;
        }

        // Reached only after a successful response, because every failure path throws.
        return responseContent;
    }
}
