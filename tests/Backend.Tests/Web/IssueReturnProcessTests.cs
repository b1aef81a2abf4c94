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
        // The issue and return actions need this module on the account.
        await host.AddModules(client, "QualaNor.Modules.IssueReturn");
        using var scope = host.Services.CreateScope();
        var domainId = scope.ServiceProvider.GetRequiredService<Domain>().ID;
        Sensor[] sensors;
        User user;
        Zone zone;
        // Seeding and reads use full access to the host's domain.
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
        // A manual return of one sensor by the same user who was issued it.
        ClientRecord ManualReturn(Sensor sensor) => new() { AssetId = sensor.ID, UserId = user.ID, Type = ClientRecordType.Manual };
        IssueReturnRecord[] Records()
        {
            using var db = new CoreDbContext(AuthContext.GetFullDomainAccess(domainId));
            // Ordered by serial, so EPD-1 comes before EPD-2.
            return db.IssueReturnRecords.OrderBy(m => m.Asset.SerialNo).ToArray();
        }

        var issued = await Post("NewIssueProcess", new NewIssueRequest { AssetIds = sensors.Select(m => m.ID).ToArray(), UserId = user.ID, ZoneId = zone.ID });

        Assert.Contains("\"Successful\":true", issued);
        // Each sensor gets an open IssuedOnly record with an issue date, for the user named in the
        // request.
        Assert.All(Records(), m => Assert.True(m.Type == IssueReturnRecordType.IssuedOnly && m.UserId == user.ID && m.DateIssued != null && m.IsOpen));
        // One record per issued asset.
        Assert.Equal(2, Records().Length);

        var returned = await Post("Return", new NewReturnRequest { Reason = "End of shift", Records = sensors.Select(ManualReturn).ToArray() });

        Assert.Contains("\"Successful\":true", returned);
        // The return closes both records. Each return date is no earlier than its issue date, and
        // the request's reason is stored.
        Assert.All(Records(), m => Assert.True(m.IsClosed && m.DateReturned >= m.DateIssued && m.Reason == "End of shift"));
        // Nothing is left open to return a second time.
        Assert.Contains("\"Successful\":false", await Post("Return", new NewReturnRequest { Reason = "Again", Records = [ManualReturn(sensors[0])] }));
    }
}
