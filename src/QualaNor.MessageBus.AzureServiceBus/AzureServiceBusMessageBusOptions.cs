/*
 * Settings for the Event Hubs bus: connection string, subscription name and partition id, which
 * defaults to "1".
 */
using Foundatio.Messaging;
namespace QualaNor.MessageBus.AzureServiceBus;

public class AzureServiceBusMessageBusOptions : MessageBusOptionsBase
{
	public string ConnectionString { get; set; }

	public string SubscriptionName { get; set; }

	public string Partition { get; set; } = "1";
}
