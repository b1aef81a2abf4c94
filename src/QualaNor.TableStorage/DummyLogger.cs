using System;
using Microsoft.Extensions.Logging;

namespace QualaNor.TableStorage
{
    /// <summary>
    /// A logger that writes nothing, used where storing log messages must not log in turn.
    /// </summary>
    internal class DummyLogger : ILogger
    {
        public IDisposable BeginScope<TState>(TState state) => null;

        public bool IsEnabled(LogLevel logLevel) => false;

        public void Log<TState>(LogLevel logLevel, EventId eventId, TState state, Exception exception, Func<TState, Exception, string> formatter)
        {
        }
    }
}
