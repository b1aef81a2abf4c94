/*
 * Reflection helpers that walk a type's base-type chain, test for an open generic ancestor, and
 * detect Nullable value types.
 */
using System;
using System.Collections.Generic;

namespace QualaNor.Core.Extensions
{
    public static class TypeExtensions
    {
        /// <summary>
        /// Yields the type itself first, then each base type up to object; for string that is
        /// String, then Object. Because it is an iterator, a null type throws only when enumeration
        /// starts.
        /// </summary>
        public static IEnumerable<Type> GetBaseTypeHierarchy(this Type type)
        {
            yield return type ?? throw new ArgumentNullException(nameof(type));
            
            if (type.BaseType != null)
                foreach (Type @base in type.BaseType.GetBaseTypeHierarchy()) yield return @base;
        }

        /// <summary>
        /// Compares each level's generic definition, so genericType should be open, such as
        /// typeof(List&lt;&gt;). The walk stops before object, so passing typeof(object) always
        /// gives false.
        /// </summary>
        public static bool InheritsFromGeneric(this Type type, Type genericType)
        {
	        while (type != null && type != typeof(object))
	        {
		        Type current = type.IsGenericType ? type.GetGenericTypeDefinition() : type;
		        if (genericType == current)
		        {
			        return true;
		        }

		        type = type.BaseType;
	        }

	        return false;
        }

        /// <summary>
        /// True for types such as int?, false for reference types and plain value types.
        /// </summary>
        public static bool IsNullable(this Type type)
		    => type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Nullable<>);
    }
}
