/*
 * Stores outbound measurement items in table storage, scoped to one endpoint ID and one queue's
 * HandlerInfo, and lets a consumer wait for, read, batch and delete them. Writes wrap items in a
 * packet and insert it, then call Signal to complete the shared readWaiter that WaitToReadAsync
 * awaits. WaitToReadAsync also checks storage first, so items already queued end the wait at once.
 * After each wait the waiter is replaced, so the next wait needs a new signal or a stored item.
 */
using Sylenix.Logging;
using Microsoft.Extensions.Logging;
using QualaNor.Core.DbModels.Abstract;
using QualaNor.TableStorage;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace QualaNor.Core.Handlers;

public class OutboundQueueReaderWriter : ITableStorageQueueReader, ITableStorageQueueWriter
{
  private static ILogger log => LogHelper.GetLogger<OutboundQueueReaderWriter>();

  private const int DEFAULT_BATCH_LOOKUP_SIZE = 100;
  private const int MAX_BATCH_LOOKUP_SIZE = 1000;

  private readonly ITableStorage tableStorage;
  private readonly Guid outboundEndpointId;
  /// <summary>
  /// RunContinuationsAsynchronously keeps a writer calling Signal from running the reader's
  /// continuation inline on its own thread.
  /// </summary>
  private TaskCompletionSource<bool> readWaiter = new(TaskCreationOptions.RunContinuationsAsynchronously);

  public OutboundQueueReaderWriter(ITableStorage tableStorage, OutboundEndpoint outboundEndpoint, string queueName)
  {
    this.tableStorage = tableStorage;
    outboundEndpointId = outboundEndpoint.ID;

    HandlerInfo = OutboundQueueHandlerInfo.GetHandlerInfo(queueName);
  }

  public HandlerInfo HandlerInfo { get; }

  public async Task<bool> Write(MeasurementPacket handlerResult, bool isAlarmed)
  {
    var queueItems = handlerResult.Measurements.Select(m =>
    {
      // One queue item per measurement; all share the packet's sensor ID and the alarm flag.
      var item = new OutboundQueueItem
      {
        SensorId = handlerResult.SensorID,
        MeasurementTimestamp = m.Timestamp,
        Timestamp = DateTime.UtcNow,
        IsAlarmed = isAlarmed,
      };
      return item;
    });
    return await Write(queueItems).ConfigureAwait(false);
  }

  public async Task<bool> Write(IEnumerable<OutboundQueueItem> queueItems)
  {
    var packet = HandlerInfo.CreatePacket(outboundEndpointId, queueItems);
    log.Trace(m => m("Inserting measurement packet into table storage queue."));

    await tableStorage.Insert(packet).ConfigureAwait(false);

    log.Trace(m => m("Inserted measurement packet into table storage queue."));
    Signal();

    // Returns true on success; a failed Insert throws instead of returning false.
    return true;
  }

  public void Signal()
  {
    readWaiter.TrySetResult(true);
  }

  public async Task<bool> WaitToReadAsync(CancellationToken cancellationToken)
  {
    try
    {
      // Captured locally so the cancellation callback and the early completion target this call's
      // waiter, even after finally swaps the field.
      var waiter = readWaiter;
      // Cancellation completes the wait with false.
      using var ctr = cancellationToken.Register(() => waiter.TrySetResult(false));
      var result = await ReadNext(cancellationToken).ConfigureAwait(false);
      // An item already in storage ends the wait with true without waiting for a write.
      if (result != null)
      {
        waiter.TrySetResult(true);
      }

      return await waiter.Task.ConfigureAwait(false);
    }
    finally
    {
      // A fresh waiter makes the next call wait again.
      readWaiter = new(TaskCreationOptions.RunContinuationsAsynchronously);
    }
  }

  public Task<OutboundQueueItem> ReadNext(CancellationToken cancellationToken)
  {
    return GetMostRecent();
  }

  public async Task<OutboundQueueItem[]> ReadNextBatch(int maxItems, CancellationToken cancellationToken)
  {
    if (maxItems <= 0)
    {
      return Array.Empty<OutboundQueueItem>();
    }

    // For example, maxItems 10 starts at 100 and caps at 1000, while maxItems 1500 gives 1500 for
    // both, so only one pass.
    var lookupSize = Math.Max(maxItems, DEFAULT_BATCH_LOOKUP_SIZE);
    var maxLookupSize = Math.Max(lookupSize, MAX_BATCH_LOOKUP_SIZE);

    while (true)
    {
      var queueItems = await GetMostRecent(lookupSize).ConfigureAwait(false);
      if (queueItems.Length == 0)
      {
        return Array.Empty<OutboundQueueItem>();
      }

      // A batch holds items of only the first returned item's sensor.
      var sensorId = queueItems[0].SensorId;
      var batch = queueItems
        .Where(item => item.SensorId == sensorId)
        .Take(maxItems)
        .ToArray();

      // Stop when the batch is full, when storage returned fewer rows than asked (nothing more to
      // scan), or when the cap is reached.
      if (batch.Length >= maxItems || queueItems.Length < lookupSize || lookupSize >= maxLookupSize)
      {
        return batch;
      }

      // Doubles the scan, e.g. 100, 200, 400, 800, then 1000.
      lookupSize = Math.Min(lookupSize * 2, maxLookupSize);
    }
  }

  public async Task<OutboundQueueItem[]> GetMostRecent(int take)
  {
    var mostRecent = await tableStorage.GetMostRecent(HandlerInfo, outboundEndpointId, take).ConfigureAwait(false);
    return mostRecent.Cast<OutboundQueueItem>().ToArray();
  }

  public Task Delete(OutboundQueueItem measurements, CancellationToken cancellationToken)
  {
    return DeleteRange(new[] { measurements }, cancellationToken);
  }

  public Task DeleteRange(IEnumerable<OutboundQueueItem> measurements, CancellationToken cancellationToken)
  {
    var measurementArray = measurements.ToArray();
    if (measurementArray.Length == 0)
    {
      return Task.CompletedTask;
    }

    // The endpoint ID goes in SensorID so the delete targets this endpoint's queue.
    var packet = new MeasurementPacket
    {
      SensorID = outboundEndpointId,
      HandlerInfo = HandlerInfo,
      Measurements = measurementArray,
    };
    return tableStorage.Delete(packet);
  }

  public Task<int> Count()
  {
    return tableStorage.Count(HandlerInfo, outboundEndpointId);
  }

  public async Task<OutboundQueueItem> GetOldest()
  {
    var result = await tableStorage.GetOldest(HandlerInfo, outboundEndpointId).ConfigureAwait(false);
    return result != null ? (OutboundQueueItem)result : null;
  }

  public async Task<OutboundQueueItem> GetMostRecent()
  {
    var result = await tableStorage.GetMostRecent(HandlerInfo, outboundEndpointId).ConfigureAwait(false);
    return result != null ? (OutboundQueueItem)result : null;
  }

}
