/*
 * Runs the whole back end in process and checks pages over HTTP. Each test builds its own host,
 * which gets its own data folder. The first test uses an unlicensed host; the others use a
 * licensed host with an administrator. Every test is in the StartTests collection, so none of them
 * runs at the same time as the start tests.
 */
using System.Net;
using Microsoft.AspNetCore.Mvc.Testing;
using Newtonsoft.Json.Linq;
using QualaNor.Core.Resources;
using Xunit;

namespace Backend.Tests.Web;

/// <summary>
/// The StartTests collection is defined with parallelization disabled, so these hosts never start
/// concurrently with one another.
/// </summary>
[Collection(nameof(StartTests))]
public class PageTests
{
    [Fact]
    public async Task Without_a_licence_the_licence_page_shows_why_and_refuses_a_bad_key()
    {
        using var host = new BackEndHost();
        var client = host.CreateClient();

        // On an unlicensed host, the licence page still renders with 200. It explains the missing
        // key and offers a licenceKey form field.
        var page = await client.GetAsync("/License");
        var html = await page.Content.ReadAsStringAsync();
        Assert.Equal(HttpStatusCode.OK, page.StatusCode);
        Assert.Contains(LocalizedText.LicenseInfo_NoLicenseKey, html);
        Assert.Contains("name=\"licenseKey\"", html);

        // A malformed key is refused with 200 and the format message, not with an error status
        // code.
        var refused = await client.PostAsync("/License", BackEndHost.Form(("licenseKey", "not-a-licence")));
        Assert.Equal(HttpStatusCode.OK, refused.StatusCode);
        Assert.Contains(LocalizedText.LicenseInfo_InvalidLicenseKeyFormat, await refused.Content.ReadAsStringAsync());
    }

    [Fact]
    public async Task The_reporting_module_lists_its_report_definitions_with_their_views_and_the_view_paths()
    {
        using var host = new LicensedBackEndHost();
        var client = await host.AdminClient();
        await host.AddModules(client, "QualaNor.Modules.Reporting", "QualaNor.Modules.IssueReturn");
        // The local helper posts form fields and parses the JSON reply. The Successful and Message
        // fields are read from every reply.
        async Task<JObject> Post(string url, params (string, string)[] fields)
            => JObject.Parse(await (await client.PostAsync(url, BackEndHost.Form(fields))).Content.ReadAsStringAsync());

        var reports = await Post("/ReportDefinitions/GetFilteredLatestReports", ("Skip", "0"), ("Take", "100"));
        Assert.True((bool)reports["Successful"], (string)reports["Message"]);
        // Finds the report whose definition points at the IssueReturn view. Its display name is
        // expected to come from that module's menu title resource.
        var issueReturnReport = reports["Data"]["Items"].First(m => (string)m["ReportDefinition"]["ViewPath"] == "/IssueReturn/Views/Home/Index.cshtml");
        Assert.Equal(QualaNor.Modules.IssueReturn.Resources.LocalizedText.MenuItem_IssueReturn_Title, (string)issueReturnReport["ReportViewPath"]["DisplayName"]);

        var viewPaths = await Post("/ReportViewPaths/GetOptions", ("Skip", "0"), ("Take", "100"));
        Assert.True((bool)viewPaths["Successful"], (string)viewPaths["Message"]);
        // The option count is fixed at 16 with room for 100, so adding or removing a view path
        // anywhere changes this assertion.
        Assert.Equal(16, viewPaths["Data"]["results"].Count());
    }

    [Fact]
    public async Task A_page_of_a_module_not_added_is_redirected_to_access_denied_without_being_rendered()
    {
        using var host = new LicensedBackEndHost();
        // Auto redirect is off, so the test sees the 302 itself and not the access denied page.
        var admin = host.CreateClient(new WebApplicationFactoryClientOptions { AllowAutoRedirect = false });
        await BackEndHost.CreateAdmin(admin, LicensedBackEndHost.AdminPassword);
        await admin.PostAsync("/Account/Login", BackEndHost.Form(("Username", "admin@example.com"), ("Password", LicensedBackEndHost.AdminPassword)));

        // The TldDose module was never added on this host, yet the page is asked for by its view
        // path.
        var response = await admin.GetAsync("/SinglePage/Index?page=~/TldDose/Views/PassiveDosimetryRecord/Edit.cshtml");

        Assert.Equal(HttpStatusCode.Redirect, response.StatusCode);
        Assert.Equal("/Account/AccessDenied", response.Headers.Location?.OriginalString);
        // An empty body shows that the view was never rendered, not merely hidden.
        Assert.Equal("", await response.Content.ReadAsStringAsync());
    }
}
