/*
 * Decides whether the current user may render a given Razor view. System admins pass outright.
 * Everyone else needs a View-type permission whose resource path splits, through
 * ViewPathValidator.GetViewParts, into the same parts as the page. The login and access-denied
 * views are open to all.
 */
using Microsoft.Extensions.Logging;
using QualaNor.Authentication;
using QualaNor.Authentication.Permissions;
using Sylenix.Mvc.Authorization;
using System.Collections.Generic;
using System.Linq;

namespace QualaNor.Mvc;

public class ViewAuthorizationHandler : IViewAuthorizationHandler
{
    #region Properties

    private readonly IAuthContext authContext;
    private static ILogger log => Sylenix.Logging.LogHelper.GetLogger<ViewAuthorizationHandler>();

    #endregion

    #region Constructors

    public ViewAuthorizationHandler(IAuthContext authContext)
    {
        this.authContext = authContext;
    }

    #endregion

    #region Methods

    public bool HasAccess(string page)
    {
        // A null permission list is treated as empty, so a non-admin with no permissions can reach
        // only the two open views.
        var result = authContext.IsSystemAdmin || HasAccess(authContext.Permissions ?? [], page);
        if (!result)
            log.Trace(m => m("{0} does not have permission to view '{1}'.", authContext.Name, page));
        return result;
    }

    #endregion

    #region Public Methods

    public bool HasAccess(IEnumerable<IResourcePermission> permissions, string page)
    {
        return HasAccessInternal(permissions, page);
    }

    /// <summary>
    /// Static entry point for testing one permission against a page without an auth context; it
    /// wraps the permission in a one-element list.
    /// </summary>
    public static bool HasAccess(IResourcePermission permission, string page)
    {
        return HasAccessInternal([permission], page);
    }

    #endregion

    #region Private Methods

    private static bool HasAccessInternal(IEnumerable<IResourcePermission> permissions, string page)
    {
        // The two hard-coded views pass before any permission is examined, which keeps login and
        // denial pages reachable.
        var result = page == "~/Views/Account/Login.cshtml" || page == "~/Views/SinglePage/AccessDenied.cshtml"
            || permissions.Any
            (
                permission =>
                {
                    if (permission.ResourceType != AclResourceType.View)
                        return false;

                    // The page is split again for each View permission; the parts must be equal in
                    // order and count, so neither a prefix nor a longer path matches.
                    var pageParts = ViewPathValidator.GetViewParts(page);
                    var permissionPageParts = ViewPathValidator.GetViewParts(permission.ResourcePath);
                    var result = permissionPageParts.SequenceEqual(pageParts);
                    return result;
                }
            );

        return result;
    }

    #endregion
}
