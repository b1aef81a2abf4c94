/*
 * Groups an endpoint with count and oldest/newest summaries for its outbound, alarmed and failed
 * queues, any of which may be null.
 */
using Sylenix.CS.Attributes;
using QualaNor.Core.DbModels.Abstract;
using Endpoint = QualaNor.Core.DbModels.Abstract.Endpoint;

namespace QualaNor.Modules.Enterprise.Controllers;

[JSViewModel]
public class EndpointOverviewViewModel
{
    public Endpoint? Endpoint { get; set; }
    public QueueInfo? OutboundQueueInfo { get; set; }
    public QueueInfo? AlarmedQueueInfo { get; set; }
    public QueueInfo? FailedQueueInfo { get; set; }
}
