/*
 * Adapts a Common.Logging ILog to the Microsoft.Extensions.Logging ILogger interface. IsEnabled
 * maps each Microsoft level to the matching Is*Enabled flag. Log checks IsEnabled first, then
 * forwards to the ILog method of the same level with a callback that formats the message. Scopes
 * are not carried over: BeginScope returns a shared no-op disposable.
 */
using Common.Logging;
using Microsoft.Extensions.Logging;
using System;
using LogLevel = Microsoft.Extensions.Logging.LogLevel;

namespace Sylenix.Logging.CommonLogging
{
    public class CommonLoggingILogWrapper : ILogger
    {
        private readonly ILog log;

        /// <summary>
        /// The log is stored without a null check, so a null log shows up as a
        /// NullReferenceException on the first IsEnabled or Log call.
        /// </summary>
        public CommonLoggingILogWrapper(ILog log)
        {
            this.log = log;
        }

        public IDisposable BeginScope<TState>(TState state)
        {
            // The state is ignored and the same NullScope instance is returned on every call, so
            // disposing it does nothing.
            return NullScope.Instance;
        }

        public bool IsEnabled(LogLevel logLevel)
        {
            switch (logLevel)
            {
                case LogLevel.None:
                    return false;
                case LogLevel.Trace:
                    return log.IsTraceEnabled;
                case LogLevel.Debug:
                    return log.IsDebugEnabled;
                case LogLevel.Information:
                    return log.IsInfoEnabled;
                case LogLevel.Warning:
                    return log.IsWarnEnabled;
                case LogLevel.Error:
                    return log.IsErrorEnabled;
                case LogLevel.Critical:
                    // Critical corresponds to Common.Logging's Fatal level.
                    return log.IsFatalEnabled;
                default:
                    return false;
            }
        }

        public void Log<TState>(LogLevel logLevel, EventId eventId, TState state, Exception exception, Func<TState, Exception, string> formatter)
        {
            // This check runs before IsEnabled, so a null formatter throws even when the level is
            // disabled.
            if (formatter == null)
                throw new ArgumentNullException(nameof(formatter));

            // None and undefined values fail IsEnabled, which is why the switch below needs no
            // default. The formatter runs only if the ILog invokes the callback.
            if (IsEnabled(logLevel))
                switch (logLevel)
                {
                    case LogLevel.Trace:
                        log.Trace(m => m(formatter(state, exception)), exception);
                        break;
                    case LogLevel.Debug:
                        log.Debug(m => m(formatter(state, exception)), exception);
                        break;
                    case LogLevel.Information:
                        log.Info(m => m(formatter(state, exception)), exception);
                        break;
                    case LogLevel.Warning:
                        log.Warn(m => m(formatter(state, exception)), exception);
                        break;
                    case LogLevel.Error:
                        log.Error(m => m(formatter(state, exception)), exception);
                        break;
                    case LogLevel.Critical:
                        log.Fatal(m => m(formatter(state, exception)), exception);
                        break;
                }
        }

        private sealed class NullScope : IDisposable
        {
            public static readonly NullScope Instance = new NullScope();

            public void Dispose()
            {
            }
        }
    }
}
