/*
 * Keeps values in memory by key, each with an absolute expiry, and drops them once that time
 * passes. Each create or update, each removal and each read that passes an expiry runs one sweep.
 * The sweep deletes due entries, fires their expired callbacks and re-arms a single one-shot timer
 * for the next due entry. The timer's callback runs the same sweep.
 */
using Sylenix.CS.Universal.Concurrency;
using Sylenix.Linq;
using System;
using System.Linq;
using System.Threading;

namespace Sylenix.CS.Universal.Caching
{
    public class InMemoryCacheClient<TKey, TValue> : IDisposable
    {
        private readonly ActionMutex disposeMutex = new ActionMutex();
        private readonly ThreadSafeDictionary<TKey, InMemoryCacheEntry<TValue>> dictionary;
        private readonly Timer timer;

        public InMemoryCacheClient()
        {
            dictionary = new ThreadSafeDictionary<TKey, InMemoryCacheEntry<TValue>>();
            // This constructor leaves the timer unarmed; it first fires only after a sweep calls
            // Change.
            timer = new Timer(Timer_Elapsed);
        }

        public void Dispose()
        {
            disposeMutex.InvokeOnce(() =>
            {
                // stop the timer
                timer.Change(TimeSpan.FromMilliseconds(-1), TimeSpan.FromMilliseconds(-1));
                timer.Dispose();
            });
        }

        public TValue Get(TKey key, DateTime? expiresAt = null)
        {
            // A missing key yields default(TValue), so a miss and a stored default value look
            // alike.
            TryGet(key, out TValue value, expiresAt);
            return value;
        }

        public bool TryGet(TKey key, out TValue value, DateTime? expiresAt = null)
        {
            bool result;
            if (dictionary.TryGetValue(key, out InMemoryCacheEntry<TValue> entry))
            {
                if (expiresAt.HasValue)
                {
                    // Only an existing entry's expiry moves; for a missing key expiresAt is
                    // ignored.
                    entry.ExpiresAt = expiresAt.Value;

                    ExpireEntriesAndResetTimer();
                }

                value = entry.Value;
                result = true;
            }
            else
            {
                value = default(TValue);

                result = false;
            }
            return result;
        }

        public TValue GetOrCreate(TKey key, Func<InMemoryCacheEntry<TValue>, TValue> factory, DateTime expiresAt)
        {
            // The adapter drops the CacheAction, and updateOnGet false keeps an existing value, so
            // the factory runs only when the entry is created.
            return GetOrCreate(key, (e, a) => factory(e), expiresAt, false);
        }

        public TValue UpdateOrCreate(TKey key, Func<InMemoryCacheEntry<TValue>, CacheAction, TValue> factory, DateTime expiresAt)
        {
            return GetOrCreate(key, factory, expiresAt, true);
        }

        public bool TryRemove(TKey key, bool fireExpiredCallback = false)
        {
            return TryRemove(key, out TValue removedItem, fireExpiredCallback);
        }

        public bool TryRemove(TKey key, out TValue removedItem, bool fireExpiredCallback = false)
        {
            bool result = dictionary.TryRemove(key, out InMemoryCacheEntry<TValue> entry);
            if (result)
            {
                removedItem = entry.Value;

                // Callbacks fire here only on request; the sweep that follows cannot fire them,
                // because the entry has already left the dictionary.
                if (fireExpiredCallback)
                {
                    entry.InvokeExpiredCallbacks();
                }

                ExpireEntriesAndResetTimer();
            }
            else
            {
                removedItem = default(TValue);
            }

            return result;
        }

        private TValue GetOrCreate(TKey key, Func<InMemoryCacheEntry<TValue>, CacheAction, TValue> factory, DateTime expiresAt, bool updateOnGet)
        {
            // The add delegate hands the factory the new entry, so the factory can register
            // expired callbacks before the value is stored. The update delegate reruns the factory
            // with Update only when updateOnGet is set.
            InMemoryCacheEntry<TValue> entry = dictionary.AddOrUpdate(key, k =>
            {
                InMemoryCacheEntry<TValue> newEntry = new InMemoryCacheEntry<TValue>();

                newEntry.Value = factory(newEntry, CacheAction.Create);

                return newEntry;
            }, (k, updatedEntry) =>
            {
                if (updateOnGet)
                {
                    updatedEntry.Value = factory(updatedEntry, CacheAction.Update);
                }

                return updatedEntry;
            });

            // The expiry is reset on every call, for new and existing entries alike. The DateTime
            // converts to DateTimeOffset, with a Local or Unspecified kind read as local time, and
            // comparisons with UtcNow go by instant.
            entry.ExpiresAt = expiresAt;

            ExpireEntriesAndResetTimer();

            return entry.Value;
        }

        private void Timer_Elapsed(object state)
        {
            ExpireEntriesAndResetTimer();
        }

        private void ExpireEntriesAndResetTimer()
        {
            DateTimeOffset expirationTime = DateTimeOffset.UtcNow;

            // find what items to expire
            var itemsToExpire = dictionary.Where(m => m.Value.ExpiresAt <= expirationTime).ToList();

            // expire the items
            foreach (var item in itemsToExpire)
            {
                // Due entries were copied to a list first, so removing them does not alter the
                // dictionary while it is being enumerated.
                dictionary.Remove(item.Key);

                item.Value.InvokeExpiredCallbacks();
            }

            // check for more items to expire
            if (dictionary.Values.OrderBy(m => m.ExpiresAt).Any(out InMemoryCacheEntry<TValue> next))
            {
                // Example: at 10:00:00 with the earliest remaining entry due at 10:00:05, the
                // timer is set for 5 s with period -1, so it fires once. With no entries left, the
                // timer keeps its last setting, and a later firing finds nothing to expire.
                TimeSpan delay = next.ExpiresAt - DateTimeOffset.UtcNow;

                if (delay.TotalMilliseconds <= 0)
                {
                    // the expiry happened just before we could queue it up; process it again now
                    ExpireEntriesAndResetTimer();
                    return;
                }

                // set the timer
                timer.Change(delay, TimeSpan.FromMilliseconds(-1));
            }
        }
    }
}
