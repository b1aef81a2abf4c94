using System.Threading;
using System.Threading.Tasks;

namespace BraviTra.Telemetry.Extensions
{
    public static class TaskExtensions
    {
        /// <summary>
        /// Attempts to cancel a given operation.
        /// This can be used to prevent other code from blocking in situations
        /// where a given task cannot be cancelled due to for example synchronous operations constantly blocking the thread.
        /// </summary>
        public static async Task WithCancellation(this Task task, CancellationToken cancellationToken)
        {
            // RunContinuationsAsynchronously keeps the awaiting code from running inline on the
            // thread that signals cancellation.
            var tcs = new TaskCompletionSource<object>(TaskCreationOptions.RunContinuationsAsynchronously);
            using (cancellationToken.Register(s => ((TaskCompletionSource<object>)s).TrySetResult(null), tcs))
            {
                // Cancellation only stops the waiting. The task itself keeps running and is no
                // longer observed here.
                if (await Task.WhenAny(task, tcs.Task).ConfigureAwait(false) == tcs.Task)
                {
                    throw new System.OperationCanceledException(cancellationToken);
                }
                // Awaiting the finished task rethrows its exception or its cancellation.
                await task.ConfigureAwait(false); // Already completed; propagate exceptions
            }
        }
    }
}
