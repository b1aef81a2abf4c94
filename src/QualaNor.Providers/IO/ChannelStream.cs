/*
 * Exposes a bounded byte channel as a non-seekable Stream: queued bytes are handed out by Read in
 * FIFO order. When an inner stream is supplied, Write and WriteAsync forward to it, and the
 * channel is filled only through Enqueue. Close completes the writer, and queued bytes can still
 * be read until the queue drains.
 */
using QualaNor.Providers.IO.Abstract;
using System;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Channels;
using System.Threading.Tasks;

namespace QualaNor.Providers.IO
{
	/// <summary>
	/// A <see cref="System.IO.Stream"/> that uses a <see cref="System.Threading.Channels.Channel{T}"/> to buffer bytes written to the stream and allow them to be read as if they are a stream.
	/// </summary>
	public class ChannelStream : StrictStream
	{
		/// <summary>
		/// Each byte is one channel item, and the options assume a single reader and a single
		/// writer.
		/// </summary>
		readonly Channel<byte> channel;
		readonly System.IO.Stream innerStream;
		readonly Lazy<PropertyInfo> itemsCountProperty;

		public ChannelStream(System.IO.Stream stream = null, int maxCapacity = 4096)
		{
			var options = new BoundedChannelOptions(maxCapacity)
			{
				AllowSynchronousContinuations = true,
				SingleReader = true,
				SingleWriter = true,
				FullMode = BoundedChannelFullMode.Wait
			};
			this.channel = Channel.CreateBounded<byte>(options);
			// The property is non-public, so Length relies on the channel implementation exposing
			// it; the lookup runs once, on first use.
			this.itemsCountProperty = new Lazy<PropertyInfo>(() => channel.GetType().GetProperty("ItemsCountForDebugger", BindingFlags.Instance | BindingFlags.NonPublic));
			this.innerStream = stream;
			this.MaxSize = maxCapacity;
		}

		public bool IsOpen => !this.channel.Reader.Completion.IsCompleted;
		public int MaxSize { get; }

		/// <summary>
		/// Reading is still allowed after Close while bytes remain queued.
		/// </summary>
		public override bool CanRead => IsOpen || this.Length > 0;
		public override bool CanSeek => false;
		public override bool CanWrite => IsOpen;
		public override long Length => (int)this.itemsCountProperty.Value.GetValue(this.channel);
		public override long Position { get => 0; set => throw new System.NotSupportedException("Setting the position of a channel stream is not supported. Bytes are always read from the beginning of the queue and appended to the end so its position is always zero."); }

		/// <summary>
		/// Clears the queue.
		/// </summary>
		public void Clear()
		{
			// Drains the queue by reading until it is empty.
			while (this.channel.Reader.TryRead(out byte _))
			{
			}
		}

		public override void Close()
		{
			if (IsOpen)
				channel.Writer.TryComplete();
			base.Close();
		}

		public override void Flush()
		{
		}

		public override async Task<int> ReadAsync(byte[] buffer, int offset, int count, CancellationToken cancellationToken)
		{
			int numberOfBytesRead = 0;
			// Waits for data or completion, then reads whatever is queued, which may be fewer than
			// count bytes; after Close with an empty queue it returns 0.
			await this.channel.WaitToReadOrComplete(cancellationToken).ConfigureAwait(false);
			if (CanRead)
			{
				numberOfBytesRead = this.Read(buffer, offset, count);
			}
			return numberOfBytesRead;
		}

		public override int Read(byte[] buffer, int offset, int count)
		{
			int i = 0;
			// Read never waits: it copies up to count queued bytes and returns that number, or 0
			// if the stream is still open but empty.
			if (!CanRead)
				throw new System.ObjectDisposedException("", "Cannot access a closed Stream.");
			StrictlyValidateBufferArguments(buffer, offset, count);
			while (i < count && channel.Reader.TryRead(out var b))
			{
				buffer[i + offset] = b;
				i++;
			}
			return i;
		}

		public override long Seek(long offset, System.IO.SeekOrigin origin)
		{
			throw new System.NotSupportedException();
		}

		public override void SetLength(long value)
		{
			throw new System.NotSupportedException();
		}

		public override async Task WriteAsync(byte[] buffer, int offset, int count, CancellationToken cancellationToken)
		{
			StrictlyValidateBufferArguments(buffer, offset, count);
			if (innerStream != null)
				await innerStream.WriteAsync(buffer, offset, count, cancellationToken).ConfigureAwait(false);
			else
			{
				// Each byte awaits WriteAsync, so when MaxSize bytes are queued the writer waits
				// for the reader to make room.
				foreach (byte b in buffer.Skip(offset).Take(count))
				{
					await channel.Writer.WriteAsync(b, cancellationToken).ConfigureAwait(false);
					//may be slower, but thread safe
				}
			}
		}

		public override void Write(byte[] buffer, int offset, int count)
		{
			StrictlyValidateBufferArguments(buffer, offset, count);
			if (innerStream != null)
				innerStream.Write(buffer, offset, count);
			else
			{
				var range = buffer.Skip(offset).Take(count);
				Enqueue(range.ToArray());
			}
		}

		public void Enqueue(byte b) => Enqueue(new[] { b });

		public void Enqueue(byte[] buffer, int count)
		{
			StrictlyValidateBufferArguments(buffer, 0, count);
			var range = buffer.Take(count);
			Enqueue(range.ToArray());
		}

		public void Enqueue(byte[] buffer)
		{
			// TryWrite returns false when the channel is full or completed, so those bytes are not
			// queued; unlike WriteAsync, this never waits.
			foreach (var b in buffer)
				channel.Writer.TryWrite(b);
		}
	}
}
