/*
 * Holds one shared cache for every TableStorageLogger it creates and drains that cache to
 * ITableStorage once a second. Loggers call AddToCache, which splits each message into chunks
 * keyed by timestamp. The timer callback, guarded by an async lock so that flushes do not overlap,
 * removes all cached entries, packs them into one packet and inserts it through the ITableStorage
 * resolved from the service provider. If a flush fails, the removed entries are dropped and a
 * single LOGS LOST notice is cached instead.
 */
using System;
using System.Collections.Concurrent;
using System.Linq;
using Microsoft.Extensions.Logging;
using System.Threading;
using Sylenix.CS.Universal.Logging;
using Sylenix.CS.Universal.Logging.Settings;
using Sylenix.CS.Universal.Classes.Async;
using System.Collections.Generic;
using Microsoft.Extensions.DependencyInjection;

namespace QualaNor.TableStorage.Logging
{

    public class TableStorageLoggerProvider : LoggerProvider<TableStorageLogger>, IDisposable
    {
        const string LOGS_LOST_MESSAGE = "LOGS LOST";

        readonly IServiceProvider serviceProvider;
        private readonly Timer cacheTimer;

        internal readonly AsyncLock asyncLock = new AsyncLock();
        /// <summary>
        /// Keys must be unique, which AddToCache ensures by shifting clashing timestamps.
        /// </summary>
        internal readonly ConcurrentDictionary<DateTime, LogMessage> cache = new ConcurrentDictionary<DateTime, LogMessage>();
        /// <summary>
        /// Serialises the check-then-add in AddToCache, so two threads cannot claim the same
        /// timestamp.
        /// </summary>
        private readonly object timeLock = new object();

        public TableStorageLoggerProvider(Func<string, LogLevel, bool> filter, bool includeScopes, IServiceProvider serviceProvider) : base(filter, includeScopes)
        {
            this.serviceProvider = serviceProvider;

            // The first callback fires immediately, then every 1000 ms.
            cacheTimer = new Timer(CacheTimer_Elapsed, null, TimeSpan.Zero, TimeSpan.FromMilliseconds(1000));
        }
        public TableStorageLoggerProvider(ILoggerSettings settings, IServiceProvider serviceProvider) : base(settings)
        {
            this.serviceProvider = serviceProvider;

            cacheTimer = new Timer(CacheTimer_Elapsed, null, TimeSpan.Zero, TimeSpan.FromMilliseconds(1000));
        }

        public void Dispose()
        {
            this.cacheTimer.Dispose();
        }

        protected override TableStorageLogger CreateLoggerImplementation(string name)
        {
            // Each logger takes its filter and scope setting from _settings and shares this
            // provider's cache.
            return new TableStorageLogger(name, _settings.GetFilter(), _settings.IncludeScopes, this);
        }

        internal void AddToCache(LogMessage logMessage)
        {
            var chunks = LogMessageChunking.SplitForStorage(logMessage);
            lock (timeLock)
            {
                foreach (var chunk in chunks)
                {
                    // Clashing timestamps are bumped one tick at a time. For example, two chunks
                    // stamped T end up under T and T+1 tick.
                    while (this.cache.ContainsKey(chunk.Timestamp))
                    {
                        //make sure the times are unique or an exception is thrown when adding to the concurrent dictionary
                        chunk.Timestamp += TimeSpan.FromTicks(1);
                    }

                    this.cache.TryAdd(chunk.Timestamp, chunk);
                }
            }
        }

        internal async void CacheTimer_Elapsed(object state)
        {
            try
            {
                using (await this.asyncLock.LockAsync())
                {
                    var messagesToUpload = new List<LogMessage>();
                    while (true)
                    {
                        // When the cache is empty, FirstOrDefault yields default(DateTime),
                        // TryRemove fails and the loop ends. Entries added during the loop can be
                        // drained in the same pass.
                        if (this.cache.TryRemove(this.cache.Keys.FirstOrDefault(), out LogMessage message))
                        {
                            messagesToUpload.Add(message);
                        }
                        else
                        {
                            break;
                        }
                    }

                    if (messagesToUpload.Any())
                    {
                        var storageEntities = messagesToUpload.Cast<IStorageEntity>().ToArray();
                        // All drained entries go into a single packet for one insert.
                        var measurementPacket = LogMessage.HandlerInfo.CreatePacket(Guid.Empty, storageEntities);
                        var tableStorage = serviceProvider.GetService<ITableStorage>();
                        await tableStorage.Insert(measurementPacket);
                    }
                }
            }
            catch
            {
                // The drained entries are not re-cached. Only this notice is cached, and a later
                // tick uploads it.
                this.AddToCache(new LogMessage(LogLevel.Error, nameof(TableStorageLogger), Thread.CurrentThread.ManagedThreadId, LOGS_LOST_MESSAGE, null));
            }
        }
    }
}
