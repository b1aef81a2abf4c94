using Microsoft.Extensions.Configuration;
using QualaNor.TableStorage.Logging;
using Sylenix.CS.Universal.Logging.Settings;
using System;

namespace Microsoft.Extensions.Logging
{
    /// <summary>
    /// Extension methods for the <see cref="ILoggerFactory"/> class.
    /// </summary>
    public static class ILoggerFactoryExtensions
    {
        /// <summary>
        /// Adds a table storage logger that is enabled for <see cref="LogLevel"/>.Information or higher.
        /// </summary>
        /// <param name="factory">The extension method argument.</param>
        public static ILoggerFactory AddTableStorage(this ILoggerFactory factory, IServiceProvider serviceProvider)
            => AddTableStorage(factory, LogLevel.Information, serviceProvider);

        /// <summary>
        /// Adds a table storage logger.
        /// </summary>
        /// <param name="factory">The extension method argument.</param>
        /// <param name="minLevel">Minimum <see cref="LogLevel"/> that will enable this logger.</param>
        public static ILoggerFactory AddTableStorage(this ILoggerFactory factory, LogLevel minLevel, IServiceProvider serviceProvider)
            => AddTableStorage(factory, (_, logLevel) => logLevel >= minLevel, serviceProvider);

        /// <summary>
        /// Adds a table storage logger.
        /// </summary>
        /// <param name="factory">The extension method argument.</param>
        /// <param name="filter">A function delegate that will filter a log message based on name and <see cref="LogLevel"/>.</param>
        public static ILoggerFactory AddTableStorage(this ILoggerFactory factory, Func<string, LogLevel, bool> filter, IServiceProvider serviceProvider)
        {
            // The provider starts its own timer and is not disposed here. Scopes are turned off.
            factory.AddProvider(new TableStorageLoggerProvider(filter, false, serviceProvider));
            return factory;
        }

        /// <summary>
        /// Adds a table storage logger.
        /// </summary>
        /// <param name="factory">The extension method argument.</param>
        /// <param name="configuration">The configuration that holds the logger settings.</param>
        public static ILoggerFactory AddTableStorage(this ILoggerFactory factory, IConfiguration configuration, IServiceProvider serviceProvider)
        {
            // Filters and the IncludeScopes flag come from configuration instead of code.
            ILoggerSettings configurationLoggerSettings = new ConfigurationLoggerSettings(configuration);
            return AddTableStorage(factory, configurationLoggerSettings, serviceProvider);
        }

        /// <summary>
        /// Private: settings-based providers are created only through the IConfiguration overload.
        /// </summary>
        private static ILoggerFactory AddTableStorage(this ILoggerFactory factory, ILoggerSettings settings, IServiceProvider serviceProvider)
        {
            factory.AddProvider(new TableStorageLoggerProvider(settings, serviceProvider));
            return factory;
        }
    }
}
