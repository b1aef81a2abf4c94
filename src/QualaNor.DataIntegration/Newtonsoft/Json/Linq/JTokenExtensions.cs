using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Newtonsoft.Json.Linq
{
  public static class JTokenExtensions
  {
    /// <summary>
    /// Flattens the JSON token into a dictionary of path/value pairs.
    /// Objects and arrays are processed recursively; leaf values are written as
    /// invariant-culture strings, dates in round-trip ("o") format.
    /// </summary>
    /// <param name="token">The JSON token to convert. Can be null.</param>
    /// <returns>
    /// A dictionary containing key-value pairs where:
    /// - Keys are the JSON paths of the leaf tokens (e.g., "Company.Name", "Items[0]")
    /// - Values are the leaf values as strings
    /// Returns null when token is null or is a leaf with a null value.
    /// Leaves with null values are left out of the result.
    /// </returns>
    /// <example>
    /// <code>
    /// var json = @"{ ""Company"": { ""Name"": ""Example Ltd"", ""Id"": 42, ""Active"": true } }";
    /// var obj = JObject.Parse(json);
    /// var dict = obj.ToKeyValue();
    /// // Results in:
    /// // dict["Company.Name"] = "Example Ltd"
    /// // dict["Company.Id"] = "42"
    /// // dict["Company.Active"] = "True"
    /// </code>
    /// </example>
    public static IDictionary<string, string> ToKeyValue(this JToken token)
    {
      if (token == null)
      {
        return null;
      }
      // Empty objects and arrays have no values and fall through to the leaf branch, where they
      // return null, so they add no key.
      if (token.HasValues)
      {
        var contentData = new Dictionary<string, string>();
        foreach (var child in token.Children().ToList())
        {
          var childContent = child.ToKeyValue();
          if (childContent != null)
          {
            // Concat followed by ToDictionary throws on a duplicate key, and the dictionary is
            // rebuilt for every child. Leaf paths are unique within one token, so keys do not
            // collide here.
            contentData = contentData.Concat(childContent)
                           .ToDictionary(k => k.Key, v => v.Value);
          }
        }
        return contentData;
      }
      else
      {
        string value;
        var jValue = token as JValue;
        // A JSON null, or a token that is not a JValue, gives null, and the caller then leaves
        // that path out.
        if (jValue?.Value == null) return null;
        if (jValue?.Type == JTokenType.Date)
        {
          // Dates are written in round-trip form so the text does not depend on the current
          // culture.
          value = jValue?.ToString("o", CultureInfo.InvariantCulture);
        }
        else
        {
          value = jValue?.ToString(CultureInfo.InvariantCulture);
        }

        return new Dictionary<string, string> { { token.Path, value } };
      }
    }
  }
}
