/*
 * Tests the reporting module. The tests cover the report storage extension that serves layouts by
 * JSON URL, including a master layout that wraps a report as its subreport. On a licensed back end
 * they cover report subscriptions, layout download and duplication, and saving a built-in report.
 * Definitions keeps reports in memory and returns each report's own XML. It always answers a
 * published-layout request with MASTER_LAYOUT, records the ID it was asked for, and throws for
 * saves and latest XML. The host tests enable the module through the admin client first, then seed
 * the database and call its routes.
 */
using System.Text;
using System.Xml.Linq;
using Backend.Tests.Client;
using Backend.Tests.Web;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using Newtonsoft.Json;
using QualaNor.Core.Authentication;
using QualaNor.Core.Classes.Interfaces;
using QualaNor.Core.Database;
using QualaNor.Core.DbModels;
using QualaNor.Core.DbModels.OwnedTypes;
using QualaNor.Core.DbModels.Reporting;
using QualaNor.Modules.Reporting.Services;
using Xunit;

namespace Backend.Tests.Modules;

[Collection(nameof(StartTests))]
public class ReportingModuleTests
{
    /// <summary>
    /// One detail band holding a subreport control named subreport1 that has no source URL; the
    /// storage is expected to fill that URL in.
    /// </summary>
    private const string MASTER_LAYOUT =
        "<XtraReportsLayoutSerializer ControlType=\"DevExpress.XtraReports.UI.XtraReport, DevExpress.XtraReports\">" +
        "<Bands><Item1 ControlType=\"DetailBand\" Name=\"Detail\"><Controls>" +
        "<Item1 ControlType=\"DevExpress.XtraReports.UI.XRSubreport, DevExpress.XtraReports\" Name=\"subreport1\" />" +
        "</Controls></Item1></Bands></XtraReportsLayoutSerializer>";

    private sealed class Definitions(params ReportDefinition[] reports) : IReportDefinitionManager
    {
        /// <summary>
        /// Null until a published layout is requested, then the ID of the last request.
        /// </summary>
        public Guid? PublishedXmlRequestedFor { get; private set; }

        /// <summary>
        /// Single throws unless exactly one report has the ID, so a request for an unknown report
        /// fails the test.
        /// </summary>
        public byte[] GetReportDefinitionXml(Guid reportId) => Encoding.UTF8.GetBytes(reports.Single(m => m.ID == reportId).Xml);
        /// <summary>
        /// Calling either this or SaveReport throws NotSupportedException, which would fail the
        /// test.
        /// </summary>
        public byte[] GetLatestReportDefinitionXml(Guid reportId) => throw new NotSupportedException();

        public byte[] GetPublishedReportDefinitionXml(Guid reportId)
        {
            PublishedXmlRequestedFor = reportId;
            return Encoding.UTF8.GetBytes(MASTER_LAYOUT);
        }

        public bool SaveReport(Guid reportId, byte[] reportDefinitionXml) => throw new NotSupportedException();
        /// <summary>
        /// The latest, all and published lists are the same reports.
        /// </summary>
        public IEnumerable<ReportDefinition> GetLatestReports() => reports;
        public IEnumerable<ReportDefinition> GetAllReports() => reports;
        public IEnumerable<ReportDefinition> GetPublishedReports() => reports;
    }

    /// <summary>
    /// Every report is revision 3 of a new revision group and holds the XML of a single empty
    /// report element.
    /// </summary>
    private static ReportDefinition Report(string title, Guid? masterReportId = null)
    {
        var id = Guid.NewGuid();
        return new ReportDefinition { ID = id, Revision = new EntityRevision(3, Guid.NewGuid()), Title = title, MasterReportId = masterReportId, Xml = "<report/>" };
    }

    [Fact]
    public void A_report_with_a_master_is_served_inside_the_published_master_as_its_subreport()
    {
        var masterId = Guid.NewGuid();
        // The title holds bold tags: they are expected to stay in the display name but be removed
        // from the subreport's title.
        var report = Report("<b>Dose</b> Summary", masterId);
        var definitions = new Definitions(report);
        var storage = new CustomReportStorageWebExtension(definitions);

        // The storage URL is a ReportRequest serialized to JSON.
        var url = JsonConvert.SerializeObject(new ReportRequest(report));
        var layout = XElement.Load(new MemoryStream(storage.GetData(url)));

        // Because the report has a MasterReportId, its master's published layout is fetched, not
        // the report's own.
        Assert.Equal(masterId, definitions.PublishedXmlRequestedFor);
        Assert.Equal("<b>Dose</b> Summary", layout.Attribute("DisplayName")?.Value);
        // The subreport control's ReportSourceUrl is itself a ReportRequest JSON for the same
        // report, with no master, so loading it does not wrap the report again.
        var subreportUrl = layout.Descendants().Single(m => (string)m.Attribute("Name") == "subreport1").Attribute("ReportSourceUrl")!.Value;
        var subreport = JsonConvert.DeserializeObject<ReportRequest>(subreportUrl)!;
        Assert.Equal(report.ID, subreport.ID);
        Assert.Equal("Dose Summary", subreport.ReportTitle);
        Assert.Null(subreport.MasterReportId);

        // The subreport URL itself names the report's own layout.
        Assert.Equal("<report/>", Encoding.UTF8.GetString(storage.GetData(subreportUrl)));
    }

    [Fact]
    public void The_designer_lists_each_report_by_title_under_the_url_of_its_latest_revision()
    {
        var report = Report("Issued Dosimeters");
        var storage = new CustomReportStorageWebExtension(new Definitions(report));

        // One report yields exactly one pair of URL and title.
        var (url, title) = Assert.Single(storage.GetUrls());

        var request = JsonConvert.DeserializeObject<ReportRequest>(url)!;
        Assert.Equal("Issued Dosimeters", title);
        // No single revision is named: ID is null and the revision group ID is set, so the URL
        // stays valid as revisions are added.
        Assert.Null(request.ID);
        Assert.Equal(report.Revision.GroupId, request.ReportGroupId);
        Assert.True(storage.IsValidUrl(url));
    }

    [Fact]
    public async Task A_subscription_without_master_parameters_runs()
    {
        using var host = new LicensedBackEndHost();
        var client = await host.AdminClient();
        await host.AddModules(client, "QualaNor.Modules.Reporting");
        var report = Report("Issued Dosimeters");
        // A minimal layout with one label gives the run something to render.
        report.Xml = "<XtraReportsLayoutSerializer ControlType=\"DevExpress.XtraReports.UI.XtraReport, DevExpress.XtraReports\"><Bands>" +
                     "<Item1 ControlType=\"DetailBand\" Name=\"Detail\"><Controls><Item1 ControlType=\"XRLabel\" Name=\"label1\" Text=\"Dosimeters\" />" +
                     "</Controls></Item1></Bands></XtraReportsLayoutSerializer>";
        using (var db = host.Db())
        {
            db.ReportDefinitions.Add(report);
            db.SaveChanges();
        }

        // Due since yesterday, with no master parameters: the background service runs it at once.
        var saved = await client.PostAsync("/ReportSubscriptions/Subscribe", BackEndHost.Form(
            ("ReportUrl", JsonConvert.SerializeObject(new ReportRequest(report))),
            ("SubscriptionFrequency", nameof(SubscriptionFrequency.Day)),
            ("StartDate", DateTime.UtcNow.AddDays(-2).ToString("o"))));
        // Only the Successful flag in the raw JSON text is checked.
        Assert.Contains("\"Successful\":true", await saved.Content.ReadAsStringAsync());

        // A separate context; AsNoTracking makes each query return the saved values rather than
        // the first loaded entity.
        using var check = new CoreDbContext(AuthContext.FullSystemAccess);
        var subscription = check.ReportSubscriptions.AsNoTracking().Single();
        // Polls every 100 ms, at most 300 times (about 30 seconds), until the subscription has run
        // or been attempted; the asserts that follow then report what happened.
        for (var i = 0; i < 300 && subscription.LastRun == null && subscription.Attempts == 0; i++)
        {
            await Task.Delay(100);
            subscription = check.ReportSubscriptions.AsNoTracking().Single();
        }
        // Checking the exception message first shows why a failed run failed.
        Assert.Null(subscription.ExceptionInfo?.Message);
        Assert.Equal(ReportSubscriptionState.None, subscription.State);
        Assert.NotNull(subscription.LastRun);
        // After a successful daily run, the next scheduled date lies in the future.
        Assert.True(subscription.ScheduledDate > DateTimeOffset.UtcNow);
    }

    [Fact]
    public async Task A_subscription_due_after_some_months_does_not_stop_later_subscriptions()
    {
        using var host = new LicensedBackEndHost();
        var client = await host.AdminClient();
        await host.AddModules(client, "QualaNor.Modules.Reporting");
        var report = Report("Issued Dosimeters");
        using (var db = host.Db())
        {
            db.ReportDefinitions.Add(report);
            db.SaveChanges();
        }
        // Posts one named daily subscription and requires a successful answer.
        async Task Subscribe(string name, DateTime startDate) => Assert.Contains("\"Successful\":true", await (await client.PostAsync("/ReportSubscriptions/Subscribe", BackEndHost.Form(
            ("ReportUrl", JsonConvert.SerializeObject(new ReportRequest(report))), ("Name", name),
            ("SubscriptionFrequency", nameof(SubscriptionFrequency.Day)), ("StartDate", startDate.ToString("o"))))).Content.ReadAsStringAsync());

        // The service waits for the first one, three months ahead, before the second is saved.
        await Subscribe("Later", DateTime.UtcNow.AddMonths(3));
        // One second for the background service to reach that wait before the due subscription is
        // saved.
        await Task.Delay(1000);
        await Subscribe("Due", DateTime.UtcNow.AddDays(-2));

        using var check = new CoreDbContext(AuthContext.FullSystemAccess);
        ReportSubscription Due() => check.ReportSubscriptions.AsNoTracking().Single(m => m.Name == "Due");
        // Passes once the due subscription has run or been attempted, so the wait on the later one
        // did not hold it back.
        await ClientOnBackEnd.Until(() => Due().LastRun != null || Due().Attempts > 0);
    }

    [Fact]
    public async Task A_built_in_layout_downloads_and_a_report_saved_without_a_layout_is_duplicated()
    {
        using var host = new LicensedBackEndHost();
        var client = await host.AdminClient();
        await host.AddModules(client, "QualaNor.Modules.Reporting");

        // "Department Listing", a built-in report: its layout is a file of the web root.
        var layout = XElement.Parse(await client.GetStringAsync("/ReportDefinitions/DownloadXml?id=f7b0c244-92ac-4580-b68f-369d820d751b"));
        Assert.Equal("Department Listing", layout.Attribute("DisplayName")?.Value);

        // An empty ID creates a new report, and no layout is sent with it.
        var saved = await client.PostAsync("/ReportDefinitions/Save", BackEndHost.Form(("ID", Guid.Empty.ToString()), ("Title", "Dosimeters")));
        Assert.Contains("\"Successful\":true", await saved.Content.ReadAsStringAsync());
        using var db = host.Db();
        var report = db.ReportDefinitions.Single(m => m.Title == "Dosimeters");
        var duplicated = await client.PostAsync("/ReportDefinitions/Duplicate", BackEndHost.Form(
            ("ReportDefinitionId", report.ID.ToString()), ("NewReportDefinitionTitle", "Dosimeters (copy)")));

        Assert.Contains("\"Successful\":true", await duplicated.Content.ReadAsStringAsync());
        // AsNoTracking reads the copy as stored, independent of what this context has already
        // loaded.
        var copy = db.ReportDefinitions.AsNoTracking().Single(m => m.Title == "Dosimeters (copy)");
        // The copy's layout is expected to be a blank report, since the original was saved without
        // one.
        Assert.Equal("Blank Report", XElement.Parse(copy.Xml).Attribute("DisplayName")?.Value);
    }

    [Fact]
    public async Task Saving_a_built_in_report_keeps_the_built_in_report_listed()
    {
        using var host = new LicensedBackEndHost();
        var client = await host.AdminClient();
        await host.AddModules(client, "QualaNor.Modules.Reporting");
        using var scope = host.Services.CreateScope();
        // Full access to the host's domain, taken from the Domain service of this scope.
        var auth = AuthContext.GetFullDomainAccess(scope.ServiceProvider.GetRequiredService<Domain>().ID);
        var manager = scope.ServiceProvider.GetRequiredService<ReportDefinitionManagerFactory>()(auth);
        var masterReport = new Guid("ed59989d-c397-4e5f-86a7-3f1b71f23599");

        // Saving a layout over this built-in report is expected to succeed.
        Assert.True(manager.SaveReport(masterReport, Encoding.UTF8.GetBytes(MASTER_LAYOUT)));

        // The built-in report must still be listed as a default with no stored XML, so the save
        // does not replace it.
        Assert.Contains(manager.GetAllReports(), m => m.ID == masterReport && m.IsDefault && m.Xml == null);
    }
}
