using System.Net;
using Microsoft.AspNetCore.Mvc.Testing;
using Xunit;

namespace Backend.Tests.Web;

/// <summary>Pages of a module that is not added to the account.</summary>
[Collection(nameof(StartTests))]
public class ModuleAccessTests
{
    [Fact]
    public async Task A_page_of_a_module_not_added_is_redirected_to_access_denied_without_being_rendered()
    {
        using var host = new LicensedBackEndHost();
        var admin = host.CreateClient(new WebApplicationFactoryClientOptions { AllowAutoRedirect = false });
        await BackEndHost.CreateAdmin(admin, LicensedBackEndHost.AdminPassword);
        await admin.PostAsync("/Account/Login", BackEndHost.Form(("Username", "admin@example.com"), ("Password", LicensedBackEndHost.AdminPassword)));

        var response = await admin.GetAsync("/SinglePage/Index?page=~/TldDose/Views/PassiveDosimetryRecord/Edit.cshtml");

        Assert.Equal(HttpStatusCode.Redirect, response.StatusCode);
        Assert.Equal("/Account/AccessDenied", response.Headers.Location?.OriginalString);
        Assert.Equal("", await response.Content.ReadAsStringAsync());
    }
}
