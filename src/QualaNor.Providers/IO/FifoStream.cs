using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Sylenix.CS.Universal.Extensions;
using Sylenix.Linq;
using Sylenix.Logging;
using Microsoft.Extensions.Logging;
using QualaNor.Providers.IO.Abstract;

namespace QualaNor.Providers.IO
{
	/// <summary>
	/// This class has been deprecated and replaced by the <see cref="ChannelStream"/> class.
	/// </summary>
	[Obsolete("FifoStream is deprecated, please use ChannelStream instead.")]
	public class FifoStream : StrictStream
	{

		#region private member variables

		private readonly byte[] byteQueue;
		private readonly Stream innerStream;
		private readonly ReaderWriterLockSlim byteQueueLock;
		private readonly AsyncAutoResetEvent autoReset;

		/// <summary>
		/// A boolean value indicating whether this stream object has been disposed.
		/// </summary>
		private bool isDisposed;
		/// <summary>
		/// Index of the oldest queued byte; always kept modulo MaxSize.
		/// </summary>
		private int position;
		/// <summary>
		/// Ranges from 0 to MaxSize; the next free slot is (position + byteQueueLength) % MaxSize.
		/// </summary>
		private int byteQueueLength;

		#endregion

		static ILogger log => LogHelper.GetLogger<FifoStream>();

		/// <summary>
		/// Initializes a new instance of the <see cref="FifoStream"/> class.
		/// </summary>
		/// <param name="maxCapacity">The maximum number of bytes to store in the queue.</param>
		public FifoStream(Stream stream, int maxCapacity = 4096)
		{
			byteQueueLock = new ReaderWriterLockSlim();
			autoReset = new AsyncAutoResetEvent();

			byteQueue = new byte[maxCapacity];
			innerStream = stream;
			MaxSize = maxCapacity;
			IsOpen = true;
		}

		/// <summary>
		/// Releases the unmanaged resources used by this instance.
		/// </summary>
		/// <param name="disposing">A boolean value indicating whether we are running inside <see cref="Dispose()"/>.</param>
		protected override void Dispose(bool disposing)
		{
			// Only the first call tears down. The lock is disposed last because setting isDisposed
			// still takes it.
			if (!isDisposed)
			{
				Close();

				using (byteQueueLock.WriteLock())
				{
					isDisposed = true;
				}

				base.Dispose(disposing);
				byteQueueLock.Dispose();
			}
		}

		/// <summary>
		/// Gets a boolean value indicating whether this instance is open.
		/// </summary>
		public bool IsOpen { get; private set; }

		/// <summary>
		/// Gets the maximum size of this instance.
		/// </summary>
		public int MaxSize { get; }

		/// <inheritdoc cref="StrictStream.CanRead"/>
		public override bool CanRead => true;

		/// <inheritdoc cref="StrictStream.CanSeek"/>
		public override bool CanSeek => false;

		/// <inheritdoc cref="StrictStream.CanWrite"/>
		public override bool CanWrite => true;

		/// <inheritdoc cref="StrictStream.Length"/>
		public override long Length
		{
			get
			{
				using (byteQueueLock.ReadLock())
				{
					return byteQueueLength;
				}
			}
		}

		/// <inheritdoc cref="StrictStream.Position"/>
		public override long Position
		{
			get { return 0; }
			set
			{
				throw new NotSupportedException("Setting the position of a FIFO stream is not supported. Bytes are always read from the beginning of the queue and appended to the end so its position is always zero.");
			}
		}

		/// <summary>
		/// Closes this FIFO stream.
		/// </summary>
		public void Close()
		{
			log.Trace(m => m("Closing stream..."));
			IsOpen = false;
			// Wakes at most one pending reader, which gets 0 bytes if the queue is empty. Other
			// waiting readers stay until a later Set or cancellation.
			autoReset.Set();
			log.Trace(m => m("Closed stream."));
		}

		/// <inheritdoc cref="StrictStream.Flush"/>
		public override void Flush()
		{
			innerStream?.Flush();
		}

		/// <inheritdoc cref="StrictStream.ReadAsync(byte[], int, int, CancellationToken)"/>
		public override async Task<int> ReadAsync(byte[] buffer, int offset, int count, CancellationToken cancellationToken)
		{
			if (isDisposed)
			{
				throw new ObjectDisposedException(nameof(FifoStream), "Cannot read from a disposed stream.");
			}

			StrictlyValidateBufferArguments(buffer, offset, count);

			Task waitTask;
			// The emptiness check and the waiter registration share one read lock. Enqueue changes
			// the length under the write lock and signals only afterwards, so bytes that arrive
			// between the check and the wait still wake this reader.
			using (byteQueueLock.ReadLock())
			{
				if (byteQueueLength > 0)
				{
					log.Trace(m => m("No need to wait because there are already {0} bytes in the queue.", byteQueueLength));
					waitTask = Task.CompletedTask;
				}
				else
				{
					log.Trace(m => m("Waiting for bytes to be queued."));
					waitTask = autoReset.WaitOne(cancellationToken);
				}
			}

			// A cancelled wait is swallowed and the read still runs, returning whatever is queued,
			// possibly 0.
			try
			{
				if (waitTask.Status != TaskStatus.RanToCompletion)
				{
					await waitTask.ConfigureAwait(false);
				}
			}
			catch (TaskCanceledException)
			{
				//Read has been cancelled.
			}

			return Read(buffer, offset, count);
		}

		/// <inheritdoc cref="StrictStream.Read(byte[], int, int)"/>
		public override int Read(byte[] buffer, int offset, int count)
		{
			int take;

			StrictlyValidateBufferArguments(buffer, offset, count);

			using (byteQueueLock.WriteLock())
			{
				// Peek does not consume. The same write lock covers advancing position and
				// shrinking the length, so no one sees a half-updated ring.
				take = Peek(buffer, offset, count);

				//Move the position pointer forward the number of bytes just read.
				position = (position + take) % MaxSize;

				//Decrement the length of the queue.
				byteQueueLength -= take;

				log.Trace(m => m("{0} bytes have been read from the queue. The number of bytes in the queue is now {1}.", take, byteQueueLength));
			}

			return take;
		}

		/// <inheritdoc cref="StrictStream.Seek(long, SeekOrigin)"/>
		public override long Seek(long offset, SeekOrigin origin)
		{
			throw new NotSupportedException("Seeking is not supported by FIFO streams.");
		}

		/// <inheritdoc cref="StrictStream.SetLength(long)"/>
		public override void SetLength(long value)
		{
			throw new NotSupportedException("Setting the length of a FIFO stream is not supported.");
		}

		/// <inheritdoc cref="StrictStream.Write(byte[], int, int)"/>
		public override void Write(byte[] buffer, int offset, int count)
		{
			StrictlyValidateBufferArguments(buffer, offset, count);

			// With an inner stream, writes go straight to it and never reach the queue, so reads
			// only see bytes added through Enqueue.
			if (innerStream != null)
			{
				innerStream.Write(buffer, offset, count);
				return;
			}

			// Drops the bytes before offset; Enqueue then takes the first count of the rest.
			var b = buffer.Skip(offset).ToArray();
			Enqueue(b, count);
		}

		#region Queue functions

		/// <summary>
		/// Adds the specified byte to the end of this FIFO stream.
		/// </summary>
		/// <param name="b">The byte to be added onto the end of this FIFO stream.</param>
		public void Enqueue(byte b)
		{
			Enqueue(new byte[] { b });
		}

		/// <summary>
		/// Adds the specified array of bytes onto the end of this FIFO stream.
		/// </summary>
		/// <param name="buffer">The array of bytes to add onto the end of this FIFO stream.</param>
		public void Enqueue(byte[] buffer)
		{
			Enqueue(buffer, buffer.Length);
		}

		/// <summary>
		/// Adds a contiguous range of bytes onto the end of this FIFO stream.
		/// </summary>
		/// <param name="buffer">The array of bytes containing the elements to be added onto the end of this FIFO stream.</param>
		/// <param name="count">The number of elements from the first element of the array to add onto the end of this FIFO stream.</param>
		public void Enqueue(byte[] buffer, int count)
		{
			if (isDisposed)
			{
				throw new ObjectDisposedException(nameof(FifoStream), "Cannot write to a disposed stream.");
			}

			StrictlyValidateBufferArguments(buffer, 0, count);

			var bytes = buffer.Take(count).ToArray();
			int overrun;
			int oldLength;

			using (byteQueueLock.WriteLock())
			{
				oldLength = byteQueueLength;

				overrun = byteQueueLength + bytes.Length - MaxSize;
				// If the new bytes alone are fewer than MaxSize, Skip gets a negative count and
				// keeps them all. Only an array longer than MaxSize is cut to its last MaxSize
				// bytes.
				if (overrun > 0)
				{
					//Trim bytes to max size
					bytes = bytes.Skip(bytes.Length - MaxSize).ToArray();

					// Trim from the queue also.
					if (byteQueueLength > 0)
					{
						// Example with MaxSize 10, 7 bytes queued and 5 new: overrun is 2 and keep
						// is 5, so the newest 5 queued bytes followed by the 5 new ones fill the
						// ring exactly.
						var keep = MaxSize - bytes.Length;
						var currentQueue = new byte[MaxSize];
						var count2 = Peek(currentQueue, 0, currentQueue.Length);
						bytes = currentQueue
							.Take(count2)
							.Skip(count2 - keep)
							.Concat(bytes)
							.ToArray();

						position = 0;
						// With the length set to the full merged array, the write offset below
						// becomes (0 + MaxSize) % MaxSize = 0, so the merged bytes refill the ring
						// from index 0. The clamp after the copy then caps the length at MaxSize.
						byteQueueLength = bytes.Length;
					}

					log.Warn(m => m("The FIFO stream's max size ({0}) has been exceeded. {1} bytes have been trimmed from the beginning of the queue.", MaxSize, overrun));
				}

				var newPosition = (position + byteQueueLength) % MaxSize;

				if (MaxSize - newPosition >= bytes.Length)
				{
					Buffer.BlockCopy(bytes, 0, byteQueue, newPosition, bytes.Length);
				}
				else
				{
					Buffer.BlockCopy(bytes, 0, byteQueue, newPosition, MaxSize - newPosition);
					Buffer.BlockCopy(bytes, MaxSize - newPosition, byteQueue, 0, bytes.Length - (MaxSize - newPosition));
				}

				byteQueueLength = Math.Min(byteQueueLength + bytes.Length, MaxSize);

				log.Trace(m => m("{0} bytes have been written to the queue. The number of bytes in the queue is now {1}.", byteQueueLength - oldLength, byteQueueLength));
			}

			autoReset.Set();
		}

		/// <summary>
		/// Empties this FIFO stream.
		/// </summary>
		public void Clear()
		{
			using (byteQueueLock.WriteLock())
			{
				// Waiting readers are not woken by clearing.
				position = 0;
				byteQueueLength = 0;
			}
		}
		#endregion

		#region Private methods

		/// <summary>
		/// Reads a sequence of bytes from this FIFO stream without removing them from the stream.
		/// </summary>
		/// <param name="buffer">An array of bytes.</param>
		/// <param name="offset">The zero-based byte offset in buffer at which to begin storing the data.</param>
		/// <param name="count">The maximum number of bytes to be stored into the buffer.</param>
		/// <returns>The total number of bytes read into the buffer.</returns>
		/// <remarks>This utility method makes execution efficient by copying bytes directly from the internal array.</remarks>
		private int Peek(byte[] buffer, int offset, int count)
		{
			// Never copies more than is queued or more than fits after offset, so reading an empty
			// queue returns 0.
			var take = Math.Min(count, Math.Min(byteQueueLength, buffer.Length - offset));

			// When the run crosses the array end, the part from position to the end is copied
			// first, then the rest from index 0. Example: MaxSize 10, position 8, take 5 copies 2
			// bytes, then 3.
			if (position + take > MaxSize)
			{
				// Rotate into the byteQueue if appropriate
				var rightLength = MaxSize - position;
				var leftLength = position + take - MaxSize;
				Buffer.BlockCopy(byteQueue, position, buffer, offset, rightLength);
				Buffer.BlockCopy(byteQueue, 0, buffer, offset + rightLength, leftLength);
			}
			else if (take <= 8)
			{
				// Faster to manual copy small arrays
				for (var i = 0; i < take; i++)
				{
					buffer[offset + i] = byteQueue[position + i];
				}
			}
			else
			{
				// Faster to use Buffer class for big arrays
				Buffer.BlockCopy(byteQueue, position, buffer, offset, take);
			}

			return take;
		}
		#endregion

		#region Nested type: AsyncAutoResetEvent

		/// <summary>
		/// Asynchronous implementation of the standard AutoResetEvent.
		/// </summary>
		private class AsyncAutoResetEvent
		{
			private readonly ReaderWriterLockSlim syncRoot = new ReaderWriterLockSlim();
			private readonly List<TaskCompletionSource<object>> waiters = new List<TaskCompletionSource<object>>();
			static ILogger log => LogHelper.GetLogger<AsyncAutoResetEvent>();

			public async Task WaitOne(CancellationToken token)
			{
				TaskCompletionSource<object> tcs;

				using (syncRoot.WriteLock())
				{
					tcs = new TaskCompletionSource<object>();

					log.Trace(m => m("Adding WaitOne waiter to collection. (taskId: {1})", waiters.Count, tcs.Task.Id));
					waiters.Add(tcs);
				}

				using (token.Register(() => {
					using (syncRoot.WriteLock())
					{
						log.Trace(m => m("WaitOne has been cancelled. (taskId: {0})", tcs.Task.Id));
						// Removing the waiter before cancelling it keeps Set from choosing a
						// cancelled waiter. TrySetCanceled tolerates a Set that already completed
						// it.
						waiters.Remove(tcs);
					}

					tcs.TrySetCanceled();
				}))
				{
					await tcs.Task;
				}
			}

			public void Set()
			{
				TaskCompletionSource<object> tcs = null;

				using (syncRoot.WriteLock())
				{
					// A Set with no waiter is not remembered, unlike a standard AutoResetEvent.
					// This is why ReadAsync checks the queue length before it waits.
					if (waiters.Any(out tcs))
					{
						waiters.Remove(tcs);
					}
				}

				// The waiter is completed outside the lock, so continuations that run inline never
				// hold syncRoot.
				if (tcs != null)
				{
					log.Trace(m => m("Setting the WaitOne. (taskId: {0})", tcs.Task.Id));
					tcs.TrySetResult(null);
				}
				else
				{
					log.Trace(m => m("No waiter to set."));
				}
			}
		}
		#endregion
	}
}
