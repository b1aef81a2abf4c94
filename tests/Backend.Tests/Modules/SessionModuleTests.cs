/*
 * Checks two sides of telemetry sessions: saving a session through its controller must replace its
 * asset links rather than add to them, and the CSV export must include a session that has no end
 * date. The first test drives the controller directly on an in-memory SQLite context. The second
 * goes through a running backend host over HTTP, seeding the database and table storage before the
 * request.
 */
using Backend.Tests.Web;
using Microsoft.Data.Sqlite;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using QualaNor.Core.Authentication;
using QualaNor.Core.Database;
using QualaNor.Core.DbModels;
using QualaNor.Modules.Session.Controllers;
using QualaNor.Providers;
using QualaNor.SensorTypes;
using QualaNor.SensorTypes.Epd;
using QualaNor.TableStorage;
using Xunit;

namespace Backend.Tests.Modules;

public class SessionModuleTests
{
    /// <summary>The core context on an in-memory SQLite database; saves skip validation.</summary>
    private static CoreDbContext Db(SqliteConnection connection)
    {
        // The connection is opened before the context uses it, so the in-memory database lives as
        // long as the connection and survives the context opening and closing it. EnsureCreated
        // then builds the schema on that database.
        connection.Open();
        var db = new CoreDbContext(AuthContext.FullSystemAccess, null, new DbContextOptionsBuilder<CoreDbContext>().UseSqlite(connection).Options, null, false, null);
        db.Database.EnsureCreated();
        db.SaveChangesOptions.SuppressValidation = true;
        return db;
    }

    /// <summary>
    /// Every session ends two hours after it starts. The asset IDs become relationship rows only,
    /// with no asset rows behind them, which the connection's Foreign Keys=False allows.
    /// </summary>
    private static TelemetrySession Session(Guid id, DateTimeOffset started, params Guid[] assetIds) => new()
    {
        ID = id, DateStarted = started, DateEnded = started.AddHours(2),
        Assets = assetIds.Select(m => new AssetTelemetrySessionRelationship { AssetId = m }).ToList(),
    };

    [Fact]
    public void A_saved_telemetry_session_keeps_exactly_the_assets_of_its_last_save()
    {
        using var connection = new SqliteConnection("Data Source=:memory:;Foreign Keys=False");
        using var db = Db(connection);
        var controller = new TelemetrySessionsController(db, AuthContext.FullSystemAccess, null);
        Guid kept = Guid.NewGuid(), dropped = Guid.NewGuid(), added = Guid.NewGuid();
        var started = new DateTimeOffset(2025, 5, 2, 8, 0, 0, TimeSpan.Zero);

        // An empty ID makes the first save create the session, and its Data holds the new ID. The
        // second save then updates that session with a start one hour later and the asset set
        // {kept, added}.
        var id = (Guid)controller.Save(Session(Guid.Empty, started, kept, dropped)).Data;
        Assert.True(controller.Save(Session(id, started.AddHours(1), kept, added)).Successful);

        // Clearing the tracker makes the query read the stored rows instead of the objects the
        // controller left tracked.
        db.ChangeTracker.Clear();
        var stored = db.TelemetrySessions.Include(m => m.Assets).Single();
        Assert.Equal(started.AddHours(1), stored.DateStarted);
        Assert.Equal(new[] { kept, added }.OrderBy(m => m), stored.Assets.Select(m => m.AssetId).OrderBy(m => m));
        // Two relationship rows in the whole table means the dropped asset's row was deleted, not
        // left behind alongside the new ones.
        Assert.Equal(2, db.AssetTelemetrySessionRelationships.Count());
    }
}

[Collection(nameof(StartTests))]
public class SessionCsvDownloadTests
{
    [Fact]
    public async Task A_session_still_in_progress_is_exported_with_its_measurements_up_to_now()
    {
        using var host = new LicensedBackEndHost();
        var client = await host.AdminClient();
        await host.AddModules(client, "QualaNor.Modules.Session");
        var started = DateTimeOffset.UtcNow.AddHours(-2);
        using (var db = host.Db())
        {
            var epd = db.AssetTypes.OfType<SensorType>().Single(m => m.Name == "EPD");
            var sensor = new Sensor { SerialNo = "EPD-1", AssetTypeId = epd.ID };
            // No DateEnded is set, so the session is still in progress when the export is
            // requested.
            db.TelemetrySessions.Add(new TelemetrySession { DateStarted = started, Assets = [new AssetTelemetrySessionRelationship { Asset = sensor }] });
            db.SaveChanges();
            // The single measurement goes into table storage one hour after the start, which is
            // before now.
            await host.Services.GetRequiredService<ITableStorage>().Insert(epd.ToHandlerInfo().CreatePacket(sensor.ID, new EpdMeasurement { Timestamp = started.UtcDateTime.AddHours(1), Hp10DoseRate = 1.5 }));
        }

        // Asia/Tokyo is UTC+9 with no daylight saving, which is where the nine hours added in the
        // time check come from.
        client.DefaultRequestHeaders.Add("TimeZone", "Asia/Tokyo");
        var csv = await (await client.GetAsync("/TelemetrySessions/DownloadTelemetrySessionsCsv")).Content.ReadAsStringAsync();

        // Two parts after splitting on CRLF means the text holds exactly one line break: the
        // header and a single data row.
        var rows = csv.Split("\r\n");
        Assert.Equal(2, rows.Length);
        Assert.Contains("\"1.5\"", rows[1]);
        // The measurement's time is shown once converted into the client's time zone.
        Assert.Contains(started.UtcDateTime.AddHours(1 + 9).ToString("HH:mm"), rows[1]);
    }
}
