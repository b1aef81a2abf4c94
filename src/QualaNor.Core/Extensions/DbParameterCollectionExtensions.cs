/*
 * Turns database command parameters into readable text for diagnostics: the collection method
 * formats each parameter with the single-parameter method and joins the lines, while the
 * single-parameter method picks a rendering from the value's null state and its DbType.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Globalization;
using Sylenix.CS.Universal.Converters;
using Sylenix.Linq;

namespace QualaNor.Core.Extensions;

public static class DbParameterCollectionExtensions
{
    public static string ToDiagnosticString(this DbParameterCollection parameters)
    {
        var list = new List<string>();

        if (parameters.Count == 0)
        {
            list.Add("<none>");
        }
        else
        {
            for (var i = 0; i < parameters.Count; i++)
            {
                var param = parameters[i];

                var value = param.ToDiagnosticString();
                // Each line shows the zero-based position, the name and the formatted value, e.g.
                // "[0] @p0 = NULL".
                list.Add($"[{i}] {param.ParameterName} = {value}");
            }
        }

        var enumerated = list.StringJoin(Environment.NewLine);

        return enumerated;
    }

    public static string ToDiagnosticString(this DbParameter parameter)
    {
        string value;
        // Both null and DBNull are written as NULL before DbType is checked, so the switch below
        // never sees a missing value.
        if (parameter.Value == null || parameter.Value == DBNull.Value)
        {
            value = "NULL";
        }
        else
        {
            switch (parameter.DbType)
            {
                case DbType.Binary:
                    var bytes = parameter.Value as byte[];
                    if (bytes != null)
                    {
                        // Any 16-byte array is shown in Guid form; the tripled braces in the
                        // format string produce one literal brace on each side of the Guid text.
                        if (bytes.Length == 16)
                        {
                            var guid = new Guid(bytes);
                            value = $"{{{guid}}}";
                        }
                        else
                        {
                            value = HexConverter.ToString(bytes);
                        }
                    }
                    else
                    {
                        // A Binary parameter whose value is not a byte array falls back to
                        // invariant conversion.
                        value = Convert.ToString(parameter.Value, CultureInfo.InvariantCulture);
                    }
                    break;

                case DbType.String:
                case DbType.StringFixedLength:
                    // The quotes make an empty string show as "" instead of nothing.
                    value = $"\"{parameter.Value}\"";
                    break;

                default:         
                    // Invariant culture keeps the text the same on every machine, e.g. 1.5 never
                    // becomes 1,5.
                    value = Convert.ToString(parameter.Value, CultureInfo.InvariantCulture);
                    break;
            }
        }

        return value;
    }
}
