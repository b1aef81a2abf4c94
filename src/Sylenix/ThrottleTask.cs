namespace Sylenix;

using Sylenix.Logging;
using Microsoft.Extensions.Logging;
using System.Diagnostics;
using System.Threading;


/// <summary>
/// A background task thread for rate limiting excessive invocations of <see cref="action"/>.
/// If fewer than <see cref="throttleTime"/> has elapsed, <see cref="RequestInvoke"/> queues
/// the action to be invoked once the throttle time has elapsed.
/// </summary>
public class ThrottleTask : IDisposable
{
    /// <summary>
    /// Built anew on each access so every trace line is prefixed with the time elapsed since
    /// construction.
    /// </summary>
    ILogger log => LogHelper.GetLogger<ThrottleTask>().WithFormat($"{elapsed.TotalMilliseconds:0.00}ms | {{0}}");
    TimeSpan elapsed => timeProvider.GetElapsedTime(startTimestamp);

    /// <summary>
    /// The action to be invoked (once, at most) for each <see cref="throttleTime"/>.
    /// </summary>
    private readonly Action action;

    /// <summary>
    /// The lock object.
    /// </summary>
    private readonly object lockObj = new();

    /// <summary>
    /// The time provider used for measuring time.
    /// </summary>
    private readonly TimeProvider timeProvider;

    /// <summary>
    /// The start time of the throttle.
    /// </summary>
    private readonly long startTimestamp;

    /// <summary>
    /// The throttle time between invocations of <see cref="action"/>.
    /// </summary>
    private readonly TimeSpan throttleTime;

    /// <summary>
    /// The cancellation token source for the throttle.
    /// </summary>
    private CancellationTokenSource cts = new();

    /// <summary>
    /// The last <see cref="elapsed"/> that the action was invoked.
    /// </summary>
    private TimeSpan? lastInvokeTime;

    /// <summary>
    /// Indicates whether the action is queued to be invoked after the throttle time has elapsed.
    /// </summary>
    private bool isActionQueued;

    /// <summary>
    /// Indicates whether the throttle has been disposed.
    /// </summary>
    private bool isDisposed;

    /// <summary>
    /// Tracks the current request count for diagnostic purposes.
    /// </summary>
    private long requestCount;



    /// <summary>
    /// Initializes a new instance of the <see cref="ThrottleTask"/> class.
    /// </summary>
    /// <param name="action">The action to throttle.</param>
    /// <param name="throttleTime">The throttle time between invocations of the <paramref name="action"/>.</param>
    public ThrottleTask(Action action, TimeSpan throttleTime)
        : this(action, throttleTime, TimeProvider.System)
    {
    }



    /// <summary>
    /// Initializes a new instance of the <see cref="ThrottleTask"/> class.
    /// </summary>
    /// <param name="action">The action to throttle.</param>
    /// <param name="throttleTime">The throttle time between invocations of the <paramref name="action"/>.</param>
    /// <param name="timeProvider">The time provider used for measuring time.</param>
    public ThrottleTask(
        Action action,
        TimeSpan throttleTime,
        TimeProvider timeProvider)
    {
        // A zero or negative window would make every request run immediately, so it is rejected.
        if (throttleTime <= TimeSpan.Zero)
        {
            throw new ArgumentOutOfRangeException(nameof(throttleTime), "Throttle time must be greater than zero.");
        }

        this.action = action
            ?? throw new ArgumentNullException(nameof(action));

        this.timeProvider = timeProvider
            ?? throw new ArgumentNullException(nameof(timeProvider));

        // All times are offsets from this timestamp, so they stay small and monotonic rather than
        // wall-clock values.
        this.startTimestamp = this.timeProvider.GetTimestamp();
        this.throttleTime = throttleTime;

        this.log.Trace("Started throttle task.");
    }



    /// <inheritdoc/>
    public void Dispose()
    {
        lock (lockObj)
        {
            if (isDisposed)
            {
                return;
            }

            this.log.Trace("Disposing of throttle task...");
            this.isDisposed = true;
            // Cancels any pending delay so a queued action does not fire after disposal. Later
            // RequestInvoke calls throw ObjectDisposedException.
            this.cts.Cancel();
            this.cts.Dispose();
            this.log.Trace("Disposed of throttle task.");
        }
    }



    /// <summary>
    /// Execute the action, rate limited by <see cref="throttleTime"/>.
    /// </summary>
    public void RequestInvoke()
    {
        // An unlocked early check; it can miss a concurrent Dispose, which the locked check below
        // catches.
        ObjectDisposedException.ThrowIf(this.isDisposed, this);

        var invokeImmediately = false;
        TimeSpan? delay = null;
        var cancellationToken = CancellationToken.None;
        // Numbers requests across threads for the trace only; it never affects throttling.
        var currentRequestCount = Interlocked.Increment(ref requestCount);

        log.Trace(m => m("Aquiring lock... (request: {0})", currentRequestCount));

        lock (lockObj)
        {
            this.log.Trace(m => m("Aquired lock. (request: {0})", currentRequestCount));

            var requestTimestamp = this.elapsed;
            var log = this.log.WithFormat($"{{0}} (request: {currentRequestCount}, throttleTime: {throttleTime.TotalMilliseconds}ms, requestTimestamp: {requestTimestamp.TotalMilliseconds:0.00}ms)");

            // Checked again under the lock because Dispose may have run between the unlocked check
            // above and acquiring the lock.
            if (this.isDisposed)
            {
                log.Trace(m => m("The trottle task has been disposed, so nothing to do. (request: {0})", currentRequestCount));
                return;
            }

            if (this.isActionQueued)
            {
                log.Trace(m => m("The action is already queued, so nothing to do. (request: {0})", currentRequestCount));
                return;
            }

            // Subtracting from a null lastInvokeTime yields null, which marks the first request
            // ever.
            var timeSinceLastInvoke = requestTimestamp - this.lastInvokeTime;

            if (!timeSinceLastInvoke.HasValue)
            {
                // The invoke time is recorded inside the lock, before the action runs, so a
                // concurrent request sees it and is throttled even while this action is still
                // running.
                this.lastInvokeTime = requestTimestamp;
                invokeImmediately = true;
                log.Trace(m => m("The action will be invoked immediately because it has not been invoked before."));
            }
            else if (timeSinceLastInvoke!.Value >= throttleTime)
            {
                this.lastInvokeTime = requestTimestamp;
                invokeImmediately = true;
                log.Trace(m => m("The action will be invoked immediately because it was last invoked {0:0.00}ms ago.", timeSinceLastInvoke!.Value.TotalMilliseconds));
            }
            else
            {
                // Waits only the rest of the window: with throttleTime 100ms and the last run 30ms
                // ago, the delay is 70ms.
                delay = throttleTime - timeSinceLastInvoke;
                this.isActionQueued = true;

                // Any earlier source is cancelled before being replaced, so only the newest delay
                // can fire. Because isActionQueued blocks new scheduling, at most one delay is
                // pending at a time.
                cts.Cancel();
                cts.Dispose();
                this.cts = new CancellationTokenSource();
                cancellationToken = this.cts.Token;

                log.Trace(m => m("The action will be queued to invoke in {0:0.00}ms because it was last invoked {1:0.00}ms ago", delay.Value.TotalMilliseconds, timeSinceLastInvoke!.Value.TotalMilliseconds));
            }
        }

        // The action runs outside the lock, so a slow or reentrant action does not block other
        // callers or deadlock on lockObj.
        if (invokeImmediately)
        {
            log.Trace(m => m("Invoking action... (request: {0})", currentRequestCount));
            this.action.Invoke();
            log.Trace(m => m("Invoked action. (request: {0})", currentRequestCount));
        }
        else if (delay.HasValue)
        {
            // Captured to report the actual delay against the requested one.
            var delayStart = elapsed;

            // ExecuteSynchronously on the default scheduler runs the action right after the delay
            // completes, on a pool thread, not on the caller's context.
            Task
                .Delay(delay.Value, timeProvider, cancellationToken)
                .ContinueWith(task =>
                {
                    // The isDisposed read is outside the lock, so a Dispose racing with this check
                    // may still let the action run once.
                    if (task.IsCanceled || isDisposed)
                    {
                        return;
                    }

                    var actualDelay = this.elapsed - delayStart;

                    lock (lockObj)
                    {
                        if (!isDisposed)
                        {
                            // Set before the action runs, so the next window counts from the start
                            // of the delayed run rather than from when it was scheduled. Clearing the
                            // queued flag here is what lets later requests, including those arriving
                            // while the action runs, schedule again; until then every request is dropped.
                            lastInvokeTime = elapsed;
                            isActionQueued = false;
                        }
                    }

                    log.Trace(m => m("Invoking queued action after delay of {0:0.00}ms... (request: {1}, desiredDelay: {2:0.00ms})", actualDelay.TotalMilliseconds, currentRequestCount, delay.Value.TotalMilliseconds));
                    try
                    {
                        this.action.Invoke();
                    }
                    catch (Exception ex)
                    {
                        log.LogError(ex, "Queued action threw an exception.");
                        return;
                    }
                    log.Trace(m => m("Invoked queued action after delay of {0:0.00}ms. (request: {1}, desiredDelay: {2:0.00ms})", actualDelay.TotalMilliseconds, currentRequestCount, delay.Value.TotalMilliseconds));
                }, CancellationToken.None, TaskContinuationOptions.ExecuteSynchronously, TaskScheduler.Default);
        }
    }
}
