/*
 * Declares the read-only capability for custom resources. It covers the listing, single-item,
 * filtered and CSV download actions of CustomResourcesController, plus the index view and the
 * import templates. The custom-resource edit capability derives from this class, so anything added
 * here is granted to it as well.
 */
using Sylenix.CS.Attributes;
using QualaNor.Core.Authentication;
using QualaNor.Core.Authentication.Capabilities.Abstractions;
using QualaNor.Modules.Enterprise.Resources;
using System;

namespace QualaNor.Modules.Enterprise.Authorization.Capabilities.CustomResource;

[JSViewModel]
public class CanViewCustomResourcesCapability : CanViewCapability
{
    public CanViewCustomResourcesCapability()
    {
        ID = new Guid("05E96057-6804-4B7E-863E-52249802A2A2");

        // Each action is named through nameof, so renaming a controller method without updating
        // this list fails to compile instead of leaving a stale name.
        permissionsBuilder
           .AddActionPermission<Mvc.Controllers.CustomResourcesController>(nameof(Mvc.Controllers.CustomResourcesController.GetMany))
           .AddActionPermission<Mvc.Controllers.CustomResourcesController>(nameof(Mvc.Controllers.CustomResourcesController.GetOne))
           .AddActionPermission<Mvc.Controllers.CustomResourcesController>(nameof(Mvc.Controllers.CustomResourcesController.GetFilteredCustomResources))
           .AddActionPermission<Mvc.Controllers.CustomResourcesController>(nameof(Mvc.Controllers.CustomResourcesController.DownloadCsv))
           .AddViewPermission(
               path: "/Enterprise/Views/CustomResource/CustomResource.ImportTemplate.cshtml")
           .AddViewPermission(
               path: "/Enterprise/Views/CustomResource/CustomResource.ImportSuccessTemplate.cshtml")
           .AddViewPermission(
               path: "/Enterprise/Views/CustomResource/Index.cshtml");
    }

    /// <summary>
    /// This is expression-bodied, so the text is read from LocalizedText on each access.
    /// </summary>
    public override string DisplayName =>
       LocalizedText.CanViewCustomResourcesCapability_DisplayName;

    public override string Description =>
       LocalizedText.CanViewCustomResourcesCapability_Description;
}
