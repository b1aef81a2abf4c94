using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Abstractions;
using Microsoft.AspNetCore.Mvc.Controllers;
using Microsoft.AspNetCore.Mvc.Filters;
using Microsoft.AspNetCore.Routing;
using QualaNor.Core.Authentication;
using QualaNor.Mvc;
using QualaNor.SensorTypes;
using Sylenix.CS.Universal.Classes;
using Xunit;

namespace Backend.Tests.Web;

public class LicenceFilterTests
{
    /// <summary>
    /// Every member except GetLicense throws, so a test fails if the filter calls anything else.
    /// </summary>
    private sealed class FixedLicense(LicenseInfo license) : ILicenseHelper
    {
        public LicenseInfo GetLicense() => license;
        public bool UpdateLicense(string licenseKey, out LicenseInfo newLicense) => throw new NotSupportedException();
        public bool IsDowngrade(LicenseInfo existingLicense, LicenseInfo newLicense) => throw new NotSupportedException();
        public bool AnyLicensedSensors() => throw new NotSupportedException();
        public bool IsSensorTypeLicensed(SensorType sensorType) => throw new NotSupportedException();
    }

    /// <summary>
    /// Runs the filter for one action. A null Result afterwards means the request is let through.
    /// </summary>
    private static AuthorizationFilterContext Authorize(LicenseInfo license, string controller, string method, bool ajax = false)
    {
        var httpContext = new DefaultHttpContext();
        httpContext.Request.Method = method;
        // This header marks the request as an XMLHttpRequest call rather than a page load.
        if (ajax)
            httpContext.Request.Headers["X-Requested-With"] = "XMLHttpRequest";
        var action = new ControllerActionDescriptor { ControllerName = controller, ActionName = "Index" };
        var context = new AuthorizationFilterContext(new ActionContext(httpContext, new RouteData(), action), []);

        new LicenceFilter(new FixedLicense(license)).OnAuthorization(context);
        return context;
    }

    /// <summary>
    /// Valid, but expired one day ago.
    /// </summary>
    private static LicenseInfo Expired() => new() { IsValid = true, Expires = DateTime.UtcNow.AddDays(-1) };

    [Fact]
    public void A_valid_licence_lets_every_action_run()
    {
        var context = Authorize(new LicenseInfo { IsValid = true, Expires = DateTime.UtcNow.AddDays(30) }, "Users", "POST");

        Assert.Null(context.Result);
    }

    [Fact]
    public void Without_a_valid_licence_a_page_is_redirected_to_the_licence_page()
    {
        var context = Authorize(new LicenseInfo { IsValid = false }, "Sensors", "GET");

        Assert.Equal("~/License", Assert.IsType<RedirectResult>(context.Result).Url);
    }

    [Fact]
    public void With_an_expired_licence_a_call_fails_with_403()
    {
        // An ajax call gets 403 with an unsuccessful ApiResponse instead of a redirect.
        var context = Authorize(Expired(), "Users", "POST", ajax: true);

        var result = Assert.IsType<ObjectResult>(context.Result);
        Assert.Equal(403, result.StatusCode);
        Assert.False(Assert.IsType<ApiResponse>(result.Value).Successful);
    }

    [Theory]
    [InlineData("License")]
    [InlineData("Account")]
    public void Signing_in_and_the_licence_pages_stay_open(string controller)
    {
        // These controllers are reached even with an expired licence.
        var context = Authorize(Expired(), controller, "POST");

        Assert.Null(context.Result);
    }
}
