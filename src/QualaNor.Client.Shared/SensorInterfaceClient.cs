/*
 * Sends sensor measurements to a server over HTTP and keeps a bounded, observable history of each
 * send. Login validates a token against the server and fills CookieContainer, the same container
 * the lazily created PostClient uses, so both share cookies. Each Post call records a PostInfo in
 * PostHistory, checks SensorType, ServerHostUrl and SerialNo, and builds the target URI from them.
 * It then sends compressed BSON by POST, or nothing by GET, and updates Stats. PostAsync, Get and
 * ProcessMeasurements all lead into that one Post method.
 */
using Sylenix.CS.Models;
using Sylenix.CS.Universal.Classes.Async;
using Sylenix.Logging;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using QualaNor.Client.Shared.Enums;
using QualaNor.Client.Shared.Http;
using JsonContent = QualaNor.Client.Shared.Http.JsonContent;
using QualaNor.Client.Shared.Models;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading;
using System.Threading.Tasks;

namespace QualaNor.Client.Shared
{
    [Obsolete("SensorInterfaceClient is deprecated, please use SensorInterfaceClient2 instead.")]
    public class SensorInterfaceClient : NotifyPropertyChanged
    {
        /// <summary>
        /// postHistoryLock serializes changes to PostHistory and snapshots of it; postLock guards
        /// the one-time creation of PostClient.
        /// </summary>
        private readonly AsyncLock postHistoryLock = new AsyncLock();
        private readonly AsyncLock postLock = new AsyncLock();

        private SensorTypes.SensorType sensorType;

        private string serverHostUrl;

        private string dataServicePath;

        private string serialNo;

        private readonly ClientStats stats;

        private GuiObservableCollection<PostInfo> postHistory;

        private PostInfo lastPost;

        private double updatesPerSecond;

        private HttpClient postClient;

        /// <summary>
        /// Starts with DataServicePath "SensorInterface", an empty history whose changes keep
        /// LastPost pointing at its newest entry, and zeroed counters.
        /// </summary>
        public SensorInterfaceClient()
        {
            this.dataServicePath = "SensorInterface";
            this.postHistory = new GuiObservableCollection<PostInfo>();
            this.PostHistory.CollectionChanged += this.PostHistory_CollectionChanged;
            this.stats = new ClientStats();
        }

        public event EventHandler<MessageProcessorProgressEventArgs> Progress
        {
            // Subscribing or unsubscribing throws NotImplementedException, so progress
            // notifications cannot be attached on this type.
            add => throw new NotImplementedException(string.Format("The progress event has not been implemented on objects of type {0}.", this.GetType().FullName));
            remove => throw new NotImplementedException(string.Format("The progress event has not been implemented on objects of type {0}.", this.GetType().FullName));
        }

        private static ILogger log => LogHelper.GetLogger<SensorInterfaceClient>();

        /// <summary>
        /// Incremented once per Post call: SuccessCount for a 2xx response, FailCount for
        /// everything else, including calls rejected by the preconditions.
        /// </summary>
        public ClientStats Stats => this.stats;

        public SensorTypes.SensorType SensorType
        {
            get => this.sensorType;
            set => this.SetProperty(ref this.sensorType, value);
        }

        public HttpClient PostClient
        {
            get => this.postClient;
            set => this.SetProperty(ref this.postClient, value);
        }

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

        public string SerialNo
        {
            get => this.serialNo;
            set => this.SetProperty(ref this.serialNo, value);
        }

        public GuiObservableCollection<PostInfo> PostHistory
        {
            get => this.postHistory;
            set => this.SetProperty(ref this.postHistory, value);
        }

        public PostInfo LastPost
        {
            get => this.lastPost;
            set => this.SetProperty(ref this.lastPost, value);
        }

        public double UpdatesPerSecond
        {
            get => this.updatesPerSecond;
            set => this.SetProperty(ref this.updatesPerSecond, value);
        }

        /// <summary>
        /// Shared by Login and the lazily built PostClient handler; whichever runs first creates
        /// it, and the other reuses it.
        /// </summary>
        public CookieContainer CookieContainer { get; set; }

        /// <summary>
        /// Posts the token as JSON to Account/ValidateToken and returns a LoginResponse instead of
        /// throwing on HTTP or JSON errors; Successful requires both an accepted status and a body
        /// that parses to a successful ApiResponse&lt;Uri&gt;, whose Data becomes Location.
        /// </summary>
        public async Task<LoginResponse> Login(string token)
        {
            // Create response object
            LoginResponse response = new LoginResponse
            {
                CookieContainer = this.CookieContainer = this.CookieContainer ?? new CookieContainer()
            };

            // Built outside the try, so a null or malformed ServerHostUrl throws to the caller
            // instead of producing a failed LoginResponse.
            Uri baseUri = new Uri(this.ServerHostUrl, UriKind.Absolute);
            Uri loginUri = new Uri(baseUri, "Account/ValidateToken");

            // Create HQ Login client
            using (HttpClientHandler handler = new HttpClientHandler
            {
                CookieContainer = response.CookieContainer,
                AllowAutoRedirect = false
            })
            using (HttpClient httpClient = new HttpClient(handler))
            {
                try
                {
                    // Send POST login request to the HQ controller
                    JsonContent content = new JsonContent(token);
                    HttpResponseMessage loginResponse = await httpClient.PostAsync(loginUri, content).ConfigureAwait(false);

                    // Redirects are not followed, so a 302 Found reaches this point and counts as
                    // success alongside any 2xx status.
                    response.Successful = loginResponse.IsSuccessStatusCode || loginResponse.StatusCode == HttpStatusCode.Found;

                    // Obtain the response message content and process
                    if (response.Successful)
                    {
                        // Obtain the response message content as a string and process the result
                        string loginResponseContent = await loginResponse.Content.ReadAsStringAsync().ConfigureAwait(false);

                        // Process the message content into an API result response
                        Sylenix.CS.Universal.Classes.ApiResponse<Uri> loginApiResponse = JsonConvert.DeserializeObject<Sylenix.CS.Universal.Classes.ApiResponse<Uri>>(loginResponseContent);
                        if (loginApiResponse != null && loginApiResponse.Successful)
                        {
                            response.Location = loginApiResponse.Data;
                        }
                        else
                        {
                            response.Successful = false;
                            response.Message = loginApiResponse?.Message;
                        }
                    }
                    else
                    {
                        // On a failing status the raw body text becomes the message.
                        response.Message = await loginResponse.Content.ReadAsStringAsync().ConfigureAwait(false);
                    }
                }
                catch (HttpRequestException ex)
                {
                    response.Successful = false;
                    response.Message = ex.Message;
                }
                catch (JsonException ex)
                {
                    response.Successful = false;
                    response.Message = ex.Message;
                }
            }

            return response;
        }

        /// <summary>
        /// Wraps the single measurement in an array and hands it to the fire-and-forget overload
        /// below.
        /// </summary>
        public void PostAsync(QualaNor.Providers.Measurement postContent)
            => this.PostAsync(new QualaNor.Providers.Measurement[] { postContent });

        /// <summary>
        /// Fire-and-forget GET to the resolved URI with no measurement content; the outcome is
        /// visible only through PostHistory, LastPost and Stats.
        /// </summary>
        public async void Get() => await this.Post(null, true).ConfigureAwait(false);

        public async Task Post(QualaNor.Providers.Measurement postContent) => await this.Post(new[] { postContent }).ConfigureAwait(false);

        public async void PostAsync(IEnumerable<QualaNor.Providers.Measurement> postContent)
            => await this.Post(postContent).ConfigureAwait(false);

        /// <summary>
        /// Never throws for validation or send failures: any exception is stored on the PostInfo
        /// and counted as a failure. useGet sends a GET to the same URI, ignores postContent and
        /// allows an empty SerialNo.
        /// </summary>
        public async Task Post(IEnumerable<QualaNor.Providers.Measurement> postContent, bool useGet = false)
        {
            // Create the post instance and attach to the post history
            PostInfo postInfo = new PostInfo();

            try
            {
                // Manage the postHistory object lock and attach the created post instance to the history list
                using (await this.postHistoryLock.LockAsync().ConfigureAwait(false))
                {
                    // Added before validation so every call, even one rejected by the checks
                    // below, appears in the history; the add also moves LastPost to this entry.
                    this.PostHistory.Add(postInfo);
                    // Caps the history at 200 entries by dropping the oldest; since each call adds
                    // one, at most one is removed, e.g. 201 entries become 200.
                    while (this.PostHistory.Count > 200)
                    {
                        this.PostHistory.RemoveAt(0);
                    }
                }

                // Preconditions
                if (this.SensorType == null)
                {
                    // These exceptions are caught below, so they surface only as
                    // PostInfo.Exception with Status Fail.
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

                // SerialNo is required only for POST; a GET with a null serial resolves to a URI
                // ending in the sensor type name followed by a slash.
                if (string.IsNullOrEmpty(this.SerialNo) && !useGet)
                {
                    throw new NullReferenceException("The serial number cannot be null or empty.");
                }

                // Build and set the resolved post URI based on the data service path and the sensor type
                Uri baseUri = new Uri(this.ServerHostUrl, UriKind.Absolute);
                postInfo.PostUri = new Uri(baseUri, string.Join("/", this.DataServicePath, this.SensorType.Name, this.SerialNo));

                // Attach the post content to the post instance
                postInfo.PostContent = postContent;

                // Create the bson content based on the given post content value
                HttpContent httpContent = new BsonContent(postInfo.PostContent);

                // Manage object creation on postClient 
                using (await this.postLock.LockAsync().ConfigureAwait(false))
                {
                    // Lazily initialize postClient when required
                    if (this.PostClient == null)
                    {
                        // Created once under postLock, so concurrent first calls share one client;
                        // its handler uses the shared CookieContainer, so cookies set by Login are
                        // sent with every post.
                        HttpClientHandler handler = new HttpClientHandler
                        {
                            CookieContainer = this.CookieContainer = this.CookieContainer ?? new CookieContainer()
                        };

                        this.PostClient = new HttpClient(handler);
                    }
                }

                // Wrap the content in compression
                httpContent = new CompressedContent(httpContent);

                // Create a stopwatch to track the total request duration
                Stopwatch perf = Stopwatch.StartNew();
                // The finally records Duration even when the send throws; the outer catch then
                // marks the post failed.
                try
                {
                    // Execute POST request or GET request
                    if (useGet)
                    {
                        // The prepared compressed content is not sent on this path.
                        postInfo.Response = await this.PostClient
                            .GetAsync(postInfo.PostUri.AbsoluteUri)
                            .ConfigureAwait(false);
                    }
                    else
                    {
                        postInfo.Response = await this.PostClient
                            .PostAsync(postInfo.PostUri, httpContent)
                            .ConfigureAwait(false);
                    }
                }
                finally
                {
                    // Ensure the duration is recorded after the request is completed
                    postInfo.Duration = perf.Elapsed;
                }

                // Mark success based on the response
                postInfo.Status = postInfo.Response.IsSuccessStatusCode ? PostStatus.Success : PostStatus.Fail;
            }
            catch (Exception ex)
            {
                postInfo.Exception = ex;
                postInfo.Status = PostStatus.Fail;
            }

            if (postInfo.Status == PostStatus.Success)
            {
                this.Stats.SuccessCount += 1;
                log.Trace("Post succeeded.");
            }
            else
            {
                this.Stats.FailCount += 1;
                // Exception is null when the server answered with a non-success status instead of
                // the send throwing.
                log.Debug("Post failed.", postInfo.Exception);
            }
        }

        /// <summary>
        /// Manages LastPost when modifications to PostHistory occur
        /// </summary>
        private void PostHistory_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Runs on every add and every RemoveAt, so LastPost tracks the newest remaining entry,
            // or null when the history is empty.
            this.LastPost = this.PostHistory.LastOrDefault();
        }

        /// <summary>
        /// Tracks updates per second via a loop
        /// </summary>
        private async void StartUpdatesPerSecondTask()
        {
            // Loops forever, recomputing UpdatesPerSecond once a second.
            while (true)
            {
                // Wait 1 second
                await Task.Delay(1000).ConfigureAwait(false);

                // Build temporary list based on local postHistory list
                IEnumerable<PostInfo> postHistoryInterval = Enumerable.Empty<PostInfo>();
                // Takes the snapshot under the history lock, with ToList, so enumeration cannot
                // overlap an add or removal from Post.
                using (await this.postHistoryLock.LockAsync().ConfigureAwait(false))
                {
                    // Keeps finished posts whose Timestamp plus Duration falls within the last
                    // second; posts still in flight have no Duration and are skipped.
                    postHistoryInterval = this.PostHistory
                        .Where(m => m.Duration.HasValue && ((DateTime.Now - (m.Timestamp + m.Duration.Value)) < TimeSpan.FromSeconds(1)))
                        .ToList();
                }

                // Counts measurements, not posts: only contents that are Measurement arrays
                // contribute their Length, so finished posts with 3 and 5 measurements give 8,
                // while null content or other enumerables add nothing.
                this.UpdatesPerSecond = postHistoryInterval
                    .Select(m => m.PostContent)
                    .OfType<QualaNor.Providers.Measurement[]>()
                    .Sum(m => m.Length);
            }
        }

        /// <summary>
        /// Stores the serial and sensor type on this instance, where Post reads them to build the
        /// URI, then returns Post's task; failures are recorded in PostHistory and Stats, not
        /// thrown.
        /// </summary>
        public Task ProcessMeasurements(string serialNo, SensorTypes.SensorType sensorType, CancellationToken token, IEnumerable<QualaNor.Providers.Measurement> measurements)
        {
            this.SerialNo = serialNo;

            this.SensorType = sensorType;

            return this.Post(measurements);
        }
    }
}
