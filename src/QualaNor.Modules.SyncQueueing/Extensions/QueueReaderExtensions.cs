using QualaNor.Modules.SyncQueueing.Interfaces;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace QualaNor.Modules.SyncQueueing.Extensions;

/// <summary>
/// Provides extension methods for reading items from an IQueueReader instance.
/// </summary>
/// <remarks>Use these extension methods to simplify reading single items from a queue reader, as an alternative to vesison of the method accepting an IReadOnlyCollection.
/// </remarks>
public static class QueueReaderExtensions
{
    /// <summary>
    /// Reads the next item from the queue asynchronously.
    /// </summary>
    /// <typeparam name="TItem">The type of items contained in the queue.</typeparam>
    /// <param name="queueReader">The queue reader from which to retrieve the next item. Cannot be null.</param>
    /// <param name="cancellationToken">A cancellation token that can be used to cancel the asynchronous operation.</param>
    /// <returns>The next item in the queue, or null if the queue is empty.</returns>
    public static async Task<TItem?> ReadNext<TItem>(this IQueueReader<TItem> queueReader,
        CancellationToken cancellationToken)
        where TItem : class
    {
        // Asks for a batch of one; a null or empty batch gives null, so null cannot tell an empty
        // queue from a null item.
        var items = await queueReader.ReadNext(1, cancellationToken).ConfigureAwait(false);
        return items?.FirstOrDefault();
    }

    /// <summary>
    /// Asynchronously retrieves the next item from the queue reader.
    /// </summary>
    /// <typeparam name="TItem">The type of items contained in the queue. Must be a reference type.</typeparam>
    /// <param name="queueReader">The queue reader instance from which to retrieve the next item. Cannot be null.</param>
    /// <param name="cancellationToken">A cancellation token that can be used to cancel the asynchronous operation.</param>
    /// <returns>A task that represents the asynchronous operation. The task result contains the next item in the queue, or null
    /// if the queue is empty.</returns>
    public static async Task<TItem?> ReadNextAsync<TItem>(this IQueueReader<TItem> queueReader,
        CancellationToken cancellationToken)
        where TItem : class
    {
        // Same as ReadNext but goes through the reader's ReadNextAsync overload; a null batch also
        // yields null rather than throwing.
        var items = await queueReader.ReadNextAsync(1, cancellationToken).ConfigureAwait(false);
        return items?.FirstOrDefault();
    }
}
