using System;
using System.Linq;

using Microsoft.Extensions.Logging;

namespace Sylenix.CS.Universal.Logging
{
    /// <summary>
    /// Represents a logger that formats a message using a fixed format string.
    /// </summary>
    public class FormattedLogger : ILogger
    {

        private readonly ILogger inner;
        private readonly string format;

        /// <summary>
        /// Initializes a new FormattedLogger.
        /// </summary>
        /// <param name="inner">The logger that provides the underlying writing methods.</param>
        /// <param name="format">The format string to use when logging messages. Must contain a single "{0}" element to indicate where the message should be inserted.</param>
        public FormattedLogger(ILogger inner, string format)
        {
            // Exactly one '{' and one '}' are allowed, so the format holds a single placeholder
            // and cannot contain escaped braces.
            if (format.Count(m => m == '{') != 1 || format.Count(m => m == '}') != 1)
            {
                throw new ArgumentException("The format string must contain exactly one parameter.");
            }
            // Wrapping a FormattedLogger nests its format in this one's: "[{0}]" around "A: {0}"
            // becomes "[A: {0}]", keeping a single wrapper over the real logger.
            if (inner is FormattedLogger fl)
            {
                this.inner = fl.inner;
                this.format = string.Format(format, fl.format);
            }
            else
            {
                this.inner = inner;
                this.format = format;
            }
        }
        
        /// <inheritdoc/>
        public IDisposable BeginScope<TState>(TState state)
        {
            return inner.BeginScope(state);
        }

        /// <inheritdoc/>
        public bool IsEnabled(LogLevel logLevel)
        {
            return inner.IsEnabled(logLevel);
        }

        /// <inheritdoc/>
        public void Log<TState>(LogLevel logLevel, EventId eventId, TState state, Exception exception, Func<TState, Exception, string> formatter)
        {
            // Only the rendered text changes; state, level and exception go to the inner logger
            // unchanged.
            Func<TState, Exception, string> modifiedFormatter = (TState s, Exception e) =>
            {
                var message = formatter(s, e);
                // A message that contains braces is fine here because it is the argument, not the
                // format.
                var formattedMessage = string.Format(format, message);
                return formattedMessage;
            };
            inner.Log(logLevel, eventId, state, exception, modifiedFormatter);
        }

    }
}
