using QualaNor.Authentication;
using Sylenix.Mvc.Authorization;
using System.Linq;

namespace QualaNor.Mvc;

/// <summary>
/// Tells whether the current user holds a capability, named by its class name (capabilities are
/// stored under their full type name); system admins hold every capability.
/// </summary>
public class CapabilityAuthorizationHandler : ICapabilityAuthorizationHandler
{
    private readonly IAuthContext authContext;

    public CapabilityAuthorizationHandler(IAuthContext authContext)
    {
        this.authContext = authContext;
    }

    public bool HasCapability(string capabilityName)
    {
        return authContext.IsSystemAdmin
            || (authContext.Capabilities ?? []).Any(capability => capability.Name == capabilityName || (capability.Name?.EndsWith("." + capabilityName) ?? false));
    }
}
