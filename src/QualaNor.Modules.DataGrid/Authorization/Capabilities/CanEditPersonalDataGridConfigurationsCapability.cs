/*
 * Defines a capability that grants the DataGrid page, its widget and dialog templates, and both
 * the read and the write actions of DataGridController. It derives directly from CanViewCapability
 * rather than from either shared-configuration capability. It therefore repeats the view and read
 * entries of CanViewSharedDataGridConfigurationsCapability and the write entries of
 * CanEditSharedDataGridConfigurationsCapability.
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
public class CanEditPersonalDataGridConfigurationsCapability: CanViewCapability
{
    public CanEditPersonalDataGridConfigurationsCapability()
    {
        // The identifier is a hard-coded literal, so every instance of this capability carries the
        // same value.
        ID = new Guid("fdaaa439-5d14-4969-8aa3-c62137762ad4");

        // Registers eight view paths and twelve controller actions. The action names are plain
        // strings, so the compiler does not catch a renamed DataGridController action, and this
        // list must be edited by hand. Entries later added to the shared capabilities are not
        // picked up here either.
        permissionsBuilder
            .AddViewPermission("DataGrid/Views/Home/Index.cshtml")
            .AddViewPermission("DataGrid/Views/Home/WidgetTemplates/ImageWidgetTemplate.cshtml")
            .AddViewPermission("DataGrid/Views/Home/WidgetTemplates/TextWidgetTemplate.cshtml")
            .AddViewPermission("DataGrid/Views/Home/WidgetTemplates/LinkWidgetTemplate.cshtml")
            .AddViewPermission("DataGrid/Views/Home/WidgetTemplates/VideoWidgetTemplate.cshtml")
            .AddViewPermission("DataGrid/Views/Home/WidgetTemplates/TabulatorWidgetTemplate.cshtml")
            .AddViewPermission("DataGrid/Views/Home/WidgetTemplates/GaugeWidgetTemplate.cshtml")
            .AddViewPermission("DataGrid/Views/Shared/DataGridDialogTemplates.cshtml")
            .AddActionPermission<DataGridController>("Remove")
            .AddActionPermission<DataGridController>("GetOne")
            .AddActionPermission<DataGridController>("GetMany")
            .AddActionPermission<DataGridController>("GetOption")
            .AddActionPermission<DataGridController>("GetOptions")
            .AddActionPermission<DataGridController>("GetAllOptions")
            .AddActionPermission<DataGridController>("GetConfiguration")
            .AddActionPermission<DataGridController>("Save")
            .AddActionPermission<DataGridController>("DeleteConfiguration")
            .AddActionPermission<DataGridController>("DeletePhoto")
            .AddActionPermission<DataGridController>("SavePhoto")
            .AddActionPermission<DataGridController>("DuplicateConfiguration");
    }

    /// <summary>
    /// Both texts come from the localized resources under keys named after this class.
    /// </summary>
    public override string DisplayName => LocalizedText.CanEditPersonalDataGridConfigurationsCapability_DisplayName;

    public override string Description => LocalizedText.CanEditPersonalDataGridConfigurationsCapability_Description;
}
