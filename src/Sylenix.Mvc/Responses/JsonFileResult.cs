/*
 * Sends an object as a JSON file download. ExecuteResult sets the JSON content type and, when a
 * file name is given, an attachment Content-Disposition header. WriteObject then serializes the
 * object with default Json.NET settings straight into the response body as UTF-8.
 */
using System.Text;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Net.Http.Headers;
using Newtonsoft.Json;
using System.IO;
using System.Runtime.Serialization.Formatters;

namespace Sylenix.Mvc.Responses
{
    //For when we want to return a json file attachment
    public class JsonFileResult : ActionResult
    {
        public JsonFileResult(object data, string fileName)
        {
            Data = data;
            FileName = fileName;
        }

        public object Data { get; private set; }
        public string FileName { get; private set; }
        public override void ExecuteResult(ActionContext context)
        {
            var response = context.HttpContext.Response;
            response.ContentType = "application/json";

            if (!string.IsNullOrEmpty(FileName))
            {
                ContentDispositionHeaderValue disposition = new ContentDispositionHeaderValue("attachment");
                disposition.SetHttpFileName(FileName);
                context.HttpContext.Response.Headers[HeaderNames.ContentDisposition] = disposition.ToString();
            }

            WriteObject(response.Body);
        }

        private void WriteObject(Stream stream)
        {
            var serializer = JsonSerializer.Create();
            // Leaving the using blocks flushes both writers, which pushes the serialized text into
            // the body.
            using (var sw = new StreamWriter(stream, Encoding.UTF8))
            using (JsonTextWriter jsonWriter = new JsonTextWriter(sw))
            {
                serializer.Serialize(jsonWriter, Data);
            }
        }
    }
}
