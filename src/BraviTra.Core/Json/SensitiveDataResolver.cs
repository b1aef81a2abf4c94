/*
 * Makes every property marked with SensitiveDataAttribute serialize as the fixed placeholder text,
 * by swapping in a value provider that returns that text.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using BraviTra.Core.Json.Attributes;
using System.Reflection;

namespace BraviTra.Core.Json;

public class SensitiveDataResolver : DefaultContractResolver
{
    private const string SENSITIVE_DATA_REPLACEMENT = "<SENSITIVE_DATA>";

    protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
    {
        var property = base.CreateProperty(member, memberSerialization);

        // Only PropertyInfo members are checked, so fields keep their normal provider. The
        // serializer then reads the placeholder instead of the real value.
        if (member is PropertyInfo &&
            Attribute.IsDefined((PropertyInfo)member, typeof(SensitiveDataAttribute)))
        {
            property.ValueProvider = new StringValueProvider(SENSITIVE_DATA_REPLACEMENT);
        }

        return property;
    }
}
