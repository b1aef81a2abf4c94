/*
 * Declares the capability for changing domains: saving and removing them, deleting and upgrading
 * their sync configuration, and opening the domain edit view. It derives from HiddenCapability
 * rather than from CanViewDomainsCapability, so none of the domain read actions or views come with
 * it through inheritance.
 */
using Sylenix.CS.Attributes;
using QualaNor.Core.Authentication;
using QualaNor.Core.Authentication.Capabilities.Abstractions;
using QualaNor.Modules.Enterprise.Resources;
using System;

namespace QualaNor.Modules.Enterprise.Authorization.Capabilities.Domain;

[JSViewModel]
public class CanEditDomainsCapability : HiddenCapability
{
    public CanEditDomainsCapability()
    {
        // This is a literal GUID, so every instance of this class carries the same ID.
        ID = new Guid("D3072AA8-370F-448D-8405-66C98F0A2A68");
        permissionsBuilder
           .AddActionPermission<Controllers.DomainsController>(nameof(Controllers.DomainsController.Save))
           .AddActionPermission<Controllers.DomainsController>(nameof(Controllers.DomainsController.DeleteSyncConfiguration))
           .AddActionPermission<Controllers.DomainsController>(nameof(Controllers.DomainsController.UpgradeSyncConfiguration))
           .AddActionPermission<Controllers.DomainsController>(nameof(Controllers.DomainsController.Remove))
           .AddViewPermission(
               "/Enterprise/Views/Domain/Edit.cshtml"
           );
    }

    public override string DisplayName =>
       LocalizedText.CanEditDomainsCapability_DisplayName;

    public override string Description =>
       LocalizedText.CanEditDomainsCapability_Description;
}
