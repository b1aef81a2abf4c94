/*
 * Turns a FrameData into the padded byte sequence sent to the device, and writes such bytes to a
 * stream. ToByteArray checks that the session and its control message exist and serializes through
 * FrameDataSerializer. It rejects results longer than 255 bytes, then prepends a run of 0xFF
 * bytes. WriteFrameBytesAsync writes the bytes and, when the target is a FifoStream or
 * ChannelStream, waits until the stream reports no remaining length before returning.
 */
using Sylenix.EpdReader.Framing;
using Sylenix.EpdReader.Serialization;
using Sylenix.Logging;
using Microsoft.Extensions.Logging;
using QualaNor.Providers.IO;
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Sylenix.EpdReader
{
    public static class FrameDataExtensions
    {
        /// <summary>
        /// Used both as the size limit for the serialized frame and, cast to a byte, as the 0xFF
        /// value of every padding byte.
        /// </summary>
        private const int MAX_MESSAGE_SIZE_BYTES = 255;
        private const int MAX_PAD = 10;
        private const int MIN_PAD = 4;

        /// <summary>
        /// Converts the frame data instance to a byte array
        /// </summary>
        /// <param name="frameData"></param>
        /// <returns></returns>
        /// <exception cref="ArgumentNullException"></exception>
        /// <exception cref="NullReferenceException"></exception>
        internal static byte[] ToByteArray(this FrameData frameData, FrameType frameType)
        {
            if (frameData == null)
            {
                throw new ArgumentNullException(nameof(frameData));
            }

            if (frameData.Session == null)
            {
                throw new NullReferenceException($"{nameof(FrameData)}.{nameof(FrameData.Session)} cannot be null when writing to a stream.");
            }

            if (frameData.Session.Control == null)
            {
                throw new NullReferenceException($"{nameof(FrameData)}.{nameof(FrameData.Session)}.{nameof(FrameData.Session.Control)} cannot be null when writing to a stream.");
            }

            // Read only for the trace message below.
            var messageId = frameData.Session.Control.ControlMessageId;

            byte[] bytes = FrameDataSerializer.ToBytes(frameData, frameType);

            if (bytes.Length > MAX_MESSAGE_SIZE_BYTES)
            {
                throw new ArgumentException($"Request is too large. Maximum is {MAX_MESSAGE_SIZE_BYTES}, and requested frame is {bytes.Length}");
            }

            // The pad count always lies between MIN_PAD and MAX_PAD. A 100-byte frame gives
            // min(155, 10) = 10. A 253-byte frame gives min(2, 10) = 2, which is raised to 4.
            int pad = Math.Max(MIN_PAD, Math.Min(MAX_MESSAGE_SIZE_BYTES - bytes.Length, MAX_PAD));

            bytes = Enumerable.Repeat((byte)MAX_MESSAGE_SIZE_BYTES, pad)
                .Concat(bytes).ToArray();

            log.Trace(m => m("Sending {0} frame: {1}", messageId, bytes));

            return bytes;
        }

        internal static async Task WriteFrameBytesAsync(this System.IO.Stream stream, byte[] bytes, CancellationToken token)
        {
            await stream.WriteAsync(bytes, 0, bytes.Length, token)
                .ConfigureAwait(false);

            if (stream is FifoStream or ChannelStream)
            {
                // Polls every MAX_PAD (10) milliseconds. A cancellation during the delay is
                // swallowed, and the loop condition then ends the wait without throwing.
                while (stream.Length > 0 && !token.IsCancellationRequested)
                {
                    try
                    {
                        await Task.Delay(MAX_PAD, token)
                            .ConfigureAwait(false);
                    }
                    catch (OperationCanceledException) when (token.IsCancellationRequested)
                    {
                    }
                }
            }
        }

        private static readonly ILogger log = LogHelper.GetLogger(nameof(FrameDataExtensions));
    }
}
