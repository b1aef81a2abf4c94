/*
 * Maps entities of type T to and from JSON by reflection. Read streams a response, turns each
 * object inside an array into a new T and fills matching properties through SetValue. Write turns
 * the public, settable properties into a name-to-value dictionary through GetValue. SetValue and
 * GetValue split on property type in the same way (enum, native, string-castable, otherwise BSON),
 * so each kind goes back through the branch that wrote it. The property table is built once per T
 * and shared by all calls.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;

using Sylenix.CS;
using Sylenix.Serialization;
using Sylenix.Serialization.Bson;
using Sylenix.Serialization.Extensions;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace QualaNor.TableStorage.Azure.Internal
{
    internal static class AzureJsonHelper<T>
        where T : IStorageEntity, new()
    {
        /// <summary>
        /// Includes inherited properties. Read skips JSON names that are not in this table.
        /// </summary>
        private static Dictionary<string, PropertyInfo> properties = typeof(T).GetRuntimeProperties().ToDictionary(m => m.Name);

        /// <summary>
        /// Returns null when the stream holds no array. For {"value":[{...},{...}]}, the outer
        /// object is skipped because no list exists yet. The array then creates the list, and each
        /// inner object becomes one T.
        /// </summary>
        public static async Task<List<T>> Read(Stream responseStream)
        {
            List<T> result = null;

            using (var streamReader = new StreamReader(responseStream))
            using (var reader = new JsonTextReader(streamReader))
            {
                while (await reader.ReadAsync())
                {
                    switch (reader.TokenType)
                    {
                        case JsonToken.StartArray:
                            // A later array would start a fresh list and drop the items collected
                            // so far.
                            result = new List<T>();
                            break;

                        case JsonToken.StartObject:
                            if (result != null)
                            {
                                var obj = new T();

                                //parse object
                                await reader.ReadAsync();

                                // The earlier read moved the reader from StartObject to the first
                                // property name. ReadFromAsync consumes a whole property, nested
                                // values included, so the loop stops at EndObject.
                                while (reader.TokenType == JsonToken.PropertyName)
                                {
                                    var jProperty = (JProperty)await JToken.ReadFromAsync(reader);

                                    if ("RowKey".Equals(jProperty.Name))
                                    {
                                        // Timestamp is derived from RowKey, and the service's own
                                        // Timestamp field is ignored below.
                                        obj.Timestamp = AzureStorage.RowKeyToDateTime((string)jProperty.Value);
                                    }
                                    else if (!"Timestamp".Equals(jProperty.Name) && properties.ContainsKey(jProperty.Name))
                                    {
                                        SetValue(jProperty, obj);
                                    }
                                }

                                result.Add(obj);
                            }
                            break;
                    }
                }
            }
            return result;
        }

        public static IDictionary<string, object> Write(T obj)
        {
            // Only properties that pass IsPublicProperty are written, in the cached table's order.
            return properties.Values.Where(IsPublicProperty).ToDictionary(m => m.Name, m => GetValue(m, obj));
        }

        #region Helpers

        private static void SetValue(JProperty jProperty, T obj)
        {
            var property = properties[jProperty.Name];
            object val;

            // Json.NET converts enum, native and string-castable tokens directly. Any other type
            // is read as a base64 string of BSON bytes, matching GetValue's BSON branch.
            if (property.PropertyType.GetTypeInfo().IsEnum)
            {
                val = jProperty.Value.ToObject(property.PropertyType);
            }
            else if (IsNativeType(property.PropertyType))
            {
                val = jProperty.Value.ToObject(property.PropertyType);
            }
            else if (property.PropertyType.IsCastableTo(typeof(string)))
            {
                val = jProperty.Value.ToObject(property.PropertyType);
            }
            else
            {
                var value = (string)jProperty.Value;
                var binaryValue = Convert.FromBase64String(value);
                val = BsonNetSerializer.DeserializeBsonNet(binaryValue, property.PropertyType);
            }

            property.SetValue(obj, val);
        }

        private static object GetValue(PropertyInfo property, T obj)
        {
            object val;

            var value = property.GetValue(obj, null);

            if (property.PropertyType.GetTypeInfo().IsEnum)
            {
                // Enums are stored as their integer value, and SetValue converts them back with
                // ToObject.
                val = (int)value;
            }
            else if (IsNativeType(property.PropertyType))
            {
                val = value;
            }
            else if (property.PropertyType.IsCastableTo(typeof(string)))
            {
                val = value != null ? value.ToString() : null;
            }
            else
            {
                // Complex types are BSON-serialized, and SetValue expects them back as a base64
                // string.
                val = value.SerializeBsonNet();
            }
            return val;
        }

        private static bool IsPublicProperty(PropertyInfo property)
        {
            // Needs a setter of any visibility and a public instance getter, so read-only
            // properties are never written.
            return property.CanWrite && property.GetMethod.IsPublic && !property.GetMethod.IsStatic;
        }

        /// <summary>
        /// Returns true if Json.Net can handle the provided type
        /// </summary>
        private static bool IsNativeType(Type type)
        {
            TypeInfo typeInfo = type.GetTypeInfo();
            // Value types from QualaNor or Sylenix assemblies fall through to the string or
            // BSON branches, and string always counts as native.
            return typeInfo.IsValueType && !typeInfo.Assembly.FullName.StartsWith("QualaNor", StringComparison.OrdinalIgnoreCase) && !typeInfo.Assembly.FullName.StartsWith("Sylenix", StringComparison.OrdinalIgnoreCase) ||
                 type == typeof(String);
        }
        #endregion
    }
}
