using System;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Logging.Abstractions;

namespace Sylenix.Logging
{
    /// <summary>
    /// The logging façade: hands out loggers named after a type or a key, created by the settable
    /// <see cref="Adapter"/>.
    /// </summary>
    public static class LogHelper
    {
        private static Func<string, ILogger> adapter;

        /// <summary>
        /// Creates the logger for a name. Loggers handed out earlier follow a new adapter, so
        /// loggers held in static fields log through whatever adapter the start sets.
        /// </summary>
        public static Func<string, ILogger> Adapter
        {
            get => adapter;
            set => adapter = value;
        }

        public static ILogger GetLogger<T>() => GetLogger(typeof(T));

        public static ILogger GetLogger(Type type) => GetLogger(type.FullName);

        public static ILogger GetLogger(string name) => new AdapterLogger(name);

        private sealed class AdapterLogger : ILogger
        {
            private readonly string name;
            private Func<string, ILogger> boundAdapter;
            private ILogger inner = NullLogger.Instance;

            public AdapterLogger(string name)
            {
                this.name = name;
            }

            private ILogger Inner
            {
                get
                {
                    var current = adapter;
                    if (current != boundAdapter)
                    {
                        inner = current?.Invoke(name) ?? NullLogger.Instance;
                        boundAdapter = current;
                    }
                    return inner;
                }
            }

            public IDisposable BeginScope<TState>(TState state) => Inner.BeginScope(state);

            public bool IsEnabled(LogLevel logLevel) => Inner.IsEnabled(logLevel);

            public void Log<TState>(LogLevel logLevel, EventId eventId, TState state, Exception exception, Func<TState, Exception, string> formatter)
                => Inner.Log(logLevel, eventId, state, exception, formatter);
        }
    }
}
