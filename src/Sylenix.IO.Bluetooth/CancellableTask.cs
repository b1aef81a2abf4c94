/*
 * Starts an async function on the thread pool with its own cancellation source and returns a
 * handle at once, so the caller can stop the function later through Cancel. The source is stored
 * on the handle only while the function runs and is cleared in the finally block, so Cancel does
 * nothing after completion. TaskCanceledException is swallowed, and any other failure is logged
 * rather than rethrown to the caller.
 */
using Microsoft.Extensions.Logging;
using Sylenix.Logging;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Sylenix.IO.Bluetooth
{
    public class CancellableTask
    {
        public static CancellableTask Run(Func<CancellationToken, Task> func)
        {
            var task = new CancellableTask();
            Task.Run(async () =>
            {
                try
                {
                    using (var cts = new CancellationTokenSource())
                    {
                        try
                        {
                            task.cancellationTokenSource = cts;
                            await func(cts.Token).ConfigureAwait(false);
                        }
                        finally
                        {
                            task.cancellationTokenSource = null;
                        }
                    }
                }
                catch (TaskCanceledException)
                {
                    // Ignore. Cancelling during Delay causes this exception.
                }
                catch (Exception ex)
                {
                    log.Error(m => m("An error occurred when running a cancellable task."), ex);
                }
            });
            return task;
        }

        public void Cancel()
        {
            // The source is assigned inside the background task, so a Cancel made before that task
            // starts finds null and has no effect.
            cancellationTokenSource?.Cancel();
        }

        private static ILogger log => LogHelper.GetLogger<CancellableTask>();

        private CancellationTokenSource cancellationTokenSource;
    }
}
