using Serilog.Core;
using Serilog.Events;
using System.Threading;

namespace Sylenix.Logging.Serilog.Enrichers
{
    /// <summary>
    /// Creates an enricher for <see cref="Serilog"/> log events which provides the <see cref="Thread.CurrentThread"/> managed thread id property (<see cref="Thread.ManagedThreadId"/>).
    /// </summary>
    public class ThreadIdEnricher : ILogEventEnricher
    {
        /// <summary>
        /// Property name under which the thread id appears on every enriched event.
        /// </summary>
        public const string THREAD_ID_PROPERTY_NAME = "ThreadId";
        /// <summary>
        /// Enriches the specified <see cref="LogEvent"/>.
        /// </summary>
        /// <param name="logEvent">The <see cref="LogEvent"/>.</param>
        /// <param name="propertyFactory">The function which contains the value for the thread id.</param>
        public void Enrich(LogEvent logEvent, ILogEventPropertyFactory propertyFactory)
        {
            // Uses the id of the thread running the enricher; an existing ThreadId property on the
            // event is kept, not overwritten.
            logEvent.AddPropertyIfAbsent(propertyFactory.CreateProperty(THREAD_ID_PROPERTY_NAME, Thread.CurrentThread.ManagedThreadId));
        }
    }
}
