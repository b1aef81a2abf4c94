/*
 * Async read helpers for streams, used to read delimited frames, single bytes and fixed-length
 * blocks.
 */
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace System.IO
{
	public static class StreamExtensions
	{
		const int MAX_LENGTH = 4096;
		public static async Task<byte[]> ReadUntilAsync(this Stream stream, byte[] endSequence, CancellationToken cancellationToken, int maxLength = MAX_LENGTH)
		{
			var bytes = new System.Collections.Generic.List<byte>();
			byte[] buffer = new byte[1];
			// Reads one byte at a time, so nothing after the end sequence is consumed. Example:
			// endSequence {13,10} and input {1,2,13,10,5} returns {1,2} and leaves 5 unread.
			while (!Enumerable.SequenceEqual(bytes.Skip(bytes.Count - endSequence.Length), endSequence) && 1 == await stream.ReadAsync(buffer, 0, 1, cancellationToken).ConfigureAwait(false))
			{
				// If maxLength plus the delimiter length is reached without a match, the collected
				// bytes are discarded and an empty array is returned.
				if (bytes.Count == maxLength + endSequence.Length)
				{
					bytes.Clear();
					break;
				}
				bytes.Add(buffer[0]);
			}
			// The delimiter is stripped only when it is present; if the stream ends first, every
			// byte read is returned.
			return Enumerable.SequenceEqual(bytes.Skip(bytes.Count - endSequence.Length), endSequence) ? bytes.Take(bytes.Count - endSequence.Length).ToArray() : bytes.ToArray();
		}

		public static async Task<int> ReadByteAsync(this Stream stream, CancellationToken cancellationToken)
		{
			var buffer = new byte[1];
			// Returns -1 at end of stream, as Stream.ReadByte does.
			return 0 == await stream.ReadAsync(buffer, 0, 1, cancellationToken).ConfigureAwait(false) ? -1 : buffer[0];
		}

		public static async Task<bool> ReadBytesAsync(this Stream stream, byte[] buffer, int length, CancellationToken cancellationToken, int offset = 0)
		{
			int position = 0;
			while (!stream.IsEndOfStream() && position < length && !cancellationToken.IsCancellationRequested)
			{
				// The token is not passed to ReadAsync; it is only checked between reads.
				int amount = await stream.ReadAsync(buffer, position + offset, length - position).ConfigureAwait(false);
				if (amount == 0)
					break;
				position += amount;
			}
			// Returns true only when exactly length bytes were read without cancellation; partial
			// data stays in the buffer either way.
			return position == length && !cancellationToken.IsCancellationRequested;
		}

		public static bool IsEndOfStream(this Stream stream)
		{
			return !stream.CanRead || stream.CanSeek && stream.Position >= stream.Length;
		}
	}
}
