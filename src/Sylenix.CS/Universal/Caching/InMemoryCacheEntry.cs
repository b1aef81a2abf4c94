/*
 * Holds one cached value, its expiry instant and the handlers to run on expiry.
 */
using System;
using System.Collections.Generic;

namespace Sylenix.CS.Universal.Caching
{
    public class InMemoryCacheEntry<TValue>
    {
        private readonly List<EventHandler> expiredHandlers;

        public InMemoryCacheEntry()
        {
            expiredHandlers = new List<EventHandler>();
        }

        public DateTimeOffset ExpiresAt { get; set; }

        public TValue Value { get; set; }

        public void RegisterExpiredCallback(EventHandler handler)
        {
            expiredHandlers.Add(handler);
        }

        public void InvokeExpiredCallbacks()
        {
            // Handlers run in registration order with the entry as sender. One that throws stops
            // the rest, and the list is never cleared, so a repeat call runs them all again.
            foreach (EventHandler handler in expiredHandlers)
            {
                handler(this, EventArgs.Empty);
            }
        }
    }
}
