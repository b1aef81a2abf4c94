/*
 * HTTP content that serializes an object to JSON with a default Newtonsoft serializer when the
 * body is written. It sets the Content-Type to application/json and reports no length up front.
 */
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace QualaNor.Client.Shared.Http
{
	public class JsonContent : HttpContent
	{
		public JsonContent(object serializationTarget)
		{
			SerializationTarget = serializationTarget;
			Headers.ContentType = new MediaTypeHeaderValue("application/json");
		}

		public object SerializationTarget { get; }

		protected override async Task SerializeToStreamAsync(Stream stream, TransportContext context)
		{
			await Task.Yield();

			// UTF-8 writer with a 4096-character buffer, left open on the stream. Disposing the
			// writers flushes the buffered text before the method returns.
			using (StreamWriter swriter = new StreamWriter(stream, Encoding.UTF8, 4096, true))
			using (JsonTextWriter writer = new JsonTextWriter(swriter))
			{
				var serializer = new JsonSerializer();
				serializer.Serialize(writer, SerializationTarget);
			}
		}

		protected override bool TryComputeLength(out long length)
		{
			length = -1;
			return false;
		}
	}
}
