/*
 * Turns each enabled log call into a LogMessage and hands it to the owning
 * TableStorageLoggerProvider, which caches it and uploads it on its timer. Filtering, formatting
 * and caching all run inside one catch-all block, so a logging failure never reaches the caller. A
 * Critical entry also triggers an immediate flush of the provider's cache.
 */
using System;
using Microsoft.Extensions.Logging;
using System.Threading;
using Sylenix.CS.Universal.Logging;

namespace QualaNor.TableStorage.Logging
{

    /// <summary>
    /// A logger that caches messages for upload to table storage.
    /// </summary>
    public class TableStorageLogger : IFilterLogger
    {

        /// <summary>
        /// Stored at Error level in place of any entry whose formatting fails, whatever level that
        /// entry was logged at.
        /// </summary>
        const string FORMAT_FAILED_MESSAGE = "MESSAGE CANNOT BE FORMATTED - check that the number of parameters matches the format string.";

        private readonly TableStorageLoggerProvider loggerProvider;

        public TableStorageLogger(string name, Func<string, LogLevel, bool> filter, bool includeScopes, TableStorageLoggerProvider loggerProvider)
        {
            // A null or empty name falls back to a fixed logger name.
            Name = string.IsNullOrEmpty(name) ? "TableStorageLogger" : name;
            Filter = filter;
            IncludeScopes = includeScopes;
            this.loggerProvider = loggerProvider;
        }

        public string Name { get; }

        public bool IncludeScopes { get; set; }

        public Func<string, LogLevel, bool> Filter { get; set; }

        public IDisposable BeginScope<TState>(TState state)
        {
            return NoopDisposable.Instance;
        }

        public bool IsEnabled(LogLevel logLevel)
        {
            // A null filter enables every level; otherwise the filter decides from this logger's
            // name and the level.
            return Filter == null || Filter(Name, logLevel);
        }

        public void Log<TState>(LogLevel logLevel, EventId eventId, TState state, Exception exception, Func<TState, Exception, string> formatter)
        {
            // The outer catch swallows every exception, including the ArgumentNullException for a
            // null formatter.
            try
            {
                if (!IsEnabled(logLevel))
                {
                    return;
                }

                if (formatter == null)
                {
                    throw new ArgumentNullException(nameof(formatter));
                }

                int threadId = Thread.CurrentThread.ManagedThreadId;
                LogMessage logMessage;
                try
                {
                    var message = formatter(state, exception);
                    // An empty or null formatted message caches nothing.
                    if (string.IsNullOrEmpty(message))
                    {
                        return;
                    }

                    logMessage = new LogMessage(logLevel, Name, threadId, string.Format("{0}", message), exception);
                }
                catch
                {
                    // The original exception is kept on the replacement entry.
                    logMessage = new LogMessage(LogLevel.Error, Name, threadId, FORMAT_FAILED_MESSAGE, exception);
                }

                loggerProvider.AddToCache(logMessage);

                if (logLevel == LogLevel.Critical)
                {
                    // Critical entries are flushed at once instead of waiting up to a second for
                    // the timer. The flush is async void, so this call returns at its first await.
                    loggerProvider.CacheTimer_Elapsed(null);
                }
            }
            catch
            {
            }
        }

        private class NoopDisposable : IDisposable
        {
            public static NoopDisposable Instance = new NoopDisposable();

            public void Dispose()
            {
            }
        }
    }
}
