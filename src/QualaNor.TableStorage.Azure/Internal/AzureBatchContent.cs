/*
 * Wraps one object as an embedded HTTP PUT request, the form used as a part of a batch body.
 * SerializeToStreamAsync writes the request line and headers through AddBatchHeaders, then the
 * JSON of SerializationTarget, all through one UTF-8 writer over the transport stream. The content
 * headers mark the part as a raw HTTP message.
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
     public class AzureBatchContent : HttpContent
     {
          private const string CrLf = "\r\n";

          public AzureBatchContent(object serializationTarget, Uri postUri)
          {
               SerializationTarget = serializationTarget;
               PostUri = postUri;
               Headers.ContentType = new MediaTypeHeaderValue("application/http");
               Headers.Add("Content-Transfer-Encoding", "binary");
          }

          public Uri PostUri { get; private set; }
          public object SerializationTarget { get; private set; }

          protected override async Task SerializeToStreamAsync(Stream stream, TransportContext context)
          {
               // Makes the rest of the method continue asynchronously instead of running inline on
               // the caller.
               await Task.Yield();

               // There is no byte order mark, since it would come before the request line.
               // leaveOpen keeps the transport stream usable after the writer is disposed.
               using (var writer = new StreamWriter(stream, new UTF8Encoding(false), 4096, true))
               {
                    await AddBatchHeaders(writer, PostUri);

                    using (var jsonWriter = new JsonTextWriter(writer))
                    {
                         var serializer = new JsonSerializer();
                         serializer.Serialize(jsonWriter, SerializationTarget);

                         return;
                    }
               }
          }

          private async Task AddBatchHeaders(StreamWriter writer, Uri postUri)
          {
               await writer.WriteAsync("PUT " + postUri.AbsoluteUri + " HTTP/1.1" + CrLf);
               await writer.WriteAsync("Content-Type: application/json" + CrLf);
               await writer.WriteAsync("Accept: application/json;odata=nometadata" + CrLf);
               await writer.WriteAsync("Prefer: return-no-content" + CrLf);
               await writer.WriteAsync("DataServiceVersion: 3.0;" + CrLf);

               // The empty line ends the header block, so the JSON that follows is read as the
               // body.
               await writer.WriteAsync(CrLf);
          }

          protected override bool TryComputeLength(out long length)
          {
               // Returning false leaves the length unknown, so no Content-Length is taken from
               // this content.
               length = 0;
               return false;
          }
     }
}
