/*
 * Defines the capability for viewing sensitive user data as a CanViewCapability with its own ID
 * and a localized display name and description. Its constructor registers no permissions itself.
 */
namespace QualaNor.Mvc.Authorization.Capabilities.User.SensitiveData;

using Sylenix.CS.Attributes;
using Core.Authentication.Capabilities.Abstractions;

[JSViewModel]
public class CanViewSensitiveUserDataCapability : CanViewCapability
{
    public CanViewSensitiveUserDataCapability()
    {
        ID = new("A1B2C3D4-E5F6-4789-ABCD-1234567890AB");
    }

    public override string DisplayName => Resources.LocalizedText.CanViewSensitiveUserDataCapability_DisplayName;

    public override string Description => Resources.LocalizedText.CanViewSensitiveUserDataCapability_Description;
}
