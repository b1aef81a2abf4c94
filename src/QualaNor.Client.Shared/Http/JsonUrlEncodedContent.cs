/*
 * Turns any object into a form-urlencoded body. It serializes the object to a JObject with the
 * given settings, then flattens it into key/value pairs with JTokenExtensions.ToKeyValue. A null
 * value gives an empty form.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net.Http;
using Sylenix.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using QualaNor.Client.Shared.Extensions;

namespace QualaNor.Client.Shared.Http
{
	public class JsonUrlEncodedContent : FormUrlEncodedContent
	{
		/// <summary>
		/// The default settings add type names to objects, skip reference loops instead of
		/// throwing, and format with the invariant culture.
		/// </summary>
		static JsonUrlEncodedContent()
		{
			DefaultSerializerSettings = new JsonSerializerSettings();
			DefaultSerializerSettings.TypeNameHandling = TypeNameHandling.Objects;
			DefaultSerializerSettings.ReferenceLoopHandling = ReferenceLoopHandling.Ignore;
			DefaultSerializerSettings.Culture = CultureInfo.InvariantCulture;
		}

		public JsonUrlEncodedContent(object value)
			: this(value, DefaultSerializerSettings)
		{
		}

		public JsonUrlEncodedContent(object value, JsonSerializerSettings settings)
			: base(ToNameValueCollection(value, settings) ?? Enumerable.Empty<KeyValuePair<string, string>>())
		{
			// The invariant culture's two-letter name is "iv", so every body is labelled with that
			// Content-Language.
			Headers.ContentLanguage.Add(CultureInfo.InvariantCulture.TwoLetterISOLanguageName);
		}

		/// <summary>
		/// A public settable static, so changing it affects every later one-argument construction.
		/// </summary>
		public static JsonSerializerSettings DefaultSerializerSettings { get; set; }

		internal static IEnumerable<KeyValuePair<string, string>> ToNameValueCollection(object value, JsonSerializerSettings settings)
		{
			IEnumerable<KeyValuePair<string, string>> valuePairs = null;

			if (value != null)
			{
				JsonSerializer serializer = JsonSerializer.Create(settings);
				// JObject.FromObject throws when the value does not serialize to a JSON object,
				// for example a number or an array.
				JObject jobject = JObject.FromObject(value, serializer);
				valuePairs = Extensions.JTokenExtensions.ToKeyValue(jobject);

				// Any value containing a NUL character is rejected, and the message names the key
				// of the matching pair.
				if (valuePairs.Any(m => m.Value != null && m.Value.Contains('\0'), out var offendingPair))
				{
					throw new NotSupportedException($"Form data cannot include null characters. Value for '{offendingPair.Key}' contains a null character.");
				}
			}

			return valuePairs;
		}
	}
}
