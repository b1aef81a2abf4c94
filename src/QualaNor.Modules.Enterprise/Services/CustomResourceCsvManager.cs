/*
 * Converts custom resources to and from a two-column CSV of key and value, using the display names
 * of the import model's properties as the header. Export writes a header row and one escaped row
 * per resource, then returns the text as UTF-8 bytes. Import reads records lazily, joining
 * physical lines while a quote is open, and checks the header. It then compares each row with the
 * default resource values: a row equal to its default removes any stored override, and any other
 * row adds or updates a CustomResource, saving after each change. Errors in a single row are
 * collected as failures, and the remaining rows are still imported.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using Sylenix.Reflection;
using QualaNor.Client.Shared.Helpers;
using QualaNor.Core.Database;
using QualaNor.Core.DbModels;
using QualaNor.DataIntegration.Net.Responses;
using QualaNor.Modules.Enterprise.Models;

namespace QualaNor.Modules.Enterprise.Services
{
    public class CustomResourceCsvManager
    {
        private readonly CoreDbContext db;

        /// <summary>
        /// These expression-bodied properties are recomputed by reflection on every access. Export
        /// and the import header check both use them, so the two always agree on the header text.
        /// </summary>
        private static string KEY_COLUMN_HEADER => typeof(CustomResourceImportModel).GetProperty(nameof(CustomResourceImportModel.Key))!.GetDisplayName();
        private static string VALUE_COLUMN_HEADER => typeof(CustomResourceImportModel).GetProperty(nameof(CustomResourceImportModel.Value))!.GetDisplayName();

        public CustomResourceCsvManager(CoreDbContext db)
        {
            this.db = db;
        }

        public byte[] Export(IEnumerable<CustomResourceImportModel> customResources)
        {
            var lines = new List<string>
            {
                ToCsvLine(KEY_COLUMN_HEADER, VALUE_COLUMN_HEADER)
            };

            // A null key or value is written as an empty field, never as a missing one.
            lines.AddRange(customResources.Select(m => ToCsvLine(m.Key ?? string.Empty, m.Value ?? string.Empty)));

            // Rows are joined with Environment.NewLine and there is no trailing newline; GetBytes
            // writes no byte-order mark.
            return Encoding.UTF8.GetBytes(string.Join(Environment.NewLine, lines));
        }

        public ImportResponse Import(Stream stream)
        {
            // ToArray drains the reader before any row is saved, so a bad header, a wrong column
            // count or an unterminated quote throws out of Import with nothing changed.
            var imports = ReadCustomResourceImports(stream).ToArray();
            var defaultResourceValues = CustomResourceManager.GetDefaultResourceValues();
            var response = new ImportResponse();

            for (var index = 0; index < imports.Length; index++)
            {
                var import = imports[index];

                try
                {
                    if (string.IsNullOrWhiteSpace(import.Key))
                        throw new ArgumentException("The resource key is required.");

                    if (!defaultResourceValues.TryGetValue(import.Key, out var defaultValue))
                        throw new KeyNotFoundException($"Unable to find a default resource for the key '{import.Key}'.");

                    var value = import.Value ?? string.Empty;
                    var normalizedDefaultValue = defaultValue ?? string.Empty;
                    // Each change is saved before the next row runs. A later row with the same key
                    // therefore finds the record an earlier row added and updates it.
                    var currentResource = db.CustomResources.FirstOrDefault(m => m.Key == import.Key);

                    // A value that equals its default needs no override. Deleting an existing
                    // override counts as an update; with no override stored, nothing is counted.
                    if (string.Equals(value, normalizedDefaultValue, StringComparison.Ordinal))
                    {
                        if (currentResource is not null)
                        {
                            db.CustomResources.Remove(currentResource);
                            db.SaveChanges();

                            response.UpdatedCount++;
                        }

                        continue;
                    }

                    var resource = new CustomResource
                    {
                        Key = import.Key,
                        Value = value
                    };

                    // Validation runs before both the add and the update paths, and any exception
                    // it throws becomes a failure for this row.
                    resource.Validate();

                    if (currentResource is null)
                    {
                        db.CustomResources.Add(resource);
                        db.SaveChanges();

                        response.AddedCount++;

                        continue;
                    }

                    // An unchanged value is skipped without saving and is not counted.
                    if (string.Equals(currentResource.Value ?? string.Empty, value, StringComparison.Ordinal))
                        continue;

                    currentResource.Value = value;
                    db.SaveChanges();

                    response.UpdatedCount++;
                }
                catch (Exception ex)
                {
                    // Index counts only data rows in the imports array, excluding the header and
                    // skipped blank lines, so it is not the file's line number.
                    response.Failures.Add(new ImportFailureResponse
                    {
                        ImportId = Guid.Empty,
                        Index = index,
                        Reason = ex.Message
                    });
                }
            }

            return response;
        }

        static IEnumerable<CustomResourceImportModel> ReadCustomResourceImports(Stream stream)
        {
            // Disposing the reader also disposes the caller's stream once enumeration ends.
            using var reader = new StreamReader(stream);

            string? record;
            var lineIndex = 0;

            while (TryReadCsvRecord(reader, out record))
            {
                var values = ParseCsvLine(record!);

                // The first record is always treated as the header, whatever it contains.
                if (lineIndex == 0)
                {
                    var headerValues = values.Select(NormalizeHeaderValue).ToArray();

                    if (headerValues.Length != 2 || headerValues[0] != KEY_COLUMN_HEADER || headerValues[1] != VALUE_COLUMN_HEADER)
                        throw new InvalidDataException("Incorrect file header. This file does not contain custom resources.");
                }
                else if (values.Any(m => !string.IsNullOrEmpty(m)))
                {
                    if (values.Length != 2)
                        throw new InvalidDataException("The line does not contain the expected number of values.");

                    yield return new CustomResourceImportModel
                    {
                        Key = values[0],
                        Value = values[1]
                    };
                }

                lineIndex++;
            }
        }

        /// <summary>
        /// Tracks quote state across physical lines and keeps appending lines until the quotes
        /// balance. For example, the lines "a and b",c become one record with Environment.NewLine
        /// between them, whatever line break the file used.
        /// </summary>
        static bool TryReadCsvRecord(StreamReader reader, out string? record)
        {
            var builder = new StringBuilder();
            var inQuotedValue = false;

            while (reader.Peek() >= 0)
            {
                var line = reader.ReadLine() ?? string.Empty;

                if (builder.Length > 0)
                    builder.Append(Environment.NewLine);

                builder.Append(line);

                for (var index = 0; index < line.Length; index++)
                {
                    if (line[index] != '"')
                        continue;

                    // A doubled quote inside a quoted value is an escaped quote, so it must not
                    // toggle the state.
                    if (inQuotedValue && index + 1 < line.Length && line[index + 1] == '"')
                    {
                        index++;

                        continue;
                    }

                    inQuotedValue = !inQuotedValue;
                }

                if (!inQuotedValue)
                {
                    record = builder.ToString();

                    return true;
                }
            }

            // Reaching the end of the stream with text still buffered means a quote was never
            // closed.
            if (builder.Length > 0)
                throw new InvalidDataException("The CSV file contains an unterminated quoted value.");

            record = null;

            return false;
        }

        /// <summary>
        /// Splits on commas outside quotes and drops the enclosing quotes. For example, "a,b",c
        /// gives a,b and c, and "say ""hi""" gives say "hi".
        /// </summary>
        static string[] ParseCsvLine(string line)
        {
            var values = new List<string>();
            var value = new StringBuilder();
            var inQuotedValue = false;

            for (var index = 0; index < line.Length; index++)
            {
                var currentChar = line[index];

                if (currentChar == '"')
                {
                    if (inQuotedValue && index + 1 < line.Length && line[index + 1] == '"')
                    {
                        value.Append('"');
                        index++;

                        continue;
                    }

                    inQuotedValue = !inQuotedValue;

                    continue;
                }

                if (currentChar == ',' && !inQuotedValue)
                {
                    values.Add(value.ToString());
                    value.Clear();

                    continue;
                }

                value.Append(currentChar);
            }

            // The last value is always added, so an empty line yields one empty value and a
            // trailing comma yields a trailing empty value.
            values.Add(value.ToString());

            return [.. values];
        }

        static string NormalizeHeaderValue(string? value)
        {
            // Strips a byte-order mark that another tool may have saved with the file, then
            // surrounding whitespace and stray quotes.
            return (value ?? string.Empty).Replace("\uFEFF", string.Empty).Trim().Trim('"');
        }

        static string ToCsvLine(params string[] values)
        {
            return string.Join(",", values.Select(EscapeCsvValue));
        }

        /// <summary>
        /// Quotes are doubled first and then the value is wrapped if it needs it. For example, a"b
        /// becomes "a""b", while plain text stays unquoted.
        /// </summary>
        static string EscapeCsvValue(string value)
        {
            var escapedValue = value ?? string.Empty;
            escapedValue = escapedValue.Replace("\"", "\"\"");

            if (escapedValue.Contains(',') || escapedValue.Contains('"') || escapedValue.Contains('\r') || escapedValue.Contains('\n'))
                escapedValue = $"\"{escapedValue}\"";

            return escapedValue;
        }
    }
}
