/*
 * Counts events from many threads: Increment adds to a private total under a write lock,
 * saturating at ulong.MaxValue, then publishes that total as Value with a UTC DateUpdated, both
 * raising change notifications.
 */
using Sylenix.CS.Models;
using Sylenix.CS.Universal.Extensions;
using System;
using System.Linq.Expressions;
using System.Threading;

namespace BraviTra.Telemetry.Concurrency
{
	public class ThreadSafeCounter : NotifyPropertyChanged
	{
		private readonly ReaderWriterLockSlim syncRoot = new();
		private ulong lockValue;
		private ulong value;
		private DateTimeOffset? dateUpdated;

		public ulong Value { get => this.value; set => SetProperty(ref this.value, value); }
		public DateTimeOffset? DateUpdated { get => dateUpdated; set => SetProperty(ref dateUpdated, value); }

		public void Increment(ulong increment = 1)
		{
			// A zero increment returns early, so Value and DateUpdated stay unchanged and nothing
			// is raised.
			if (increment == 0) return;

			using (this.syncRoot.WriteLock())
			{
				// Saturate at the maximum instead of wrapping around
				if ((ulong.MaxValue - increment) <= this.lockValue) this.lockValue = ulong.MaxValue;
				else this.lockValue += increment;
			}

			this.Value = this.lockValue;
			this.DateUpdated = DateTimeOffset.UtcNow;
		}
	}
}
