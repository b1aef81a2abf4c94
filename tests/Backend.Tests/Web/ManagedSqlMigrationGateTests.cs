/*
 * Drives the migration gate middleware directly, with a hand-built DefaultHttpContext and a
 * runtime state that says an upgrade is required. Send is the only way in: it builds one request,
 * runs the gate once and returns the context along with whether the next delegate ran. Tests then
 * check whether the gate answered the request itself, rewrote it or passed it through untouched.
 * The last test reads the state's combined script without going through the middleware.
 */
using System.Net;
using Microsoft.AspNetCore.Http;
using QualaNor.Mvc.Middleware;
using QualaNor.Mvc.Services;
using Xunit;

namespace Backend.Tests.Web;

public class ManagedSqlMigrationGateTests
{
    /// <summary>
    /// Each call builds a new state, so the baseline test can append a context without changing
    /// what the other tests see. The single "Core" context has one pending migration and a
    /// generated script.
    /// </summary>
    private static ManagedSqlMigrationRuntimeState PendingState() => new()
    {
        IsEnabled = true,
        IsUpgradeRequired = true,
        Contexts = [new ManagedSqlMigrationContextState { Name = "Core", ProviderName = "Sqlite", PendingMigrations = ["20240101000000_AddThing"], Script = "CREATE TABLE Thing (Id int);" }],
    };

    private static async Task<(HttpContext Context, bool NextCalled)> Send(string method, string path, bool local, ManagedSqlMigrationRuntimeState state)
    {
        var context = new DefaultHttpContext();
        context.Request.Method = method;
        context.Request.Path = path;
        // A query string is always set so that the rewrite test can show the gate clears it.
        context.Request.QueryString = new QueryString("?page=1");
        context.Connection.LocalIpAddress = IPAddress.Parse("10.1.1.1");
        context.Connection.RemoteIpAddress = local ? IPAddress.Loopback : IPAddress.Parse("10.1.1.2");
        var nextCalled = false;
        // The next delegate only records that it ran. The gate takes the state directly, with no
        // service container involved.
        var gate = new ManagedSqlMigrationGateMiddleware(_ => { nextCalled = true; return Task.CompletedTask; }, state);

        await gate.Invoke(context);
        return (context, nextCalled);
    }

    [Fact]
    public async Task The_readiness_probe_answers_503_while_the_gate_is_active()
    {
        // While an upgrade is pending, the readiness path is answered by the gate itself: 503 with
        // no-store caching, and nothing further down the pipeline runs.
        var (context, nextCalled) = await Send("GET", "/DatabaseUpgrade/Ready", local: false, PendingState());

        Assert.Equal(503, context.Response.StatusCode);
        Assert.Equal("no-store", context.Response.Headers.CacheControl.ToString());
        Assert.False(nextCalled);
    }

    [Fact]
    public async Task Any_other_request_from_another_machine_is_rewritten_to_the_upgrade_page()
    {
        // A POST to an ordinary controller path still reaches the next delegate. By then it has
        // become a GET to /DatabaseUpgrade with an empty query, so the upgrade page receives a
        // plain request.
        var (context, nextCalled) = await Send("POST", "/Users/GetFilteredUsers", local: false, PendingState());

        Assert.True(nextCalled);
        Assert.Equal("/DatabaseUpgrade", context.Request.Path.Value);
        Assert.Equal("GET", context.Request.Method);
        Assert.Equal(QueryString.Empty, context.Request.QueryString);
    }

    [Fact]
    public async Task A_local_request_gets_the_script_page_when_a_script_was_generated()
    {
        // For a loopback caller, a state whose context carries a script sends the request to the
        // script page instead of the upgrade page.
        var (context, _) = await Send("GET", "/", local: true, PendingState());

        Assert.Equal("/DatabaseUpgrade/Script", context.Request.Path.Value);
    }

    [Theory]
    [InlineData("/Content/site.css")]
    [InlineData("/lib/jquery.js")]
    [InlineData("/favicon.ico")]
    public async Task Static_assets_pass_unchanged(string path)
    {
        // Static files keep their path even for a non-local caller while the gate is active.
        var (context, nextCalled) = await Send("GET", path, local: false, PendingState());

        Assert.True(nextCalled);
        Assert.Equal(path, context.Request.Path.Value);
    }

    [Fact]
    public void A_baseline_error_replaces_the_pending_scripts_in_the_combined_script()
    {
        var state = PendingState();
        // The spread appends a "Domain" context that has a baseline migration name but no pending
        // migrations and no script. The assertions expect the combined script to report Domain's
        // baseline and to leave out Core's CREATE TABLE script altogether.
        state.Contexts = [.. state.Contexts, new ManagedSqlMigrationContextState { Name = "Domain", ProviderName = "Sqlite", MigrationBaselineMigration = "20200101000000_InitialCreate" }];

        var script = state.CombinedScript;

        Assert.Contains("Domain", script);
        Assert.Contains("20200101000000_InitialCreate", script);
        Assert.DoesNotContain("CREATE TABLE Thing", script);
    }
}
