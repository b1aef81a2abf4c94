using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Sylenix.Serialization.Extensions
{
	/// <summary>
	/// The JSON serializer has to be able to deal with the different types in an even way. This class uses a combination of 
	/// <see cref="Convert"/> and reflection to handle the serialization of values.
	/// </summary>
	public static class CustomSerializerTypeExtensions
	{
		/// <summary>
		/// Casts from a source object towards a target type. Can be used in conjunction to `IsCastableTo`. If the source object is `null`, the output 
		/// is *not* guranteed to be `null`, e.g. casting a null string to int.
		/// </summary>
		/// <param name="obj">The object to be cast.</param>
		/// <param name="type">The destination type.</param>
		/// <returns>Returns a converted object to be converted to `staticType`. If `obj` is `null`, the object *may* be non-null.</returns>
		public static object Cast(this object obj, Type type)
		{
			object result = null;
			var toTypeInfo = type.GetTypeInfo();
			// GetType is called before any null check, so a null obj throws NullReferenceException
			// here rather than yielding a result.
			var fromObj = obj.GetType();

			// If the object can be assigned to the static type, we can assume, that it can safely be cast via `ChangeType` towards the desired type.
			if (toTypeInfo.IsAssignableFrom(fromObj.GetTypeInfo()))
			{
				return Convert.ChangeType(obj, type);
			}

			// We look for an implicit or explicit cast from the object to its static type.
			var method = 
				GetImplicitMethods(type, type)
					.First(m => m.GetParameters().Count() == 1 && m.GetParameters().First().ParameterType == typeof(string));
			// Only conversion operators that return `type` and take a single string parameter
			// qualify. First throws InvalidOperationException when there is none, so a type with
			// no operator from string fails here.
			result = method.Invoke(null, new [] { obj });

			return result;
		}

		/// <summary>
		/// Determines if a type is castable to the second given type. If the first object can be cast to the second one, it is considered castable.
		/// </summary>
		/// <param name="from">The source type which should be possible to cast</param>
		/// <param name="to">The target type where the source should be cast towards.</param>
		/// <returns>Returns true if it is castable, otherwise false.</returns>
		public static bool IsCastableTo(this Type from, Type to)
		{
			bool result = false;
			var toTypeInfo = to.GetTypeInfo();

			// Check for assignability, the most basic conversion. If an object is assignable to the type, we can simply convert it through `Convert.ChangeType`.
			if (toTypeInfo.IsAssignableFrom(from.GetTypeInfo()))
			{
				result = true;
			}
			else
			{
				// Otherwise, we find all implicit methods between the source and destination type. If any operator method is found, the source type can be converted.
				var implicitMethods = GetImplicitMethods(from, to);
				result = implicitMethods.Any();
			}

			return result;
		}

		/// <summary>
		/// Methods of both types are searched, so an operator declared on either side counts. The
		/// parameter type is not checked here, so any op_Implicit or op_Explicit that returns `to`
		/// matches.
		/// </summary>
		private static IEnumerable<MethodInfo> GetImplicitMethods(Type from, Type to)
		{
			var result = from m in @from.GetRuntimeMethods().Concat(to.GetRuntimeMethods())
						where m.ReturnType == to && (m.Name == "op_Implicit" || m.Name == "op_Explicit")
						select m;

			return result;
		}

		/// <summary>
		/// True for every reference type and for Nullable&lt;T&gt;. False for plain value types
		/// such as int.
		/// </summary>
		public static bool IsNullableType(this Type t) 
        { 
            return (!t.GetTypeInfo().IsValueType || 
                (t.GetTypeInfo().IsGenericType && t.GetGenericTypeDefinition() == typeof (Nullable<>))); 
        }
	}
}
