/*
 * Starts the real Program through WebApplicationFactory with SQLite storage redirected to a fresh
 * temporary folder. Helpers open a full-access database context, mint an Admin access token, build
 * form bodies and create the first administrator. StartCollection defines the non-parallel
 * collection that the web test classes join. The tests cover a first start and sign-in, the order
 * of token and licence checks for sensor posts, data folder resolution and secret masking in the
 * log header.
 */
using System.Net;
using System.Text;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using QualaNor.Core.Authentication;
using QualaNor.Core.Database;
using QualaNor.Core.DbModels;
using QualaNor.Core.Resources;
using QualaNor.Mvc.Controllers;
using Xunit;

namespace Backend.Tests.Web;

/// <summary>The back end as Program starts it, on SQLite in a new data folder.</summary>
public class BackEndHost : WebApplicationFactory<QualaNor.Mvc.Program>
{
    /// <summary>
    /// The initializer runs once per host, so each host gets its own new "qualanor-" folder,
    /// created on disk immediately.
    /// </summary>
    public string DataFolder { get; } = Directory.CreateTempSubdirectory("qualanor-").FullName;

    protected override void ConfigureWebHost(IWebHostBuilder builder)
    {
        // Points the default app data, table storage and blob storage into DataFolder, so the
        // databases and files of one test never meet another's.
        builder.ConfigureAppConfiguration(configuration => configuration.AddInMemoryCollection(new Dictionary<string, string>
        {
            ["StorageOptions:DefaultAppDataLocation"] = DataFolder,
            ["TableStorageOptions:Path"] = Path.Combine(DataFolder, "TableStorage"),
            ["BlobStorageOptions:Path"] = Path.Combine(DataFolder, "Blobs"),
        }));
    }

    /// <summary>A context of the host's domain with the program's full access.</summary>
    public CoreDbContext Db()
    {
        // The scope is only used to resolve Domain. The returned context is built from the domain
        // ID alone, outlives the scope, and is the caller's to dispose.
        using var scope = Services.CreateScope();
        return new CoreDbContext(AuthContext.GetFullDomainAccess(scope.ServiceProvider.GetRequiredService<Domain>().ID));
    }

    /// <summary>An access token of the Admin role, made as the program's TokenControl makes one.</summary>
    public string AccessToken(string name)
    {
        using var scope = Services.CreateScope();
        using var db = Db();
        // TokenControl generates the token. The test then names it, gives it the Admin role and
        // saves it, and returns only the token string.
        var accessToken = scope.ServiceProvider.GetRequiredService<TokenControl>().GenerateAccessToken(db);
        accessToken.Name = name;
        accessToken.RoleId = FixedRoleProvider.Instance.AdminRole.ID;
        db.AccessTokens.Add(accessToken);
        db.SaveChanges();
        return accessToken.Token;
    }

    /// <summary>
    /// Each tuple becomes one form field in the order given. A repeated key yields repeated fields.
    /// </summary>
    public static FormUrlEncodedContent Form(params (string Key, string Value)[] fields)
        => new(fields.Select(f => new KeyValuePair<string, string>(f.Key, f.Value)));

    /// <summary>Creates the first administrator, which logs the client in.</summary>
    public static async Task<string> CreateAdmin(HttpClient client, string password = "Admin-Pa55word!", string username = "admin@example.com")
        => await (await client.PostAsync("/Account/CreateAdminUser", Form(("Username", username), ("Password", password)))).Content.ReadAsStringAsync();
}

/// <summary>
/// With parallelization disabled, the collection runs on its own and never alongside other
/// collections, so only one program host starts at a time.
/// </summary>
[CollectionDefinition(nameof(StartTests), DisableParallelization = true)]
public class StartCollection;

[Collection(nameof(StartTests))]
public class StartTests
{
    private static async Task<string> MessageOf(HttpResponseMessage response)
        => (string)Newtonsoft.Json.Linq.JObject.Parse(await response.Content.ReadAsStringAsync())["Message"];

    [Fact]
    public async Task A_first_start_creates_the_databases_and_the_first_admin_can_log_in()
    {
        using var host = new BackEndHost();
        var client = host.CreateClient();

        // The first GET starts the program. Afterwards all three SQLite files are expected in the
        // host's data folder.
        Assert.Equal(HttpStatusCode.OK, (await client.GetAsync("/")).StatusCode);
        foreach (var database in new[] { "qualanor.db", "domain.db", "membership.db" })
            Assert.True(File.Exists(Path.Combine(host.DataFolder, database)), database);

        // IsSystemConfigured turns from false to true once the first administrator exists. A
        // second creation attempt, even with a different password, is refused.
        Assert.Equal("false", await (await client.PostAsync("/Account/IsSystemConfigured", null)).Content.ReadAsStringAsync());
        Assert.Contains("\"Successful\":true", await BackEndHost.CreateAdmin(client), StringComparison.OrdinalIgnoreCase);
        Assert.Equal("true", await (await client.PostAsync("/Account/IsSystemConfigured", null)).Content.ReadAsStringAsync());
        Assert.Contains("\"Successful\":false", await BackEndHost.CreateAdmin(client, "Another-Pa55word!"), StringComparison.OrdinalIgnoreCase);

        // A wrong password's reply must not contain the username; a correct login's reply must.
        var refused = await client.PostAsync("/Account/Login", BackEndHost.Form(("Username", "admin@example.com"), ("Password", "wrong")));
        Assert.DoesNotContain("admin@example.com", await refused.Content.ReadAsStringAsync());
        var login = await client.PostAsync("/Account/Login", BackEndHost.Form(("Username", "admin@example.com"), ("Password", "Admin-Pa55word!")));
        Assert.Contains("admin@example.com", await login.Content.ReadAsStringAsync());
    }

    [Fact]
    public async Task A_sensor_message_is_checked_for_its_token_and_then_for_the_licence()
    {
        using var host = new BackEndHost();
        var client = host.CreateClient();
        // The token is written straight to the database, so the test needs no administrator or
        // login.
        var token = host.AccessToken("sensors");
        // The token travels in header "T". The body is a JSON array with one reading for serial
        // S-100.
        HttpRequestMessage Message(string method, string withToken) => new(new HttpMethod(method), "/SensorInterface/EPD/S-100")
        {
            Content = new StringContent("[{\"DoseRate\":1.5}]", Encoding.UTF8, "application/json"),
            Headers = { { "T", withToken } },
        };

        // An unknown token is refused with 401 and the invalid token message.
        var unknownToken = await client.SendAsync(Message("POST", "not-a-token"));
        Assert.Equal(HttpStatusCode.Unauthorized, unknownToken.StatusCode);
        Assert.Equal(LocalizedText.TokenControl_InvalidAccessToken, await MessageOf(unknownToken));

        // The token is accepted; the licence, which stays in force, does not enable telemetry.
        var posted = await client.SendAsync(Message("POST", token));
        // A known token also gets 401, but with the telemetry message. This shows the token check
        // passes before the licence stops the request.
        Assert.Equal(HttpStatusCode.Unauthorized, posted.StatusCode);
        Assert.Equal(LocalizedText.RootHandler_Exception_TelemetryNotEnabled, await MessageOf(posted));
    }

    [Fact]
    public void A_rooted_data_folder_that_does_not_exist_yet_is_used_as_configured()
    {
        // The folder is named but never created.
        var folder = Path.Combine(Path.GetTempPath(), "qualanor-" + Guid.NewGuid());
        var configuration = new ConfigurationBuilder().AddInMemoryCollection(new Dictionary<string, string> { ["StorageOptions:DefaultAppDataLocation"] = folder }).Build();

        // A rooted path that does not exist yet comes back unchanged.
        Assert.Equal(folder, QualaNor.Core.Options.StorageOptions.ResolveAppDataLocation(configuration));
    }

    [Fact]
    public void The_log_file_header_masks_a_secret_setting_and_the_query_secret_of_a_url_with_credentials()
    {
        using var host = new BackEndHost();
        using var scope = host.Services.CreateScope();
        var configuration = new ConfigurationBuilder().AddInMemoryCollection(new Dictionary<string, string>
        {
            ["External:ApiKey"] = "s3cret-value",
            ["External:Feed"] = "https://user:pw@feed.example/data?token=t0ken-value",
        }).Build();

        // ActivatorUtilities resolves the builder's other dependencies from the scope and uses the
        // given configuration in place of the program's.
        var header = ActivatorUtilities.CreateInstance<LogFileBuilder>(scope.ServiceProvider, configuration).GetHeaderContents();

        // The ApiKey value is fully masked. In the URL, the user info and the token query value
        // become *** while the host and path stay readable.
        Assert.Contains("ApiKey=***", header);
        Assert.Contains("Feed=https://***@feed.example/data?token=***", header);
        Assert.DoesNotContain("s3cret-value", header);
        Assert.DoesNotContain("t0ken-value", header);
    }
}
