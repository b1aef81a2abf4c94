using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;

using Newtonsoft.Json.Linq;

namespace Newtonsoft.Json.Linq
{
	public static class JTokenExtensions
	{
		/// <summary>
		/// Converts a JSON document to a key value pair dictionary in which the key is the JSON path and the value is the raw JSON for each elementary value.  Aggregates (i.e. JSON objects and arrays) are expanded.
		/// </summary>
		/// <param name="token">The JSON token to convert into a dictionary</param>
		/// <returns>Raw JSON keyed on its full path</returns>
		public static IDictionary<string, string> ToKeyValue(this JToken token)
		{
			// A null token yields null rather than an empty dictionary, and callers recursing into
			// children skip such results.
			if (token == null)
			{
				return null;
			}

			if (token.HasValues)
			{
				var contents = new Dictionary<string, string>();
				foreach (var child in token.Children().ToList())
				{
					var childContents = child.ToKeyValue();
					if (childContents != null)
					{
						// ToDictionary throws on duplicate keys. Sibling paths within one document
						// are distinct, so merging child results never collides.
						contents = contents.Concat(childContents)
							.ToDictionary(k => k.Key, v => v.Value);
					}
				}

				return contents;
			}

			var value = token as JValue;
			// JSON null values and empty containers produce no entry at all, so they are absent
			// from the flattened output.
			if (value?.Value == null)
			{
				return null;
			}

			// Format DateTimes in "o" format to get the full ISO 8601 date time format.
			var jsonString = value.Type == JTokenType.Date ? value.ToString("o", System.Globalization.CultureInfo.InvariantCulture) :
				value.ToString(System.Globalization.CultureInfo.InvariantCulture);

			// For {"a":{"b":[1,2]}} this yields "a.b[0]"→"1" and "a.b[1]"→"2".
			return new Dictionary<string, string> { { token.Path, jsonString } };
		}
	}
}
