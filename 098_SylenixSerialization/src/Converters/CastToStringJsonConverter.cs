using System;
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
			// Writes ToString rather than calling the string operator, so ToString must produce
			// text that the operator from string accepts back.
			writer.WriteValue(value.ToString());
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
