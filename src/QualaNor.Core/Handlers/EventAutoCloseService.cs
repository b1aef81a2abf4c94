/*
 * Runs a hosted loop that closes open telemetry events once their auto-close deadline has passed.
 * Each pass loads candidate events with full system access and passes the due ones to
 * EventGeneratorHandler.CloseExpiredEvents in chunks of 32. It then sleeps until the nearest
 * future deadline, but never longer than 30 seconds. A semaphore shared with the save-changes
 * handler wakes the loop early when saved data changes a token or deadline. StartAsync subscribes
 * that handler, and Dispose unsubscribes it before disposing the semaphore.
 */
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Linq.Expressions;
using System.Threading;
using System.Threading.Channels;
using System.Threading.Tasks;
using Sylenix.Logging;
using Sylenix.Observable.EntityFramework;
using Sylenix.Observable.EventArguments;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using QualaNor.Core.Authentication;
using QualaNor.Core.Database;
using QualaNor.Core.DbModels;
using QualaNor.Core.Extensions;

namespace QualaNor.Core.Handlers
{
	public sealed class AutoCloseObject
	{
		public Guid EventId { get; set; }
		public Guid SensorId { get; set; }
		public Guid Token { get; set; }
	};

	public sealed class EventAutoCloseService : BackgroundService
	{
		/// <summary>
		/// Upper bound on each sleep, and the delay used after a failed pass or when no future
		/// deadline exists.
		/// </summary>
		private static readonly TimeSpan recoveryInterval = TimeSpan.FromSeconds(30);

		private readonly IHostApplicationLifetime? applicationLifetime;
		private readonly SemaphoreSlim changed;

		public EventAutoCloseService(IHostApplicationLifetime? applicationLifetime = default)
		{
			this.applicationLifetime = applicationLifetime;
			// A maximum of one merges any number of relevant saves between passes into a single
			// early wake-up.
			this.changed = new SemaphoreSlim(initialCount: 0, maxCount: 1);
		}

		private static ILogger log => LogHelper.GetLogger<EventAutoCloseService>();

		public override Task StartAsync(CancellationToken cancellationToken)
		{
			EfObservableDbTracker.SavedChanges += OnSavedChanges;
			return base.StartAsync(cancellationToken);
		}

		protected override async Task ExecuteAsync(CancellationToken stoppingToken)
		{
			// Without a lifetime, the first pass starts at once.
			if (applicationLifetime != null)
				await applicationLifetime.WaitForApplicationStartedAsync(stoppingToken).ConfigureAwait(false);

			while (!stoppingToken.IsCancellationRequested)
			{
				TimeSpan delay = recoveryInterval;
				try
				{
					delay = await ProcessDueEvents(stoppingToken).ConfigureAwait(false);
				}
				catch (OperationCanceledException) when (stoppingToken.IsCancellationRequested)
				{
					return;
				}
				catch (Exception exception)
				{
					log.LogError(exception, "Unable to process event auto-close deadlines; retrying from persisted state.");
				}

				// Returns early when OnSavedChanges releases the semaphore, so a new or changed
				// deadline is seen without waiting out the delay.
				await changed.WaitAsync(delay, stoppingToken).ConfigureAwait(false);
			}
		}

		internal async Task<TimeSpan> ProcessDueEvents(CancellationToken cancellationToken = default)
		{
			TimeSpan delay;
			using (var dbContext = new CoreDbContext(AuthContext.FullSystemAccess))
			{
				var candidates = await dbContext.Events.OfType<TelemetryEvent>()
					.Where(evt => evt.IsOpen && evt.SensorId.HasValue && evt.AutoCloseToken.HasValue && evt.AutoCloseDueUtc.HasValue)
					.Select(evt => new { evt.ID, evt.SensorId, evt.AutoCloseToken, evt.AutoCloseDueUtc })
					.ToArrayAsync(cancellationToken).ConfigureAwait(false);

				var now = DateTimeOffset.UtcNow;
				// This query is deferred, so it is only evaluated as the foreach below enumerates
				// it.
				var due = candidates.Where(evt => evt.AutoCloseDueUtc <= now).Select(evt => new AutoCloseObject
				{
					EventId = evt.ID,
					SensorId = evt.SensorId!.Value,
					Token = evt.AutoCloseToken!.Value
				});
				var handler = new EventGeneratorHandler();
				foreach (var chunk in due.Chunk(32))
				{
					cancellationToken.ThrowIfCancellationRequested();
					await handler.CloseExpiredEvents(chunk).ConfigureAwait(false);
				}

				// With deadlines 10 and 50 seconds ahead the minimum is 10 seconds. With only 50
				// seconds it is capped to 30 below, and with none it defaults to 30.
				var nextDueAt = candidates
					.Where(evt => evt.AutoCloseDueUtc > now)
					.Select(evt => evt.AutoCloseDueUtc!.Value - DateTimeOffset.UtcNow)
					.DefaultIfEmpty(recoveryInterval)
					.Min();
				// A deadline that passes during this pass yields a negative span, which becomes
				// zero so the loop runs again at once.
				delay = nextDueAt <= TimeSpan.Zero ? TimeSpan.Zero : nextDueAt < recoveryInterval ? nextDueAt : recoveryInterval;
			}
			return delay;
		}

		private void OnSavedChanges(object? sender, Sylenix.Observable.EventArguments.SavedChangesEventArgs changes)
		{
			// A save is relevant when a new event carries a token, or an existing event's token or
			// due time changed.
			bool relevant = changes.NewItems.OfType<TelemetryEvent>().Any(evt => evt.AutoCloseToken.HasValue) ||
				changes.ModifiedItems.Any(change =>
					change.Entity is TelemetryEvent current &&
					change.OriginalEntity is TelemetryEvent original &&
					(current.AutoCloseToken != original.AutoCloseToken || current.AutoCloseDueUtc != original.AutoCloseDueUtc));
			if (!relevant) return;
			try
			{
				changed.Release();
			}
			catch (SemaphoreFullException) { }
			catch (ObjectDisposedException) { }
		}

		public override void Dispose()
		{
			EfObservableDbTracker.SavedChanges -= OnSavedChanges;
			base.Dispose();
			changed.Dispose();
		}
	}
}
