/*
 * Sends a sequence of objects to the HTTP response as delimited CSV or as fixed-width text.
 * ExecuteResult sets the content type and an optional attachment file name, then WriteObject
 * streams one line per item to the response body. The columns come from the runtime type of the
 * first item, whose public properties are sorted with GetOrder and turned into CsvProperty
 * descriptors by CreateCsvProperty. The virtual hooks for the header, the field length and the
 * value text let a subclass change each column. WriteValue quotes, escapes, pads or cuts each
 * value, depending on QuotedIdentifier and FixedWidth.
 */
using Sylenix.Reflection;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Net.Http.Headers;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;


namespace Sylenix.Mvc.Responses
{
    public class CsvResult<T>(IEnumerable<T> data, string fileName, bool fixedWidth = false, bool hideHeaderRow = false) : ActionResult
    {
        public IEnumerable<T> Data { get; private set; } = data;
        public string FileName { get; private set; } = fileName;
        public bool HideHeaderRow { get; set; } = hideHeaderRow;
        public bool FixedWidth { get; set; } = fixedWidth;
        /// <summary>
        /// This is worked out from the constructor argument only, so setting FixedWidth later does
        /// not change it. The default is a double quote for delimited output and an empty string
        /// for fixed width, which turns quoting off.
        /// </summary>
        public string QuotedIdentifier { get; set; } = fixedWidth ? "" : "\"";

        #region Execute

        public override void ExecuteResult(ActionContext context)
        {
            // Every value in the body is formatted with this one culture.
            var cultureInfo = context.HttpContext.GetCultureInfo();

            var response = context.HttpContext.Response;
            response.ContentType = "text/csv";

            // With no file name, no Content-Disposition header is sent.
            if (!string.IsNullOrEmpty(FileName))
            {
                var disposition = new ContentDispositionHeaderValue("attachment");
                disposition.SetHttpFileName(FileName);
                context.HttpContext.Response.Headers[HeaderNames.ContentDisposition] = disposition.ToString();
            }

            WriteObject(response.Body, cultureInfo);
        }

        #endregion Execute


        void WriteObject(Stream stream, CultureInfo cultureInfo)
        {
            // If Data is null or empty, nothing is written, not even a header row, because the
            // header is written inside the loop on the first item.
            if (Data != null)
            {
                int count = 0;
                var properties = new List<CsvProperty<T>>();

                // StreamWriter with Encoding.UTF8 writes a byte order mark before the first row.
                // Disposing the writer also disposes the response body stream.
                using (var sw = new StreamWriter(stream, Encoding.UTF8))
                {
                    foreach (var item in Data)
                    {
                        // The columns are fixed from the first item. Each later item is read
                        // through the same PropertyInfo objects, so it must be of a type that has
                        // those properties.
                        if (count == 0)
                        {
                            if (item is null)
                            {
                                throw new InvalidOperationException("Cannot write CSV when the first item in the data is null as the properties cannot be determined.");
                            }

                            var type = item.GetType();
                            properties = GetProperties(type);

                            if (!HideHeaderRow)
                            {
                                foreach (var property in properties)
                                {
                                    // This comparison is by reference, so a comma goes before
                                    // every column except the first. Fixed-width output has no
                                    // separators at all.
                                    if (!FixedWidth && property != properties[0])
                                    {
                                        sw.Write(",");
                                    }
                                    // Header cells pass no length, so in fixed-width mode they are
                                    // not padded to the column width.
                                    WriteValue(sw, property.Header);
                                }

                                sw.WriteLine();
                            }
                        }

                        foreach (var property in properties)
                        {
                            if (!FixedWidth && property != properties[0])
                            {
                                sw.Write(",");
                            }
                            string literal = property.GetValueString(item, cultureInfo);
                            WriteValue(sw, literal, property.Length);
                        }

                        sw.WriteLine();
                        count++;
                    }
                }
            }
        }

        /// <summary>
        /// Null becomes empty, and each quote inside the value is doubled. For example, a"b becomes
        /// "a""b". In fixed-width mode with a length of 5, abcdefg becomes abcde and ab becomes
        /// "ab" followed by three spaces. A value with no length is written in full.
        /// </summary>
        void WriteValue(TextWriter writer, string literal, int? fieldlength = null)
        {
            writer.Write(this.QuotedIdentifier);

            string value = string.IsNullOrEmpty(this.QuotedIdentifier) ?
                (literal ?? string.Empty) :
                ((literal ?? string.Empty).Replace(this.QuotedIdentifier, this.QuotedIdentifier + this.QuotedIdentifier));

            if (!FixedWidth || !fieldlength.HasValue)
            {
                writer.Write(value);
            }
            else
            {
                string v = value.Substring(0, Math.Min(value.Length, fieldlength.Value)).PadRight(fieldlength.Value);
                writer.Write(v);
            }
            writer.Write(this.QuotedIdentifier);
        }

        /// <summary>
        /// The delegate captures this property, reads it by reflection and passes the value to
        /// GetDisplayString, so overrides of that hook apply to every row.
        /// </summary>
        CsvProperty<T> CreateCsvProperty(PropertyInfo property)
        {
            return new CsvProperty<T>
            {
                PropertyInfo = property,
                Header = GetHeaderDisplayString(property),
                Length = GetFieldLength(property),
                GetValueString = (o, cultureInfo) =>
                {
                    var value = property.GetValue(o);
                    var displayString = GetDisplayString(value, property, cultureInfo);
                    return displayString;
                }
            };
        }

        protected virtual List<CsvProperty<T>> GetProperties(Type firstRowType)
        {
            var properties = firstRowType.GetProperties()
                .OrderBy(m => m.GetOrder())
                .Select(m => CreateCsvProperty(m))
                .ToList();
            return properties;
        }

        /// <summary>
        /// Returns the MaxLengthAttribute length. A column without the attribute returns null and
        /// is written unpadded, even in fixed-width mode.
        /// </summary>
        protected virtual int? GetFieldLength(PropertyInfo property)
        {
            int? length = property.GetAttribute<MaxLengthAttribute>()?.Length;
            return length;
        }

        protected virtual string GetHeaderDisplayString(PropertyInfo property)
        {
            return property.GetDisplayName();
        }

        /// <summary>
        /// For example, a DisplayFormat of {0:N2} with 1234.5 in an en-US culture gives 1,234.50.
        /// With no attribute, {0} is used, and string.Format turns a null value into an empty
        /// string.
        /// </summary>
        protected virtual string GetDisplayString(object? value, PropertyInfo property, CultureInfo cultureInfo)
        {
            string? displayFormatString = property.GetAttribute<DisplayFormatAttribute>()?.DataFormatString;
            string literal = string.Format(cultureInfo, displayFormatString ?? "{0}", value!);
            return literal;
        }
    }

    /// <summary>
    /// Describes one output column. CreateCsvProperty always replaces the ToString default of
    /// GetValueString.
    /// </summary>
    public class CsvProperty<T>
    {
        public string Header { get; set; } = string.Empty;
        public int? Length { get; set; } = null;
        public Func<T, CultureInfo, string> GetValueString { get; set; } = (item, culture) => item?.ToString() ?? string.Empty;
        public PropertyInfo PropertyInfo { get; set; } = null!;
    }
}
