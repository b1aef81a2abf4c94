/*
 * Sends and receives messages over a single Event Hubs partition on top of the Foundatio message
 * bus base. Publishing wraps each message in a MessageBusData envelope, serializes it and sends it
 * through a partition sender. Receiving registers this object as the receive handler, so the
 * receiver calls ProcessEventsAsync, which decodes each event and passes it to subscribers. The
 * client, sender and receiver are created lazily, guarded by one shared lock with a null test
 * before and after taking it.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Foundatio.AsyncEx;
using Foundatio.Messaging;
using Foundatio.Serializer;
using Microsoft.Azure.EventHubs;
using Microsoft.Azure.EventHubs.Processor;
using Microsoft.Extensions.Logging;
namespace QualaNor.MessageBus.AzureServiceBus;

public class AzureServiceBusMessageBus : MessageBusBase<AzureServiceBusMessageBusOptions>, IPartitionReceiveHandler
{
	EventHubClient topicClient;

	PartitionSender partitionSender;

	private readonly EventHubsConnectionStringBuilder connectionStringBuilder;
	private readonly string partition;
	private PartitionReceiver partitionReceiver;

	/// <summary>
	/// Required by IPartitionReceiveHandler; it is never assigned in this class.
	/// </summary>
	int IPartitionReceiveHandler.MaxBatchSize { get; set; }

	private readonly AsyncLock _lock = new AsyncLock();

	protected override async Task EnsureTopicSubscriptionAsync(CancellationToken cancellationToken)
    {
        if (partitionReceiver != null)
            return;

        // Called before taking the lock because EnsureTopicCreatedAsync takes the same lock
        // itself.
        await EnsureTopicCreatedAsync(cancellationToken).ConfigureAwait(false);
        using (await _lock.LockAsync().ConfigureAwait(false))
        {
            // Checked again because another caller may have created the receiver while this one
            // waited for the lock.
            if (partitionReceiver != null)
                return;

            var sw = Stopwatch.StartNew();

            // Starting from the end means events published before this receiver exists are never
            // delivered.
            partitionReceiver = topicClient.CreateReceiver(PartitionReceiver.DefaultConsumerGroupName, partition, EventPosition.FromEnd());
            partitionReceiver.SetReceiveHandler(this);

            sw.Stop();
            _logger.LogTrace("Ensure topic subscription exists took {0}ms.", sw.ElapsedMilliseconds);
        }
    }


	protected override async Task EnsureTopicCreatedAsync(CancellationToken cancellationToken)
    {
        if (topicClient != null)
            return;

        using (await _lock.LockAsync().ConfigureAwait(false))
        {
            if (topicClient != null)
                return;

            var sw = Stopwatch.StartNew();

            // The sender is bound to the same partition the receiver reads, so published messages
            // come back to this bus's subscribers.
            topicClient = EventHubClient.CreateFromConnectionString(connectionStringBuilder.ToString());
            partitionSender = topicClient.CreatePartitionSender(partition);

            sw.Stop();
            _logger.LogTrace("Ensure topic exists took {0}ms.", sw.ElapsedMilliseconds);
        }
    }


	/// <summary>
	/// partitionSender is set only by EnsureTopicCreatedAsync, so that must run before publishing.
	/// </summary>
	protected override async Task PublishImplAsync(Type messageType, object message, TimeSpan? delay, CancellationToken cancellationToken)
    {
        // The payload is serialized to a string inside the envelope, and the envelope is then
        // serialized again. The assembly-qualified type name travels with it.
        var messageBusData = new MessageBusData
        {
            Type = messageType.AssemblyQualifiedName,
            Data = _serializer.SerializeToString(message)
        };

        var serializeOptions = _serializer.Serialize(messageBusData);
        await partitionSender.SendAsync(new EventData(serializeOptions)).ConfigureAwait(false);
    }


	public override void Dispose()
    {
        base.Dispose();
        CloseTopicClient();
        ClosepartitionReceiver();
    }

	private void CloseTopicClient()
    {
        if (topicClient == null) return;
        topicClient?.Close();
        topicClient = null;
    }

	private void ClosepartitionReceiver()
    {
        if (partitionReceiver == null) return;
        // Detaching the handler stops further ProcessEventsAsync calls from this receiver.
        partitionReceiver?.SetReceiveHandler(null);
        partitionReceiver = null;
    }


	public async Task ProcessEventsAsync(System.Collections.Generic.IEnumerable<EventData> events)
    {
        // With no subscribers, the whole batch is dropped rather than held.
        if (_subscribers.IsEmpty || events == null)
            return;

        foreach (EventData eventData in events)
        {
            _logger.LogDebug($"Message received. Partition: '{partition}', Id: '{eventData.SystemProperties.SequenceNumber}'");
            MessageBusData message;

            try
            {
                // Body is an array segment, so only its offset and count are decoded, not the
                // whole backing array.
                string data = Encoding.UTF8.GetString(eventData.Body.Array, eventData.Body.Offset, eventData.Body.Count);
                message = _serializer.Deserialize<MessageBusData>(data);
            }
            catch (Exception ex)
            {
                _logger.LogWarning(ex, "OnMessageAsync({0}) Error deserializing messsage: {1}", eventData.SystemProperties.SequenceNumber, ex.Message);
                // Skips only the bad event; the rest of the batch is still delivered.
                continue;
            }

            await SendMessageToSubscribersAsync(message, _serializer).ConfigureAwait(false);
        }

        await Task.CompletedTask.ConfigureAwait(false);
    }

	public Task ProcessErrorAsync(Exception error)
    {
        // The error is only logged and the task completes normally.
        _logger.LogError($"Error on Partition: {partition}, Error: {error.Message}");

        return Task.CompletedTask;
    }
}
