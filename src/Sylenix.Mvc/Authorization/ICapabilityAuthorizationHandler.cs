namespace Sylenix.Mvc.Authorization
{
    /// <summary>
    /// Tells whether the current user holds a capability, named by its class name.
    /// </summary>
    public interface ICapabilityAuthorizationHandler
    {
        bool HasCapability(string capabilityName);
    }
}
