/*
 * Binds the distributed in-memory cache base class to sensor ids and passes the message bus
 * through to it.
 */
using Foundatio.Messaging;
using QualaNor.Core.Classes.CachePolicy;
using System;

namespace QualaNor.Core.Handlers.SensorState
{
	public class SensorStateCacheHelper : DistributedMemoryCacheClient<Guid>
	{
		public SensorStateCacheHelper(IMessageBus messageBus) : base(messageBus) { }
	}
}
