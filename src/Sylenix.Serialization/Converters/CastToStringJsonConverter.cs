using System;
using System.Reflection;
using Sylenix.Serialization.Extensions;
using Newtonsoft.Json;

namespace Sylenix.Serialization.Converters
{
	/// <summary>
	/// Writes values as JSON strings and reads them back through the type's conversion operator
	/// from string.
	/// </summary>
	public class CastToStringJsonConverter : JsonConverter
	{
		/// <summary>
		/// Gets a value indicating whether this converter can convert the object to the given type.
		/// </summary>
		public override bool CanConvert(Type objectType)
		{
			// Plain strings are excluded so they keep default handling. The type must be castable
			// to string and to itself.
			var result = objectType != typeof(string) && objectType.IsCastableTo(typeof(string)) && objectType.IsCastableTo(objectType);
			return result;
		}

		/// <summary>
		/// Serializes an object as a string, casting from its source type towards a string.
		/// </summary>
		public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
		{
			// Calls the type's conversion operator to string, falling back to ToString when none exists.
			writer.WriteValue(CastToString(value));
		}

		private static string CastToString(object value)
		{
			var type = value.GetType();
			foreach (var method in type.GetMethods(BindingFlags.Public | BindingFlags.Static | BindingFlags.FlattenHierarchy))
			{
				if ((method.Name == "op_Implicit" || method.Name == "op_Explicit") && method.ReturnType == typeof(string))
				{
					var parameters = method.GetParameters();
					if (parameters.Length == 1 && parameters[0].ParameterType.IsAssignableFrom(type))
					{
						return (string)method.Invoke(null, new[] { value });
					}
				}
			}

			return value.ToString();
		}

		public override bool CanRead => true;

		public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
		{
			var isNullable = objectType.IsNullableType();
			var t = isNullable ? Nullable.GetUnderlyingType(objectType) : objectType;

			if (reader.TokenType == JsonToken.Null)
			{
				// A JSON null is accepted only for reference types and Nullable<T>.
				if (!objectType.IsNullableType())
				{
					throw new Exception($"Cannot convert null value to {objectType}.");
				}

				return null;
			}

			if (reader.TokenType != JsonToken.String)
			{
				throw new Exception($"Unexpected token parsing object. Expected String, got {reader.TokenType}.");
			}

			var result = reader.Value.ToString();
			// An empty string becomes null only for nullable types. For other types it is passed
			// on to Cast.
			if (String.IsNullOrEmpty(result) && isNullable)
			{
				return null;
			}

			// Casts to objectType itself, not the underlying type t.
			return result.Cast(objectType);
		}
	}
}
