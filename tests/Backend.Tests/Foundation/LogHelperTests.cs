/*
 * Checks that a logger taken from LogHelper.GetLogger writes through the Adapter set later, and
 * that levels are filtered by the adapter logger's IsEnabled. Adapter is static shared state, so
 * the test swaps it and restores the previous one.
 */
using Microsoft.Extensions.Logging;
using Sylenix.Logging;
using Xunit;

namespace Backend.Tests.Foundation;

public class LogHelperTests
{
    /// <summary>
    /// Records each entry as "level message". It is enabled from Information up, so Debug entries
    /// are dropped.
    /// </summary>
    private sealed class ListLogger(List<string> lines) : ILogger
    {
        public IDisposable BeginScope<TState>(TState state) => null;
        public bool IsEnabled(LogLevel logLevel) => logLevel >= LogLevel.Information;
        public void Log<TState>(LogLevel logLevel, EventId eventId, TState state, Exception exception, Func<TState, Exception, string> formatter)
            => lines.Add($"{logLevel} {formatter(state, exception)}");
    }

    [Fact]
    public void A_logger_taken_before_the_adapter_is_set_writes_through_it_at_enabled_levels()
    {
        var lines = new List<string>();
        // Taken before the adapter is replaced, which shows the logger resolves the adapter when
        // it writes.
        var log = LogHelper.GetLogger("Foundation.Test");
        var previous = LogHelper.Adapter;
        try
        {
            // Returns the list logger only for this exact name and null for every other name.
            LogHelper.Adapter = name => name == "Foundation.Test" ? new ListLogger(lines) : null;

            // The message callback formats "Saved {0} rows." with 3 into "Saved 3 rows.".
            log.Info(m => m("Saved {0} rows.", 3));
            log.Debug(m => m("not written"));
            log.Log(LogLevel.Warning, m => m("Took {0} s.", 2));
        }
        finally
        {
            // Restored in finally so other tests see the adapter they had, even if an assertion
            // above throws.
            LogHelper.Adapter = previous;
        }

        Assert.Equal(new[] { "Information Saved 3 rows.", "Warning Took 2 s." }, lines);
    }
}
