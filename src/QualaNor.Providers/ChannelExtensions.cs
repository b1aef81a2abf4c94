/*
 * Helpers that wait until a channel either has data or has finished, so a reader never waits on a
 * channel that is already complete.
 */
using System.Threading;
using System.Threading.Channels;
using System.Threading.Tasks;

namespace QualaNor.Providers
{
	public static class ChannelExtensions
	{
		public static async Task<T> ReadAsync<T>(this Channel<T> channel, CancellationToken token)
		{
			var result = default(T);
			await Task.WhenAny(channel.Reader.WaitToReadAsync(token).AsTask(), channel.Reader.Completion).ConfigureAwait(false);
			// The caller gets default(T) if the channel has completed, TryRead finds nothing, or
			// the token was cancelled, since WhenAny does not rethrow the cancellation.
			if (!channel.Reader.Completion.IsCompleted && channel.Reader.TryRead(out var item))
			{
				result = item;
			}
			return result;
		}

		public static Task WaitToReadOrComplete<T>(this Channel<T> channel, CancellationToken cancellationToken)
		{
			return Task.WhenAny(channel.Reader.WaitToReadAsync(cancellationToken).AsTask(), channel.Reader.Completion);
		}
	}
}
