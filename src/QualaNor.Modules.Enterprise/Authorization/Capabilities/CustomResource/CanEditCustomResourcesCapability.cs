/*
 * Extends the custom-resource view capability with the rights to import from CSV, save and remove
 * custom resources, and to open the edit view. The base constructor runs first, so the shared
 * permissionsBuilder already holds every view permission when this constructor adds its own. ID is
 * then overwritten with this class's GUID.
 */
using Sylenix.CS.Attributes;
using QualaNor.Core.Authentication;
using QualaNor.Modules.Enterprise.Resources;
using System;

namespace QualaNor.Modules.Enterprise.Authorization.Capabilities.CustomResource;

[JSViewModel]
public class CanEditCustomResourcesCapability : CanViewCustomResourcesCapability
{
    public CanEditCustomResourcesCapability()
    {
        ID = new Guid("FAC18AA2-30BB-49F5-AA4E-C33CBDCE66AA");

        permissionsBuilder
           .AddActionPermission<Mvc.Controllers.CustomResourcesController>(nameof(Mvc.Controllers.CustomResourcesController.ImportFromCsv))
           .AddActionPermission<Mvc.Controllers.CustomResourcesController>(nameof(Mvc.Controllers.CustomResourcesController.Save))
           .AddActionPermission<Mvc.Controllers.CustomResourcesController>(nameof(Mvc.Controllers.CustomResourcesController.Remove))
           .AddViewPermission(
               path: "/Enterprise/Views/CustomResource/Edit.cshtml");
    }

    public override string DisplayName =>
       LocalizedText.CanEditCustomResourcesCapability_DisplayName;

    public override string Description =>
       LocalizedText.CanEditCustomResourcesCapability_Description;
}
