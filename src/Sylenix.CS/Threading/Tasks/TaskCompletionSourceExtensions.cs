/*
 * Cancels a completion source's task if it is still pending when a delay ends.
 */
using System;
using System.Threading.Tasks;

namespace Sylenix.Threading.Tasks
{
    public static class TaskCompletionSourceExtensions
    {
        public static async Task CancelAfter<TResult>(this TaskCompletionSource<TResult> tcs, double timeoutMilliseconds)
        {
            await tcs.CancelAfter(TimeSpan.FromMilliseconds(timeoutMilliseconds));
        }

        public static async Task CancelAfter<TResult>(this TaskCompletionSource<TResult> tcs, TimeSpan timeout)
        {
            await Task.Delay(timeout);
            // TrySetCanceled returns false rather than throwing if the task completes between the
            // check and the call.
            if (!tcs.Task.IsCompleted)
            {
                tcs.TrySetCanceled();
            }
        }
    }
}
