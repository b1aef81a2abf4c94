/*
 * Streams one object as an application/json request body, serialized by Json.NET directly onto the
 * transport stream.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;

using Sylenix.CS;

using Newtonsoft.Json;

namespace QualaNor.TableStorage.Azure.Internal
{
    internal sealed class JsonContent : HttpContent
    {
        public JsonContent(object serializationTarget)
        {
            SerializationTarget = serializationTarget;
            Headers.ContentType = new MediaTypeHeaderValue("application/json");
        }

        private object SerializationTarget { get; }

        protected override async Task SerializeToStreamAsync(Stream stream, TransportContext context)
        {
            await Task.Yield();

            // Writes UTF-8 without a byte order mark. leaveOpen keeps the transport stream open
            // after the writers are disposed, and disposal still flushes the JSON.
            using (var writer = new StreamWriter(stream, new UTF8Encoding(false), 4096, true))
            using (var jsonWriter = new JsonTextWriter(writer))
            {
                var serializer = new JsonSerializer();
                serializer.Serialize(jsonWriter, SerializationTarget);

                return;
            }
        }

        protected override bool TryComputeLength(out long length)
        {
            // The length stays unknown because the body exists only while it is being streamed.
            length = -1;
            return false;
        }
    }
}
