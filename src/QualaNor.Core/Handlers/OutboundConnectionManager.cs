using System;

namespace QualaNor.Core.Handlers;

/// <summary>
/// Runs the forwarding of one outbound endpoint: its queue processor sends the queued
/// measurements until the manager is disposed.
/// </summary>
public sealed class OutboundConnectionManager : IDisposable
{
    public OutboundConnectionManager(OutboundQueueProcessor queueProcessor)
    {
        QueueProcessor = queueProcessor;
    }

    public OutboundQueueProcessor QueueProcessor { get; }

    public void Start() => QueueProcessor.StartProcessing();

    public void Dispose() => QueueProcessor.Dispose();
}
