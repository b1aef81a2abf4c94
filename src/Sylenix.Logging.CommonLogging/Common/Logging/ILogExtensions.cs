/*
 * Adds an extension that wraps a Common.Logging ILog as a Microsoft.Extensions.Logging ILogger.
 */
using Sylenix.Logging.CommonLogging;
using Microsoft.Extensions.Logging;

namespace Common.Logging
{
    public static class ILogExtensions
    {
        public static ILogger ToILogger(this ILog log)
        {
            return new CommonLoggingILogWrapper(log);
        }
    }
}
