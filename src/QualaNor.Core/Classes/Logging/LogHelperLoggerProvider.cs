/*
 * Bridges Microsoft.Extensions.Logging to LogHelper by passing each category name to
 * LogHelper.GetLogger; disposal holds nothing to release.
 */
using Sylenix.Logging;
using Microsoft.Extensions.Logging;

namespace QualaNor.Core.Classes.Logging
{
    internal class LogHelperLoggerProvider : ILoggerProvider
    {
        public ILogger CreateLogger(string categoryName)
        {
            return LogHelper.GetLogger(categoryName);
        }

        public void Dispose()
        {
            // Nothing to do
        }
    }
}
