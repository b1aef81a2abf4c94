using System;
using System.Diagnostics;
using Microsoft.Extensions.Logging;
using Sylenix.Logging;

namespace Sylenix.Time
{
    public static class StopwatchExtensions
    {
        private static ILogger log => LogHelper.GetLogger(typeof(StopwatchExtensions));

        /// <summary>
        /// Writes a timing message at Debug level, then restarts the stopwatch when asked, so the next
        /// message times the next step.
        /// </summary>
        public static void Log(this Stopwatch stopwatch, bool restart, Action<ILoggerExtensions.LogDelegate> messageTemplate)
        {
            log.Debug(messageTemplate);
            if (restart)
                stopwatch.Restart();
        }
    }
}
