using Sylenix.CS.Universal.Converters;
using Sylenix.Logging;
using Microsoft.Extensions.Logging;
using QualaNor.Core.Endpoints.Logging.Recording;
using QualaNor.Core.Sync;

namespace QualaNor.Core.Endpoints.Logging.Replaying;

public class EndpointReplayStreamWriter
{
    private static ILogger log => LogHelper.GetLogger<EndpointReplayStreamWriter>();

    /// <summary>
    /// Starts replaying (writing the contents of the readStream) to the stream at the replaySpeed.
    /// The bytes read are the raw bytes which should correlate with the input log file format.
    /// </summary>
    /// <param name="readStream">The stream to read from. This stream will need to be in the format written by EndpointLogFileWriter</param>
    /// <param name="writeStream">The network stream to write to</param>
    /// <param name="replaySpeed">
    /// The default speed is 1.
    /// If set to more than 1, the messages will play faster than normal speed.
    /// If set to less than 1 but more than 0, the messages will play back at a slower speed.
    /// If set to 0, an exception will be thrown.
    /// </param>
    /// <exception cref="ArgumentException"></exception>
    public async Task StartReplaying(
        Stream readStream,
        Stream writeStream,
        int replaySpeed,
        CancellationToken cancellationToken)
    {
        if (replaySpeed <= 0)
        {
            throw new ArgumentException("Replay speed cannot be less than or equal to 0", nameof(replaySpeed));
        }

        using var reader = new StreamReader(readStream);
        while (await reader.ReadLineAsync().ConfigureAwait(false) is { } rawLogLine)
        {
            if (rawLogLine.StartsWith(EndpointLogFileWriter.COMMENT_INDICATOR))
            {
                continue;
            }

            if (EndpointLogLineConverter.TryParse(rawLogLine, out var parsedLogLine))
            {
                await WriteToStreamWithDelay(writeStream, parsedLogLine, replaySpeed, cancellationToken).ConfigureAwait(false);
            }
        }
    }

    private async Task WriteToStreamWithDelay(
        Stream writeStream,
        EndpointLogLine parsedLogLine,
        double replaySpeed,
        CancellationToken cancellationToken)
    {
        var delayMs = parsedLogLine.DelayMs / replaySpeed;
        log.Trace(
            m => m("Writing {0} bytes to stream with {1:0.00}ms delay. (bytes: {2})",
                parsedLogLine.Bytes.Length,
                delayMs,
                HexConverter.ToString(parsedLogLine.Bytes)));

        await writeStream.WriteAsync(parsedLogLine.Bytes, cancellationToken).ConfigureAwait(false);
        TimeSpan timeSpan = TimeSpan.FromMilliseconds(delayMs);
        await Task.Delay(timeSpan, cancellationToken).ConfigureAwait(false);
    }
}
