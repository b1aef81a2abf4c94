namespace QualaNor.Core.Classes.CachePolicy
{
	/// <summary>
	/// Fixes the key type to string for the service's caches.
	/// </summary>
	public class InMemoryCacheClient<TValue> : Sylenix.CS.Universal.Caching.InMemoryCacheClient<string, TValue>
	{
	}
}
