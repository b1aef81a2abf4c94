/*
 * Extensions for channels: one queues a command as ASCII bytes, the other drains whatever a reader
 * already holds.
 */
using System.Text;
using System.Threading.Channels;

namespace BraviTra.Reader.Extensions;

public static class ChannelExtensions
{
    public static async Task Enqueue(this Channel<byte[]> channel, string command, CancellationToken token)
    {
        var buffer = Encoding.ASCII.GetBytes(command);
        await channel.Writer.WriteAsync(buffer, token);
    }

    public static Task Clear<T>(this ChannelReader<T> channelReader, CancellationToken token)
    {
        // This does not wait for new items, and the token is checked only after each item is
        // removed.
        while (channelReader.TryRead(out _))
            token.ThrowIfCancellationRequested();

        return Task.CompletedTask;
    }
}
