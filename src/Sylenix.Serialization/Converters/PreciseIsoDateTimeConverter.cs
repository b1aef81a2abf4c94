using System;
using System.Globalization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Sylenix.Serialization.Converters
{
	public class PreciseIsoDateTimeConverter : IsoDateTimeConverter
	{
		public PreciseIsoDateTimeConverter(int precision)
		{
			// For example, precision 3 gives "...ss.fff'Z'" and precision 0 gives no fraction. A
			// negative precision makes PadRight throw.
			var format = "".PadRight(precision, 'f');
			if (format.Length > 0)
			{
				format = "." + format;
			}

			DateTimeFormat = $"yyyy'-'MM'-'dd'T'HH':'mm':'ss{format}'Z'";

			// AssumeUniversal tells the serializer to treat dates without an offset as UTC.
			DateTimeStyles = DateTimeStyles.AssumeUniversal;
		}

		public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
		{
			object result = base.ReadJson(reader, objectType, existingValue, serializer);

			// Convert deserialized DateTime values to UTC.
			if (result is DateTime)
			{
				// Both DateTime and non-null DateTime? results are normalized.
				result = ((DateTime)result).ToUniversalTime();
			}
			return result;
		}
	}
}
