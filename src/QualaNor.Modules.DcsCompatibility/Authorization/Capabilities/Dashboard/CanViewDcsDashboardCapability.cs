/*
 * Defines the view capability for the DCS dashboard. The constructor fixes its ID and registers
 * the two Razor views it grants. The display name and description come from localized resources.
 */
using Sylenix.CS.Attributes;
using QualaNor.Core.Authentication.Capabilities.Abstractions;
using System;

namespace QualaNor.Modules.DcsCompatibility.Authorization.Capabilities.Dashboard
{
    [JSViewModel]
    public class CanViewDcsDashboardCapability : CanViewCapability
    {
        public CanViewDcsDashboardCapability()
        {
            // The ID is a constant GUID, so every instance of this capability carries the same ID.
            this.ID = new Guid("B1F8C9E7-5B3A-4C9B-9F2D-1A2B3C4D5E6F");

            this.permissionsBuilder.AddViewPermission("/DcsCompatibility/Views/Dashboard/Index.cshtml")
                .AddViewPermission("/DcsCompatibility/Views/Shared/PaginatorTemplates/UserPaginator-Compressed.cshtml");
        }

        public override string DisplayName => Resources.LocalizedText.CanViewDcsDashboardCapability_DisplayName;

        public override string Description => Resources.LocalizedText.CanViewDcsDashboardCapability_Description;
    }
}
