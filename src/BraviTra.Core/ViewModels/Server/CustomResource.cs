using BraviTra.Core.ViewModels.Server.Abstract;
using QualaNor.Client.Shared.Interfaces;

namespace BraviTra.Core.ViewModels.Server;

/// <summary>
/// Key and value pair that overrides a named resource with custom text.
/// </summary>
public class CustomResource : Entity, ICustomResource
{
    string key;
    string value;

    /// <summary>
    /// The text identifier for the resource value
    /// </summary>
    public string Key { get => key; set => SetProperty(ref key, value); }
    /// <summary>
    /// The custom value of the resource
    /// </summary>
    public string Value { get => value; set => SetProperty(ref this.value, value); }
}
