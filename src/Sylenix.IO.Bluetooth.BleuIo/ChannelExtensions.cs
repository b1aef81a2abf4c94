/*
 * Helpers that queue an ASCII-encoded command onto a byte channel and drain a reader without
 * waiting.
 */
using System.Text;
using System.Threading.Channels;

namespace Sylenix.IO.Bluetooth.BleuIo;

public static class ChannelExtensions
{
	public static async Task Enqueue(this Channel<byte[]> channel, string command, CancellationToken token)
	{
		var cmdBytes = Encoding.ASCII.GetBytes(command);
		await channel.Writer.WriteAsync(cmdBytes, token).ConfigureAwait(false);
	}

	public static Task Clear<T>(this ChannelReader<T> channelReader, CancellationToken token)
	{
		// Removes only what is buffered now and checks the token after each removed item; it never
		// waits for new items.
		while (channelReader.TryRead(out _))
		{
			token.ThrowIfCancellationRequested();
		}

		return Task.CompletedTask;
	}
}
