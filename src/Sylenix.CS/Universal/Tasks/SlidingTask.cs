using System;

using Microsoft.Extensions.Logging;

using Sylenix.CS.Universal.Caching;
using Sylenix.Logging;

namespace Sylenix.CS.Universal.Tasks
{
    /// <summary>
    /// Defines a reusable or <see href="https://en.wikipedia.org/wiki/Sliding_window_protocol">sliding</see> <see cref="Action"/> and <see cref="TimeSpan"/> pair.
    /// </summary>
    public class SlidingTask : IDisposable
    {

        private static ILogger log = LogHelper.GetLogger<SlidingTask>();

        private readonly Action action;

        private readonly TimeSpan delay;
        
        private readonly Guid id;

        private bool isDisposed = false;

        /// <summary>
        /// Shared across all instances; each task's pending action is keyed by its own Guid.
        /// </summary>
        private static InMemoryCacheClient<Guid, Action> cacheClient = new InMemoryCacheClient<Guid, Action>();

        /// <summary>
        /// Initializes a new <see cref="SlidingTask"/>.
        /// </summary>
        /// <param name="action">
        /// The <see cref="Action"/> to invoke after the delay.
        /// </param>
        /// <param name="delay">
        /// The amount of idle <see cref="TimeSpan"/> to wait before invoking the action.
        /// </param>
        public SlidingTask(Action action, TimeSpan delay)
        {
            this.id = Guid.NewGuid();
            this.action = action;
            this.delay = delay;
        }

        /// <summary>
        /// Culling operations for this <see cref="SlidingTask"/>.
        /// </summary>
        public void Dispose()
        {
            log.Trace(m => m("Stopping sliding task... (id: {0})", this.id));
            // The flag is set before removal so that a concurrent Reset sees the disposed state
            // and throws instead of scheduling again.
            this.isDisposed = true;
            // Removing the entry cancels the pending action; false means nothing was scheduled or
            // it has already run.
            if (cacheClient.TryRemove(this.id))
            {
                log.Trace(m => m("Stopped sliding task. (id: {0})", this.id));
            }
            else
            {
                log.Trace(m => m("Sliding task has already stopped or was never started. (id: {0})", this.id));
            }
        }

        /// <summary>
        /// Resets the internal timer and starts the <see cref="action"/> after the specified <see cref="TimeSpan"/>.
        /// </summary>
        public void Reset()
        {
            if (this.isDisposed)
            {
                throw new ObjectDisposedException(nameof(SlidingTask), $"A {nameof(SlidingTask)} cannot be reset once it has been disposed.");
            }
            log.Trace(m => m("Reset sliding task. (id: {0})", this.id));
            // The factory runs only when no entry exists for this id, so the expiry callback is
            // registered once per cycle, and every call passes a new expiry.
            cacheClient.GetOrCreate(this.id, entry =>
                {
                    log.Trace(m => m("Starting sliding task. (id: {0})", this.id));
                    entry.RegisterExpiredCallback((sender, args) =>
                    {
                        log.Trace(m => m("Invoking action because the sliding task hasn't been reset for {0} seconds. (id: {1})", this.delay.TotalSeconds, this.id));
                        // Runs on whatever thread raises the cache expiry, not on the thread that
                        // called Reset.
                        this.action();
                    });
                    return null;
                },
                DateTime.UtcNow.Add(this.delay)
            );
        }

    }
}
