/*
 * Reads one item from a channel and returns default(T) instead of throwing when the token is
 * cancelled, the channel has completed, or no item could be taken.
 */
using System;
using System.Threading;
using System.Threading.Channels;
using System.Threading.Tasks;

namespace BraviTra.Telemetry.Bluetooth
{
    public static class ChannelExtensions
    {
        public static async Task<T> ReadAsync<T>(this Channel<T> channel, CancellationToken token)
        {
            T result = default(T);
            // WhenAny never throws, so a cancelled wait ends here quietly and TryRead then returns
            // nothing.
            await Task.WhenAny(channel.Reader.WaitToReadAsync(token).AsTask(), channel.Reader.Completion).ConfigureAwait(false);
            if (!channel.Reader.Completion.IsCompleted
                && channel.Reader.TryRead(out var item))
            {
                result = item;
            }
            return result;
        }
    }
}
