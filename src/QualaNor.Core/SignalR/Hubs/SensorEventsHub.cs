/*
 * Thin authorized hub that passes connect, disconnect and unsubscribe calls to the injected
 * SensorEventSubscriptions, keyed by the caller's connection ID.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.SignalR;

namespace QualaNor.Core.SignalR.Hubs
{
	[Authorize]
	public sealed class SensorEventsHub : Hub
	{
		#region Constructors

		public SensorEventsHub(SensorEventSubscriptions subscriptions)
		{
			this.subscriptions = subscriptions;
		}
		public override Task OnConnectedAsync()
		{
			subscriptions.Connect(Context.ConnectionId);
			return base.OnConnectedAsync();
		}
		#endregion
		
		#region Methods

		/// <summary>
		/// Guid.Parse throws on text that is not a GUID.
		/// </summary>
		public Task Unsubscribe(string id)
		{
			return subscriptions.Unsubscribe(Context.ConnectionId, Guid.Parse(id));
		}

		/// <summary>
		/// Removes one ID at a time, in order.
		/// </summary>
		public async Task UnsubscribeMany(IEnumerable<string> ids)
		{
			foreach (string id in ids)
			{
				await Unsubscribe(id).ConfigureAwait(false);
			}
		}

		public Task UnsubscribeAll(IEnumerable<string> ids)
		{
			// A null list unsubscribes the connection from everything.
			return ids == null ? subscriptions.UnsubscribeAll(Context.ConnectionId) : UnsubscribeMany(ids);
		}
		#endregion

		#region Overrides

		public override async Task OnDisconnectedAsync(Exception exception)
		{
			await subscriptions.Disconnect(Context.ConnectionId).ConfigureAwait(false);
			await base.OnDisconnectedAsync(exception).ConfigureAwait(false);
		}
		#endregion

		#region Fields

		private SensorEventSubscriptions subscriptions;
		#endregion
	}
}
