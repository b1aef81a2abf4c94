using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Sylenix.CS.Attributes;
using Sylenix.Reflection;

namespace System
{
    public static class TypeExtensions
    {
        private static readonly HashSet<Type> NumericTypes =
        [
            typeof(byte), typeof(sbyte), typeof(short), typeof(ushort), typeof(int), typeof(uint),
            typeof(long), typeof(ulong), typeof(float), typeof(double), typeof(decimal)
        ];

        /// <summary>
        /// Whether a value of this type can be assigned to <paramref name="other"/> (same type, subclass or implementation).
        /// </summary>
        public static bool Is(this Type type, Type other) => other.IsAssignableFrom(type);

        public static bool Is<T>(this Type type) => type.Is(typeof(T));

        /// <summary>
        /// default(T) for the type: a zeroed value type, else null.
        /// </summary>
        public static object GetDefaultValue(this Type type) => type.IsValueType ? Activator.CreateInstance(type) : null;

        /// <summary>
        /// A sequence type other than string.
        /// </summary>
        public static bool IsEnumerable(this Type type) => type != typeof(string) && typeof(IEnumerable).IsAssignableFrom(type);

        public static bool IsNumeric(this Type type) => NumericTypes.Contains(Nullable.GetUnderlyingType(type) ?? type);

        public static bool HasParameterlessConstructor(this Type type) => type.GetConstructor(Type.EmptyTypes) != null;

        /// <summary>
        /// The entity type behind a lazy-loading proxy type, else the type itself.
        /// </summary>
        public static Type GetEntityType(this Type type) => type.Namespace == "Castle.Proxies" ? type.BaseType : type;

        /// <summary>
        /// The properties of an interface together with those of the interfaces it extends.
        /// </summary>
        public static IEnumerable<PropertyInfo> GetInterfaceProperties(this Type type)
            => new[] { type }.Concat(type.GetInterfaces()).SelectMany(m => m.GetProperties());

        public static string GetDisplayName(this Type type) => ((MemberInfo)type).GetDisplayName();

        /// <summary>
        /// The text of the type's <see cref="CollectionDisplayAttribute"/>, else the type name.
        /// </summary>
        public static string GetCollectionDisplayName(this Type type)
            => type.GetAttribute<CollectionDisplayAttribute>()?.DisplayName ?? type.Name;
    }
}
