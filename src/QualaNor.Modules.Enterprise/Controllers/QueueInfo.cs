/*
 * Summarizes a queue as its item count plus its oldest and newest outbound items, either possibly
 * null.
 */
using Sylenix.CS.Attributes;
using QualaNor.Core.Handlers;

namespace QualaNor.Modules.Enterprise.Controllers;

[JSViewModel]
public class QueueInfo
{
    public int Count { get; set; }
    public OutboundQueueItem? Oldest { get; set; }
    public OutboundQueueItem? Newest { get; set; }
}
