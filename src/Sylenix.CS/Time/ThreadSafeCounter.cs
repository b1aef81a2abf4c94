using System.Threading;

namespace Sylenix.Time
{
    /// <summary>
    /// A count that many threads may change at once.
    /// </summary>
    public class ThreadSafeCounter
    {
        private long value;

        public long Value => Interlocked.Read(ref value);

        public void Increment(long amount = 1) => Interlocked.Add(ref value, amount);

        public void Decrement(long amount = 1) => Interlocked.Add(ref value, -amount);
    }
}
