namespace QualaNor.Core.Authentication.Capabilities.Abstractions;

/// <summary>
/// Base class for capabilities that grant viewing (and, in their Edit subclasses, editing) a part of the system.
/// </summary>
public abstract class CanViewCapability : Capability
{
    /// <summary>
    /// Sets up what every view right rests on: the site menu the pages are reached from.
    /// </summary>
    protected CanViewCapability()
    {
        permissionsBuilder.AddActionPermission("/Menu/GetSiteMenu", "/Menu/GetSiteMenuForRole");
    }
}
