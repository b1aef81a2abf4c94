/*
 * Writes a dictionary of columns as a CSV download or as fixed-width text. Each key is a column
 * header, and each value sequence holds that column's cells in row order. ExecuteResult sets the
 * content type and an optional attachment name. WriteObject then streams the header row and the
 * data rows in UTF-8, with WriteValue quoting and padding each cell.
 */
using System.Text;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Net.Http.Headers;
using System.IO;
using System.Linq;
using System;
using System.Collections.Generic;

namespace Sylenix.Mvc.Responses
{
    public class CsvResult2 : ActionResult
    {
        public CsvResult2(Dictionary<string, IEnumerable<string>> data, string fileName, bool fixedWidth = false, bool hideHeaderRow = false)
        {
            // Fixed-width output uses no quoting at all, and no comma separator in that mode.
            QuotedIdentifier = fixedWidth ? "" : "\"";
            FixedWidth = fixedWidth;
            HideHeaderRow = hideHeaderRow;
            Data = data;
            FileName = fileName;
        }

        public Dictionary<string, IEnumerable<string>> Data { get; private set; }
        public string FileName { get; private set; }
        public bool HideHeaderRow { get; set; }
        public bool FixedWidth { get; set; }
        public string QuotedIdentifier { get; set; }

        public override void ExecuteResult(ActionContext context)
        {
            var response = context.HttpContext.Response;
            response.ContentType = "text/csv";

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
            StreamWriter writer = new StreamWriter(stream, Encoding.UTF8);
            // An empty dictionary writes nothing, not even a header row.
            if (Data.Count > 0)
            {
                // The data carries no field lengths, so a fixed-width column is as wide as its
                // widest value, header included.
                var widths = FixedWidth ? Data.ToDictionary(m => m.Key, m => m.Value.Select(v => v?.Length ?? 0).Append(m.Key.Length).Max()) : null;

                //first write the headers
                if (!HideHeaderRow)
                {
                    foreach (var item in Data.Keys)
                    {
                        // The first column is recognized by comparing key strings; commas are left
                        // out in fixed-width mode, where padding alone separates fields.
                        if (!FixedWidth && item != Data.Keys.First())
                            writer.Write(",");
                        WriteValue(writer, item, widths?[item]);
                    }
                    writer.WriteLine();
                }

                //now write the values
                int i = 0;
                // Rows continue while the first column yields a non-null value at index i, so its
                // length, or its first null cell, sets the row count; every other column is read
                // at the same index.
                while (Data.First().Value.ElementAtOrDefault(i) != null)
                {
                    foreach (var column in Data.Keys)
                    {
                        if (!FixedWidth && column != Data.Keys.First())
                            writer.Write(",");
                        var stringValue = Data[column].ElementAt(i);
                        WriteValue(writer, stringValue, widths?[column]);
                    }

                    writer.WriteLine();
                    i++;
                }
            }

            // Flush pushes the buffered text into the body; the writer is not disposed, so the
            // response stream stays open.
            writer.Flush();
        }

        private void WriteValue(TextWriter writer, string literal, int? fieldlength = null)
        {
            writer.Write(QuotedIdentifier);
            // Quotes inside a value are doubled, so a"b is written as "a""b"; with an empty quote
            // string nothing is escaped, and null becomes empty.
            var stringValue = string.IsNullOrEmpty(QuotedIdentifier) ? literal ?? string.Empty : (literal ?? string.Empty).Replace(QuotedIdentifier, QuotedIdentifier + QuotedIdentifier);
            if (FixedWidth && fieldlength != null)
            {
                //not very fun
                var outputValue = stringValue.Substring(0, Math.Min(stringValue.Length, fieldlength.Value)).PadRight(fieldlength.Value);
                writer.Write(outputValue);
            }
            else
                writer.Write(stringValue);
            writer.Write(QuotedIdentifier);
        }
    }
}
