namespace QualaNor.Core.Authentication.Capabilities.Abstractions;

/// <summary>
/// Base class for capabilities assigned manually by the user.
/// </summary>
public abstract class ManualCapability : Capability
{

}
