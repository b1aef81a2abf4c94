using System;

namespace QualaNor.Core.Classes.Attributes;

/// <summary>
/// Used to configure the discriminator value that EF will save to the database for an entity.
/// </summary>
public class DiscriminatorAttribute : Attribute
{
	/// <summary>
	/// The value is stored as given; a null or duplicate value is not rejected here.
	/// </summary>
	public DiscriminatorAttribute(string discriminator)
	{
		Discriminator = discriminator;
	}

	public string Discriminator { get; }
}
