/*
 * Wraps a configuration as logger settings and turns settings into a filter over category and
 * level.
 */
using System;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Logging;

using Sylenix.CS.Universal.Logging.Settings;
using System.Collections.Generic;

namespace Sylenix.CS.Universal.Logging
{
    public static class LoggerSettingsExtensions
    {

        public static ILoggerSettings ToLoggerSettings(this IConfiguration configuration)
        {
            var settings = new ConfigurationLoggerSettings(configuration);
            return settings;
        }

        /// <summary>
        /// The filter checks category prefixes from most to least specific, and the first
        /// configured one decides; with no match or null settings, the level is disabled.
        /// </summary>
        public static Func<string, LogLevel, bool> GetFilter(this ILoggerSettings settings)
        {
            return (name, logLevel) =>
            {
                if (settings != null)
                {
                    foreach (var prefix in GetKeyPrefixes(name))
                    {
                        if (settings.TryGetSwitch(prefix, out LogLevel level))
                        {
                            // E.g. a switch of Warning lets Error through and blocks Information.
                            return logLevel >= level;
                        }
                    }
                }

                return false;
            };
        }

        /// <summary>
        /// For "A.B.C" this yields "A.B.C", "A.B", "A", then "Default"; a null or empty name yields
        /// nothing.
        /// </summary>
        private static IEnumerable<string> GetKeyPrefixes(string name)
        {
            while (!string.IsNullOrEmpty(name))
            {
                yield return name;
                var lastIndexOfDot = name.LastIndexOf('.');
                if (lastIndexOfDot == -1)
                {
                    yield return "Default";
                    break;
                }
                name = name.Substring(0, lastIndexOfDot);
            }
        }

    }
}
