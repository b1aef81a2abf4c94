using System;
using System.Threading;
using System.Threading.Tasks;

namespace Sylenix.CS.Universal.Classes.Async {
    /// <summary>
    /// Allows you to sync-up ("sync") asynchronous methods.
    /// </summary>
    public class AsyncHelper {
        /// <summary>
        /// TaskScheduler.Default runs func on the thread pool, outside the caller's synchronization
        /// context, so blocking on the result below does not deadlock the way a direct GetResult on
        /// a context thread can.
        /// </summary>
        private static readonly TaskFactory taskFactory = new TaskFactory(CancellationToken.None, TaskCreationOptions.None, TaskContinuationOptions.None, TaskScheduler.Default);

        /// <summary>
        /// Allows you to sync-up asynchronous methods.
        /// </summary>
        public static TResult RunSync<TResult>(Func<Task<TResult>> func) {
            // Unwrap waits for the inner task; GetResult rethrows its first exception unwrapped
            // instead of an AggregateException.
            return taskFactory.StartNew(func).Unwrap().GetAwaiter().GetResult();
        }

        /// <summary>
        /// Allows you to sync-up asynchronous methods.
        /// </summary>
        public static void RunSync(Func<Task> func) {
            taskFactory.StartNew(func).Unwrap().GetAwaiter().GetResult();
        }
    }
}
