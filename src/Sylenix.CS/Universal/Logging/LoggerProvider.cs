/*
 * Creates and caches one logger per category name, with a subclass building each one. On each
 * reload, the provider swaps in fresh settings and pushes the new filter and scope flag to every
 * cached logger.
 */
using System;
using System.Collections.Concurrent;

using Microsoft.Extensions.Logging;

using Sylenix.CS.Universal.Logging.Settings;

namespace Sylenix.CS.Universal.Logging
{
    public abstract class LoggerProvider<T> : ILoggerProvider where T : IFilterLogger
    {

        private readonly ConcurrentDictionary<string, T> _loggers = new ConcurrentDictionary<string, T>();
        
        /// <summary>
        /// Set only by the filter constructor and applied to each logger when it is created.
        /// </summary>
        private readonly Func<string, LogLevel, bool> _filter;
        
        protected ILoggerSettings _settings;
        
        /// <summary>
        /// Called once for each new category name; the provider then applies the constructor
        /// filter, if there is one.
        /// </summary>
        protected abstract T CreateLoggerImplementation(string name);

        public LoggerProvider(Func<string, LogLevel, bool> filter, bool includeScopes)
        {
            _filter = filter ?? throw new ArgumentNullException(nameof(filter));
            _settings = new LoggerSettings { IncludeScopes = includeScopes };
        }

        public LoggerProvider(ILoggerSettings settings)
        {
            _settings = settings ?? throw new ArgumentNullException(nameof(settings));
            _settings.ChangeToken?.RegisterChangeCallback(OnConfigurationReload, null);
        }

        /// <summary>
        /// Returns the cached logger for a name seen before; under contention the factory may run
        /// more than once, but only one result is kept.
        /// </summary>
        public ILogger CreateLogger(string name) => _loggers.GetOrAdd(name, CreateLoggerWithFilter);

        private T CreateLoggerWithFilter(string name)
        {
            var logger = CreateLoggerImplementation(name);
            if (_filter != null)
            {
                logger.Filter = _filter;
            }
            return logger;
        }

        public void Dispose() { }

        private void OnConfigurationReload(object state)
        {
            // The reload loop replaces any constructor filter with the filter built from the new
            // settings.
            _settings = _settings.Reload();

            foreach (var logger in _loggers.Values)
            {
                logger.Filter = _settings.GetFilter();
                logger.IncludeScopes = _settings.IncludeScopes;
            }

            // A change token fires once, so the callback is registered again on the token of the
            // new settings.
            if (_settings?.ChangeToken != null)
            {
                _settings.ChangeToken.RegisterChangeCallback(OnConfigurationReload, null);
            }
        }

    }

}
