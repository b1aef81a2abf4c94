/*
 * Reads raw byte chunks from the device, reassembles them into CRLF-terminated ASCII lines, parses
 * each line and routes the result into one of two bounded channels. Scan finds and scan targets go
 * to the scan channel, and everything else goes to the response channel. Process writes both
 * channels and keeps any unfinished line between reads, and consumers read through the two
 * internal readers.
 */
using System;
using System.Text;
using System.Threading;
using System.Threading.Channels;
using System.Threading.Tasks;
using Sylenix.CS.Universal.Converters;
using Sylenix.Logging;
using Microsoft.Extensions.Logging;
using BraviTra.Reader.Bluetooth.BleuIo.Internal;
using ResponseType = Sylenix.IO.Bluetooth.BleuIo.Internal.ResponseType;

namespace BraviTra.Reader.Bluetooth.BleuIo;

public class ResponseProducer
{
    private static ILogger log => LogHelper.GetLogger<ResponseProducer>();

    /// <summary>
    /// Capacity is 256 per channel. When a channel is full, its oldest queued item is discarded to
    /// make room, so a slow consumer loses older responses. The single reader and writer flags
    /// expect one Process loop and one consumer per channel.
    /// </summary>
    private static readonly BoundedChannelOptions DEFAULT_CHANNEL_OPTIONS = new(256)
    {
        AllowSynchronousContinuations = false,
        SingleReader = true,
        SingleWriter = true,
        FullMode = BoundedChannelFullMode.DropOldest
    };

    private readonly Channel<CommandResponse> outputScanChannel;
    private readonly Channel<CommandResponse> outputResponseChannel;

    /// <summary>
    /// The same options, default or supplied, apply to both channels.
    /// </summary>
    public ResponseProducer(BoundedChannelOptions? channelOptions = null)
    {
        outputScanChannel = Channel.CreateBounded<CommandResponse>(channelOptions ?? DEFAULT_CHANNEL_OPTIONS);
        outputResponseChannel = Channel.CreateBounded<CommandResponse>(channelOptions ?? DEFAULT_CHANNEL_OPTIONS);
    }

    internal ChannelReader<CommandResponse> ScanChannelReader => outputScanChannel.Reader;

    internal ChannelReader<CommandResponse> ResponseChannelReader => outputResponseChannel.Reader;

    /// <summary>
    /// Runs until the token is cancelled or the source channel completes. Example: buffer
    /// "AB\r\nCD" splits into "AB" and "CD", so AB is parsed and routed and CD stays as the buffer.
    /// A chunk ending in CRLF leaves an empty buffer.
    /// </summary>
    public async Task Process(ChannelReader<byte[]> sourceReader, CancellationToken token)
    {
        var stringBuffer = string.Empty;
        while (!token.IsCancellationRequested)
        {
            try
            {
                var data = await sourceReader.ReadAsync(token).ConfigureAwait(false);
                if (sourceReader.CanCount)
                {
                    log.Trace(m => m("Bytes received from BleuIO: {0} (channelItems: {1})", HexConverter.ToString(data),
                        sourceReader.Count));
                }
                else
                {
                    log.Trace(m => m("Bytes received from BleuIO: {0}", HexConverter.ToString(data)));
                }

                stringBuffer += Encoding.ASCII.GetString(data);
                if (stringBuffer.Contains("\r\n"))
                {
                    var lines = stringBuffer.Split("\r\n");
                    for (var i = 0; i < lines.Length; i++)
                    {
                        if (i != lines.Length - 1)
                        {
                            var lineString = lines[i];
                            // Blank lines between CRLFs are skipped.
                            if (!string.IsNullOrWhiteSpace(lineString))
                            {
                                log.Debug(m => m("Line read from BleuIO: {0}", lineString));
                                if (ResponseParser.TryParseResponse(lineString, out var response))
                                {
                                    var targetChannel = response.ResponseType is ResponseType.ScanFind or ResponseType.ScanTarget
                                        ? outputScanChannel
                                        : outputResponseChannel;
                                    
                                    // With DropOldest a full channel still accepts the write, so
                                    // false comes from a completed channel or from other supplied
                                    // options.
                                    if (!targetChannel.Writer.TryWrite(response))
                                    {
                                        if (targetChannel.Reader.CanCount)
                                        {
                                            log.Warn(m => m("Failed to write response to target channel. Dropping response. (channelItems: {0})", targetChannel.Reader.Count));
                                        }
                                        else
                                        {
                                            log.Warn(m => m("Failed to write response to target channel. (reason unknown). Dropping response."));
                                        }
                                    }
                                }
                                else
                                {
                                    // Unparsable lines are logged and dropped, and the loop
                                    // continues.
                                    log.Warn(m => m("Unable to parse response: {0}", lineString));
                                }
                            }
                        }
                        else
                        {
                            if (!string.IsNullOrEmpty(lines[i]))
                            {
                                log.Trace(m => m("Partial line read from BleuIO: {0}", lines[i]));
                            }

                            stringBuffer = lines[i];
                        }
                    }
                }
            }
            catch (OperationCanceledException) when (token.IsCancellationRequested)
            {
            }
            catch (ChannelClosedException)
            {
                // A completed source channel makes ReadAsync throw this, which ends the loop.
                // Cancellation is swallowed by the catch above and ends the loop through the while
                // condition.
                log.Debug(m => m("Source channel closed; stopping response production."));
                break;
            }
            catch (Exception ex)
            {
                // Any other failure is logged, and the loop keeps reading with its current buffer.
                log.Error(m => m("An error occurred when producing responses."), ex);
            }
        }
    }
}
