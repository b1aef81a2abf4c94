/*
 * Keeps one EPD session going over a FrameController. RequestTransmit sends a session and retries
 * it with a growing timeout. A background loop, started by the constructor, sends connect frames
 * when no traffic has been seen for a poll interval. Both paths stamp lastActivity on any reply,
 * and that is what pushes polls back. Dispose cancels the loop, while AwaitRemoval switches it to
 * a fixed start time instead.
 */
using Sylenix.ElectronicDosemeter;
using Sylenix.EpdReader.Framing;
using Sylenix.EpdReader.Serialization;
using Sylenix.EpdReader.SessionLayer;
using Sylenix.Logging;
using Microsoft.Extensions.Logging;

namespace Sylenix.EpdReader.Controllers
{
    /// <summary>
    /// Carries the sessions of one EPD: sends each request with retries, and keeps the session
    /// alive with a connect frame whenever the link has been quiet for a poll interval. When
    /// MaximumKeepAliveAttempts polls in a row go unanswered, SessionTimeout is raised once with
    /// the serial number. After AwaitRemoval the polls are plain connects, so a device that has
    /// been taken away is reported the same way.
    /// </summary>
    internal class SessionController : IDisposable
    {
        private readonly FrameController frameController;
        private readonly EpdReaderOptions options;
        private readonly uint serialNumber;
        private readonly EpdGeneration epdGeneration;
        private readonly CancellationTokenSource cts = new();
        /// <summary>
        /// Starts at construction time, so the session counts as active from the moment the
        /// controller is made.
        /// </summary>
        private long lastActivity = Environment.TickCount64;
        /// <summary>
        /// Read only while isAwaitingRemoval is set.
        /// </summary>
        private long pollNotBefore;
        /// <summary>
        /// Set by AwaitRemoval on the caller's thread and read by the keep alive loop.
        /// </summary>
        private volatile bool isAwaitingRemoval;

        private static ILogger log => LogHelper.GetLogger<SessionController>();

        public event EventHandler<uint> SessionTimeout;

        public SessionController(FrameController frameController, EpdReaderOptions options, uint serialNumber, EpdGeneration epdGeneration)
        {
            this.frameController = frameController;
            this.options = options;
            this.serialNumber = serialNumber;
            this.epdGeneration = epdGeneration;

            // Not awaited; KeepAlive catches its own exceptions.
            _ = KeepAlive();
        }

        public void Dispose()
        {
            cts.Cancel();
        }

        public async Task<Session> RequestTransmit(Session session, CancellationToken token)
        {
            var frame = new FrameData(serialNumber, session);
            var timeout = options.CommandResponseTimeout;

            // The timeout grows by IncreaseCommandTimeoutOnFailure after each failed try: with 500
            // ms and 250 ms, the tries wait 500, 750 and 1000 ms.
            for (uint attempt = 1; ; attempt++)
            {
                var response = await frameController.WriteAsync(frame, frameController.FrameType, token, timeout).ConfigureAwait(false);
                if (response is not null)
                {
                    lastActivity = Environment.TickCount64;
                    return response.Session;
                }

                // A MaximumRetryAttempts of 0 or 1 gives a single try.
                if (attempt >= options.MaximumRetryAttempts)
                {
                    throw new DosemeterException(DosemeterExceptionMessage.EpdTxTimeout, session.Control?.ControlMessageId.ToString(),
                        $"No response from EPD/{serialNumber} after {attempt} attempts.");
                }

                timeout += options.IncreaseCommandTimeoutOnFailure;
                await Task.Delay(options.DelayBetweenRetries, token).ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Polling for removal starts once the end of session beep is over, or after
        /// MaximumPostEndSessionDelay if that is sooner.
        /// </summary>
        public void AwaitRemoval(TimeSpan endSessionBeepDuration)
        {
            // Takes the shorter of the two: a 3 s beep with a 1 s maximum starts polling after 1
            // s.
            var delay = endSessionBeepDuration < options.MaximumPostEndSessionDelay ? endSessionBeepDuration : options.MaximumPostEndSessionDelay;
            pollNotBefore = Environment.TickCount64 + (long)delay.TotalMilliseconds;
            isAwaitingRemoval = true;
        }

        private async Task KeepAlive()
        {
            uint failures = 0;
            try
            {
                while (!cts.IsCancellationRequested)
                {
                    await Task.Delay(options.SessionPollInterval, cts.Token).ConfigureAwait(false);

                    var now = Environment.TickCount64;
                    // While awaiting removal only pollNotBefore counts and lastActivity is
                    // ignored. Otherwise a poll is skipped if anything was heard within the last
                    // interval, for example 400 ms ago with a 1000 ms interval.
                    if (isAwaitingRemoval ? now < pollNotBefore : now - lastActivity < options.SessionPollInterval.TotalMilliseconds)
                    {
                        continue;
                    }

                    var connectFrame = FrameBuilder.CreateConnectFrame(serialNumber, options.GetMaxBaudRate(), epdGeneration, isAwaitingRemoval);
                    // The poll waits at most one poll interval for its answer.
                    var response = await frameController.WriteAsync(connectFrame, frameController.FrameType, cts.Token, options.SessionPollInterval).ConfigureAwait(false);

                    if (response is not null)
                    {
                        // Reset on any answer, so only polls missed in a row count.
                        failures = 0;
                        lastActivity = Environment.TickCount64;
                    }
                    else if (++failures >= options.MaximumKeepAliveAttempts)
                    {
                        log.Debug(m => m("EPD/{0} did not answer {1} keep alive polls.", serialNumber, failures));
                        SessionTimeout?.Invoke(this, serialNumber);
                        // The loop ends here, so no further polls go to this EPD.
                        return;
                    }
                }
            }
            catch (OperationCanceledException) when (cts.IsCancellationRequested)
            {
            }
            catch (Exception e)
            {
                // Any other failure ends polling without raising SessionTimeout.
                log.Warn(m => m("The keep alive of EPD/{0} stopped.", serialNumber), e);
            }
        }
    }
}
