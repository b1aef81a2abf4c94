using Sylenix;
using Sylenix.CS.Universal.Classes;
using Sylenix.CS.Universal.Concurrency;
using Sylenix.Logging;
using Sylenix.Mvc.Antipattern;
using Sylenix.Observable;
using Sylenix.Observable.EventArguments;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.SignalR;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using QualaNor.Client.Shared.Interfaces;
using QualaNor.Core.DbModels;
using QualaNor.Core.SignalR.Hubs.Abstractions;
using QualaNor.Core.Sync;
using System.Collections.Immutable;

namespace QualaNor.Core.SignalR.Hubs;

/// <summary>
/// Hub that keeps one status snapshot per subscribed connection and pushes per-property differences
/// whenever domain records are saved.
/// </summary>
public class SyncClientStatusHub : SignalRHub
{
	/// <summary>
	/// Holds the last status sent to one connection, so the next push can be compared against it.
	/// </summary>
	private class SyncClientStatusSubscription
	{
		public SyncClientStatusSubscription(SyncClientStatus syncClientStatus)
		{
			SyncClientStatus = syncClientStatus;
		}

		public SyncClientStatus SyncClientStatus { get; set; }
	}

	private static ILogger log { get { return LogHelper.GetLogger<SyncClientStatusHub>(); } }

	/// <summary>
	/// Static because hub instances are created per call; keyed by connection ID and shared by
	/// every instance.
	/// </summary>
	private static readonly ThreadSafeDictionary<string, SyncClientStatusSubscription> subscriptions;

	/// <summary>
	/// Lets only one push pass run at a time over the shared subscriptions.
	/// </summary>
	private static readonly SemaphoreSlim sendLock = new SemaphoreSlim(1, 1);

	/// <summary>
	/// Runs once per process, so the save handler is attached once, not once per hub instance.
	/// </summary>
	static SyncClientStatusHub()
	{
		subscriptions = new ThreadSafeDictionary<string, SyncClientStatusSubscription>();
		ObservableDbTracker.SavedChanges += ObservableDbTracker_SavedChanges;
	}

	/// <summary>
	/// Drops the subscription when the connection ends, so later pushes skip a connection that is
	/// gone.
	/// </summary>
	protected override Task OnDisconnected(Exception exception)
	{
		Unsubscribe();

		return Task.CompletedTask;
	}

	/// <summary>
	/// Fire-and-forget so the save path that raised the event does not wait on network sends.
	/// </summary>
	public static void SendPropertyChanges()
	{
		_ = Task.Run(async () =>
		{
			await sendLock.WaitAsync().ConfigureAwait(false);
			try // We need to wrap all of the code in a try-catch because this method is executed asynchronously.
			{
				await SendPropertyChangesAsync().ConfigureAwait(false);
			}
			catch (Exception ex)
			{
				log.Error("An error occurred when sending property changed notifications to subscribed clients.", ex);
			}
			finally
			{
				sendLock.Release();
			}
		});
	}
	/// <summary>
	/// For each subscriber, compares the stored snapshot with a fresh status and sends one
	/// "PropertyChanged" message per differing ISyncClientStatus property.
	/// </summary>
	public static async Task SendPropertyChangesAsync()
	{
		log.Debug(m => m("Sending property changed notification to subscribed clients..."));

		// Get a reference to this hub's 'IHubContext'. We need this in order to send messages to it's subscribed clients.
		var hub = CallContextServiceLocator.Locator.ServiceProvider.GetService<IHubContext<SyncClientStatusHub>>()!;

		// Iterate over all of the subscriptions in this hub.
		foreach (var kvp in subscriptions)
		{
			// A fresh status is read per subscriber, so two subscribers in one pass may be
			// compared against different reads.
			var oldStatus = kvp.Value.SyncClientStatus;
			var newStatus = SyncClientStatus.GetSyncClientStatus();

			// Find out which interface properties have changed.
			var changedProperties = typeof(ISyncClientStatus)
			.GetInterfaceProperties()
			.Select(property => new { property, oldValue = property.GetValue(oldStatus), newValue = property.GetValue(newStatus) })
			.Where(m => !Equals(m.oldValue, m.newValue))
			.ToImmutableArray();

			// Only send changed notifications to the client if one or more properties have changed.
			if (changedProperties.Any())
			{
				// Get the client object from the hub this subscription belongs to.
				var client = hub.Clients.Client(kvp.Key);

				// Send a notification for each change.
				foreach (var changedProperty in changedProperties)
				{
					// Sends are awaited one at a time, so one slow connection delays every later
					// subscriber in this pass.
					await client.SendAsync("PropertyChanged", changedProperty.property.Name, changedProperty.newValue).ConfigureAwait(false);
				}
			}

			// Assign the old value of the subscription to the new one we just captured.
			kvp.Value.SyncClientStatus = newStatus;
		}

		log.Debug(m => m("Sent property changed notification to subscribed clients."));
	}

	/// <summary>
	/// Returns the current status so the caller has a starting point; later pushes carry only
	/// differences from it.
	/// </summary>
	public ApiResponse<SyncClientStatus> Subscribe()
	{
		var result = new ApiResponse<SyncClientStatus>();

		try
		{
			log.Debug(m => m("Client subscribing to {0}... (connectionId: {1})", nameof(SyncClientStatusHub), Context.ConnectionId));

			// Get the value of the property we're subscribing to.
			var syncClientStatus = SyncClientStatus.GetSyncClientStatus();

			// Create a new subscription.
			var subscription = new SyncClientStatusSubscription(syncClientStatus);

			// Add the subscription to the list of subscriptions.
			subscriptions.Add(Context.ConnectionId, subscription);

			log.Debug(m => m("Client subscribed to {0}. (connectionId: {1})", nameof(SyncClientStatusHub), Context.ConnectionId));

			result.Data = syncClientStatus;
			result.Successful = true;
		}
		catch (Exception ex)
		{
			log.Error(m => m("An error occurred when client was subscribing to {0}. (connectionId: {1})", nameof(SyncClientStatusHub), Context?.ConnectionId), ex);

			result.Successful = false;
			result.Message = ex.Message;
		}

		return result;
	}

	/// <summary>
	/// Also called from OnDisconnected, so it runs whether or not the client called Subscribe
	/// first.
	/// </summary>
	public ApiResponse Unsubscribe()
	{
		var result = new ApiResponse();

		try
		{
			log.Debug(m => m("Client unsubscribing from {0}... (connectionId: {1})", nameof(SyncClientStatusHub), Context.ConnectionId));

			subscriptions.Remove(Context.ConnectionId);

			log.Debug(m => m("Client unsubscribed from {0}. (connectionId: {1})", nameof(SyncClientStatusHub), Context.ConnectionId));

			result.Successful = true;
		}
		catch (Exception ex)
		{
			log.Error(m => m("An error occurred when client was unsubscribing from {0}. (connectionId: {1})", nameof(SyncClientStatusHub), Context?.ConnectionId), ex);


			result.Successful = false;
			result.Message = ex.Message;
		}

		return result;
	}

	/// <summary>
	/// Ignores saves that touched no Domain entity in added, removed or modified items; any Domain
	/// change triggers a full push.
	/// </summary>
	private static void ObservableDbTracker_SavedChanges(object? sender, SavedChangesEventArgs e)
	{
		// "!= true" treats a null collection the same as an empty one.
		if (e.OldItems?.OfType<Domain>().Any() != true &&
			e.NewItems?.OfType<Domain>().Any() != true &&
			e.ModifiedItems?.OfType<DbEntityModifiedEventArgs>().Any(m => m.Entity is Domain) != true)
		{
			return;
		}

		SendPropertyChanges();
	}
}
