/*
 * Turns the HostSummaryReceived event into an awaitable task. The task completes with the first
 * summary received, or is cancelled through the token.
 */
using Sylenix.CS.EventArguments;
using Sylenix.Logging;
using Microsoft.Extensions.Logging;
using QualaNor.Core.Sync.Processors.Abstractions;
using System;
using System.Threading.Tasks;

namespace QualaNor.Core.SignalR.HubProxies;
public static class DbSyncClientExtensions
{
	private static ILogger log { get { return LogHelper.GetLogger<DbSyncClient>(); } }

	public static async Task<Core.NewSyncConcept.SyncSessionSummary> WaitForHostSyncSummary(this DbSyncClient client, CancellationToken cancellationToken)
	{
		var hostSyncSummaryReceivedTaskCompletionSource = new TaskCompletionSource<Core.NewSyncConcept.SyncSessionSummary>();

		void handler(object? sender, EventArgs<Core.NewSyncConcept.SyncSessionSummary> args)
		{
			log.Debug("Host summary received.");

			// TrySetResult lets a later summary or a cancellation race pass without throwing.
			hostSyncSummaryReceivedTaskCompletionSource.TrySetResult(args.Item);
		}

		Core.NewSyncConcept.SyncSessionSummary syncSummary;

		try
		{
			// The wait only sees summaries raised after this subscription, so call this before the
			// host sends.
			client.HostSummaryReceived += handler;

			log.Debug("Waiting to receive host summary...");

			// Cancelling the token cancels the task, and the await then throws an
			// OperationCanceledException.
			using (cancellationToken.Register(() => hostSyncSummaryReceivedTaskCompletionSource.TrySetCanceled()))
			{
				syncSummary = await hostSyncSummaryReceivedTaskCompletionSource.Task.ConfigureAwait(false);
			}

			log.Debug("Finished waiting to receive host summary.");
		}
		finally
		{
			// The handler is removed in finally so it never stays attached after success or
			// cancellation.
			client.HostSummaryReceived -= handler;
		}

		return syncSummary;
	}
}
