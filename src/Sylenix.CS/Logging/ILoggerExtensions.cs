using System;
using System.Globalization;

namespace Microsoft.Extensions.Logging
{
    /// <summary>
    /// Level methods on <see cref="ILogger"/>: a message, a message with an exception, or a callback
    /// that formats the message only when the level is enabled (<c>log.Info(m => m("{0}", x))</c>).
    /// </summary>
    public static class ILoggerExtensions
    {
        /// <summary>
        /// The callback handed to a message template. Calling it supplies the format and its
        /// arguments.
        /// </summary>
        public delegate void LogDelegate(string format, params object[] args);

        public static void Trace(this ILogger log, object message) => Write(log, LogLevel.Trace, message, null);
        public static void Trace(this ILogger log, object message, Exception exception) => Write(log, LogLevel.Trace, message, exception);
        public static void Trace(this ILogger log, Action<LogDelegate> messageTemplate) => Write(log, LogLevel.Trace, messageTemplate, null);
        public static void Trace(this ILogger log, Action<LogDelegate> messageTemplate, Exception exception) => Write(log, LogLevel.Trace, messageTemplate, exception);

        public static void Debug(this ILogger log, object message) => Write(log, LogLevel.Debug, message, null);
        public static void Debug(this ILogger log, object message, Exception exception) => Write(log, LogLevel.Debug, message, exception);
        public static void Debug(this ILogger log, Action<LogDelegate> messageTemplate) => Write(log, LogLevel.Debug, messageTemplate, null);
        public static void Debug(this ILogger log, Action<LogDelegate> messageTemplate, Exception exception) => Write(log, LogLevel.Debug, messageTemplate, exception);

        public static void Info(this ILogger log, object message) => Write(log, LogLevel.Information, message, null);
        public static void Info(this ILogger log, object message, Exception exception) => Write(log, LogLevel.Information, message, exception);
        public static void Info(this ILogger log, Action<LogDelegate> messageTemplate) => Write(log, LogLevel.Information, messageTemplate, null);
        public static void Info(this ILogger log, Action<LogDelegate> messageTemplate, Exception exception) => Write(log, LogLevel.Information, messageTemplate, exception);

        public static void Warn(this ILogger log, object message) => Write(log, LogLevel.Warning, message, null);
        public static void Warn(this ILogger log, object message, Exception exception) => Write(log, LogLevel.Warning, message, exception);
        public static void Warn(this ILogger log, Action<LogDelegate> messageTemplate) => Write(log, LogLevel.Warning, messageTemplate, null);
        public static void Warn(this ILogger log, Action<LogDelegate> messageTemplate, Exception exception) => Write(log, LogLevel.Warning, messageTemplate, exception);

        public static void Error(this ILogger log, object message) => Write(log, LogLevel.Error, message, null);
        public static void Error(this ILogger log, object message, Exception exception) => Write(log, LogLevel.Error, message, exception);
        public static void Error(this ILogger log, Action<LogDelegate> messageTemplate) => Write(log, LogLevel.Error, messageTemplate, null);
        public static void Error(this ILogger log, Action<LogDelegate> messageTemplate, Exception exception) => Write(log, LogLevel.Error, messageTemplate, exception);

        public static void Fatal(this ILogger log, object message) => Write(log, LogLevel.Critical, message, null);
        public static void Fatal(this ILogger log, object message, Exception exception) => Write(log, LogLevel.Critical, message, exception);
        public static void Fatal(this ILogger log, Action<LogDelegate> messageTemplate) => Write(log, LogLevel.Critical, messageTemplate, null);
        public static void Fatal(this ILogger log, Action<LogDelegate> messageTemplate, Exception exception) => Write(log, LogLevel.Critical, messageTemplate, exception);

        /// <summary>
        /// The callback form at any level, for callers that choose the level at run time.
        /// </summary>
        public static void Log(this ILogger log, LogLevel level, Action<LogDelegate> messageTemplate, Exception exception = null) => Write(log, level, messageTemplate, exception);

        /// <summary>
        /// A logger whose messages are put into <paramref name="format"/> at {0} before they are written.
        /// </summary>
        public static ILogger WithFormat(this ILogger log, string format) => new FormattingLogger(log, format);

        /// <summary>
        /// A null message logs a null state. ToString runs only after the level check.
        /// </summary>
        private static void Write(ILogger log, LogLevel level, object message, Exception exception)
        {
            if (log.IsEnabled(level))
                log.Log(level, default, message?.ToString(), exception, (state, _) => state);
        }

        private static void Write(ILogger log, LogLevel level, Action<LogDelegate> messageTemplate, Exception exception)
        {
            // When the level is off, the template is never run, so building its arguments costs
            // nothing.
            if (!log.IsEnabled(level))
                return;
            string message = null;
            // If the template calls the delegate several times, only the last message is kept. If
            // it never calls it, null is logged.
            messageTemplate((format, args) => message = Format(format, args));
            log.Log(level, default, message, exception, (state, _) => state);
        }

        /// <summary>
        /// Without arguments the format is returned untouched, so literal braces such as "{x}"
        /// cannot make string.Format throw. With arguments the current culture applies, so 1.5 may
        /// print as "1,5".
        /// </summary>
        private static string Format(string format, object[] args)
            => args == null || args.Length == 0 ? format : string.Format(CultureInfo.CurrentCulture, format, args);

        private sealed class FormattingLogger : ILogger
        {
            private readonly ILogger inner;
            private readonly string format;

            public FormattingLogger(ILogger inner, string format)
            {
                this.inner = inner;
                this.format = format;
            }

            public IDisposable BeginScope<TState>(TState state) => inner.BeginScope(state);

            public bool IsEnabled(LogLevel logLevel) => inner.IsEnabled(logLevel);

            /// <summary>
            /// Only the formatted text is wrapped, and the state reaches the inner logger
            /// unchanged. Format "[db] {0}" and message "opened" give "[db] opened". Any other
            /// braces in format must be doubled, or string.Format throws.
            /// </summary>
            public void Log<TState>(LogLevel logLevel, EventId eventId, TState state, Exception exception, Func<TState, Exception, string> formatter)
                => inner.Log(logLevel, eventId, state, exception, (s, e) => string.Format(CultureInfo.CurrentCulture, format, formatter(s, e)));
        }
    }
}
