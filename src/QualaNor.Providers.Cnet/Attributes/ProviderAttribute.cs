/*
 * Declares an attribute that attaches one provider type to an enum member, one per field.
 */
using System;

namespace QualaNor.Providers.Cnet.Attributes
{
	[AttributeUsage(AttributeTargets.Field, AllowMultiple = false)]
	public class ProviderAttribute : Attribute
	{
		public ProviderAttribute(Type providerType)
		{
			ProviderType = providerType;
		}

		public Type ProviderType { get; private set; }
	}
}
