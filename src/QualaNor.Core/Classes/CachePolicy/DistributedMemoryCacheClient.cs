/*
 * Keeps in-memory caches in step across instances that share a message bus. A local Remove
 * publishes an InvalidateCache message tagged with this instance's random ID, and every subscribed
 * instance except the sender drops those keys. With a null bus it acts as a plain local cache.
 */
using Sylenix.Logging;
using Foundatio.Caching;
using Foundatio.Messaging;
using Microsoft.Extensions.Logging;
using System;

namespace QualaNor.Core.Classes.CachePolicy
{
	public class DistributedMemoryCacheClient<TValue> : InMemoryCacheClient<TValue>
	{
		private readonly string cacheClientId;
		private readonly IMessageBus messageBus;

		private static ILogger log => LogHelper.GetLogger<DistributedMemoryCacheClient<TValue>>();

		public DistributedMemoryCacheClient(IMessageBus messageBus)
		{
			cacheClientId = Guid.NewGuid().ToString("N");

			if (messageBus is not null)
			{
				this.messageBus = messageBus;

				this.messageBus
					.SubscribeAsync<HybridCacheClient.InvalidateCache>(message => OnRemoteCacheItemExpiredAsync(message))
					.GetAwaiter().GetResult();
			}
		}

		public void Remove(string key)
		{
			TryRemove(key, false);
			// Fire-and-forget: the async void call returns before publishing finishes, and a
			// publish failure is logged rather than thrown to the caller.
			SendNotificationAsync(key);
		}

		private async void SendNotificationAsync(string key)
		{
			if (messageBus is not null)
			{
				try
				{
					var msg = new HybridCacheClient.InvalidateCache
					{
						CacheId = cacheClientId,
						Keys = [key]
					};
					await messageBus.PublishAsync(msg).AnyContext();
				}
				catch (Exception ex)
				{
					log.Error("Unable to publish InvalidateCache message", ex);
				}
			}
		}

		private void OnRemoteCacheItemExpiredAsync(HybridCacheClient.InvalidateCache message)
		{
			// A message carrying this instance's own ID is skipped, because its key was already
			// removed locally.
			if (!string.IsNullOrEmpty(message.CacheId)
				&& string.Equals(cacheClientId, message.CacheId))
			{
				return;
			}

			log.Trace(m => m("Received InvalidateCache from {0} for key {1}", message.CacheId, message.Keys));

			foreach (var key in message.Keys)
			{
				TryRemove(key, false);
			}
		}
	}
}
