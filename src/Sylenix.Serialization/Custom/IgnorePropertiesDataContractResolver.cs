using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace Sylenix.Serialization.Custom
{
	/// <summary>
	/// A source to ignore properties on other classes
	/// </summary>
	public class IgnorePropertiesDataContractResolver : DefaultContractResolver
	{
		/// <summary>
		/// Pairs of a declaring type and a JSON property name. Duplicate entries are allowed and
		/// have the same effect as one.
		/// </summary>
		private readonly List<Tuple<Type, string>> ignoreProperties;

		/// <summary>
		/// Instantiates a new instance of this class
		/// </summary>
		public IgnorePropertiesDataContractResolver()
		{
			this.ignoreProperties = new List<Tuple<Type, string>>();
		}

		/// <summary>
		/// Adds a property by name to ignore
		/// </summary>
		public IgnorePropertiesDataContractResolver Ignore<T>(string propertyName)
		{
			return this.Ignore(typeof(T), propertyName);
		}

		/// <summary>
		/// Adds a property by name to ignore
		/// </summary>
		public IgnorePropertiesDataContractResolver Ignore(Type type, string propertyName)
		{
			// Returns this so several Ignore calls can be chained.
			this.ignoreProperties.Add(new Tuple<Type, string>(type, propertyName));
			return this;
		}

		/// <summary>
		/// Get a property by type and name
		/// </summary>
		protected override JsonProperty CreateProperty(System.Reflection.MemberInfo member, MemberSerialization memberSerialization)
		{
			var property = base.CreateProperty(member, memberSerialization);
			// Matches the exact declaring type of the member. An entry made for a derived type
			// does not hide a property that a base class declares. The comparison uses
			// PropertyName, which is the JSON name after any renaming.
			var removeProperties = this.ignoreProperties.Where(m => m.Item1 == member.DeclaringType).Select(m => m.Item2);
			if (removeProperties.Contains(property.PropertyName))
			{
				property.Ignored = true;
			}
			return property;
		}
	}
}
