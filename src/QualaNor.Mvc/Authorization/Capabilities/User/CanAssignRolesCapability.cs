/*
 * A capability identified by a fixed GUID, whose name and description come from localized text;
 * its constructor adds no permissions.
 */
using System;
using QualaNor.Core.Authentication.Capabilities.Abstractions;
using Sylenix.CS.Attributes;
using QualaNor.Mvc.Resources;

namespace QualaNor.Mvc.Authorization.Capabilities.User;

[JSViewModel]
public class CanAssignRolesCapability : Capability
{
    public CanAssignRolesCapability()
    {
        // A fixed literal, so every instance carries the same ID.
        ID = new Guid("7D7ED3F4-8C55-4E4F-8B0C-6F4EBE7C7A09");
    }

    public override string? DisplayName => LocalizedText.CanAssignRolesCapability_DisplayName;

    public override string? Description => LocalizedText.CanAssignRolesCapability_Description;
}
