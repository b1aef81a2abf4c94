/*
 * Queue for the storage stage, behaving exactly as the DeferredTelemetryQueue it extends.
 */
namespace QualaNor.Core.Handlers.Telemetry
{
	public sealed class StorageTelemetryQueue : DeferredTelemetryQueue
	{
	}
}
