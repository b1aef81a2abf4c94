using System.Net;
using System.Text;
using Newtonsoft.Json.Linq;
using QualaNor.Core.Authentication;
using QualaNor.Core.Resources;
using Xunit;

namespace Backend.Tests.Web;

/// <summary>Tokens made by an administrator, what the fixed Admin role is granted, and who may grant it.</summary>
[Collection(nameof(StartTests))]
public class AccessTokenTests
{
    [Fact]
    public async Task A_reader_token_made_by_the_admin_is_accepted_by_the_sensor_interface()
    {
        using var host = new LicensedBackEndHost();
        var admin = await host.AdminClient();

        var made = await admin.PostAsync("/Account/GenerateReaderAccessToken", BackEndHost.Form(("tokenName", "reader")));
        Assert.Equal(HttpStatusCode.OK, made.StatusCode);
        var token = await made.Content.ReadAsStringAsync();

        var posted = await host.CreateClient().SendAsync(new HttpRequestMessage(HttpMethod.Post, "/SensorInterface/EPD/R-1")
        {
            Content = new StringContent($"[{{\"Hp10DoseRate\":1.5,\"Timestamp\":\"{DateTime.UtcNow:O}\"}}]", Encoding.UTF8, "application/json"),
            Headers = { { "T", token } },
        });
        Assert.True(posted.StatusCode == HttpStatusCode.OK, await posted.Content.ReadAsStringAsync());
    }

    [Fact]
    public async Task A_user_of_the_admin_role_gets_the_site_menu()
    {
        using var host = new LicensedBackEndHost();
        var admin = await host.AdminClient();
        var saved = await admin.PostAsync("/Users/Save", BackEndHost.Form(("ID", Guid.Empty.ToString()), ("FirstName", "Ann"), ("LastName", "Admin"),
            ("EmailAddress", "ann@example.com"), ("RoleId", FixedRoleProvider.Instance.AdminRole.ID.ToString()), ("password", "Ann-Pa55word!")));
        Assert.Contains("\"Successful\":true", await saved.Content.ReadAsStringAsync());

        var ann = host.CreateClient();
        await ann.PostAsync("/Account/Login", BackEndHost.Form(("Username", "ann@example.com"), ("Password", "Ann-Pa55word!")));
        var menu = await ann.PostAsync("/Menu/GetSiteMenu", null);

        Assert.Equal(HttpStatusCode.OK, menu.StatusCode);
        var body = await menu.Content.ReadAsStringAsync();
        Assert.Contains("\"Successful\":true", body);
        Assert.Contains("\"SystemMenu\":[{", body);
    }

    [Fact]
    public async Task A_user_without_the_role_assignment_capability_who_saves_himself_with_the_admin_role_keeps_his_own_role()
    {
        using var host = new LicensedBackEndHost();
        var admin = await host.AdminClient();
        var clientRoleId = FixedRoleProvider.Instance.BraviTraClientRole.ID;
        (string, string)[] Bob(string id, Guid roleId) => [("ID", id), ("FirstName", "Bob"), ("LastName", "Client"), ("EmailAddress", "bob@example.com"), ("RoleId", roleId.ToString())];
        var saved = await admin.PostAsync("/Users/Save", BackEndHost.Form([.. Bob(Guid.Empty.ToString(), clientRoleId), ("password", "Bob-Pa55word!")]));
        var bobId = (string)JObject.Parse(await saved.Content.ReadAsStringAsync())["Data"];
        var bob = host.CreateClient();
        await bob.PostAsync("/Account/Login", BackEndHost.Form(("Username", "bob@example.com"), ("Password", "Bob-Pa55word!")));

        var self = await bob.PostAsync("/Users/Save", BackEndHost.Form(Bob(bobId, FixedRoleProvider.Instance.AdminRole.ID)));

        Assert.Contains(LocalizedText.CoreDbContext_Exception_NoPermission, await self.Content.ReadAsStringAsync());
        using var db = host.Db();
        Assert.Equal(clientRoleId, db.Users.Single(m => m.ID == Guid.Parse(bobId)).RoleId);
    }

    [Fact]
    public async Task An_access_token_saved_again_without_its_token_value_keeps_it()
    {
        using var host = new LicensedBackEndHost();
        var admin = await host.AdminClient();
        var roleId = FixedRoleProvider.Instance.BraviTraClientRole.ID.ToString();
        var made = await admin.PostAsync("/AccessTokens/Save", BackEndHost.Form(("ID", Guid.Empty.ToString()), ("Name", "reader"), ("RoleId", roleId)));
        var token = (string)JObject.Parse(await made.Content.ReadAsStringAsync())["Data"];
        Guid id;
        using (var db = host.Db())
            id = db.AccessTokens.Single(m => m.Token == token).ID;

        var renamed = await admin.PostAsync("/AccessTokens/Save", BackEndHost.Form(("ID", id.ToString()), ("Name", "renamed"), ("RoleId", roleId)));

        Assert.Contains("\"Successful\":true", await renamed.Content.ReadAsStringAsync());
        using var after = host.Db();
        Assert.Equal("renamed", after.AccessTokens.Single(m => m.ID == id && m.Token == token).Name);
    }
}
