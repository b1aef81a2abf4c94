/*
 * Controls an indicator light by sending HTTP GET requests to a controller service on a fixed
 * local port. Support is probed at most once: GetIsSupported hands the probe to the mutex's
 * InvokeOnce and returns the stored task, which becomes true on any HTTP response or false after
 * three failed attempts. SetAlarmState awaits that task, maps the alarm state to a colour word and
 * requests the light endpoint up to three times. Each attempt has a ten-second timeout linked to a
 * cancellation token. If every attempt fails without the caller cancelling, the stored task is
 * replaced by a completed false, so later calls skip the service.
 */
using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Sylenix;
using Sylenix.CS.Universal.Concurrency;
using Sylenix.Logging;
using Microsoft.Extensions.Logging;
using BraviTra.Core.Services;
using BraviTra.Core.ViewModels.Abstractions;

namespace BraviTra.UWP.Services
{
    public class VenusLightController : ILightControlService, IDisposable
    {
        /// <summary>
        /// Each HTTP attempt, in both the probe and SetAlarmState, gets its own timeout of this
        /// length, so three failing attempts spend at most about thirty seconds waiting on
        /// timeouts.
        /// </summary>
        private static readonly TimeSpan CONNECTION_TIMEOUT = TimeSpan.FromSeconds(10);
        private static readonly Uri VENUSCONTROLLER_URI = new Uri("http://localhost:59810/");

        private static ILogger log => LogHelper.GetLogger<VenusLightController>();
        private readonly HttpClient httpClient;
        /// <summary>
        /// Cached probe result; every caller of GetIsSupported awaits the same task, and
        /// SetAlarmState may overwrite it with a completed false.
        /// </summary>
        private Task<bool> isSupportedTask;
        /// <summary>
        /// Attempt limit shared by the probe loop and the LED loop; log messages print it as the
        /// denominator of "attempt n/3".
        /// </summary>
        private const int MAX_FAILURES = 3;
        /// <summary>
        /// Its token is linked into every probe attempt, so Dispose can abort a probe in progress;
        /// LED requests use the caller's token instead.
        /// </summary>
        private readonly CancellationTokenSource cancellationTokenSource;
        private readonly ActionMutex isSupportedTaskMutex = new ActionMutex();

        public VenusLightController()
        {
            // One client instance serves every request from this object and is released in
            // Dispose.
            this.httpClient = new HttpClient();
            this.cancellationTokenSource = new CancellationTokenSource();
        }

        public void Dispose()
        {
            if (!this.cancellationTokenSource.IsCancellationRequested)
            {
                this.cancellationTokenSource.Cancel();
                this.cancellationTokenSource.Dispose();
            }

            this.httpClient?.Dispose();
        }

        public Task<bool> GetIsSupported()
        {
            // The assignment runs inside InvokeOnce, so concurrent first callers share one probe
            // instead of each starting their own.
            this.isSupportedTaskMutex.InvokeOnce(
                () => { this.isSupportedTask = this.getIsSupportedInternalTask(); });
            return this.isSupportedTask;
        }

        private async Task<bool> getIsSupportedInternalTask()
        {
            int retries = 0;
            while (true)
            {
                // A fresh timeout per attempt, linked with the instance token; both sources are
                // disposed at the end of each pass, which releases their timers.
                using (var timeoutCts = new CancellationTokenSource(CONNECTION_TIMEOUT))
                using (var linkedToken =
                       CancellationTokenSource.CreateLinkedTokenSource(timeoutCts.Token,
                           this.cancellationTokenSource.Token))
                {
                    // Any response counts as support, whatever its status code;
                    // ResponseHeadersRead lets the call finish once headers arrive, without
                    // reading the body.
                    try
                    {
                        // make test request
                        HttpResponseMessage response = await this.httpClient.GetAsync(VENUSCONTROLLER_URI,
                            HttpCompletionOption.ResponseHeadersRead, linkedToken.Token).ConfigureAwait(false);

                        log.Warn(m => m(
                            "A {0} ({1}) response was received from '{2}'. (attempt: {3}/{4})", (int)response.StatusCode,
                            response.StatusCode.ToDisplayString(), VENUSCONTROLLER_URI, retries + 1, MAX_FAILURES));
                        log.Info(m => m("The light controller is supported on this device."));
                        return true;
                    }
                    // this case; we can't get a connection to the service, no luck BUT give it a few tries
                    catch (System.Net.Sockets.SocketException socketException)
                    {
                        log.Warn(
                            m => m(
                                "Failed to determine whether the light controller is supported on this device because a {0} ({1}) socket exception occurred. (attempt: {2}/{3})",
                                (int)socketException.SocketErrorCode,
                                socketException.SocketErrorCode.ToDisplayString(),
                                retries + 1,
                                MAX_FAILURES));
                    }
                    catch (TaskCanceledException) when (timeoutCts.IsCancellationRequested)
                    {
                        // The timeout filter is tested before the linked-token filter, so if both
                        // tokens have fired, the attempt is logged as a timeout.
                        log.Warn(
                            m => m(
                                "Timed out after {0} determining whether or not the light controller is supported on this device. (attempt: {1}/{2})",
                                CONNECTION_TIMEOUT.ToFriendlyString("0"), retries + 1, MAX_FAILURES));
                    }
                    catch (TaskCanceledException) when (linkedToken.IsCancellationRequested)
                    {
                        // Only the instance token fired here; this case counts as a failed attempt
                        // just like the others.
                        log.Warn(
                            m => m(
                                "Cancelled determining whether or not the light controller is supported on this device. (attempt: {0}/{1})",
                                retries + 1, MAX_FAILURES));
                    }
                    catch (Exception)
                    {
                        // Any other exception is logged without its details and also counts as a
                        // failed attempt.
                        log.Warn(
                            m => m(
                                "Failed to determine whether the light controller is supported on this device. (attempt: {0}/{1})",
                                retries + 1, MAX_FAILURES));
                    }
                }

                // The counter is incremented before the comparison, so failures 1 and 2 loop again
                // and the third leaves with retries equal to 3. That makes exactly three attempts,
                // with no delay between them.
                if (++retries == MAX_FAILURES)
                    break;
            }


            // no service, at all, so disable
            log.Info(m => m("The light controller is not supported on this device."));
            // This becomes the final value of the cached task, so GetIsSupported keeps returning
            // false.
            return false;
        }

        /// <summary>
        ///     Gets the manufacturer of the current computer system as reported by WMI.
        /// </summary>
        /// <returns></returns>
        private static string GetSystemManufacturer()
        {
            // Get manufacturer
            var manufacturer = string.Empty;
            const string wmiQuery = "SELECT Manufacturer FROM Win32_ComputerSystem";
            try
            {
                using (var searcher = new System.Management.ManagementObjectSearcher(wmiQuery))
                using (var results = searcher.Get())
                {
                    foreach (var obj in results)
                    {
                        manufacturer = obj["Manufacturer"]?.ToString();
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                log.Warn(m => m("An error occurred while querying WMI: {0}", ex.Message), null);
            }

            return manufacturer;
        }

        public async Task SetAlarmState(AlarmState newValue, CancellationToken cancellationToken)
        {
            // The first call may wait through the whole probe, up to three timeouts, and the probe
            // does not observe cancellationToken.
            if (await this.GetIsSupported().ConfigureAwait(false))
            {
                string ledString;

                // Any value other than the three named states turns the light off.
                switch (newValue)
                {
                    case AlarmState.NonAlarm:
                        ledString = "green";
                        break;
                    case AlarmState.Warning:
                        ledString = "yellow";
                        break;
                    case AlarmState.Alarm:
                        ledString = "red";
                        break;
                    default:
                        ledString = "off";
                        break;
                }

                // The relative path joins onto the base address's trailing slash; for example,
                // Alarm yields the base address followed by api/Light?action=red.
                Uri url = new Uri(VENUSCONTROLLER_URI, $"api/Light?action={ledString}");

                bool success = false;
                int retries = 0;
                // Stops early once the caller cancels. In that case success stays false, but the
                // light is not disabled below.
                while (!success && retries < MAX_FAILURES && !cancellationToken.IsCancellationRequested)
                {
                    using (var timeoutCts = new CancellationTokenSource(CONNECTION_TIMEOUT))
                    using (var linkedToken =
                           CancellationTokenSource.CreateLinkedTokenSource(timeoutCts.Token, cancellationToken))
                    {
                        try
                        {
                            // The status code is not checked; only the body text decides success.
                            string responseContent = await (await this.httpClient.GetAsync(url, linkedToken.Token)
                                .ConfigureAwait(false))
                                .Content.ReadAsStringAsync().ConfigureAwait(false);
                            // A body of exactly "-1" means failure; any other body, including an
                            // empty one, counts as success.
                            if (responseContent != "-1")
                            {
                                success = true;
                                log.Debug(m => m(
                                    "LED set successfully set to {0}. (responseContent: {1}, attempt: {2}/{3})",
                                    ledString,
                                    responseContent, retries + 1, MAX_FAILURES));
                            }
                            else
                            {
                                log.Warn(m => m(
                                    "Unable to set LED to {0}. (responseContent: {1}, attempt: {2}/{3})", ledString,
                                    responseContent, retries + 1, MAX_FAILURES));
                            }
                        }
                        catch (OperationCanceledException) when (timeoutCts.IsCancellationRequested)
                        {
                            // The timeout filter comes first, so a timeout that coincides with
                            // caller cancellation is logged here.
                            log.Warn(m => m(
                                "Timed out setting LED to {0} using application '{1}' after {2}. (attempt: {3}/{4})",
                                ledString, url, CONNECTION_TIMEOUT.ToFriendlyString("0"), retries + 1, MAX_FAILURES));
                        }
                        catch (OperationCanceledException) when (cancellationToken.IsCancellationRequested)
                        {
                            // After this pass, the loop condition sees the cancellation and exits
                            // once retries has been incremented.
                            log.Warn(m => m("Cancelled setting LED to {0} using application '{1}'. (attempt: {2}/{3})",
                                ledString, url, retries + 1, MAX_FAILURES));
                        }
                        catch (Exception e)
                        {
                            log.Error(
                                m => m("Unable to set LED to {0} using application '{1}'. (attempt: {2}/{3})", ledString,
                                    url,
                                    retries + 1, MAX_FAILURES), e);
                        }
                    }

                    // Every outcome uses up an attempt, so there are at most three requests, sent
                    // back to back.
                    retries++;
                }


                // Only a full run of failures disables the light; a cancelled run leaves the
                // cached task as it was, so a later call tries again.
                if (!success && !cancellationToken.IsCancellationRequested)
                {
                    log.Error(m => m("Disabling LED control after {0} failures", MAX_FAILURES), null);
                    // This replaces the cached probe task directly, so later SetAlarmState calls
                    // find false and send no request.
                    this.isSupportedTask = Task.FromResult(false);
                }
            }

        }
    }
}
