// Stand-in for Foundatio (messaging, caching message, type helper): an in-process publish/subscribe message bus.
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Foundatio.Messaging
{
    public interface IMessageBus : IDisposable
    {
        Task PublishAsync(Type messageType, object message, TimeSpan? delay = null, CancellationToken cancellationToken = default);
        Task SubscribeAsync<T>(Func<T, CancellationToken, Task> handler, CancellationToken cancellationToken = default) where T : class;
    }

    public static class MessageBusExtensions
    {
        public static Task PublishAsync<T>(this IMessageBus messageBus, T message, TimeSpan? delay = null) where T : class
            => messageBus.PublishAsync(typeof(T), message, delay);

        public static Task SubscribeAsync<T>(this IMessageBus messageBus, Action<T> handler, CancellationToken cancellationToken = default) where T : class
            => messageBus.SubscribeAsync<T>((message, _) => { handler(message); return Task.CompletedTask; }, cancellationToken);
    }

    public class InMemoryMessageBusOptions
    {
    }

    /// <summary>
    /// Delivers each published message to every subscriber whose message type it is assignable to,
    /// until the subscriber's cancellation token is cancelled.
    /// </summary>
    public class InMemoryMessageBus : IMessageBus
    {
        private readonly ConcurrentDictionary<Guid, (Type Type, Func<object, CancellationToken, Task> Handler, CancellationToken Token)> subscribers = new();

        public InMemoryMessageBus(InMemoryMessageBusOptions options = null)
        {
        }

        public async Task PublishAsync(Type messageType, object message, TimeSpan? delay = null, CancellationToken cancellationToken = default)
        {
            if (message == null)
                return;
            // The delay is awaited here before delivery, so the caller's await lasts that long,
            // whereas Foundatio's own bus schedules delayed messages and returns at once.
            if (delay is { } wait && wait > TimeSpan.Zero)
                await Task.Delay(wait, cancellationToken).ConfigureAwait(false);

            var targets = subscribers.Values.Where(m => !m.Token.IsCancellationRequested && m.Type.IsInstanceOfType(message)).ToArray();
            // Every subscriber gets the message even when one of them fails.
            var failures = new System.Collections.Generic.List<Exception>();
            foreach (var target in targets)
            {
                try { await target.Handler(message, target.Token).ConfigureAwait(false); }
                catch (Exception ex) { failures.Add(ex); }
            }
            if (failures.Count > 0)
                throw new AggregateException(failures);
        }

        public Task SubscribeAsync<T>(Func<T, CancellationToken, Task> handler, CancellationToken cancellationToken = default) where T : class
        {
            var id = Guid.NewGuid();
            subscribers[id] = (typeof(T), (message, token) => handler((T)message, token), cancellationToken);
            if (cancellationToken.CanBeCanceled)
                cancellationToken.Register(() => subscribers.TryRemove(id, out _));
            return Task.CompletedTask;
        }

        public void Dispose() => subscribers.Clear();
    }
}

namespace Foundatio.Caching
{
    public class HybridCacheClient
    {
        /// <summary>
        /// Tells the other cache clients to drop these keys.
        /// </summary>
        public class InvalidateCache
        {
            public string CacheId { get; set; }
            public string[] Keys { get; set; }
        }
    }
}

namespace Foundatio.Utility
{
    public static class TypeHelper
    {
        public static readonly Type ByteType = typeof(byte);
        public static readonly Type SByteType = typeof(sbyte);
        public static readonly Type Int16Type = typeof(short);
        public static readonly Type UInt16Type = typeof(ushort);
        public static readonly Type Int32Type = typeof(int);
        public static readonly Type UInt32Type = typeof(uint);
        public static readonly Type Int64Type = typeof(long);
        public static readonly Type UInt64Type = typeof(ulong);
        public static readonly Type SingleType = typeof(float);
        public static readonly Type DoubleType = typeof(double);
        public static readonly Type DecimalType = typeof(decimal);
    }
}
