/*
 * Adapts a Serilog logger to the Microsoft.Extensions.Logging ILogger interface, so code written
 * against that interface writes to Serilog. Log first requires a formatter, then asks IsEnabled,
 * which maps each LogLevel onto a Serilog level, and only then renders the text and passes it with
 * the exception to the Serilog method of that level.
 */
using System;
using Microsoft.Extensions.Logging;
using Serilog;
using Serilog.Events;

namespace Sylenix.Logging.Serilog
{
    public class SerilogILoggerWrapper : Microsoft.Extensions.Logging.ILogger
    {
        /// <summary>
        /// The Serilog logger that every enabled call is forwarded to; it is stored as given, with
        /// no null check.
        /// </summary>
        private readonly global::Serilog.ILogger log;

        public SerilogILoggerWrapper(global::Serilog.ILogger log)
        {
            this.log = log;
        }
        public IDisposable BeginScope<TState>(TState state)
        {
            return null;
        }

        /// <summary>
        /// Critical maps to Fatal and Trace to Verbose as Serilog's nearest levels; the other four
        /// levels share names.
        /// </summary>
        public bool IsEnabled(LogLevel logLevel)
        {
            switch (logLevel)
            {
                case LogLevel.Critical:
                    // Critical isn't handled by Serilog
                    return log.IsEnabled(LogEventLevel.Fatal);
                case LogLevel.Debug:
                    return log.IsEnabled(LogEventLevel.Debug);
                case LogLevel.Error:
                    return log.IsEnabled(LogEventLevel.Error);
                case LogLevel.Information:
                    return log.IsEnabled(LogEventLevel.Information);
                case LogLevel.Trace:
                    return log.IsEnabled(LogEventLevel.Verbose);
                case LogLevel.Warning:
                    return log.IsEnabled(LogEventLevel.Warning);
                // LogLevel.None and any value outside the enum land here, so Log drops them before
                // formatting.
                default:
                    return false;
            }
        }

        public void Log<TState>(LogLevel logLevel, EventId eventId, TState state, Exception exception, Func<TState, Exception, string> formatter)
        {
            // This check comes before the level test, so a null formatter throws even when the
            // level is disabled.
            if (formatter == null)
                throw new ArgumentNullException("formatter");

            if (!IsEnabled(logLevel))
                return;

            // The formatter runs only past the IsEnabled check, so disabled levels never build the
            // message text.
            switch (logLevel)
            {
                case LogLevel.Critical:
                    // No critical message option
                    log.Fatal(exception, formatter(state, exception));
                    break;
                case LogLevel.Debug:
                    log.Debug(exception, formatter(state, exception));
                    break;
                case LogLevel.Error:
                    log.Error(exception, formatter(state, exception));
                    break;
                case LogLevel.Information:
                    log.Information(exception, formatter(state, exception));
                    break;
                case LogLevel.Trace:
                    log.Verbose(exception, formatter(state, exception));
                    break;
                case LogLevel.Warning:
                    log.Warning(exception, formatter(state, exception));
                    break;
                default:
                    break;
            }
        }
    }
}
