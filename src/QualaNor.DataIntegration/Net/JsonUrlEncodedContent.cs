/*
 * Turns any object into form-urlencoded HTTP content. The object is serialized to a JObject with
 * Newtonsoft.Json and then flattened into key/value pairs. The default settings embed type names
 * for objects, skip reference loops and format values with the invariant culture. The content is
 * tagged with the invariant culture's two-letter language code.
 */
using Sylenix.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net.Http;

namespace QualaNor.DataIntegration.Net
{
    public class JsonUrlEncodedContent : FormUrlEncodedContent
	{
		public static JsonSerializerSettings DefaultSerializerSettings { get; } = new JsonSerializerSettings
		{
			TypeNameHandling = TypeNameHandling.Objects,
			ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
			Culture = CultureInfo.InvariantCulture
		};

		public JsonUrlEncodedContent( object value ) : this( value, DefaultSerializerSettings )
		{
		}

		/// <summary>
		/// A null value makes ToNameValueCollection return null, which is replaced by an empty
		/// sequence. So null produces an empty form body instead of an error.
		/// </summary>
		public JsonUrlEncodedContent( object value, JsonSerializerSettings settings ) : base( ToNameValueCollection( value, settings ) ?? Enumerable.Empty<KeyValuePair<string, string>>() )
		{
			Headers.ContentLanguage.Add( CultureInfo.InvariantCulture.TwoLetterISOLanguageName );
		}

		internal static IEnumerable<KeyValuePair<string, string>> ToNameValueCollection( object value, JsonSerializerSettings settings )
		{
			IEnumerable<KeyValuePair<string, string>> collection = null;

			if( value != null )
			{
				var serializer = JsonSerializer.Create( settings );
				collection = JObject.FromObject( value, serializer ).ToKeyValue();

				// A NUL character in any value stops the whole conversion with
				// NotSupportedException, naming a key whose value contains it. Null values are
				// skipped by this check.
				if( collection.Any( m => m.Value != null && m.Value.Contains( '\0' ), out var item ) )
				{
					throw new NotSupportedException( $"Form data cannot include null characters. Value for '{item.Key}' contains a null character." );
				}
			}

			return collection;
		}
	}
}
