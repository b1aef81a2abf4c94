/*
 * Reads ASCII byte chunks from a channel until the collected bytes end with a target string, then
 * returns the text split on that target. The caller's token and a timeout are linked, so either
 * one ends the wait.
 */
using System.Text;
using System.Threading.Channels;

namespace Sylenix.IO.Bluetooth.BleuIo;

public static class ChannelByteExtension
{
	private const int MAX_LENGTH = 4096;

	public static async Task<string[]> ReadUntilAsync(
		this Channel<byte[]> channel,
		string target,
		CancellationToken token,
		TimeSpan timeout,
		int maxLength = MAX_LENGTH
	)
	{
		var endSequence = Encoding.ASCII.GetBytes(target);

		using var timeoutToken = new CancellationTokenSource(timeout);
		using var linkedCancellationToken = CancellationTokenSource.CreateLinkedTokenSource(token, timeoutToken.Token);

		var bytes = new List<byte>();
		var c = Array.Empty<byte>();

		// Cancellation or timeout surfaces as an exception from ReadAsync, not as a partial
		// result, while an empty chunk simply ends reading.
		while (!bytes.Skip(bytes.Count - endSequence.Length).SequenceEqual(endSequence)
			   && (c = await channel.Reader.ReadAsync(linkedCancellationToken.Token).ConfigureAwait(false)).Length != 0
			  )
		{
			// When the buffer holds exactly the cap plus the terminator length, it is discarded
			// and the result is a single empty string.
			if (bytes.Count == maxLength + endSequence.Length)
			{
				bytes.Clear();
				break;
			}

			bytes.AddRange(c);
		}

		// Example: with target CRLF and received text "OK" plus CRLF, the split yields "OK" and an
		// empty last element.
		var p = Encoding.ASCII.GetString(bytes.ToArray()).Split(target);
		return p;
	}
}
