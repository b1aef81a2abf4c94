/*
 * Gathers the read-only static string properties of the generated LocalizedText resource class
 * from loaded assemblies named "Sylenix" or "QualaNor" (or starting with either plus a dot). It
 * keys each one as the declaring type's full name, a dot and the property name. Static fields
 * initialize in the order written, so DEFAULT_RESOURCE_PROPERTIES must stay above
 * CUSTOM_RESOURCE_IDS and Instance, which read it. The single Instance holds the current custom
 * resources, replaced as a whole and announced through SetProperty. Lookups go through an
 * extension method that falls back to the defaults.
 */
using System;
using System.Collections.Generic;
using System.CodeDom.Compiler;
using System.Linq;
using System.Reflection;
using Sylenix.CS.Models;
using QualaNor.Client.Shared.Extensions;
using QualaNor.Client.Shared.Interfaces;
using QualaNor.Client.Shared.Resources.BraviTra;

namespace QualaNor.Client.Shared.Helpers
{
	public class CustomResourceManager : NotifyPropertyChanged
	{
		private static readonly string[] SYLENIX_NAMESPACES = new[] { "Sylenix", nameof(QualaNor) };

		/// <summary>
		/// Runs once, at type initialization, so only assemblies already loaded then are scanned. A
		/// type qualifies only if it is LocalizedText itself and carries the resource-builder
		/// GeneratedCode attribute.
		/// </summary>
		public static readonly IReadOnlyCollection<PropertyInfo> DEFAULT_RESOURCE_PROPERTIES =
			(from assembly in AppDomain.CurrentDomain.GetAssemblies().Where(IsOwnedBySylenix)
			 let assemblyTypes = assembly.GetTypes()
			 from type in assemblyTypes
			 where IsLocalizedResource(type) && typeof(LocalizedText).Equals(type)
			 from propertyInfo in type.GetProperties(BindingFlags.Public | BindingFlags.Static)
			 where typeof(string).Equals(propertyInfo.PropertyType) && propertyInfo.CanRead && !propertyInfo.CanWrite
			 select propertyInfo).ToArray();

		/// <summary>
		/// A fresh Guid is made per key each time the process starts, so these IDs differ between
		/// runs.
		/// </summary>
		public static readonly IReadOnlyDictionary<string, Guid> CUSTOM_RESOURCE_IDS = DEFAULT_RESOURCE_PROPERTIES.ToDictionary(GetCustomResourceKey, m => Guid.NewGuid());

		/// <summary>
		/// Reads every property again on each call and builds a new dictionary, so callers get the
		/// values as they read at that moment.
		/// </summary>
		public static IReadOnlyDictionary<string, string> GetDefaultResourceValues() => DEFAULT_RESOURCE_PROPERTIES.ToDictionary(GetCustomResourceKey, m => (string)m.GetValue(null));

		public static readonly CustomResourceManager Instance = new CustomResourceManager();

		private IReadOnlyCollection<ICustomResource> customResources = Enumerable.Empty<ICustomResource>().ToArray();

		public IReadOnlyCollection<ICustomResource> CustomResources
		{
			get => customResources;
			private set => SetProperty(ref customResources, value);
		}

		/// <summary>
		/// The sequence is copied into an array before the null check. Null input throws
		/// ArgumentNullException, and later changes to the source do not reach CustomResources.
		/// </summary>
		public void SetCustomResources(IEnumerable<ICustomResource> customResources)
		{
			var customResourcesArr = customResources?.ToArray();

			if (customResourcesArr == null)
			{
				throw new ArgumentNullException(nameof(customResources));
			}

			CustomResources = customResourcesArr;
		}

		public static string GetCustomResourceKey(PropertyInfo propertyInfo)
		{
			return GetCustomResourceKey(propertyInfo.DeclaringType, propertyInfo.Name);
		}

		/// <summary>
		/// For example, a type whose FullName is "A.B" with resource key "Title" gives "A.B.Title",
		/// the same form used for the dictionary keys above.
		/// </summary>
		public static string GetCustomResourceKey(Type resourceType, string resourceKey)
		{
			return $"{resourceType.FullName}.{resourceKey}";
		}

		public static string GetDefaultValue(string key)
		{
			if (!TryGetDefaultValue(key, out string value))
			{
				throw new ArgumentException("Unable to find default localization for the key '" + key + "'.", nameof(key));
			}

			return value;
		}

		public static bool TryGetDefaultValue(string key, out string value)
		{
			if (key == null)
			{
				throw new ArgumentNullException(nameof(key));
			}

			// Builds the whole default dictionary for every lookup, so each call costs time in
			// proportion to the number of resources.
			var defaultValues = GetDefaultResourceValues();
			var found = defaultValues.TryGetValue(key, out value);
			return found;
		}

		public static string GetCustomResourceOrDefault(string resourceKey, Type resourceType)
		{
			return Instance.CustomResources.GetCustomResourceOrDefault(resourceKey, resourceType);
		}

		/// <summary>
		/// Matches on the first constructor argument of GeneratedCodeAttribute, which is the name
		/// of the generating tool.
		/// </summary>
		private static bool IsLocalizedResource(Type type) => type.CustomAttributes.Any(attr => typeof(GeneratedCodeAttribute).Equals(attr.AttributeType) && "System.Resources.Tools.StronglyTypedResourceBuilder".Equals(attr.ConstructorArguments.ElementAtOrDefault(0).Value));

		private static bool IsOwnedBySylenix(Assembly assembly)
		{
			var assemblyName = assembly.GetName().Name;
			// "QualaNor.Client" matches through the dot rule, while "QualaNorX" matches neither
			// rule.
			var found = SYLENIX_NAMESPACES.Any(m => assemblyName == m || assemblyName.StartsWith(m + "."));
			return found;
		}
	}
}
