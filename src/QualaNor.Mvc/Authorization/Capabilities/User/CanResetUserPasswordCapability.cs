/*
 * A capability with a fixed GUID whose constructor ties it to the ResetPassword action of
 * UsersController; name and description are localized.
 */
using System;
using QualaNor.Mvc.Resources;

namespace QualaNor.Mvc.Authorization.Capabilities.User
{
    [Sylenix.CS.Attributes.JSViewModelAttribute]
    public class CanResetUserPasswordCapability : QualaNor.Core.Authentication.Capabilities.Abstractions.Capability
    {
        public CanResetUserPasswordCapability()
        {
            ID = new Guid("D6A9A6F6-63B8-4D8D-8A87-CB10D645C954");

            // A static call on the inherited permissionsBuilder; the action is named by a string.
            QualaNor.Core.Authentication.PermissionsBuilderExtensions.AddActionPermission<Controllers.UsersController>(permissionsBuilder, "ResetPassword");
        }

        public override string? DisplayName => LocalizedText.CanResetUserPasswordCapability_DisplayName;

        public override string? Description => LocalizedText.CanResetUserPasswordCapability_Description;
    }
}
