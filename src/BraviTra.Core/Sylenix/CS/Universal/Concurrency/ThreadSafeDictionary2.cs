/*
 * Implements a dictionary over ConcurrentDictionary whose entries are Lazy wrappers, so add and
 * update factories run only when the stored entry is forced, at most once per stored entry even
 * when ConcurrentDictionary retries under contention. The three-type-argument subclass packs two
 * keys into a Tuple and forwards to the base members; Tuple's structural equality sends equal key
 * pairs to the same entry. Values, Contains, the generic CopyTo and the generic enumerator work on
 * a snapshot that forces every entry. When a factory throws, its entry is removed before the
 * exception reaches the caller.
 */
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;

namespace Sylenix.CS.Universal.Concurrency
{
	public class ThreadSafeDictionary2<TKey1, TKey2, TValue> : ThreadSafeDictionary2<Tuple<TKey1, TKey2>, TValue>
	{
		/// <summary>
		/// Missing key pairs read as default(TValue) instead of throwing, as in the base indexer.
		/// </summary>
		public TValue this[TKey1 key1, TKey2 key2]
		{
			get
			{
				return this[Tuple.Create(key1, key2)];
			}
			set
			{
				this[Tuple.Create(key1, key2)] = value;
			}
		}

		public void Add(TKey1 key1, TKey2 key2, TValue value)
		{
			Add(Tuple.Create(key1, key2), value);
		}

		public void Remove(TKey1 key1, TKey2 key2)
		{
			Remove(Tuple.Create(key1, key2));
		}

		public bool ContainsKey(TKey1 key1, TKey2 key2)
		{
			return ContainsKey(Tuple.Create(key1, key2));
		}

		public bool TryAdd(TKey1 key1, TKey2 key2, TValue value)
		{
			return TryAdd(Tuple.Create(key1, key2), value);
		}

		public bool TryRemove(TKey1 key1, TKey2 key2, out TValue value)
		{
			return TryRemove(Tuple.Create(key1, key2), out value);
		}
	}

	public class ThreadSafeDictionary2<TKey, TValue> : IDictionary<TKey, TValue>, IReadOnlyDictionary<TKey, TValue>, IDictionary
	{
		private readonly ConcurrentDictionary<TKey, Lazy<TValue>> inner = new ConcurrentDictionary<TKey, Lazy<TValue>>();

		/// <summary>
		/// Forces every Lazy, so taking a snapshot runs any factory not yet run.
		/// </summary>
		private Dictionary<TKey, TValue> Unwrap()
		{
			return inner.ToDictionary(m => m.Key, m => m.Value.Value);
		}

		/// <summary>
		/// A missing key returns default(TValue), so an absent entry can't be told from a stored
		/// null or zero here; TryGetValue tells them apart.
		/// </summary>
		public TValue this[TKey key]
		{
			get
			{
				TValue value;
				if (!TryGetValue(key, out value))
				{
					return default(TValue);
				}

				return value;
			}
			// Routing through AddOrUpdate is why every Add overload overwrites an existing key
			// instead of throwing.
			set
			{
				AddOrUpdate(key, value);
			}
		}

		public object this[object key]
		{
			get
			{
				return key is TKey ? this[(TKey)key] : null;
			}
			set
			{
				if (!(key is TKey))
				{
					throw new ArgumentException($"A key of type {key?.GetType().FullName ?? "<null>"} cannot be used in this dictionary. The key must be of type {typeof(TKey).FullName}.");
				}
				// A null value fails this type check, so null can't be stored through the
				// non-generic indexer, even for reference types.
				if (!(value is TValue))
				{
					throw new ArgumentException($"A value of type {value?.GetType().FullName ?? "<null>"} cannot be used in this dictionary. The value must be of type {typeof(TValue).FullName}.");
				}
				this[(TKey) key] = (TValue) value;
			}
		}

		public int Count => inner.Count;

		public bool IsReadOnly => false;

		public ICollection<TKey> Keys => inner.Keys;

		public ICollection<TValue> Values => Unwrap().Values;

		public bool IsSynchronized => false;

		public object SyncRoot => throw new NotSupportedException("SyncRoot is not supported by ThreadSafeDictionary2.");

		public bool IsFixedSize => false;

		IEnumerable<TKey> IReadOnlyDictionary<TKey, TValue>.Keys => inner.Keys;

		ICollection IDictionary.Keys => ((IDictionary)inner).Keys;

		IEnumerable<TValue> IReadOnlyDictionary<TKey, TValue>.Values => inner.Values.Select(m => m.Value);

		ICollection IDictionary.Values => ((IDictionary)inner).Values;

		public void Add(KeyValuePair<TKey, TValue> item)
		{
			this[item.Key] = item.Value;
		}

		public void Add(TKey key, TValue value)
		{
			this[key] = value;
		}

		public void Add(object key, object value)
		{
			this[key] = value;
		}

		public void Clear()
		{
			inner.Clear();
		}

		/// <summary>
		/// Checks against a snapshot, so both the key and the value must match.
		/// </summary>
		public bool Contains(KeyValuePair<TKey, TValue> item)
		{
			return Unwrap().Contains(item);
		}

		public bool Contains(object key)
		{
			return key is TKey && ContainsKey((TKey) key);
		}

		public bool ContainsKey(TKey key)
		{
			return inner.ContainsKey(key);
		}

		public void CopyTo(KeyValuePair<TKey, TValue>[] array, int arrayIndex)
		{
			((ICollection<KeyValuePair<TKey, TValue>>) Unwrap()).CopyTo(array, arrayIndex);
		}

		public void CopyTo(Array array, int index)
		{
			((IDictionary)inner).CopyTo(array, index);
		}

		public IEnumerator<KeyValuePair<TKey, TValue>> GetEnumerator()
		{
			return Unwrap().GetEnumerator();
		}

		public bool Remove(KeyValuePair<TKey, TValue> item)
		{
			// Removes by key alone; item.Value is not compared.
			return Remove(item.Key);
		}

		public bool Remove(TKey key)
		{
			Lazy<TValue> lazy;
			return inner.TryRemove(key, out lazy);
		}

		public void Remove(object key)
		{
			if (!(key is TKey))
			{
				throw new ArgumentException($"A key of type {key?.GetType().FullName ?? "<null>"} cannot be used in this dictionary. The key must be of type {typeof(TKey).FullName}.");
			}
			Remove((TKey) key);
		}

		public bool TryGetValue(TKey key, out TValue value)
		{
			Lazy<TValue> lazy;
			if (inner.TryGetValue(key, out lazy))
			{
				value = lazy.Value;
				return true;
			}

			value = default(TValue);
			return false;
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return ((IEnumerable)inner).GetEnumerator();
		}

		IDictionaryEnumerator IDictionary.GetEnumerator()
		{
			return ((IDictionary) inner).GetEnumerator();
		}

		public bool TryAdd(TKey key, TValue value)
		{
			// An existing key is left unchanged and false is returned; the Lazy only wraps the
			// known value.
			Lazy<TValue> lazy = new Lazy<TValue>(() => value);
			return inner.TryAdd(key, lazy);
		}

		public bool TryRemove(TKey key, out TValue value)
		{
			Lazy<TValue> lazy;
			if (inner.TryRemove(key, out lazy))
			{
				value = lazy.Value;
				return true;
			}

			value = default(TValue);
			return false;
		}

		public TValue AddOrUpdate(TKey key, TValue value)
		{
			return AddOrUpdate(key, k => value);
		}

		public TValue AddOrUpdate(TKey key, Func<TKey, TValue> addOrUpdateValueFactory)
		{
			// One factory serves both add and update, so the existing value is ignored.
			return AddOrUpdate(key, addOrUpdateValueFactory, (m, o) => addOrUpdateValueFactory(m));
		}
		public TValue AddOrUpdate(TKey key, TValue addValue, Func<TKey, TValue, TValue> updateValueFactory)
		{
			return AddOrUpdate(key, k => addValue, updateValueFactory);
		}
		
		public TValue AddOrUpdate(TKey key, Func<TKey, TValue> addValueFactory, Func<TKey, TValue, TValue> updateValueFactory)
		{
			// Racing threads may build several Lazy wrappers, but only the stored one is ever
			// forced, so each factory runs once per stored entry; the update factory reads the
			// previous value by forcing the old Lazy.
			var lazy = inner.AddOrUpdate(key, k => new Lazy<TValue>(() => addValueFactory(k)), (k, existingValue) => new Lazy<TValue>(() => updateValueFactory(k, existingValue.Value)));
			// Forcing here means an exception thrown by a factory surfaces to the caller. The
			// failed entry is then removed.
			return ValueOrRemove(key, lazy);
		}

		public TValue GetOrAdd(TKey key, TValue value)
		{
			return GetOrAdd(key, k => value);
		}

		public TValue GetOrAdd(TKey key, Func<TKey, TValue> valueFactory)
		{
			// As in AddOrUpdate, a lost race only builds an unforced Lazy; every caller gets the
			// stored Lazy and its single value.
			var lazy = inner.GetOrAdd(key, k => new Lazy<TValue>(() => valueFactory(k)));

			return ValueOrRemove(key, lazy);
		}

		/// <summary>
		/// A factory that throws leaves no entry behind, so later reads and updates of the key do not rethrow.
		/// </summary>
		private TValue ValueOrRemove(TKey key, Lazy<TValue> lazy)
		{
			// The removal uses the key-and-value overload, which deletes the entry only while the
			// key still maps to this very Lazy, so an entry stored meanwhile by another thread is
			// kept.
			try
			{
				// Lazy's default thread-safe mode computes the value once, even when several
				// threads force it together.
				return lazy.Value;
			}
			catch
			{
				((ICollection<KeyValuePair<TKey, Lazy<TValue>>>)inner).Remove(new KeyValuePair<TKey, Lazy<TValue>>(key, lazy));
				throw;
			}
		}
	}
}
