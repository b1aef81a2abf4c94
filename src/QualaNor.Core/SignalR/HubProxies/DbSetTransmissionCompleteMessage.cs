/*
 * Tells the host one processor's client changes are fully sent.
 */
using System;

namespace QualaNor.Core.SignalR.HubProxies;
public class DbSetTransmissionCompleteMessage
{
	public Guid SyncSessionId { get; set; }

	public string SyncProcessorFullName { get; set; } = null!;
}
