using Sylenix;
using Sylenix.CS.Models;
using Sylenix.CS.Universal.Classes;
using Sylenix.Logging;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using QualaNor.Authentication.Extensions;
using QualaNor.Client.Shared.Http;
using JsonContent = QualaNor.Client.Shared.Http.JsonContent;
using QualaNor.Providers;
using QualaNor.SensorTypes;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading;
using System.Threading.Tasks;

namespace QualaNor.Client.Shared
{
    public class HttpContentOptions
    {
        /// <summary>
        /// Indicates if compression should be used when the content is sent.
        /// </summary>
        public bool UseCompression { get; set; }

        /// <summary>
        /// Indicates the content type of the body of the request.
        /// </summary>
        public HttpContentType ContentType { get; set; }

        /// <summary>
        /// An optional authorization token.
        /// </summary>
        public string Token { get; set; }

        /// <summary>
        /// Default options.
        /// </summary>
        public static HttpContentOptions Default => new HttpContentOptions
        {
            ContentType = HttpContentType.Bson,
            UseCompression = true,
        };
    }

    /// <summary>
    /// Unlike SensorInterfaceClient, validation errors and non-success responses are thrown to the
    /// caller.
    /// </summary>
    public class SensorInterfaceClient2 : NotifyPropertyChanged
    {
        private HttpClient httpClient;

        private string serverHostUrl;

        private string dataServicePath;

        /// <summary>
        /// The HttpClient is created once per instance and reused for every post.
        /// </summary>
        public SensorInterfaceClient2() : this(new HttpClientHandler())
        {
        }

        public SensorInterfaceClient2(HttpMessageHandler httpMessageHandler)
        {
            this.dataServicePath = "SensorInterface";
            this.httpClient = new HttpClient(httpMessageHandler);
        }

        public event EventHandler<MessageProcessorProgressEventArgs> Progress;

        private static ILogger log => LogHelper.GetLogger<SensorInterfaceClient2>();

        public string ServerHostUrl
        {
            get => this.serverHostUrl;
            set => this.SetProperty(ref this.serverHostUrl, value);
        }

        public string DataServicePath
        {
            get => this.dataServicePath;
            set => this.SetProperty(ref this.dataServicePath, value);
        }

        public Task ProcessMeasurements(string serialNo, SensorType sensorType, IEnumerable<Measurement> measurements, CancellationToken token)
        {
            return this.ProcessMeasurements(serialNo, sensorType, measurements, HttpContentOptions.Default, token);
        }

        public async Task ProcessMeasurements(string serialNo, SensorType sensorType, IEnumerable<Measurement> measurements, HttpContentOptions options, CancellationToken token)
        {
            if (sensorType == null)
            {
                throw new NullReferenceException("The sensor type cannot be null.");
            }

            if (string.IsNullOrEmpty(this.ServerHostUrl))
            {
                throw new NullReferenceException("The server host URL cannot be null or empty.");
            }

            if (!Uri.IsWellFormedUriString(this.ServerHostUrl, UriKind.Absolute))
            {
                throw new ArgumentException("The server host URL is not well-formed.", nameof(this.ServerHostUrl));
            }

            // The serial number is always required here, as this client only posts.
            if (string.IsNullOrEmpty(serialNo))
            {
                throw new NullReferenceException("The serial number cannot be null or empty.");
            }

            if (options == null)
            {
                throw new NullReferenceException("The options cannot be null.");
            }

            // Create content for the POST request based on the provided options.
            HttpContent content;

            // Create an appropriate content based on the content type.
            switch (options.ContentType)
            {
                case HttpContentType.Json:
                    content = new JsonContent(measurements);
                    break;

                // Any content type other than Json falls back to BSON.
                default:
                    content = new BsonContent(measurements);
                    break;
            }

            // Wrap the content in compression if requested.
            if (options.UseCompression)
            {
                // Compression wraps the already serialized body, so it applies to both JSON and
                // BSON.
                content = new CompressedContent(content);
            }

            // Build and set the resolved post URI based on the data service path and the sensor type
            Uri baseUri = new Uri(this.ServerHostUrl, UriKind.Absolute);
            // The path has the form DataServicePath/sensor type name/serial number.
            Uri postUri = new Uri(baseUri, string.Join("/", this.DataServicePath, sensorType.Name, serialNo));

            // Dispose of the content to conclude the data transfer operation.
            using (content)
            {
                // Create the POST request
                using (HttpRequestMessage request = new HttpRequestMessage(HttpMethod.Post, postUri) { Content = content })
                {
                    // Add an authorization token if one was provided.
                    if (!string.IsNullOrEmpty(options.Token))
                    {
                        request.Headers.AddToken(options.Token);
                    }

                    // Log an debug message describing the HTTP POST operation target uri.
                    log.Debug(m => m("Posting content to {0}...", postUri));

                    // Start a performance measurement.
                    Stopwatch stopwatch = Stopwatch.StartNew();

                    // Send the POST request.
                    HttpResponseMessage response = await this.httpClient.SendAsync(request, token).ConfigureAwait(false);
                    using (response)
                    {
                        // Log an debug message describing the resulting status code.
                        log.Debug(m => m("Finished posting content. ({0:0.00}ms) (response status: {1} - {2})", stopwatch.Elapsed.TotalMilliseconds, (int)response.StatusCode, response.StatusCode.ToDisplayString()));

                        // Check if the http status code is not a success code
                        if (!response.IsSuccessStatusCode)
                        {
                            // Read the response content into a string.
                            string responseContent = await response.Content.ReadAsStringAsync().ConfigureAwait(false);

                            // The error message begins with the reason phrase and, if the body
                            // parses as an ApiResponse, appends its message, e.g. "Bad Request:
                            // invalid serial".
                            string message = response.ReasonPhrase;

                            if (!string.IsNullOrEmpty(responseContent))
                            {
                                try
                                {
                                    // Attempt to deserialize the response content.
                                    ApiResponse apiResponse = JsonConvert.DeserializeObject<ApiResponse>(responseContent);
                                    message += $": {apiResponse?.Message}";
                                }
                                catch (Exception ex)
                                {
                                    // Log an error message describing the failed deserialization attempt.
                                    log.Error(m => m("Unable to deserialize response content: {0}", responseContent), ex);
                                }
                            }

                            // Throw an http request exception containing an error message describing the failure.
                            throw new HttpRequestException(message);
                        }
                    }
                }
            }

            // Progress is raised only after a successful response and never for an empty sequence;
            // measurements is enumerated again here, so a lazy sequence runs twice or more.
            if (this.Progress != null && measurements.Any())
            {
                this.Progress(this, new MessageProcessorProgressEventArgs
                {
                    ProcessedMeasurements = measurements.ToArray(),
                });
            }
        }
    }
}
