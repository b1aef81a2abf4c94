/*
 * HTTP content that writes an object as BSON with a default Newtonsoft serializer at the moment
 * the body is sent. It sets the Content-Type to application/bson.
 */
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Bson;

namespace QualaNor.Client.Shared.Http
{
	public class BsonContent : HttpContent
	{
		public BsonContent(object serializationTarget)
		{
			SerializationTarget = serializationTarget;
			Headers.ContentType = new MediaTypeHeaderValue("application/bson");
		}

		public object SerializationTarget { get; }

		protected override async Task SerializeToStreamAsync(Stream stream, TransportContext context)
		{
			// Yields first so the synchronous serialization runs after control has gone back to
			// the caller.
			await Task.Yield();

			// The BinaryWriter is opened with leaveOpen, so disposing both writers flushes the
			// output but keeps HttpClient's stream open.
			using (BinaryWriter bwriter = new BinaryWriter(stream, Encoding.UTF8, true))
			using (BsonDataWriter writer = new BsonDataWriter(bwriter))
			{
				var serializer = new JsonSerializer();
				serializer.Serialize(writer, SerializationTarget);
			}
		}

		protected override bool TryComputeLength(out long length)
		{
			// Returning false with -1 tells HttpClient the length is unknown ahead of sending.
			length = -1;
			return false;
		}
	}
}
