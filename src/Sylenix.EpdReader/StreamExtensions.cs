/*
 * Serializes a frame, rejects it if the serialized bytes are longer than 255, prepends a run of
 * padding bytes and writes the result to the stream. For FifoStream or ChannelStream targets, it
 * then polls until the stream's length drains to zero or cancellation is requested.
 */
using QualaNor.Providers.IO;
using System;
using Microsoft.Extensions.Logging;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.IO;
using Sylenix.EpdReader.Framing;
using Sylenix.CS.Universal.Converters;
using Sylenix.Logging;
using Sylenix.EpdReader.SessionLayer;

namespace Sylenix.EpdReader
{
    public static class StreamExtensions
    {
        const int MAX_MESSAGE_SIZE_BYTES = 255;
        const int MAX_PAD = 10;
        const int MIN_PAD = 4;

        static ILogger log = LogHelper.GetLogger("StreamExtensions");

        public static async Task WriteAsync(
            this Stream stream,
            FrameData frameData,
            FrameType frameType,
            CancellationToken token)
        {
            // Create a writable frame chunk from the FrameData.
            if (frameData is null)
            {
                throw new ArgumentNullException("frameData");
            }

            if (frameData.Session is null)
            {
                throw new NullReferenceException("FrameData.Session cannot be null when writing to a stream.");
            }

            if (frameData.Session.Control is null)
            {
                throw new NullReferenceException("FrameData.Session.Control cannot be null when writing to a stream.");
            }

            // The message id is read here only for the trace log below.
            var messageId = frameData.Session.Control.ControlMessageId;
            var dataToWrite = FrameDataSerializer.ToBytes(frameData, frameType);

            if (dataToWrite.Length > MAX_MESSAGE_SIZE_BYTES)
            {
                throw new ArgumentException(
                    $"Request is too large. Maximum is {MAX_MESSAGE_SIZE_BYTES}, and requested frame is {dataToWrite.Length}");
            }

            // The pad length is the room left under the limit, capped at 10 and floored at 4; for
            // example, 100 bytes gives min(155, 10) = 10, and 250 bytes gives min(5, 10) = 5.
            var padLength = Math.Max(MIN_PAD, Math.Min(MAX_MESSAGE_SIZE_BYTES - dataToWrite.Length, MAX_PAD));
            // Each padding byte has the value 255 and goes before the serialized frame.
            dataToWrite = Enumerable.Repeat<byte>(MAX_MESSAGE_SIZE_BYTES, padLength).Concat(dataToWrite).ToArray();
            log.Trace(m => m("Sending {0} frame: {1}", messageId, HexConverter.ToString(dataToWrite)));
            await stream.WriteAsync(dataToWrite, 0, dataToWrite.Length, token).ConfigureAwait(false);

            if (stream is FifoStream || stream is ChannelStream)
            {
                // Wait for the stream to be empty before returning control.
                await Task.Run(async () =>
                {
                    // Cancellation ends the wait normally rather than throwing, so the method
                    // returns even if bytes remain.
                    while (stream.Length > 0 && !token.IsCancellationRequested)
                    {
                        // The stream length is polled every 10 milliseconds; the delay itself
                        // ignores the token.
                        await Task.Delay(MAX_PAD).ConfigureAwait(false);
                    }
                }).ConfigureAwait(false);
            }
        }
    }
}
