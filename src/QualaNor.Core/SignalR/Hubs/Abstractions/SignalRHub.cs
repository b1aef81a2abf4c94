/*
 * Base hub that requires an authorized caller and logs every connect and disconnect with a running
 * connection count. It also gives derived hubs a disconnect hook and a proxy for the calling
 * client.
 */
using Sylenix.CS.Universal.Classes;
using Sylenix.Logging;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.SignalR;
using Microsoft.Extensions.Logging;
namespace QualaNor.Core.SignalR.Hubs.Abstractions;

[Authorize]
public abstract class SignalRHub : Hub
{
	/// <summary>
	/// Static on the base class, so every derived hub shares one counter. Interlocked keeps
	/// concurrent connects and disconnects from losing updates.
	/// </summary>
	private static int activeConnectionCount;

	private static ILogger log { get { return LogHelper.GetLogger<SignalRHub>(); } }

	public override async Task OnDisconnectedAsync(Exception? exception)
	{
		var hubName = GetType().Name;
		var newConnectionCount = Interlocked.Decrement(ref activeConnectionCount);

		if (exception == null)
		{
			log.Debug(m => m("Client with ID '{0}' has disconnected from {1}. (activeConnectionCount: {2})", Context.ConnectionId, hubName, newConnectionCount));
		}
		else
		{
			log.Error(m => m("Client with ID '{0}' has unexpectedly disconnected from {1}. (activeConnectionCount: {2})", Context.ConnectionId, hubName, newConnectionCount), exception);
		}

		// The derived hook runs after the count has already dropped and before the base handler.
		await OnDisconnected(exception).ConfigureAwait(false);

		await base.OnDisconnectedAsync(exception).ConfigureAwait(false);
	}

	public override Task OnConnectedAsync()
	{
		var hubName = GetType().Name;
		var newConnectionCount = Interlocked.Increment(ref activeConnectionCount);

		log.Debug(m => m("Client with ID '{0}' has connected to {1}. (activeConnectionCount: {2})", Context.ConnectionId, hubName, newConnectionCount));

		return base.OnConnectedAsync();
	}

	/// <summary>
	/// Resolves to the connection that made the current hub call.
	/// </summary>
	protected IClientProxy Client { get { return GetClient(Context.ConnectionId); } }

	protected IClientProxy GetClient(string clientConnectionId)
	{
		return Clients.Client(clientConnectionId);
	}

	protected virtual Task OnDisconnected(Exception? exception)
	{
		return Task.CompletedTask;
	}
}
