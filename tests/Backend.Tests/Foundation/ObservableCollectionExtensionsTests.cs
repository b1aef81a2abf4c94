/*
 * Checks MaintainOrderBy and AttachToItemAdded on observable collections. A queued synchronization
 * context stands in for a GUI thread, so reordering is applied only when the test runs the posted
 * work. A weak reference shows that attaching a handler does not keep a dropped collection alive.
 */
using System.Collections.ObjectModel;
using System.Runtime.CompilerServices;
using Sylenix.Collections.ObjectModel;
using Sylenix.CS.Models;
using Xunit;

namespace Backend.Tests.Foundation;

/// <summary>
/// The constructor sets a static flag, so sharing the Client collection keeps those tests from
/// running in parallel with these.
/// </summary>
[Collection("Client")]
public class ObservableCollectionExtensionsTests
{
    public ObservableCollectionExtensionsTests() => NotifyPropertyChanged.IsGuiThreadFunc = () => false;

    private sealed class Reading : NotifyPropertyChanged
    {
        private int value;
        public int Value { get => value; set => SetProperty(ref this.value, value); }
    }

    /// <summary>Queues what is posted to it, as a GUI thread's context does, until the test runs it.</summary>
    private sealed class QueuedContext : SynchronizationContext
    {
        public Queue<(SendOrPostCallback, object)> Posted { get; } = new();
        public override void Post(SendOrPostCallback d, object state) => Posted.Enqueue((d, state));
        /// <summary>
        /// Dequeues until the queue is empty, so work posted while running is run too.
        /// </summary>
        public void RunPosted() { while (Posted.TryDequeue(out var m)) m.Item1(m.Item2); }
    }

    [Fact]
    public void A_collection_kept_in_order_puts_an_added_item_and_a_changed_item_in_their_place()
    {
        var previous = SynchronizationContext.Current;
        var context = new QueuedContext();
        SynchronizationContext.SetSynchronizationContext(context);
        try
        {
            var readings = new ObservableCollection<Reading>(new[] { 1, 3, 5 }.Select(m => new Reading { Value = m }));
            readings.MaintainOrderBy(m => m.Value);
            // Another listener, as a list bound to the collection is.
            readings.CollectionChanged += (_, _) => { };

            readings.Add(new Reading { Value = 2 });
            // The reorder is posted, so the order is checked only after RunPosted. Here [1, 3, 5,
            // 2] becomes [1, 2, 3, 5].
            context.RunPosted();
            Assert.Equal([1, 2, 3, 5], readings.Select(m => m.Value));

            // The first item changes from 1 to 4, giving [4, 2, 3, 5], which sorts to [2, 3, 4,
            // 5].
            readings[0].Value = 4;
            context.RunPosted();
            Assert.Equal([2, 3, 4, 5], readings.Select(m => m.Value));
        }
        finally
        {
            // Restores the previous context so later tests do not post into this queue.
            SynchronizationContext.SetSynchronizationContext(previous);
        }
    }

    [Fact]
    public void A_collection_attached_to_and_dropped_is_collected()
    {
        var dropped = AttachedAndDropped();

        GC.Collect();

        Assert.False(dropped.IsAlive);
    }

    /// <summary>
    /// NoInlining keeps the collection local out of the test's frame, so GC.Collect can reclaim it.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private static WeakReference AttachedAndDropped()
    {
        var readings = new ObservableCollection<Reading>();
        readings.AttachToItemAdded(_ => { }, false);
        return new WeakReference(readings);
    }
}
