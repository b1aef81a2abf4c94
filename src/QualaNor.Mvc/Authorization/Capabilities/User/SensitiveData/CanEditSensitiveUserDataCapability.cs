/*
 * Defines an edit capability for sensitive user data that inherits everything from the view
 * capability. It changes only the ID and the localized name and description, and adds no
 * permissions of its own.
 */
namespace QualaNor.Mvc.Authorization.Capabilities.User.SensitiveData;

using Sylenix.CS.Attributes;

[JSViewModel]
public class CanEditSensitiveUserDataCapability : CanViewSensitiveUserDataCapability
{
    public CanEditSensitiveUserDataCapability() : base()
    {
        ID = new("B2C3D4E5-F678-49AB-BCDE-2345678901BC");
    }

    public override string DisplayName => Resources.LocalizedText.CanEditSensitiveUserDataCapability_DisplayName;

    public override string Description => Resources.LocalizedText.CanEditSensitiveUserDataCapability_Description;
}
