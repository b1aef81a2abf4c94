/*
 * Supplies logger settings: a scope flag, level switches looked up by name, a change token, and
 * Reload returning settings.
 */
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Primitives;

namespace Sylenix.CS.Universal.Logging.Settings
{
    public interface ILoggerSettings
    {
        bool IncludeScopes { get; }

        IChangeToken ChangeToken { get; }

        bool TryGetSwitch(string name, out LogLevel level);
        ILoggerSettings Reload();
    }
}
