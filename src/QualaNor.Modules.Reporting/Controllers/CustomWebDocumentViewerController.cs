/*
 * Serves the DevExpress document viewer to authenticated users and, on construction, rebuilds the
 * current user as a claims principal from the injected auth context, so code reading
 * Thread.CurrentPrincipal sees that user's id and access type.
 */
using System.Security.Claims;
using System.Security.Principal;
using System.Threading;

using DevExpress.AspNetCore.Reporting.WebDocumentViewer;
using DevExpress.AspNetCore.Reporting.WebDocumentViewer.Native.Services;

using Microsoft.AspNetCore.Authorization;

using Microsoft.AspNetCore.Identity;

using QualaNor.Authentication;
using QualaNor.Core.Authentication;

namespace QualaNor.Modules.Reporting.Controllers;

[Authorize]
public class CustomWebDocumentViewerController : WebDocumentViewerController
{
    public CustomWebDocumentViewerController(IWebDocumentViewerMvcControllerService controllerService, IAuthContext authContext)
        : base(controllerService)
    {
        var accessIdentity=new AccessIdentity( authContext.Id.Value,authContext.AccessType,"localhost");
        var claimsEnumerable=accessIdentity.AsClaims();
        var claimsIdentity = new ClaimsIdentity(claimsEnumerable, IdentityConstants.ApplicationScheme);
        // Replaces the principal for the constructing thread only, with null passed for roles.
        Thread.CurrentPrincipal = new GenericPrincipal(claimsIdentity, null);
    }
}
