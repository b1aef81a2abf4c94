namespace BraviTra.Core.Json.Attributes;

/// <summary>
/// Use to mark a property as containing sensitive data.
/// Use <see cref="SensitiveJsonConvert"/> when serializing members so that their values are replaced by a placeholder in the output.
/// </summary>
[AttributeUsage(AttributeTargets.Property, AllowMultiple = true)]
public class SensitiveDataAttribute : Attribute
{
}
