/*
 * Base type that gives every derived message a CorrelationId Guid.
 */
using System;

namespace QualaNor.Modules.SyncQueueing.Messages.Abstractions;

public abstract class SignalRMessage
{
    public Guid CorrelationId { get; set; }
}
