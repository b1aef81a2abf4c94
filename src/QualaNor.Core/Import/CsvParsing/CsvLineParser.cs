/*
 * Splits one CSV text line into unescaped field values, and joins values back into an escaped
 * line, using one shared CsvValueEscaper for both. ParseLine walks the line from left to right. It
 * cuts a quoted field at its closing quote, which GetIndexOfFirstSingleQuote finds by skipping
 * doubled quotes, and an unquoted field at the next comma. Only after all raw pieces are collected
 * does it unescape them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Sylenix.Linq;

namespace QualaNor.Core.Import.CsvParsing;

public class CsvLineParser
{
    private readonly CsvValueEscaper valueEscaper = new CsvValueEscaper();

    public string UnparseLine(string[] strValues) =>
        strValues.Select(valueEscaper.Escape).StringJoin(",");

    /// <summary>
    /// Parse and unescape a CSV text line
    /// </summary>
    public string[] ParseLine(string line)
    {
        var values = new List<string>();
        string remainingLine = line;

        // An empty line yields an empty array. A trailing comma uses up the last field and empties
        // the line, so that final empty field is added back after the loop.
        while (remainingLine != string.Empty)
        {
            string value;

            if (remainingLine.StartsWith("\""))
            {
                var endIndex = GetIndexOfFirstSingleQuote(remainingLine, 1);

                if (endIndex == -1)
                {
                    throw new NotSupportedException(
                        "Unable to parse the following line: " + line);
                }

                // The quotes stay in the value for Unescape to handle. The closing quote and the
                // character after it, taken as the separator, are dropped: `"a""b",c` gives the
                // value `"a""b"` and leaves "c".
                value = remainingLine.Substring(0, endIndex + 1);
                remainingLine =
                    remainingLine.Length >= (endIndex + 2) ?
                    remainingLine.Substring(endIndex + 2) : string.Empty;
            }
            else if (remainingLine.Contains(","))
            {
                var seperator_index = remainingLine.IndexOf(",");
                value = remainingLine.Substring(0, seperator_index);
                remainingLine = remainingLine.Substring(seperator_index + 1);
            }
            else
            {
                value = remainingLine;
                remainingLine = string.Empty;
            }

            values.Add(value);
        }

        if (line.EndsWith(','))
        {
            values.Add(string.Empty);
        }

        var parsedValues = values.Select(valueEscaper.Unescape).ToArray();

        return parsedValues;
    }

    /// <summary>
    /// Look for an unescaped single quote return its index.
    /// </summary>
    private static int GetIndexOfFirstSingleQuote(string input, int startIndex = 0)
    {
        var relativeIndex = input.Substring(startIndex).IndexOf("\"");

        if (relativeIndex == -1)
        {
            return -1;
        }

        var index = relativeIndex + startIndex;
        // Past the end of the string, ElementAtOrDefault yields '\0', so a quote that ends the
        // string counts as unescaped.
        var nextChar = input.ElementAtOrDefault(index + 1);

        if (nextChar == '"')
        {
            //it appears the whole value is quoted an a single quote that comes
            //up is an escaped one.
            return GetIndexOfFirstSingleQuote(input, index + 2);
        }

        return index;
    }
}
