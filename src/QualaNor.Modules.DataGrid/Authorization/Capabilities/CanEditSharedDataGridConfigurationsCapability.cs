/*
 * Defines a capability that extends the shared-view capability with the DataGridController write
 * actions: removing, saving, deleting and duplicating configurations, and saving or deleting
 * photos.
 */
using System;
using Sylenix.CS.Attributes;
using QualaNor.Core.Authentication;
using QualaNor.Core.Authentication.Capabilities;
using QualaNor.Core.Authentication.Capabilities.Abstractions;
using QualaNor.Modules.DataGrid.Controllers;
using QualaNor.Modules.DataGrid.Resources;

namespace QualaNor.Modules.DataGrid.Authorization.Capabilities;

[JSViewModel]
public class CanEditSharedDataGridConfigurationsCapability: CanViewSharedDataGridConfigurationsCapability
{
    public CanEditSharedDataGridConfigurationsCapability()
    {
        ID = new Guid("68d48c0c-af37-41ae-8095-ba62c892190e");

        // The base constructor has already run by this point, so the view paths and read actions
        // come from CanViewSharedDataGridConfigurationsCapability. Only the six write actions are
        // listed here.
        permissionsBuilder
            .AddActionPermission<DataGridController>("Remove")
            .AddActionPermission<DataGridController>("Save")
            .AddActionPermission<DataGridController>("DeleteConfiguration")
            .AddActionPermission<DataGridController>("DeletePhoto")
            .AddActionPermission<DataGridController>("SavePhoto")
            .AddActionPermission<DataGridController>("DuplicateConfiguration");
    }

    public override string DisplayName => LocalizedText.CanEditSharedDataGridConfigurationsCapability_DisplayName;

    public override string Description => LocalizedText.CanEditSharedDataGridConfigurationsCapability_Description;
}
