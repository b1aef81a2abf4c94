using System;

namespace QualaNor.Core.Classes.Attributes;

/// <summary>
/// Used to indicate that an entity view should exclude a property.
/// </summary>
[AttributeUsage(AttributeTargets.Property, AllowMultiple = true)]
public class HiddenAttribute : Attribute
{
}
