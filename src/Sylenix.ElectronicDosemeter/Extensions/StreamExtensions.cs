using Sylenix.Logging;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

namespace Sylenix.ElectronicDosemeter.Extensions
{
    public static class StreamExtensions
    {
        private static ILogger log = LogHelper.GetLogger("StreamExtensions");

        /// <summary>
        /// Reads a frame from the stream, returning the accumulated bytes up to
        /// (but not including) the terminating end-of-frame marker.
        /// </summary>
        /// <param name="stream">The stream to read from.</param>
        /// <param name="endOfFrameMarker">The byte value that marks the end of a frame.</param>
        /// <param name="maxFrameLength">The maximum number of bytes permitted before the
        /// end-of-frame marker is seen. Exceeding this limit results in the read being
        /// treated as incomplete.</param>
        /// <param name="cancellationToken">Token used to cancel the asynchronous read.</param>
        /// <returns>
        /// A task that completes with the frame bytes (excluding the marker), or an
        /// empty array if the stream ended before a marker was seen or the maximum frame
        /// length was exceeded.
        /// </returns>
        public static async Task<byte[]> ReadFrameAsync(this Stream stream, byte endOfFrameMarker, int maxFrameLength, CancellationToken cancellationToken)
        {
            // Reads one byte at a time so no bytes past the end-of-frame marker are taken from the
            // stream.
            byte[] frameByte = new byte[1];
            List<byte> frame = new List<byte>();

            while (true)
            {
                // Checked before and after the read so cancellation surfaces as
                // OperationCanceledException even if the stream ignores the token.
                cancellationToken.ThrowIfCancellationRequested();
                var b = await stream.ReadAsync(frameByte, 0, frameByte.Length, cancellationToken).ConfigureAwait(false);
                cancellationToken.ThrowIfCancellationRequested();

                //
                // If we get here it means we have received a character from the device, this is done this way so that the cancellation token
                // will throw an operation cancelled exception to the caller.
                //
                // There are two cases that can occur here.
                //
                // 1. b == 0 which means the stream was closed unexpectedly. This happens if the user removes their EPD from the cradle.
                //
                if (b == 0)
                {
                    //
                    // Stream ended.
                    //
                    log.Warn(m => m("Incomplete frame: the stream ended before the end-of-frame ({0:X2}) marker was received.", endOfFrameMarker));
                    // An empty array is returned for a closed stream, and an empty frame returns
                    // the same, so callers cannot tell the two apart.
                    return Array.Empty<byte>();
                }
                //
                // 2. The end of frame marker was received, this means we have a complete frame.
                //    this is the normal exit path for this method.
                //
                else if (frameByte[0] == endOfFrameMarker)
                {
                    // The marker ends the frame and is not added to it.
                    break;
                }
                else if (frame.Count == maxFrameLength)
                {
                    //
                    // We have reached the maximum frame length without seeing the end-of-frame marker.
                    //
                    log.Warn(m => m("Incomplete frame: the maximum frame length ({0}) was exceeded before the end-of-frame ({1:X2}) marker was received.", maxFrameLength, endOfFrameMarker));
                    // The check runs only after the marker test, so a frame of exactly
                    // maxFrameLength bytes followed by the marker is accepted. With a limit of 4,
                    // five data bytes in a row fail on the fifth.
                    return Array.Empty<byte>();
                }


                //
                // Process the received data.
                //
                frame.Add(frameByte[0]);
            }

            // With an immediate marker the result is a zero-length array.
            var msg = frame.ToArray();
            return msg;
        }
    }
}
