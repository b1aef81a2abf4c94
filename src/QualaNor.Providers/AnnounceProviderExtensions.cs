/*
 * Runs each raw payload through the provider's payload deserializer and gathers every resulting
 * measurement into one list, in payload order.
 */
using QualaNor.Providers.Abstractions;
using System.Collections.Generic;

namespace QualaNor.Providers
{
	public static class AnnounceProviderExtensions
	{
		public static IReadOnlyCollection<Measurement> DeserializeAll(this AnnounceProvider provider, IEnumerable<byte[]> payloads)
		{
			var measurements = new List<Measurement>();
			foreach (var payload in payloads)
			{
				var message = provider.DeserializePayload(payload);
				// Payloads that deserialize to null are skipped instead of failing the batch.
				if (null != message)
					measurements.AddRange(message.Measurements);
			}
			return measurements;
		}
	}
}
