using Sylenix.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using BraviTra.Core.ViewModels.Server.CustomFields;
using QualaNor.SensorTypes.CustomFields.Abstractions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace BraviTra.Core.Net;


/// <summary>
/// For generic classes or interfaces with derived types this is used to deserialize to one of the
/// sub types.
/// </summary>
/// <typeparam name="T"></typeparam>
public class JsonDerivedTypeConverter<T> : JsonConverter
{
    private readonly HashSet<Type> derivedTypes;
    public JsonDerivedTypeConverter(params Type[] types)
    {
        this.derivedTypes = new HashSet<Type>(types);
    }

    /// <summary>
    /// Only non-abstract derived types whose contract is a JsonObjectContract are candidates; any
    /// other type is dropped before matching.
    /// </summary>
    private Newtonsoft.Json.Serialization.JsonObjectContract FindContract(JObject obj,
        JsonSerializer serializer)
    {
        var properties = obj.Properties();
        var contractTypes = derivedTypes
            .Where(m => !m.IsAbstract)
            .Select(type => new { Type = type, Contract = serializer.ContractResolver.ResolveContract(type) as Newtonsoft.Json.Serialization.JsonObjectContract })
            .Where(m => m.Contract != null).ToArray();

        //First look for $type to identify the type
        var types = contractTypes
            .Where(contractType =>
            {
                var found = false;
                // The Any overload with an out parameter is an extension from Sylenix.Linq, and
                // type holds the matched $type property.
                if (properties.Any(m => m.Name == "$type", out JProperty type))
                {
                    var objType = type.Value.ToString();
                    var parts = objType.Split(',').Select(m => m.Trim()).ToArray();
                    var assemblyName = contractType.Type.Assembly.GetName();

                    JsonDerivedTypeContractAttribute? attribute = contractType.Type.GetCustomAttribute<JsonDerivedTypeContractAttribute>();
                    // A JsonDerivedTypeContractAttribute names the server's type: its full name
                    // must equal the $type's, whichever assembly the server builds it into;
                    // otherwise $type must look like "Full.Type.Name, AssemblyName", and a
                    // $type with no comma makes parts[1] throw.
                    if (attribute != null)
                        found = attribute.TypeName.Split(',')[0] == parts[0];
                    else if (parts[0] == contractType.Type.FullName && parts[1] == assemblyName.Name)
                        found = true;
                }
                return found;
            })
            .Select(m => m.Contract);

        //if not found by $type then find by closets match
        if (!types.Any())
        {
            // The $-prefixed metadata keys are ignored so that $type or $id do not rule out every
            // contract.
            string[] propertyNames = properties
                .Select((JProperty p) => p.Name)
                .Where((string m) => !m.StartsWith("$"))
                .ToArray();
            // A contract stays only if every JSON property name resolves against it; of those, the
            // contracts with the most properties win, so a match that fits more fields beats a
            // smaller one.
            types = contractTypes
                .Select(contractType => contractType.Contract)
                .Where(contract => !propertyNames.Any((string n) => contract.Properties.GetClosestMatchProperty(n) == null, out string _))
                .GroupBy((Newtonsoft.Json.Serialization.JsonObjectContract contract) => contract.Properties.Count)
                .OrderByDescending((IGrouping<int, Newtonsoft.Json.Serialization.JsonObjectContract> group) => group.Key)
                .FirstOrDefault();
        }

        //if still no match then throw exception
        ArgumentException? exception;
        // Zero matches or two or more tied matches both throw an ArgumentException, so an
        // ambiguous payload never picks a type arbitrarily.
        if (types == null || !types.Any())
            exception = new (obj.ContainsKey("$type") ? $"Unable to find a JsonObjectContract for the type '{obj["$type"]}'." : "Unable to find a JsonObjectContract.", nameof(obj));
        else if (types.Count() > 1)
            exception = new( obj.ContainsKey("$type") ? $"More than one possible JsonObjectContract found the type '{obj["$type"]}'." : "More than one possible JsonObjectContract found.", nameof(obj));
        else
            return types.Single();

        throw exception;
    }

    public override bool CanConvert(Type objectType) => typeof(T).IsAssignableFrom(objectType);

    public override object? ReadJson(JsonReader reader, Type objectType, object? existingValue, JsonSerializer serializer)
    {
        if (reader.TokenType == JsonToken.Null)
            return null;

        JObject obj = JObject.Load(reader);
        var contract = FindContract(obj, serializer);
        if (contract == null)
            throw new JsonSerializationException("no contract found for " + obj.ToString());

        // A supplied instance is reused only if it fits the matched type; otherwise a fresh
        // instance is made by the contract's default creator, which needs a parameterless
        // constructor.
        if(existingValue == null || !contract.UnderlyingType.IsAssignableFrom(existingValue.GetType()))
            existingValue = contract.DefaultCreator();

        //copy all properties JObject json to T instance - recursion is pain and should be avoided
        using (var copyReader = obj.CreateReader())
            serializer.Populate(copyReader, existingValue);

        return existingValue;
    }

    public override bool CanWrite => true;

    public override void WriteJson(JsonWriter writer, object? value, JsonSerializer serializer)
    {
        var valueType = value.GetType();
        var attribute = valueType.GetCustomAttribute<JsonDerivedTypeContractAttribute>();
        // JToken.FromObject uses a default serializer, so the caller's settings and converters do
        // not apply to the nested properties.
        var obj = (JObject)JToken.FromObject(value);
        // The marker written is the server's type named by the attribute, in the assembly the server
        // builds it into (the one holding its CustomFieldValue), or just the short class name, which
        // fails the reader's "FullName, Assembly" check.
        obj.Add("$type", attribute != null ? attribute.TypeName.Split(',')[0] + ", " + typeof(CustomFieldValue).Assembly.GetName().Name : valueType.Name);
        obj.WriteTo(writer);
    }
}
