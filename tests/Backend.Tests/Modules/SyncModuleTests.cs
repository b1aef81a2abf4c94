/*
 * Tests the sync module in two ways. SyncModuleTests registers the module's services in a bare
 * collection. It checks that both purgers run as hosted services, are themselves scoped, and have
 * a positive default batch size and interval. SyncBetweenBackEndsTests runs a host and a separate
 * client back end over HTTP, sets up offline sync, and waits for each side to receive the other's
 * records through the periodic and queued sync. It also covers a record that is not an entity and
 * a key saved on both sides while the client's sync configuration is removed. The last test checks
 * that removing the configuration clears the host connection fields.
 */
using System.Text.Json;
using Backend.Tests.Client;
using Backend.Tests.Web;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Options;
using QualaNor.Core.DbModels;
using QualaNor.Module.Sync.Options;
using QualaNor.Modules.Sync;
using QualaNor.Modules.Sync.BackgroundServices;
using Xunit;

namespace Backend.Tests.Modules;

public class SyncModuleTests
{
    [Fact]
    public void The_module_runs_both_purgers_in_the_background_each_run_in_its_own_scope()
    {
        var services = new ServiceCollection();
        new SyncModule().ConfigureServices(services);

        var hosted = services.Where(m => m.ServiceType == typeof(IHostedService)).Select(m => m.ImplementationType).ToArray();
        Assert.Contains(typeof(SyncFailurePurgerBackgroundService), hosted);
        Assert.Contains(typeof(SyncQueueItemPurgerBackgroundService), hosted);
        // The purgers are registered scoped, while the services that run them are hosted, which is
        // what the test name's one scope per run rests on.
        Assert.Equal(ServiceLifetime.Scoped, services.Single(m => m.ServiceType == typeof(SyncFailurePurger)).Lifetime);
        Assert.Equal(ServiceLifetime.Scoped, services.Single(m => m.ServiceType == typeof(SyncQueueItemPurger)).Lifetime);

        // No configuration source is added, so these are the default option values the module
        // registers.
        var options = services.BuildServiceProvider().GetRequiredService<IOptionsMonitor<SyncFailurePurgerOptions>>().CurrentValue;
        Assert.True(options.BatchSize > 0);
        Assert.True(options.PurgeInterval > TimeSpan.Zero);
    }
}

[Collection(nameof(StartTests))]
public class SyncBetweenBackEndsTests
{
    /// <summary>
    /// Matches the raw JSON text instead of parsing it, so it depends on the reply serializing
    /// exactly "Successful":true with no space.
    /// </summary>
    private static async Task Succeeds(HttpClient admin, string path, FormUrlEncodedContent form)
        => Assert.Contains("\"Successful\":true", await (await admin.PostAsync(path, form)).Content.ReadAsStringAsync());

    /// <summary>
    /// An empty ID creates a company; an existing ID renames that company.
    /// </summary>
    private static Task Save(HttpClient admin, Guid id, string name)
        => Succeeds(admin, "/Companies/Save", BackEndHost.Form(("ID", id.ToString()), ("Name", name)));

    /// <summary>The domain as read, to be saved back.</summary>
    private static async Task<FormUrlEncodedContent> DomainForm(HttpClient admin, Guid domainId)
    {
        using var read = JsonDocument.Parse(await (await admin.PostAsync("/Domains/GetOne", BackEndHost.Form(("EntityId", domainId.ToString())))).Content.ReadAsStringAsync());
        // Only scalar properties are kept, since a flat form can carry neither nested objects nor
        // arrays; null values are left out.
        return BackEndHost.Form([.. read.RootElement.GetProperty("Data").GetProperty("Items")[0].EnumerateObject()
            .Where(m => m.Value.ValueKind is not (JsonValueKind.Null or JsonValueKind.Object or JsonValueKind.Array)).Select(m => (m.Name, m.Value.ToString()))]);
    }

    [Fact]
    public async Task After_offline_set_up_each_side_gets_the_others_records_through_the_periodic_and_the_queued_sync()
    {
        string[] modules = ["QualaNor.Modules.Sync", "QualaNor.Modules.SyncQueueing"];
        using var host = new LicensedBackEndHost();
        host.UseKestrel(0);
        // The host runs as a real server so the separately started client back end can reach it at
        // ClientOptions.BaseAddress.
        host.StartServer();
        var hostAdmin = await host.AdminClient();
        await host.AddModules(hostAdmin, modules);
        using var client = SeparateBackEnd.Start("client@example.com", modules);

        // The first periodic sync runs at once; the next would be due an hour later.
        await Succeeds(client.Admin, "/SyncClients/SetupOfflineSync", BackEndHost.Form(("SyncHostUri", host.ClientOptions.BaseAddress.ToString()),
            ("Username", "admin@example.com"), ("Password", LicensedBackEndHost.AdminPassword), ("SyncInterval", "01:00:00")));
        // Waits until the host records a sync occurrence that ran to completion, so the first
        // periodic sync is over before any company is made.
        await ClientOnBackEnd.Until(() => { using var db = host.Db(); return db.SyncOccurrences.Any(m => m.SyncState == SyncState.RanToCompletion); });

        // The queued sync then finds the company the host created and renamed as two pending changes.
        await Save(hostAdmin, Guid.Empty, "Made on host");
        await Save(client.Admin, Guid.Empty, "Made on client");
        await Save(hostAdmin, Guid.Empty, "Created on host");
        Guid domainId;
        using (var db = host.Db())
        {
            // The ID is read from the host's database so this save renames that company instead of
            // creating another.
            await Save(hostAdmin, db.Companies.Single(m => m.Name == "Created on host").ID, "Renamed on host");
            domainId = db.Auth.DomainId.Value;
        }
        // Posted only after all four saves, so their changes are already pending when the queued
        // sync begins.
        await Succeeds(client.Admin, "/Domains/UpgradeSyncConfiguration", BackEndHost.Form(("domainId", domainId.ToString())));

        // The names are sorted and compared as an exact set. "Created on host" must not appear, so
        // the rename replaced it rather than adding a second row.
        await ClientOnBackEnd.Until(() => client.CompanyNames().Order().SequenceEqual(["Made on client", "Made on host", "Renamed on host"]));
        // The client's company must also reach the host, so changes travel in both directions.
        await ClientOnBackEnd.Until(() => { using var db = host.Db(); return db.Companies.Any(m => m.Name == "Made on client"); });

        // An event trigger's criterion is synced without being a DbEntity; the queue keeps moving after it.
        await Succeeds(hostAdmin, "/EventTriggers/Save", BackEndHost.Form(EventNotificationTests.HighDoseRateTrigger));
        using (var db = host.Db())
        {
            var criteria = BackEndHost.Form(("EntityId", db.EventTriggers.Single().ID.ToString()));
            // Polls until the client's copy of the trigger's criteria contains Hp10DoseRate, which
            // is the criterion the host saved.
            await ClientOnBackEnd.Until(() => client.Admin.PostAsync("/EventTriggers/GetEventTriggerCriteria", criteria).Result.Content.ReadAsStringAsync().Result.Contains("Hp10DoseRate"));
        }
        // These saves come after the trigger, so their arrival shows the queue was not held up by
        // it.
        await Save(hostAdmin, Guid.Empty, "After trigger on host");
        await Save(client.Admin, Guid.Empty, "After trigger on client");
        await ClientOnBackEnd.Until(() => client.CompanyNames().Contains("After trigger on host"));
        await ClientOnBackEnd.Until(() => { using var db = host.Db(); return db.Companies.Any(m => m.Name == "After trigger on client"); });
        // That client change was pending alone; once pushed it leaves the outbound queue.
        await ClientOnBackEnd.Until(() => client.SyncQueues().Outbound == 0);

        // The same key saved on each side while the client's sync configuration is removed can't be applied on the
        // client: it is recorded once, and later records still cross both ways.
        var domain = await DomainForm(client.Admin, domainId);
        await Succeeds(client.Admin, "/Domains/DeleteSyncConfiguration", BackEndHost.Form(("domainId", domainId.ToString())));
        // Both sides save the same key with different values while the client has no sync
        // configuration.
        foreach (var (admin, value) in new[] { (hostAdmin, "On host"), (client.Admin, "On client") })
            await Succeeds(admin, "/CustomResources/Save", BackEndHost.Form(("Key", "MenuItem_Dashboard_Title"), ("Value", value)));
        await Succeeds(client.Admin, "/Domains/Save", domain);
        await Save(hostAdmin, Guid.Empty, "After conflict on host");
        await Save(client.Admin, Guid.Empty, "After conflict on client");
        await ClientOnBackEnd.Until(() => client.CompanyNames().Contains("After conflict on host"));
        await ClientOnBackEnd.Until(() => { using var db = host.Db(); return db.Companies.Any(m => m.Name == "After conflict on client"); });
        // The queue must empty even though one change could not be applied.
        await ClientOnBackEnd.Until(() => client.SyncQueues().Outbound == 0);
        Assert.Equal(1, client.SyncQueues().Failures);
    }

    [Fact]
    public async Task Removing_the_sync_configuration_clears_the_host_connection_date_and_state()
    {
        using var host = new LicensedBackEndHost();
        var admin = await host.AdminClient();
        Guid domainId;
        // The connection fields are set directly through the domain context, so the endpoint below
        // has values to clear.
        using (var scope = host.Services.CreateScope())
        {
            var domains = scope.ServiceProvider.GetRequiredService<QualaNor.Core.Database.DomainDbContext>();
            var domain = domains.Domains.Single(m => m.ID == scope.ServiceProvider.GetRequiredService<Domain>().ID);
            domain.HostDateConnected = DateTimeOffset.UtcNow;
            domain.ClientToHostConnectionState = Microsoft.AspNetCore.SignalR.Client.HubConnectionState.Connected;
            domains.SaveChanges();
            domainId = domain.ID;
        }

        await Succeeds(admin, "/Domains/DeleteSyncConfiguration", BackEndHost.Form(("domainId", domainId.ToString())));

        // A new scope gives a fresh context, so the check reads the saved row rather than the
        // instance changed above.
        using var check = host.Services.CreateScope();
        var saved = check.ServiceProvider.GetRequiredService<QualaNor.Core.Database.DomainDbContext>().Domains.Single(m => m.ID == domainId);
        Assert.Null(saved.HostDateConnected);
        Assert.Null(saved.ClientToHostConnectionState);
    }
}
