using System;
using Sylenix.CS.Universal.Caching;

namespace QualaNor.Core.Classes.CachePolicy
{
	/// <summary>
	/// Fixes the key type to string for the service's caches.
	/// </summary>
	public class InMemoryCacheClient<TValue> : Sylenix.CS.Universal.Caching.InMemoryCacheClient<string, TValue>
	{
		/// <summary>
		/// Replaces the key's entry (dropping its expiry callbacks unrun) with a new one that expires
		/// after the given number of seconds, so each call restarts the countdown.
		/// </summary>
		public TValue Set(string key, Func<InMemoryCacheEntry<TValue>, TValue> factory, double expiresInSeconds)
		{
			TryRemove(key, false);
			return GetOrCreate(key, factory, DateTime.UtcNow.AddSeconds(expiresInSeconds));
		}
	}
}
