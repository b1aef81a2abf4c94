/*
 * Returns JSON serialized with Json.NET. Each constructor leads to the last one, which stores the
 * data and content type and creates fresh JsonSerializerSettings. Both execute methods fall back
 * to application/json and write nothing for a null value. They apply Formatting, which defaults to
 * no indentation.
 */
#region

using Microsoft.AspNetCore.Mvc;
using Newtonsoft.Json;
using System;
using System.Text;
using Newtonsoft.Json.Serialization;
using System.Runtime.Serialization.Formatters;
using System.IO;
using System.Threading.Tasks;

#endregion

namespace Sylenix.Mvc.Responses
{
    public class JsonNetResult : JsonResult
    {
        public JsonNetResult() : this(null, null, null)
        {
        }

        public JsonNetResult(object data) : this(data, null, null)
        {
            // don't use Formatting
        }

        public JsonNetResult(object data, string contentType) : this(data, contentType, null)
        {
            // don't use Formatting
        }

        public JsonNetResult(object data, string contentType, Encoding encoding) : base(data)
        {
            SerializerSettings = new JsonSerializerSettings();
            ContentType = contentType;
        }

        public override void ExecuteResult(ActionContext context)
        {
            ArgumentNullException.ThrowIfNull(context);
            var response = context.HttpContext.Response;
            response.ContentType = ContentType ?? "application/json";
            if (Value != null)
            {
                using var writer = new JsonTextWriter(new StreamWriter(response.Body)) { Formatting = Formatting };
                // The cast succeeds for the settings created in the constructor; a
                // SerializerSettings of any other type would throw here.
                var serializer = JsonSerializer.Create((JsonSerializerSettings)SerializerSettings);
                serializer.Serialize(writer, Value);
            }
        }

        public override async Task ExecuteResultAsync(ActionContext context)
        {
            ArgumentNullException.ThrowIfNull(context);
            var response = context.HttpContext.Response;
            response.ContentType = ContentType ?? "application/json";
            if (Value != null)
            {
                // Serialization runs synchronously into memory, and leaveOpen keeps the buffer
                // usable after the writer is disposed so it can be rewound and copied to the body
                // asynchronously.
                using var buffer = new MemoryStream();
                using (var writer = new JsonTextWriter(new StreamWriter(buffer, new UTF8Encoding(false), 1024, true)) { Formatting = Formatting })
                {
                    JsonSerializer.Create((JsonSerializerSettings)SerializerSettings).Serialize(writer, Value);
                }
                // Without rewinding, CopyToAsync would start at the end of the buffer and copy
                // nothing.
                buffer.Position = 0;
                await buffer.CopyToAsync(response.Body);
            }
        }

        public Formatting Formatting { get; set; }
    }
}
