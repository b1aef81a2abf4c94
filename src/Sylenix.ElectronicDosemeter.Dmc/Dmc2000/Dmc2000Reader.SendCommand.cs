/*
 * Exchanges one command frame with the DMC2000 through a transmit queue and a receive stream,
 * under a lock so that exchanges never overlap. Each try clears old input, queues the frame, skips
 * bytes up to the start marker and reads up to the end marker, all under its own timeout. A try
 * that times out is sent again until the tries run out.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Sylenix.ElectronicDosemeter.Extensions;
using QualaNor.Providers.IO;
using Microsoft.Extensions.Logging;

namespace Sylenix.ElectronicDosemeter.Dmc.Dmc2000
{
    public partial class Dmc2000Reader
    {
        /// <summary>
        /// Sends one frame and returns the reply frame, LF and CR included, or null when no reply
        /// comes within the timeout on any of the tries. One command is in flight at a time, and
        /// any traffic pushes the next poll back.
        /// </summary>
        internal async Task<byte[]> SendCommand(byte[] command, TimeSpan timeout, CancellationToken cancellationToken, int retries = DEFAULT_RETRY_COUNT)
        {
            byte[] response = null;

            // Cancelling either the caller's token or cts ends the wait for the lock and every
            // try.
            using var linkedCts = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken, cts.Token);

            using (await sequentialWriteLock.LockAsync(linkedCts.Token).ConfigureAwait(false))
            {
                // With retries of 0 or less nothing is sent, and null comes back.
                for (var attempt = 1; attempt <= retries && response == null && !linkedCts.IsCancellationRequested; attempt++)
                {
                    // Cleared before the frame is queued, so bytes left from an earlier exchange
                    // are not read as this reply.
                    receiveStream.Clear();
                    transmitStream.Enqueue(command);

                    // Each try gets a fresh timeout, so every try has the full time.
                    using var timeoutCts = new CancellationTokenSource(timeout);
                    using var receiveCts = CancellationTokenSource.CreateLinkedTokenSource(linkedCts.Token, timeoutCts.Token);

                    try
                    {
                        int start;
                        while ((start = await receiveStream.ReadByteAsync(receiveCts.Token).ConfigureAwait(false)) != (byte)Dmc2000FrameConstants.StartOfFrame)
                        {
                            if (start == -1) break;
                        }

                        var packet = await receiveStream.ReadFrameAsync((byte)Dmc2000FrameConstants.EndOfFrame, MAX_MESSAGE_LENGTH, receiveCts.Token).ConfigureAwait(false);
                        // A search that ended on -1, or an empty frame, leaves response null, and
                        // the loop tries again.
                        if (start != -1 && packet.Length > 0)
                        {
                            response = new[] { (byte)Dmc2000FrameConstants.StartOfFrame }
                                .Concat(packet)
                                .Append((byte)Dmc2000FrameConstants.EndOfFrame)
                                .ToArray();
                        }
                    }
                    catch (OperationCanceledException) when (timeoutCts.IsCancellationRequested && !linkedCts.IsCancellationRequested)
                    {
                        log.Debug(m => m("No reply within {0} ms on attempt {1}/{2}.", timeout.TotalMilliseconds, attempt, retries));
                    }
                }
            }

            // Runs whether or not a reply came, so a failed exchange also delays the next poll.
            discoveryAndPollingTask.Reset();

            return response;
        }
    }
}
