/*
 * Drives the issue-and-return endpoints of a licensed host with its issue-return module added. The
 * first test issues two sensors to one user in a zone through the client's own request types and
 * checks the open IssuedOnly records. It then returns both manually and shows that a second return
 * finds nothing open. The second test seeds a returned manual record and a returned adjustment,
 * then posts the same dose-record edit for both. The adjustment takes the new user and times,
 * while the manual record is refused and left unchanged.
 */
using BraviTra.Core.Net;
using Microsoft.Extensions.DependencyInjection;
using QualaNor.Core.Authentication;
using QualaNor.Core.Database;
using QualaNor.Core.DbModels;
using QualaNor.SensorTypes;
using Xunit;
using ClientRecord = BraviTra.Core.ViewModels.Server.IssueReturnRecord;
using ClientRecordType = BraviTra.Core.ViewModels.Server.IssueReturnRecordType;

namespace Backend.Tests.Web;

/// <summary>Issue and return as the BraviTra client does it, behind the licence check.</summary>
[Collection(nameof(StartTests))]
public class IssueReturnProcessTests
{
    [Fact]
    public async Task Assets_issued_through_the_new_issue_process_are_returned_and_then_no_longer_open()
    {
        using var host = new LicensedBackEndHost();
        var client = await host.AdminClient();
        await host.AddModules(client, "QualaNor.Modules.IssueReturn");
        using var scope = host.Services.CreateScope();
        // The domain ID gives the full-domain access used for every direct database read and write
        // in this test.
        var domainId = scope.ServiceProvider.GetRequiredService<Domain>().ID;
        Sensor[] sensors;
        User user;
        Zone zone;
        using (var db = new CoreDbContext(AuthContext.GetFullDomainAccess(domainId)))
        {
            var epd = db.AssetTypes.OfType<SensorType>().Single(m => m.Name == "EPD");
            sensors = [new Sensor { SerialNo = "EPD-1", AssetTypeId = epd.ID }, new Sensor { SerialNo = "EPD-2", AssetTypeId = epd.ID }];
            user = new User { FirstName = "Ann", LastName = "Lee", RoleId = FixedRoleProvider.Instance.Technician.ID };
            zone = new Zone { Name = "Reactor hall", IsIssueSupported = true };
            db.Assets.AddRange(sensors);
            db.Users.Add(user);
            db.Zones.Add(zone);
            db.SaveChanges();
        }
        // The client's own request types, sent as the client sends them (form fields made from their JSON).
        async Task<string> Post(string action, object request)
            => await (await client.PostAsync("/IssueReturnRecords/" + action, new JsonUrlEncodedContent(request))).Content.ReadAsStringAsync();
        // A manual return of one sensor by the user the sensors were issued to.
        ClientRecord ManualReturn(Sensor sensor) => new() { AssetId = sensor.ID, UserId = user.ID, Type = ClientRecordType.Manual };
        // Reads through a new context on each call, so each check sees the current rows, ordered
        // by serial number.
        IssueReturnRecord[] Records()
        {
            using var db = new CoreDbContext(AuthContext.GetFullDomainAccess(domainId));
            return db.IssueReturnRecords.OrderBy(m => m.Asset.SerialNo).ToArray();
        }

        var issued = await Post("NewIssueProcess", new NewIssueRequest { AssetIds = sensors.Select(m => m.ID).ToArray(), UserId = user.ID, ZoneId = zone.ID });

        Assert.Contains("\"Successful\":true", issued);
        // Each record is issued only, open, has an issue date and belongs to the user.
        Assert.All(Records(), m => Assert.True(m.Type == IssueReturnRecordType.IssuedOnly && m.UserId == user.ID && m.DateIssued != null && m.IsOpen));
        Assert.Equal(2, Records().Length);

        var returned = await Post("Return", new NewReturnRequest { Reason = "End of shift", Records = sensors.Select(ManualReturn).ToArray() });

        Assert.Contains("\"Successful\":true", returned);
        // Return closes every record, with a return date no earlier than the issue date and with
        // the given reason.
        Assert.All(Records(), m => Assert.True(m.IsClosed && m.DateReturned >= m.DateIssued && m.Reason == "End of shift"));
        // Nothing is left open to return a second time.
        Assert.Contains("\"Successful\":false", await Post("Return", new NewReturnRequest { Reason = "Again", Records = [ManualReturn(sensors[0])] }));
    }

    [Fact]
    public async Task A_dose_adjustment_save_edits_an_adjustment_and_leaves_a_returned_issue_as_it_was()
    {
        using var host = new LicensedBackEndHost();
        var client = await host.AdminClient();
        await host.AddModules(client, "QualaNor.Modules.IssueReturn");
        // All seeded records are issued 8 hours ago and returned 8 hours after that.
        var issued = DateTimeOffset.UtcNow.AddHours(-8);
        User ann = new() { FirstName = "Ann", LastName = "Lee", RoleId = FixedRoleProvider.Instance.Technician.ID }, bob = new() { FirstName = "Bob", LastName = "Ray", RoleId = FixedRoleProvider.Instance.Technician.ID };
        // Both records belong to Ann, each on its own new sensor added through the record's
        // navigation.
        IssueReturnRecord Record(IssueReturnRecordType type, Sensor sensor) => new() { Type = type, Asset = sensor, User = ann, DateIssued = issued, DateReturned = issued.AddHours(8), Reason = "End of shift" };
        IssueReturnRecord manual, adjustment;
        using (var db = host.Db())
        {
            var epd = db.AssetTypes.OfType<SensorType>().Single(m => m.Name == "EPD");
            db.Users.AddRange(ann, bob);
            manual = Record(IssueReturnRecordType.Manual, new Sensor { SerialNo = "EPD-1", AssetTypeId = epd.ID });
            adjustment = Record(IssueReturnRecordType.Adjustment, new Sensor { SerialNo = "EPD-2", AssetTypeId = epd.ID });
            // Only the adjustment carries a return result.
            adjustment.ReturnResult = new QualaNor.SensorTypes.Epd.EpdResult { SerialNo = "EPD-2" };
            db.IssueReturnRecords.AddRange(manual, adjustment);
            db.SaveChanges();
        }
        // Posts the record as Bob's adjustment, issued at plus 1 hour and returned at plus 2,
        // against the stored ID and asset; AssetId is filled in by the save above.
        async Task<string> SaveAsBobsAdjustment(IssueReturnRecord record)
            => await (await client.PostAsync("/IssueReturnRecords/SaveDoseRecord", BackEndHost.Form(("ID", record.ID.ToString()), ("Type", "Adjustment"),
                ("AssetId", record.AssetId.ToString()), ("UserId", bob.ID.ToString()), ("DateIssued", issued.AddHours(1).ToString("o")), ("DateReturned", issued.AddHours(2).ToString("o"))))).Content.ReadAsStringAsync();
        // Each call reads through a new context, so the values are those stored after the post.
        IssueReturnRecord Stored(IssueReturnRecord record)
        {
            using var db = host.Db();
            return db.IssueReturnRecords.Single(m => m.ID == record.ID);
        }

        Assert.Contains("\"Successful\":true", await SaveAsBobsAdjustment(adjustment));
        // The adjustment now belongs to Bob and ends 2 hours after the seeded issue time.
        Assert.Equal((bob.ID, issued.AddHours(2)), (Stored(adjustment).UserId, Stored(adjustment).DateReturned));

        Assert.Contains("\"Successful\":false", await SaveAsBobsAdjustment(manual));
        // The refused edit leaves the type, the user and both times as seeded.
        Assert.Equal((IssueReturnRecordType.Manual, ann.ID, issued, issued.AddHours(8)), (Stored(manual).Type, Stored(manual).UserId, Stored(manual).DateIssued, Stored(manual).DateReturned));
    }
}
