/*
 * Defines the read-only capability for DataGrid configurations: the page, its widget and dialog
 * templates, and the DataGridController actions that fetch records, options and configurations.
 * CanEditSharedDataGridConfigurationsCapability derives from it, so everything registered here is
 * also granted to the shared editor.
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
public class CanViewSharedDataGridConfigurationsCapability: CanViewCapability
{
    public CanViewSharedDataGridConfigurationsCapability()
    {
        // A fixed identifier, the same for every instance of this capability.
        ID = new Guid("ade2c611-7046-4617-ba3c-79a9bbae6495");

        // Registers eight view paths and six read actions. A new entry here also reaches the
        // shared-edit capability through inheritance, but the personal-edit capability keeps its
        // own separate copy of this list.
        permissionsBuilder
            .AddViewPermission("DataGrid/Views/Home/Index.cshtml")
            .AddViewPermission("DataGrid/Views/Home/WidgetTemplates/ImageWidgetTemplate.cshtml")
            .AddViewPermission("DataGrid/Views/Home/WidgetTemplates/TextWidgetTemplate.cshtml")
            .AddViewPermission("DataGrid/Views/Home/WidgetTemplates/LinkWidgetTemplate.cshtml")
            .AddViewPermission("DataGrid/Views/Home/WidgetTemplates/VideoWidgetTemplate.cshtml")
            .AddViewPermission("DataGrid/Views/Home/WidgetTemplates/TabulatorWidgetTemplate.cshtml")
            .AddViewPermission("DataGrid/Views/Home/WidgetTemplates/GaugeWidgetTemplate.cshtml")
            .AddViewPermission("DataGrid/Views/Shared/DataGridDialogTemplates.cshtml")
            .AddActionPermission<DataGridController>("GetOne")
            .AddActionPermission<DataGridController>("GetMany")
            .AddActionPermission<DataGridController>("GetOption")
            .AddActionPermission<DataGridController>("GetOptions")
            .AddActionPermission<DataGridController>("GetAllOptions")
            .AddActionPermission<DataGridController>("GetConfiguration");
    }

    /// <summary>
    /// The display texts are read from the CanViewSharedViewsCapability resource keys rather than
    /// from keys named after this class.
    /// </summary>
    public override string DisplayName => LocalizedText.CanViewSharedViewsCapability_DisplayName;

    public override string Description => LocalizedText.CanViewSharedViewsCapability_Description;
}
