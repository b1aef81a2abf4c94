/*
 * Extends ILogger with a name, a settable filter over a string and LogLevel, and a scope switch.
 */
using Microsoft.Extensions.Logging;
using System;

namespace Sylenix.CS.Universal.Logging
{
    public interface IFilterLogger : ILogger
    {
        string Name { get; }

        Func<string, LogLevel, bool> Filter { get; set; }

        bool IncludeScopes { get; set; }
    }
}
