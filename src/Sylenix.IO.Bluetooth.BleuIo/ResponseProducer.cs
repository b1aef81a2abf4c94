/*
 * Turns the radio's raw byte stream into parsed responses on two bounded channels. Process appends
 * each chunk to a text buffer, splits it on CRLF and parses every complete line. ScanFind and
 * ScanTarget results go to the scan channel and all other responses to the response channel. Text
 * after the last CRLF stays buffered for the next chunk. Process is the single writer the channel
 * options declare, so only one call should run at a time.
 */
using Sylenix.IO.Bluetooth.BleuIo.Constants;
using Sylenix.IO.Bluetooth.BleuIo.Internal;
using Sylenix.Logging;

using Microsoft.Extensions.Logging;

using System.Text;
using System.Threading.Channels;

namespace Sylenix.IO.Bluetooth.BleuIo;

public class ResponseProducer
{
	/// <summary>
	/// Each channel holds 256 items, and when full the oldest item is dropped, so TryWrite does not
	/// fail on a full channel with these options.
	/// </summary>
	private static readonly BoundedChannelOptions DEFAULT_CHANNEL_OPTIONS = new(256)
																			{
																				AllowSynchronousContinuations = false,
																				SingleReader = true,
																				SingleWriter = true,
																				FullMode = BoundedChannelFullMode.DropOldest
																			};

	private static ILogger log => LogHelper.GetLogger<ResponseProducer>();


	private readonly Channel<CommandResponse> outputScanChannel;
	private readonly Channel<CommandResponse> outputResponseChannel;

	public ResponseProducer(BoundedChannelOptions? channelOptions = null)
	{
		// Both channels use the same options, whether passed in or the default.
		outputScanChannel = Channel.CreateBounded<CommandResponse>(channelOptions ?? DEFAULT_CHANNEL_OPTIONS);
		outputResponseChannel = Channel.CreateBounded<CommandResponse>(channelOptions ?? DEFAULT_CHANNEL_OPTIONS); 
	}

	internal ChannelReader<CommandResponse> ScanChannelReader => outputScanChannel.Reader;
	internal ChannelReader<CommandResponse> ResponseChannelReader => outputResponseChannel.Reader;

	public async Task Process(ChannelReader<byte[]> sourceReader, CancellationToken token)
	{
		var stringBuffer = string.Empty;
		while (!token.IsCancellationRequested)
		{
			try
			{
				var bytes = await sourceReader.ReadAsync(token).ConfigureAwait(false);

				if(sourceReader.CanCount)
					log.Trace(m => m("Bytes received from BleuIO: {0} (channelItems: {1})", bytes, sourceReader.Count));
				else
					log.Trace(m => m("Bytes received from BleuIO: {0}", bytes));
				
				stringBuffer += Encoding.ASCII.GetString(bytes);

				// A CRLF split across chunks, with CR at the end of one chunk and LF at the start
				// of the next, is joined in the buffer before this check passes.
				if (!stringBuffer.Contains(BleuIoCommands.NEWLINE))
					continue;

				// The last element is the text after the final CRLF. Example: "A", CRLF, "B"
				// splits into A and B; A is parsed and B is kept, and a buffer ending in CRLF
				// leaves an empty remainder.
				var lines = stringBuffer.Split(BleuIoCommands.NEWLINE);
				for (var index = 0; index < lines.Length; index++)
				{
					var line = lines[index];
					var lastLine = index == lines.Length - 1;
					if (!lastLine)
					{
						if (string.IsNullOrWhiteSpace(line))
							continue;

						if (ResponseParser.TryParseResponse(line, out var response))
						{
							var isScanResponse = response.ResponseType
													is ResponseType.ScanFind
														or ResponseType.ScanTarget;

							if (isScanResponse)
							{
								log.Trace(m => m("Scan response read from BleuIO: {0}", line));
							} else
							{
								log.Debug(m => m("Command response read from BleuIO: {0}", line));
							}

							var targetChannel = isScanResponse ? outputScanChannel : outputResponseChannel;
							// A failed write drops the response rather than waiting for space.
							if (!targetChannel.Writer.TryWrite(response))
							{
								if(targetChannel.Reader.CanCount)
									log.Warn(m => m("Failed to write response to target channel. Dropping response. (channelItems: {0})", targetChannel.Reader.Count));
								else
									log.Warn(m => m("Failed to write response to target channel. (reason unknown). Dropping response."));
							}
						}
						else
						{
							log.Warn(m => m("Unable to parse line read from BleuIO: {0}", line));
						}
					} else
					{
						if (!string.IsNullOrEmpty(line))
						{
							log.Trace(m => m("Partial line read from BleuIO: {0}", line));
						}
						stringBuffer = line;
					}
				}
			} catch (OperationCanceledException) when (token.IsCancellationRequested)
			{
				// Continuing lets the loop condition see the cancelled token and exit.
				continue;
			} catch (ChannelClosedException)
			{
				// The source was completed, so no more bytes can arrive.
				break;
			} catch (Exception ex)
			{
				// Other errors are logged and the loop keeps reading with the current buffer.
				log.Error(m => m("An error occurred when producing responses."), ex);
			}
		}
	}
}
