/*
 * Carries one value of type T as event data through a settable Item.
 */
using System;

namespace Sylenix.CS.EventArguments
{
    public class EventArgs<T> : EventArgs
    {

        public EventArgs(T item)
        {
            this.Item = item;
        }

        public T Item { get; set; }

    }
}
