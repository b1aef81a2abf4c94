/*
 * A key/value pair that CustomResourceExtensions searches by Key to return its Value.
 */
namespace QualaNor.Client.Shared.Interfaces
{
    public interface ICustomResource
    {
        string Key { get; set; }
        string Value { get; set; }
    }
}
