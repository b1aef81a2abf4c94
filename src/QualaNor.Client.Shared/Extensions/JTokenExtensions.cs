/*
 * Flattens a JSON token tree into a dictionary from each leaf's JSON path to its value as an
 * invariant-culture string, recursing through the children and merging their results.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;

namespace QualaNor.Client.Shared.Extensions
{
    public static class JTokenExtensions
    {
        /// <summary>
        /// Converts a JToken into a list of key/value pairs, where the key is the JSON path and the value is the respective data value.
        /// </summary>
        public static IDictionary<string, string> ToKeyValue(this JToken token)
        {
            // A null token yields null, as do null leaves and empty containers, whose HasValues is
            // false and which are not JValues; parents drop these results.
            if (token == null) { return null; }

            IDictionary<string, string> dictionary = null;
            if (token.HasValues)
            {
                dictionary = new Dictionary<string, string>();
                // Example: {"a":{"b":1,"c":null}} gives one entry, "a.b" → "1", because the null
                // leaf at a.c returns null and is skipped.
                foreach (var child in token.Children().ToList())
                {
                    var childValues = child.ToKeyValue();
                    if (childValues != null)
                    {
                        // Each child's pairs are merged into a freshly built dictionary, since
                        // leaf paths are full JSON paths from the root.
                        dictionary = dictionary.Concat(childValues).ToDictionary(k => k.Key, v => v.Value);
                    }
                }
            }
            else
            {
                var jValue = token as JValue;
                if (jValue?.Value == null) { return null; }

                // Dates are written in the round-trip "o" format so that their time zone and
                // fractional seconds survive; other values use invariant formatting.
                var value = jValue?.Type == JTokenType.Date ?
                    jValue?.ToString("o", System.Globalization.CultureInfo.InvariantCulture) :
                    jValue?.ToString(System.Globalization.CultureInfo.InvariantCulture);
                dictionary = new Dictionary<string, string>
                {
                    { token.Path, value }
                };
            }

            return dictionary;
        }
    }
}
