namespace QualaNor.Core.Authentication.Capabilities.Abstractions;

/// <summary>
/// Base class for capabilities that grant viewing (and, in their Edit subclasses, editing) a part of the system.
/// </summary>
public abstract class CanViewCapability : Capability
{
}
