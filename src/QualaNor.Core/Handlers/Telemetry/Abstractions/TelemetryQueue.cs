/*
 * Provides a thread-safe queue base for measurement packets whose storage is supplied by
 * subclasses. A semaphore holds one permit per enqueued packet, so consumers can wait
 * asynchronously. Count and DequeueCount track measurements, not packets. Every call into subclass
 * storage happens under a single lock.
 */
using Sylenix.Time;
using Nito.AsyncEx.Synchronous;
using QualaNor.Core.Classes;
using QualaNor.TableStorage;
using System;
using System.Collections.Concurrent;
using System.Threading;
using System.Threading.Tasks;

namespace QualaNor.Core.Handlers.Telemetry.Abstractions
{
	public abstract class TelemetryQueue : IDisposable
	{
		private readonly object queueLock = new object();
		private readonly SemaphoreSlim semaphore = new SemaphoreSlim(0);
		private readonly ThreadSafeCounter queueCounter = new ThreadSafeCounter();
		private readonly ThreadSafeCounter dequeueCounter = new ThreadSafeCounter();

		public long Count => queueCounter.Value;
		public long DequeueCount => dequeueCounter.Value;

		protected abstract void EnqueueInternal(MeasurementPacket packet);
		protected abstract MeasurementPacket DequeueInternal();

		public void Dispose()
		{
			semaphore.Dispose();
		}

		public void Enqueue(MeasurementPacket packet)
		{
			// Packets without measurements are dropped silently, so a nonzero Count always means
			// at least one packet is stored.
			if (packet.Measurements.Length > 0)
			{
				lock (queueLock)
				{
					EnqueueInternal(packet);
					queueCounter.Increment(packet.Measurements.Length);

					// The permit is released only after the counter is raised, so a woken consumer
					// sees Count above zero.
					semaphore.Release();
				}
			}
		}

		public async Task<MeasurementPacket> DequeueAsync(CancellationToken cancellationToken)
		{
			MeasurementPacket packet;

			while (true)
			{
				try
				{
					await semaphore.WaitAsync(cancellationToken).ConfigureAwait(continueOnCapturedContext: false);
				}
				catch (OperationCanceledException) when (cancellationToken.IsCancellationRequested)
				{
					return null;
				}

				// If a permit arrives but nothing is dequeued, the loop waits for the next permit.
				if (TryDequeue(out packet))
				{
					break;
				}
			}

			return packet;
		}

		public bool TryDequeueAvailable(out MeasurementPacket packet)
		{
			// Wait(0) never blocks; each successful call consumes one permit before the dequeue
			// attempt.
			while (semaphore.Wait(0))
			{
				if (TryDequeue(out packet))
				{
					return true;
				}
			}

			packet = null;
			return false;
		}

		private bool TryDequeue(out MeasurementPacket packet)
		{
			// Keeps retrying DequeueInternal while the measurement counter is positive, taking the
			// lock afresh each time.
			while (Count > 0)
			{
				lock (queueLock)
				{
					packet = DequeueInternal();

					if (packet != null)
					{
						queueCounter.Decrement(packet.Measurements.Length);
						dequeueCounter.Increment(packet.Measurements.Length);
						return true;
					}
				}
			}

			packet = null;
			return false;
		}
	}
}
