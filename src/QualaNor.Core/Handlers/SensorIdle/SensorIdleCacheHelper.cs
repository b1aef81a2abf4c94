/*
 * Binds the distributed in-memory cache base class to measurement packets and passes the message
 * bus straight through to it.
 */
using Foundatio.Messaging;
using QualaNor.Core.Classes.CachePolicy;
using QualaNor.TableStorage;

namespace QualaNor.Core.Handlers.SensorIdle
{
	public class SensorIdleCacheHelper : DistributedMemoryCacheClient<MeasurementPacket>
	{
		public SensorIdleCacheHelper(IMessageBus messageBus) : base(messageBus) { }
	}
}
