/*
 * Wraps an ILogger and prefixes every enabled message with this instance's ID, the time since the
 * previous enabled message and the time since creation. For example, messages at 100 ms and 250 ms
 * show "delta: 150.00ms, total: 250.00ms" on the second one. The first message's delta equals its
 * total, because the last timestamp starts at zero.
 */
using System;
using System.Diagnostics;
using Microsoft.Extensions.Logging;

namespace QualaNor.Core.NewSyncConcept;

public class ProfilingLogger:ILogger
{
    public Guid ID { get; } = Guid.NewGuid();
    private readonly Stopwatch stopwatch;
    private readonly ILogger logger;
    private TimeSpan lastLogElapsed;
    /// <summary>
    /// Guards the read and update of lastLogElapsed so that concurrent log calls each get a
    /// consistent delta.
    /// </summary>
    private object lastLogElapsedLock = new object();

    private ProfilingLogger(ILogger logger)
    {
        stopwatch = Stopwatch.StartNew();
        this.logger = logger;
    }

    public static ProfilingLogger StartNew(ILogger logger)
    {
        return new ProfilingLogger(logger);
    }
    public IDisposable BeginScope<TState>(TState state)
    {
        return logger.BeginScope(state);
    }

    public bool IsEnabled(LogLevel logLevel)
    {
        return logger.IsEnabled(logLevel);
    }

    public void Log<TState>(LogLevel logLevel, EventId eventId, TState state, Exception exception, Func<TState, Exception, string> formatter)
    {
        // Disabled levels return early and do not advance lastLogElapsed, so deltas measure only
        // the gaps between messages that were actually logged.
        if (IsEnabled(logLevel))
        {
            TimeSpan delta;
            TimeSpan total;

            lock (lastLogElapsedLock)
            {
                total = stopwatch.Elapsed;
                delta = total - lastLogElapsed;
                lastLogElapsed = total;
            }

            // Wraps the caller's formatter, so the prefix is added only when the inner logger
            // formats the message.
            logger.Log(logLevel, eventId, state, exception, (logState, exc) =>
            {
                var message = formatter(logState, exc);
                var result = $"(Process ID: {ID}, delta: {delta.TotalMilliseconds:0.00}ms, total: {total.TotalMilliseconds:0.00}ms) {message}";
                return result;
            });
        }
    }
}
