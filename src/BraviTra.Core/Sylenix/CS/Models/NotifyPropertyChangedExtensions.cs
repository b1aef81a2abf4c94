/*
 * Ties server-pushed subscriptions to an entity's ID: loading a property registers a handler that,
 * whenever the ID changes, releases the subscription for the old ID and acquires one for the new
 * ID. Two static caches hold the shared state. loadedPropertiesCache counts loads per entity and
 * property and keeps one handler. cache counts users per request path and ID, so entities with the
 * same key share one subscription. Each Load must be matched by an Unload on the same entity and
 * property; the last Unload detaches the handler and releases the subscription.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Reflection;
using System.Threading.Tasks;
using Sylenix.CS.EventArguments;
using Sylenix.CS.Universal.Concurrency;
using Sylenix.Linq.Expressions;
using Microsoft.Extensions.Logging;
using BraviTra.Core.SignalR;
using BraviTra.Core.SignalR.Subscriptions;
using BraviTra.Core.SignalR.Subscriptions.Abstract;

namespace Sylenix.CS.Models
{
	public static class NotifyPropertyChangedExtensions
	{
		private static ILogger log => Logging.LogHelper.GetLogger(typeof(NotifyPropertyChanged));

		/// <summary>
		/// Keyed on entity and property; the stored delegate is the handler built by the first
		/// load, and the count is the number of loads still outstanding.
		/// </summary>
		private static readonly ThreadSafeDictionary2<object, PropertyInfo, ObjectReference<Delegate>> loadedPropertiesCache = new ThreadSafeDictionary2<object, PropertyInfo, ObjectReference<Delegate>>();

		/// <summary>
		/// Keyed on request path plus "/" plus ID, or on "path/" alone when no ID property is
		/// given, e.g. "orders/" for path "orders".
		/// </summary>
		private static readonly ThreadSafeDictionary2<string, SubscriptionReferencer> cache = new ThreadSafeDictionary2<string, SubscriptionReferencer>();

		private class ObjectReference<T>
		{
			public ObjectReference(T item)
			{
				Item = item;
				ReferenceCount = 1;
			}

			public T Item { get; }

			public int ReferenceCount { get; set; }
		}

		/// <summary>
		/// Counts users of one subscription whose creation task may still be running; counts change
		/// at once, and a null task result (failed creation) makes the reference and dispose calls
		/// no-ops.
		/// </summary>
		private class SubscriptionReferencer
		{
			private readonly Task<RemoteObservableSubscription> task;

			public SubscriptionReferencer(Task<RemoteObservableSubscription> subscription)
			{
				task = subscription;
			}

			public int ReferenceCount { get; set; }

			public async Task AddReference<TEntity>(TEntity entity, PropertyInfo property)
			{
				ReferenceCount++;
				var subscription = await task;
				subscription?.AddReference(entity, property);
			}

			public async Task RemoveReference<TEntity>(TEntity entity, PropertyInfo property)
			{
				ReferenceCount--;
				var subscription = await task;
				subscription?.RemoveReference(entity, property);
			}

			public async Task DisposeAsync()
			{
				var subscription = await task;
				if (subscription != null)
				{
					await subscription.Client.Unsubscribe();
				}
			}
		}

		public static void LoadProperty<TEntity, TProperty>(this TEntity entity, Expression<Func<TEntity, TProperty>> entityPropertyExpression, CollectionChangedClient client, string requestPath, Expression<Func<TEntity, object>> entityIdPropertyExpression) where TEntity : NotifyPropertyChanged
		{
			LoadPropertyInternal<TEntity, TProperty>(entity, entityPropertyExpression.GetPropertyInfo(), client, requestPath, entityIdPropertyExpression);
		}

		/// <summary>
		/// Without an ID expression the subscription is bound to the request path alone and is
		/// acquired immediately.
		/// </summary>
		public static void LoadCollection<TEntity, TItem>(this TEntity entity, Expression<Func<TEntity, ICollection<TItem>>> entityPropertyExpression, CollectionChangedClient client, string requestPath, Expression<Func<TEntity, object>> entityIdPropertyExpression = null) where TEntity:NotifyPropertyChanged
		{
			LoadPropertyInternal<TEntity, TItem>(entity, entityPropertyExpression.GetPropertyInfo(), client, requestPath, entityIdPropertyExpression);
		}

		private static void LoadPropertyInternal<TEntity, TProperty>(this TEntity entity, PropertyInfo entityProperty, CollectionChangedClient client, string requestPath, Expression<Func<TEntity, object>> entityIdPropertyExpression) where TEntity : NotifyPropertyChanged
		{
			if (entityProperty == null) throw new ArgumentNullException(nameof(entityProperty));
			if (client == null) throw new ArgumentNullException(nameof(client));

			// Property types implementing generic IEnumerable get a CollectionChangeSubscription
			// below; all others get a PropertyChangeSubscription.
			var isCollection = entityProperty.PropertyType.GetInterface(typeof(System.Collections.Generic.IEnumerable<>).FullName) != null;

			// An async lambda assigned to an Action, so callers don't wait for subscriptions to be
			// created or released; failures end in the logged catch. It uses the captured entity,
			// not sender.
			Action<TEntity, PropertyChangingEventArgs> onEntityIdChanging = async (sender, args) =>
			{
				try
				{
					log.Debug(m =>
						m(
							"Entity ID changing from '{0}' ({3}) to '{1}'. (requestPath: '{2}')",
							args.OldValue,
							args.NewValue,
							requestPath,
							entityProperty.GetValue(sender)));

					var oldValue = args.OldValue as Guid?;
					var newValue = args.NewValue as Guid?;
					// Release step: runs for a non-empty old ID, or, with no ID property, when
					// OldValue is Guid.Empty, which UnloadPropertyInternal passes in that case.
					if ((oldValue != null && oldValue != Guid.Empty) || (entityIdPropertyExpression == null && oldValue == Guid.Empty))
					{
						var key = entityIdPropertyExpression == null ? $"{requestPath}/" : $"{requestPath}/{oldValue}";
						var subscription = cache[key];
						await subscription.RemoveReference(entity, entityProperty).ConfigureAwait(false);
						// Removing the key before disposing makes a later load under it create a
						// fresh subscription.
						if (subscription.ReferenceCount == 0)
						{
							cache.Remove(key);
							await subscription.DisposeAsync().ConfigureAwait(false);
						}
					}

					// Acquire step: runs for a non-empty new ID, or, with no ID property, when
					// OldValue is null, as the initial call passes. Changing the ID from A to B
					// releases "path/A", then acquires "path/B".
					if ((newValue != null && newValue != Guid.Empty) || (entityIdPropertyExpression == null && oldValue == null))
					{
						// With no ID property newValue is null, so the key is "path/", matching
						// the release key.
						var key = $"{requestPath}/{newValue}";
						// ThreadSafeDictionary2.GetOrAdd runs this factory once per stored key, so
						// concurrent loads of one key share one creation task.
						await cache.GetOrAdd(key, k => new SubscriptionReferencer(Task.Run(async () =>
						{
							RemoteObservableSubscription changeSubscription = null;
							try
							{
								var collection = await (entityIdPropertyExpression == null ? client.CreateCollection<TProperty>(requestPath) : client.CreateCollection<TProperty>(requestPath, newValue.Value)).ConfigureAwait(false);
								changeSubscription = !isCollection ? new PropertyChangeSubscription<TProperty>(collection) : new CollectionChangeSubscription<TProperty>(collection);
							}
							catch (TaskCanceledException)
							{
							}
							catch (Exception ex)
							{
								// Failures are logged and the task yields null.
								log.Error(m => m("An error occurred when creating a subscription to '{0}'.", key), ex);
							}

							return changeSubscription;
						}))).AddReference(entity, entityProperty).ConfigureAwait(false);
					}
				}
				catch (Exception ex)
				{
					log.Error(m => m("An error occurred when handling the entity ID changing event using '{0}'. The ID changed from '{1}' to '{2}'.", requestPath, args?.OldValue, args?.NewValue), ex);
				}
			};

			// Later loads of the same entity and property only raise the count; the stored
			// delegate stays the first load's handler.
			var reference = loadedPropertiesCache.AddOrUpdate(Tuple.Create((object)entity, entityProperty), r => new ObjectReference<Delegate>(onEntityIdChanging), (key, value) =>
			{
				value.ReferenceCount++;
				return value;
			});

			if (entityIdPropertyExpression != null)
			{
				// Attach once: two loads give count 2 and one attached handler.
				if (reference.ReferenceCount == 1)
				{
					entity.AttachPropertyChanging(entityIdPropertyExpression, onEntityIdChanging, true);
				}
			}
			else
			{
				// Without an ID property, each load acquires a reference to the path-only
				// subscription now; NewValue is always null in this branch.
				onEntityIdChanging(entity,
					new PropertyChangingEventArgs(entityProperty.Name) { OldValue = null, NewValue = entityIdPropertyExpression?.GetPropertyInfo().GetValue(entity) as Guid? });
			}

		}

		public static void UnloadProperty<TEntity, TProperty>(this TEntity entity, Expression<Func<TEntity, TProperty>> entityPropertyExpression, Expression<Func<TEntity, object>> entityIdPropertyExpression) where TEntity : NotifyPropertyChanged
		{
			UnloadPropertyInternal(entity, entityPropertyExpression.GetPropertyInfo(), entityIdPropertyExpression);
		}

		public static void UnloadCollection<TEntity, TItem>(this TEntity entity, Expression<Func<TEntity, ICollection<TItem>>> entityPropertyExpression, Expression<Func<TEntity, object>> entityIdPropertyExpression = null) where TEntity : NotifyPropertyChanged
		{
			UnloadPropertyInternal(entity, entityPropertyExpression.GetPropertyInfo(), entityIdPropertyExpression);
		}

		private static void UnloadPropertyInternal<TEntity>(this TEntity entity, PropertyInfo entityProperty, Expression<Func<TEntity, object>> entityIdPropertyExpression) where TEntity : NotifyPropertyChanged
		{
			var t = Tuple.Create((object)entity, entityProperty);
			// The throwing add factory makes unloading something never loaded raise
			// ArgumentOutOfRangeException, and ThreadSafeDictionary2 drops the entry it briefly
			// created.
			var reference = loadedPropertiesCache.AddOrUpdate(t, key =>
				throw new ArgumentOutOfRangeException(nameof(key), $"Cannot find a remote observable property with the key '{key}'. Properties must be loaded before they can be unloaded."),
					(key, value) =>
					{
						value.ReferenceCount--;
						return value;
					});

			if (reference.ReferenceCount == 0)
			{
				loadedPropertiesCache.Remove(t);
			}

			// Reusing the first load's handler gives DetachPropertyChanging the same delegate that
			// was attached.
			var onEntityIdChanging = (Action<TEntity, PropertyChangingEventArgs>) reference.Item;

			if (entityIdPropertyExpression != null)
			{
				// Only the last unload detaches and releases: two loads then one unload leave
				// count 1 and the subscription in place.
				if (reference.ReferenceCount == 0)
				{
					entity.DetachPropertyChanging(entityIdPropertyExpression, onEntityIdChanging);
					// OldValue is the current ID and NewValue null, so only the release step runs,
					// for "path/ID".
					onEntityIdChanging(entity, new PropertyChangingEventArgs(entityProperty.Name)
					{
						OldValue = entityIdPropertyExpression.GetPropertyInfo().GetValue(entity) as Guid?,
						NewValue = null
					});
				}
			}
			else
			{
				// Without an ID property, passing a null NewValue with an empty OldValue releases
				// the path-only subscription.
				onEntityIdChanging(entity, new PropertyChangingEventArgs(entityProperty.Name)
				{
					OldValue = (entityIdPropertyExpression?.GetPropertyInfo().GetValue(entity)) as Guid? ?? Guid.Empty,
					NewValue = null
				});
			}
		}
	}
}
