/*
 * Reads logger settings from a configuration: a boolean IncludeScopes key, and per-category levels
 * under a LogLevel section. Values are looked up on each access rather than cached. A reload
 * builds a new instance over the same configuration, which takes a fresh reload token.
 */
using System;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Primitives;

namespace Sylenix.CS.Universal.Logging.Settings
{
    public class ConfigurationLoggerSettings : ILoggerSettings
    {

        private readonly IConfiguration _configuration;

        public ConfigurationLoggerSettings(IConfiguration configuration)
        {
            _configuration = configuration;
            // Captured once; a reload produces a new instance instead of refreshing this token.
            ChangeToken = configuration.GetReloadToken();
        }

        public IChangeToken ChangeToken { get; private set; }

        /// <summary>
        /// A missing or empty value means false; bool.TryParse accepts "true" or "false" in any
        /// case, and any other value throws.
        /// </summary>
        public bool IncludeScopes
        {
            get
            {
                var includeScopesValue = _configuration["IncludeScopes"];
                if (string.IsNullOrEmpty(includeScopesValue))
                {
                    return false;
                }
                else
                {
                    if (bool.TryParse(includeScopesValue, out bool includeScopes))
                    {
                        return includeScopes;
                    }
                    else
                    {
                        throw new InvalidOperationException($"Configuration value '{includeScopesValue}' for setting '{nameof(IncludeScopes)}' is not supported.");
                    }
                }
            }
        }

        /// <summary>
        /// Reloads the LoggerSettings using an IConfiguration object.
        /// </summary>
        public ILoggerSettings Reload()
        {
            // Clearing this token and returning a new instance moves change tracking to the new
            // settings object.
            ChangeToken = null;
            var settings = _configuration.ToLoggerSettings();
            return settings;
        }

        /// <summary>
        /// Attempts to get the LogLevel for a specific category name using an IConfiguration object.
        /// </summary>
        public bool TryGetSwitch(string name, out LogLevel level)
        {
            var switchesSection = _configuration.GetSection("LogLevel");
            if (switchesSection == null)
            {
                level = LogLevel.None;
                return false;
            }

            // Keys are category names or prefixes, e.g. the entry LogLevel:Default.
            var value = switchesSection[name];
            if (string.IsNullOrEmpty(value))
            {
                level = LogLevel.None;
                return false;
            }
            else
            {
                // Accepts LogLevel names with exact case, and numeric strings, e.g. "3" parses to
                // Warning.
                if (Enum.TryParse(value, out level))
                {
                    return true;
                }
                else
                {
                    // A value that is present but is not a LogLevel throws instead of counting as
                    // no match.
                    throw new InvalidOperationException($"Configuration value '{value}' for category '{name}' is not supported.");
                }
            }
        }

    }
}
