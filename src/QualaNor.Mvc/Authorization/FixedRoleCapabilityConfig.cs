/*
 * Builds each fixed role's capability set from the injected capabilities. Every role in
 * AllFixedRoles is emptied first, so repeated calls start from empty sets. The admin role then
 * gets each capability that is neither hidden nor manual, and two other roles get those same
 * capabilities when the class is tagged for them. The client role gets one capability, found by
 * name.
 */
using QualaNor.Mvc.Authorization.Capabilities;
using QualaNor.Core.Authentication;
using QualaNor.Core.Authentication.Capabilities.Abstractions;
using QualaNor.Core.Authentication.Capabilities.Attributes;
using System.Reflection;

#pragma warning disable IDE0130
// ReSharper disable once CheckNamespace
namespace QualaNor.Mvc.Authorization;
#pragma warning restore IDE0130

public class FixedRoleCapabilityConfig : IFixedRoleCapabilityConfig
{
    private readonly IEnumerable<Capability> capabilities;

    public FixedRoleCapabilityConfig(IEnumerable<Capability> capabilities)
    {
        this.capabilities = capabilities;
    }

    public void ConfigureCapabilities(FixedRoleProvider fixedRoleProvider)
    {
        foreach (var fixedRole in fixedRoleProvider.AllFixedRoles)
        {
            fixedRole.Capabilities = [];
        }

        // Allow admin to all visible capabilities (Exclude Manual and Hidden)
        var visibleCapabilities = capabilities.Where(m => m is not HiddenCapability && m is not ManualCapability);
        foreach (var capability in visibleCapabilities)
        {
            fixedRoleProvider.AdminRole.Capabilities.Add(capability);
            // Setup Technician Role
            var fixedRoleAttributes = capability.GetType()
                .GetCustomAttributes(typeof(FixedRoleAttribute), false)
                .Cast<FixedRoleAttribute>();

            // Only attributes declared on the capability's own class are read, because inherit is
            // false. A FixedRoleAttribute on a base class therefore does not grant either role.
            if (fixedRoleAttributes.Any(m => m.FixedRoleId == "0ac5e5a3-991a-44de-bc12-911f5a6622d2"))
            {
                fixedRoleProvider.Technician.Capabilities.Add(capability);
            }

            if (fixedRoleAttributes.Any(m => m.FixedRoleId == "bb045599-80c8-407e-9eeb-dff019f8961a"))
            {
                fixedRoleProvider.IssueReturnOnly.Capabilities.Add(capability);
            }
        }

        // Add special Bravitra Client Role
        var capability1 = capabilities.First(m => m.Name == new BraviTraClientCapability().Name);
        // The lookup above searches the full injected list, so this capability is added even if it
        // is hidden or manual. First throws when no capability carries that name.
        fixedRoleProvider.BraviTraClientRole.Capabilities.Add(capability1);
    }
}
