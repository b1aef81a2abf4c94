/*
 * Keeps per-connection real-time measurement subscriptions and pushes matching measurement packets
 * to them. The static Subscribe adds the connection to a SignalR group named by the new
 * subscription's ID and records the subscription in a static map of connection ID to subscription
 * ID. Invoke sends each matching packet to the subscription's group. Unsubscribing and
 * disconnecting both go through UnsubscribeFromSubscription.
 */
using QualaNor.Core.Handlers.RealTime;
using QualaNor.Core.SignalR.Hubs.Abstractions;
using QualaNor.TableStorage;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using Sylenix.CS.Universal.Concurrency;
using Sylenix.Logging;
using Sylenix.Mvc.Antipattern;

using Microsoft.AspNetCore.SignalR;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;

namespace QualaNor.Core.SignalR.Hubs
{

	public class RealTimeHub : SignalRHub
	{

		#region Fields

		private static ILogger log => LogHelper.GetLogger<RealTimeHub>();

		/// <summary>
		/// Outer key is the connection ID, inner key the subscription ID; shared by every hub
		/// instance and the static methods.
		/// </summary>
		private static ThreadSafeDictionary<string, ThreadSafeDictionary<string, RealTimeSubscription>> subscriptions;

		#endregion

		#region Constructors

		static RealTimeHub()
		{
			subscriptions = new ThreadSafeDictionary<string, ThreadSafeDictionary<string, RealTimeSubscription>>();
		}

		#endregion

		#region Properties

		/// <summary>
		/// Deferred LINQ, so each enumeration sees the map as it is at that moment.
		/// </summary>
		public static IEnumerable<RealTimeSubscription> Subscriptions => subscriptions.SelectMany(m => m.Value.Values);

		#endregion

		#region Methods

		protected override async Task OnDisconnected(Exception exception)
		{
			var connId = Context.ConnectionId;
			// The outer entry is removed first, so UnsubscribeFromSubscription finds no map entry
			// and only takes the connection out of the groups.
			if (subscriptions.TryRemove(connId, out var connectionSubscriptions))
			{
				if (connectionSubscriptions.Any())
				{
					await UnsubscribeFromSubscription(connId, connectionSubscriptions.Keys.ToArray()).ConfigureAwait(false);
				}
			}
		}

		#endregion

		#region Unsubscribe/Subscribe

		public static async Task<string> Subscribe(string clientConnectionId, Guid sensorId, DateTime from, DateTime? to, HandlerInfo handler)
		{
			var subscription = new RealTimeSubscription(sensorId, from, to, handler);
			log.Trace(m => m("Subscribing client with ID '{0}' to group '{1}'.", clientConnectionId, subscription.ID));

			var hub = CallContextServiceLocator.Locator.ServiceProvider.GetService<IHubContext<RealTimeHub>>();
			await hub.Groups.AddToGroupAsync(clientConnectionId, subscription.ID).ConfigureAwait(false);

			subscriptions.TryAdd(clientConnectionId, new ThreadSafeDictionary<string, RealTimeSubscription>());
			subscriptions[clientConnectionId].Add(subscription.ID, subscription);

			log.Trace(m => m("Subscribed client with ID '{0}' to group '{1}'.", clientConnectionId, subscription.ID));
			return subscription.ID;
		}

		public async Task Unsubscribe(string subscriptionId)
		{
			log.Trace(m => m("Unsubscribing client with ID '{0}' from group '{1}'.", Context.ConnectionId, subscriptionId));
			await UnsubscribeFromSubscription(Context.ConnectionId, subscriptionId).ConfigureAwait(false);
			log.Trace(m => m("Unsubscribed client with ID '{0}' from group '{1}'.", Context.ConnectionId, subscriptionId));
		}

		public async Task UnsubscribeMany(IEnumerable<string> subscriptionIds)
		{
			// Select starts every Unsubscribe at once, so the removals run concurrently.
			var tasks = subscriptionIds.Select(Unsubscribe);
			await Task.WhenAll(tasks).ConfigureAwait(false);
		}
		
		public async Task UnsubscribeAll(IEnumerable<string> subscriptionIds)
		{
			var subIds = subscriptionIds ?? subscriptions[Context.ConnectionId].Keys;

			await UnsubscribeFromSubscription(Context.ConnectionId, subIds.ToArray()).ConfigureAwait(false);
			log.Trace(m => m("Unsubscribed client with ID '{0}' from all RealTime groups.", Context.ConnectionId));
		}
		#endregion

		#region Invoke

		public static void Invoke(RealTimeMeasurementPacket update)
		{
			log.Trace(m => m("Subscribed sensor '{0}' has been updated.", update.SensorID));

			var hub = CallContextServiceLocator.Locator.ServiceProvider.GetService<IHubContext<RealTimeHub>>();
			// Matches on equal sensor and handler, with the packet's span inside the subscription
			// window: From 10:00, To 12:00 accepts 10:30 to 11:00 but not 11:30 to 12:30. A null
			// To leaves the end open.
			var subs = Subscriptions.Where(m =>
				(m.SensorId == update.SensorID
				 && m.From <= update.MeasurementsFrom
				 && (!m.To.HasValue || m.To.Value >= update.MeasurementsTo)
				 && update.HandlerInfo.Equals(m.Handler)
				)
			).ToList();

			foreach (var subscription in subs)
			{
				var client = hub.Clients.Group(subscription.ID);
				log.Trace(m => m("Invoking RealTimeUpdate on the client group '{0}'.", subscription));
				// Sends are not awaited, so Invoke returns before delivery; a faulted send is only
				// logged by the continuation.
				client.SendAsync("RealTimeUpdate", subscription.ID, update)
					.ContinueWith(task =>
						{
							if (task.IsFaulted)
							{
								log.Error(m => m("Failed to send real-time update to group {0}.", subscription.ID), task.Exception);
							}
						}
					);
			}
		}

		#endregion

		private async Task UnsubscribeFromSubscription(string connectionId, params string[] subscriptionIds)
		{
			if (subscriptionIds == null || subscriptionIds.Length == 0)
			{
				return;
			}

			// With no entry this stays null: groups are still left, but the check below is
			// skipped.
			subscriptions.TryGetValue(connectionId, out var connectionSubscriptions);

			foreach (string subscriptionId in subscriptionIds)
			{
				await Groups.RemoveFromGroupAsync(connectionId, subscriptionId).ConfigureAwait(false);
				connectionSubscriptions?.Remove(subscriptionId);
			}

			// Null is unequal to zero, so only an existing inner map that is now empty drops the
			// outer entry.
			if (connectionSubscriptions?.Count == 0)
			{
				subscriptions.Remove(connectionId);
				log.Trace(m => m("Client with ID '{0}' is no longer subscribed to any groups.", connectionId));
			}
		}
	}
}
