using System;
using System.Threading.Tasks;
using System.Threading;
using Sylenix.ElectronicDosemeter.Discovery;
using Sylenix.Logging;
using Microsoft.Extensions.Logging;

namespace Sylenix.ElectronicDosemeter.Extensions
{
    /// <summary>
    /// Extension methods for reading EPDs using an IElectronicDosemeterReader.
    /// </summary>
    public static class EpdReaderExtensions
    {
        /// <summary>
        /// Starts a session with an EPD using the reader. 
        /// </summary>
        /// <param name="args">EPD discovery event arguments that contain the connection information.</param>
        /// <param name="token">Cancellation token for the operation.</param>
        /// <returns>An IElectronicDosemeter instance representing the EPD.</returns>
        public static Task<IElectronicDosemeter> StartSession(this IElectronicDosemeterReader reader, DosemeterDiscoveredEventArgs args, CancellationToken token)
        {
            // args must not be null; only its ConnectionInfo is passed on.
            return reader.StartSession(args.ConnectionInfo, token);
        }


        /// <summary>
        /// Waits for a device to be discovered, then provides its details through <see cref="DosemeterDiscoveredEventArgs"/> object.
        /// </summary>
        /// <param name="reader">The <see cref="IElectronicDosemeterReader"/> that is discovering.</param>
        /// <param name="timeout">Set the timeout for the attempt.</param>
        /// <param name="cancellationToken">Use the <see cref="CancellationToken"/> to allow discovery to be cancelled from another part of the application.</param>
        /// <returns>The <see cref="DosemeterDiscoveredEventArgs"/> will be not <b>null</b> if a device was discovered before the timeout, otherwise it will be <b>null</b>.</returns>
        public static async Task<DosemeterDiscoveredEventArgs> WaitForDevice(this IElectronicDosemeterReader reader, TimeSpan timeout, CancellationToken cancellationToken)
        {
            DosemeterDiscoveredEventArgs result = null;

            // Continuations run asynchronously so completing from the reader's event thread does
            // not run the awaiting code on that thread.
            var tcs = new TaskCompletionSource<DosemeterDiscoveredEventArgs>(TaskCreationOptions.RunContinuationsAsynchronously);

            EventHandler<DosemeterDiscoveredEventArgs> handler = (connecter, args) =>
            {
                // TrySetResult keeps the first device; later discoveries and the timeout then have
                // no effect.
                tcs.TrySetResult(args);
            };

            using (var timeoutCts = new CancellationTokenSource(timeout))
            {
                try
                {
                    // A timeout completes with null rather than throwing, while caller
                    // cancellation faults the task as cancelled.
                    using (timeoutCts.Token.Register(() => tcs.TrySetResult(null)))
                    using (cancellationToken.Register(() => tcs.TrySetCanceled()))
                    {
                        // Subscribed before discovery starts so a device found right away is not
                        // missed.
                        reader.EpdDiscovered += handler;

                        try
                        {
                            await reader.StartDiscovery(cancellationToken).ConfigureAwait(false);
                            result = await tcs.Task.ConfigureAwait(false);
                        }
                        finally
                        {
                            // Discovery is always stopped, even on timeout or cancellation; if the
                            // token is already cancelled this stop may throw in turn.
                            await reader.StopDiscovery(cancellationToken).ConfigureAwait(false);
                        }
                    }
                }
                finally
                {
                    // Unsubscribed in an outer finally so the handler is removed even when
                    // StopDiscovery throws.
                    reader.EpdDiscovered -= handler;
                }
            }
            return result;
        }
    }
}
