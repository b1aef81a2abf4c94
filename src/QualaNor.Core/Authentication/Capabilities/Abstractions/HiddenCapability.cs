namespace QualaNor.Core.Authentication.Capabilities.Abstractions;

/// <summary>
/// Base class for capabilities that are not given to the fixed roles.
/// </summary>
public abstract class HiddenCapability : Capability
{
}
