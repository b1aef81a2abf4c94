using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Controllers;
using Microsoft.AspNetCore.Mvc.Filters;
using Microsoft.Extensions.Options;
using QualaNor.Core.Authentication;
using QualaNor.Core.Extensions;
using Sylenix.CS.Universal.Classes;

namespace QualaNor.Mvc;

/// <summary>
/// Adds the licence filter to every MVC action.
/// </summary>
public class ConfigureMvcOptions : IConfigureOptions<MvcOptions>
{
    public void Configure(MvcOptions options)
    {
        options.Filters.Add<LicenceFilter>();
    }
}

/// <summary>
/// While the licence is missing, invalid or expired, only signing in, the licence pages and the
/// page shell are served. Pages are redirected to the licence page; other requests fail with the
/// reason.
/// </summary>
public class LicenceFilter : IAuthorizationFilter
{
    private static readonly HashSet<string> UNLICENSED_CONTROLLERS = new(StringComparer.OrdinalIgnoreCase)
    {
        "License", "Account", "DatabaseUpgrade", "Error", "SinglePage", "JsViewModel"
    };

    private readonly ILicenseHelper licenseHelper;

    public LicenceFilter(ILicenseHelper licenseHelper)
    {
        this.licenseHelper = licenseHelper;
    }

    public void OnAuthorization(AuthorizationFilterContext context)
    {
        if (context.ActionDescriptor is ControllerActionDescriptor action && UNLICENSED_CONTROLLERS.Contains(action.ControllerName))
        {
            return;
        }

        var license = licenseHelper.GetLicense() ?? LicenseInfo.None;
        if (!license.IsLicenseInvalidOrExpired())
        {
            return;
        }

        if (HttpMethods.IsGet(context.HttpContext.Request.Method) && !context.HttpContext.Request.Headers.ContainsKey("X-Requested-With"))
        {
            context.Result = new RedirectResult("~/License");
            return;
        }

        var message = license.IsValid
            ? Resources.LocalizedText.License_Index_ExpiredLicenseWarning
            : string.Join(Environment.NewLine, license.ValidationErrors ?? []);
        context.Result = new ObjectResult(new ApiResponse { Successful = false, Message = message })
        {
            StatusCode = StatusCodes.Status403Forbidden
        };
    }
}
