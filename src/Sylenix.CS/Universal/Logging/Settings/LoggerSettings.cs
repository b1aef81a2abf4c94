/*
 * Holds logger settings in memory: a switch table keyed by exact category name, a scope flag and
 * an optional change token.
 */
using System.Collections.Generic;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Primitives;

namespace Sylenix.CS.Universal.Logging.Settings
{
    public class LoggerSettings : ILoggerSettings
    {

        public IDictionary<string, LogLevel> Switches { get; set; } = new Dictionary<string, LogLevel>();

        public IChangeToken ChangeToken { get; set; }

        public bool IncludeScopes { get; set; }

        /// <summary>
        /// Returns this same instance, so a reload keeps the current switches.
        /// </summary>
        public ILoggerSettings Reload() => this;

        public bool TryGetSwitch(string name, out LogLevel level) => Switches.TryGetValue(name, out level);

    }

}
