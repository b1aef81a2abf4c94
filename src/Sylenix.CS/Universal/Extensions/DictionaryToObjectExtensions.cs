/*
 * Copies dictionary entries onto same-named public properties of a new object, and reads an
 * object's properties back into a dictionary.
 */
using System;
 using System.Collections.Generic;
 using System.Linq;
 using System.Reflection;

 namespace Sylenix.CS.Universal.Extensions
{
	public static class DictionaryToObjectExtensions
	{

		public static object ToObject(this IDictionary<string, object> source, Type targetType)
		{
			// Only the generic ToObject takes a single dictionary parameter, so this lookup finds
			// it; targetType must be a class with a parameterless constructor.
			var method = typeof(DictionaryToObjectExtensions).GetRuntimeMethod(nameof(ToObject), new Type[] { typeof(IDictionary<string, object>) });
			var generic = method.MakeGenericMethod(targetType);
			return generic.Invoke(null, new object[] { source });
		}

		public static T ToObject<T>(this IDictionary<string, object> source) where T : class, new()
		{
			var @object = new T();
			var type = @object.GetType();
			foreach (var key in source)
			{
				// Keys with no matching property are skipped.
				type.GetRuntimeProperty(key.Key)?.SetValue(@object, key.Value);
			}
			return @object;
		}

		public static IDictionary<string, object> AsDictionary(this object source)
			=> source.GetType().GetRuntimeProperties().ToDictionary(m => m.Name, m => m.GetValue(source));

	}
}
