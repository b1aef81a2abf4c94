/*
 * Checks three things saved or sent to a licensed host. A label printer's template is created by
 * one form save and edited in place by the next. A new sensor saved with a zone must be placed
 * there by an internal move record. A printer connected over a web socket must show online after
 * announcing itself, and offline once the connection is aborted.
 */
using System.Net.WebSockets;
using System.Text;
using Backend.Tests.Client;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using QualaNor.Core.Authentication;
using QualaNor.Core.Database;
using QualaNor.Core.DbModels;
using Xunit;

namespace Backend.Tests.Web;

[Collection(nameof(StartTests))]
public class LabelPrinterSaveTests
{
    [Fact]
    public async Task A_printer_is_enabled_with_a_new_template_and_a_later_save_edits_that_template()
    {
        using var host = new LicensedBackEndHost();
        var client = await host.AdminClient();
        await host.AddModules(client, "QualaNor.Modules.MeltaVio");
        using var scope = host.Services.CreateScope();
        var auth = AuthContext.GetFullDomainAccess(scope.ServiceProvider.GetRequiredService<Domain>().ID);
        var printer = new LabelPrinter { UniqueId = "ZD-421", Name = "Store printer" };
        using (var db = new CoreDbContext(auth))
        {
            db.LabelPrinters.Add(printer);
            db.SaveChanges();
        }
        // Every save sends the same printer fields plus template fields under Templates[0];
        // leaving out the template ID makes a new template, and passing it edits that one.
        async Task<string> Save(params (string, string)[] template)
            => await (await client.PostAsync("/LabelPrinters/Save", BackEndHost.Form(
                [("ID", printer.ID.ToString()), ("Name", "Store printer"), ("IsEnabled", "true"), .. template.Select(m => ("Templates[0]." + m.Item1, m.Item2))]))).Content.ReadAsStringAsync();
        LabelPrinterTemplate[] Templates()
        {
            using var db = new CoreDbContext(auth);
            return db.LabelPrinters.Include(m => m.Templates).Single(m => m.ID == printer.ID).Templates.ToArray();
        }

        Assert.Contains("\"Successful\":true", await Save(("Name", "Asset label"), ("Template", "^XA^FD{SerialNo}^XZ")));
        var saved = Assert.Single(Templates());
        Assert.Equal(("Asset label", "^XA^FD{SerialNo}^XZ"), (saved.Name, saved.Template));

        Assert.Contains("\"Successful\":true", await Save(("ID", saved.ID.ToString()), ("Name", "Asset label"), ("Template", "^XA^FD{Name}^XZ")));
        // Still a single template with the same ID, now holding the new text.
        Assert.Equal((saved.ID, "^XA^FD{Name}^XZ"), Templates().Select(m => (m.ID, m.Template)).Single());
    }

    [Fact]
    public async Task New_sensors_saved_with_a_zone_are_placed_there_by_an_internal_move()
    {
        using var host = new LicensedBackEndHost();
        var client = await host.AdminClient();
        var zone = new Zone { Name = "Store" };
        Guid epdId;
        using (var db = host.Db())
        {
            epdId = db.AssetTypes.OfType<QualaNor.SensorTypes.SensorType>().Single(m => m.Name == "EPD").ID;
            db.Zones.Add(zone);
            db.SaveChanges();
        }

        // An empty Guid as the asset ID marks the sensor as new.
        var saved = await client.PostAsync("/Sensors/Save", BackEndHost.Form(("Asset.ID", Guid.Empty.ToString()), ("Asset.SerialNo", "EPD-5"), ("Asset.AssetTypeId", epdId.ToString()), ("ZoneId", zone.ID.ToString())));

        Assert.Contains("\"Successful\":true", await saved.Content.ReadAsStringAsync());
        using var check = host.Db();
        // Single: the save makes exactly one move record.
        var move = check.BatchMoveRecords.Single();
        Assert.Equal((MoveType.Internal, zone.ID), (move.MoveType, move.ZoneId));
        Assert.Equal(zone.ID, check.Sensors.Single(m => m.SerialNo == "EPD-5").CurrentMoveZoneId);
    }

    [Fact]
    public async Task A_printer_whose_connection_drops_is_marked_offline()
    {
        using var host = new LicensedBackEndHost();
        var client = await host.AdminClient();
        await host.AddModules(client, "QualaNor.Modules.MeltaVio");
        var webSocketClient = host.Server.CreateWebSocketClient();
        // Connects as a printer does, offering its subprotocol.
        webSocketClient.SubProtocols.Add("v1.weblink.zebra.com");
        var printerSocket = await webSocketClient.ConnectAsync(new Uri(host.Server.BaseAddress, "LabelPrinters/ws"), CancellationToken.None);
        // Polls the database without tracking, so each read returns the current row; while no
        // printer with this ID exists, the comparison is false for both states.
        Task Becomes(bool online) => ClientOnBackEnd.Until(() =>
        {
            using var db = new CoreDbContext(AuthContext.FullSystemAccess);
            return db.LabelPrinters.AsNoTracking().SingleOrDefault(m => m.UniqueId == "ZD-9")?.IsOnline == online;
        }, 5);

        // The first message names the printer; no printer with this ID is seeded, so the record
        // comes from the connection.
        await printerSocket.SendAsync(Encoding.UTF8.GetBytes("{\"unique_id\":\"ZD-9\"}"), WebSocketMessageType.Text, true, CancellationToken.None);
        await Becomes(online: true);

        // The printer goes away without a close handshake.
        printerSocket.Abort();
        // Aborting sends no close frame, so the offline state must follow from the dropped
        // connection itself.
        await Becomes(online: false);
    }
}
