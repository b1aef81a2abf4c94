/*
 * Fixed-capacity FIFO that keeps only the most recent items: once it is full, each Add drops the
 * oldest item before enqueueing, and enumeration runs from oldest to newest. Example: with
 * capacity 3, adding 1, 2, 3, 4 leaves 2, 3, 4.
 */
using System.Collections;
using System.Collections.Generic;

namespace Sylenix.IO.Bluetooth
{
    public class SlidingBuffer<T> : IEnumerable<T>
    {
        private readonly Queue<T> _queue;
        private readonly int _maxCount;

        public SlidingBuffer(int maxCount)
        {
            _maxCount = maxCount;
            _queue = new Queue<T>(maxCount);
        }

        public int Capacity => _maxCount;

        public int Count => _queue.Count;

        public void Add(T item)
        {
            if (_queue.Count == _maxCount)
                _queue.Dequeue();

            _queue.Enqueue(item);
        }

        public IEnumerator<T> GetEnumerator() => _queue.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
