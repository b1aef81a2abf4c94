/*
 * Reads typed items from a CSV stream whose columns are the public non-Guid properties of TItem.
 * The constructor fixes that property list and builds the expected header text from the
 * properties' display names. Read checks the first line against that header and splits each later
 * line with CsvLineParser. It then converts each value with CsvValueConverter to the type of the
 * property at the same position and yields one new item per line, so header order and value order
 * both come from the same array.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Sylenix;
using Sylenix.Reflection;

namespace QualaNor.Core.Import.CsvParsing
{
    /// <summary>
    /// A custom implemented, slow and read only CSV Encoder/Decoder
    /// </summary>
    /// <typeparam name="TItem"></typeparam>
    public class CsvParser<TItem> where TItem : class, new()
    {
        public CsvParser()
        {
            // Columns map to these properties by index, so this array's order is the order of both
            // the header and every data row.
            csvProperties = typeof(TItem)
                                .GetProperties()
                                .Where(m => m.PropertyType != typeof(Guid))
                                .ToArray();

            var csvHeader = csvProperties
                                .Select(m => m.GetDisplayName())
                                .ToArray();

            // lineParser is set by a field initializer, which runs before this constructor body,
            // so it is already available here.
            HeaderRow = this.lineParser.UnparseLine(csvHeader);
        }

        public string HeaderRow { get; }

        /// <summary>
        /// Runs lazily as an iterator, so nothing is read until the result is enumerated. Disposing
        /// the StreamReader when enumeration ends also closes the given stream.
        /// </summary>
        public IEnumerable<TItem> Read(Stream csvStream)
        {
            using (var reader = new StreamReader(csvStream))
            {
                var lineIndex = 0;

                while(reader.Peek() >= 0)
                {
                    var line = reader.ReadLine();

                    if(lineIndex != 0)
                    {
                        var values = lineParser.ParseLine(line);

                        // A blank line parses to zero values, so it fails this check unless TItem
                        // has no CSV properties.
                        if(values.Length != csvProperties.Length)
                        {
                            throw new InvalidDataException(
                                Resources.LocalizedText
                                         .CsvParser_Exception_LineDoesNotContainExpectedNumberOfValues
                            );
                        }
                        else if (values.Any(m => !string.IsNullOrEmpty(m)))
                        {
                            // Reached only when at least one value is non-empty. A line such as
                            // ",," for three properties is skipped without creating an item.
                            var item = new TItem();
                            for (int valueIndex = 0; valueIndex < values.Length; valueIndex++)
                            {
                                var stringValue = values[valueIndex];
                                var property = csvProperties[valueIndex];

                                if (!valueConverter.TryConvertValue(
                                        stringValue,
                                        property.PropertyType,
                                        out var convertedValue
                                    )
                                )
                                {
                                    throw new InvalidCastException(
                                        string.Format(
                                            Resources.LocalizedText
                                                     .CsvParser_Exception_InvalidCast,
                                            stringValue,
                                            property.GetDisplayName()
                                        )
                                    );
                                }

                                property.SetValue(item, convertedValue);
                            }

                            yield return item;
                        }
                    }
                    else
                    {
                        // The first line must equal HeaderRow character for character, including
                        // the display names and any escaping UnparseLine applied.
                        if (line != HeaderRow)
                        {
                            throw new InvalidDataException(
                                string.Format(
                                    Resources.LocalizedText
                                             .CsvParser_Exception_IncorrectFileHeader,
                                    typeof(TItem).GetDisplayName()
                                )
                            );
                        }
                    }

                    // Every line is counted, skipped ones included, so only the very first line is
                    // treated as the header.
                    lineIndex++;
                }
            }
        }

        readonly PropertyInfo[] csvProperties;

        readonly CsvValueConverter valueConverter = new CsvValueConverter();

        readonly CsvLineParser lineParser = new CsvLineParser();
    }
}
