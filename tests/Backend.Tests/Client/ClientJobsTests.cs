/*
 * Runs the client app against a real back end on a loopback port. ClientOnBackEnd starts and seeds
 * the server, then onboards the client through its setup pages the first time Onboarded is read;
 * every test in ClientJobsTests awaits that same onboarding. Tests drive the UI by setting
 * view-model values and by sending taps and Completed events to fields or handlers found by
 * reflection. They wait by polling with Until, then check both the screen and the database through
 * Db(). Settings and AppState are process-wide, so tests set the values they rely on before
 * navigating, and the collection runs them one at a time.
 */
using System.Net;
using System.Reflection;
using Backend.Tests.Web;
using BraviTra.Controls.WizardPages;
using BraviTra.Core;
using BraviTra.Core.ViewModels;
using BraviTra.Devices;
using BraviTra.Host;
using BraviTra.Pages;
using BraviTra.Pages.DetailPages;
using BraviTra.Pages.DetailPages.SettingsPages;
using Microsoft.AspNetCore.Hosting.Server;
using Microsoft.AspNetCore.Hosting.Server.Features;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using QualaNor.Core.Authentication;
using QualaNor.Core.Database;
using QualaNor.Core.DbModels;
using QualaNor.SensorTypes;
using QualaNor.SensorTypes.Epd;
using Xamarin.Forms;
using Xunit;
using Activity = QualaNor.Core.DbModels.Activity;
using User = QualaNor.Core.DbModels.User;

namespace Backend.Tests.Client;

/// <summary>
/// The client's tests share its process-wide state (the started app, settings, service locator, the logging adapter,
/// the Forms platform), so they run one at a time and apart from the other tests.
/// </summary>
[CollectionDefinition("Client", DisableParallelization = true)]
public class ClientCollection;

/// <summary>
/// The back end through its real start, on a loopback port, with a wearer, a task for EPDs, a zone and a second EPD;
/// the client from examples/BraviTra.Host (once in the process), onboarded to it once, as a new user would.
/// </summary>
public sealed class ClientOnBackEnd : IDisposable
{
    /// <summary>
    /// Both values must be all digits, because tests parse them with uint.Parse and EpdStandIn
    /// turns the number back into a string. A leading zero would not survive: "012345" would come
    /// back as "12345" and no longer match the serial the database queries use.
    /// </summary>
    public const string EpdSerialNo = "123456", ManualEpdSerialNo = "654321";

    /// <summary>
    /// Null until Onboarded is first read; after that, every later read returns the same task, so
    /// the client is started and onboarded once per fixture.
    /// </summary>
    private Task<MasterPage> onboarding;

    /// <summary>
    /// A fixture constructor cannot await, so the async setup calls block with
    /// GetAwaiter().GetResult().
    /// </summary>
    public ClientOnBackEnd()
    {
        // Port 0 lets the OS choose a free port. The real address can only be read once the server
        // has started, and a single Listen call makes Single hold.
        BackEnd.UseKestrel(options => options.Listen(IPAddress.Loopback, 0));
        BackEnd.StartServer();
        Address = BackEnd.Services.GetRequiredService<IServer>().Features.Get<IServerAddressesFeature>()!.Addresses.Single();

        using var admin = BackEnd.AdminClient().GetAwaiter().GetResult();
        BackEnd.AddModules(admin, "QualaNor.Modules.IssueReturn").GetAwaiter().GetResult();
        // The EPD sensor type, found by its measurement type; Single throws if none or several
        // match. Its ID is the asset type for the seeded task and asset.
        var epd = new EpdSensorType().SensorTypes.Single(m => m.MeasurementType == typeof(EpdMeasurement));
        using var db = Db();
        // The wearer the tests enter as U100; it holds the no-access role.
        db.Users.Add(new User { ID = Guid.NewGuid(), FirstName = "Ada", LastName = "Wearer", UserNumber = "U100", IsEnabled = true, RoleId = FixedRoleProvider.Instance.NoAccessRole.ID });
        // The task entered as T1. Its asset type is the EPD type, so it is offered for EPD issues.
        db.Activities.Add(new Activity { ID = Guid.NewGuid(), Name = "Pump maintenance", ActivityCode = "T1", IsEnabled = true, AssetTypeId = epd.ID, SensorSettings = new EpdSettings { ID = Guid.NewGuid() } });
        // IsIssueSupported lets the zone be chosen during onboarding and on the manual issue.
        db.Zones.Add(new Zone { ID = Guid.NewGuid(), Name = "Gate 1", IsIssueSupported = true });
        // Only ManualEpdSerialNo is seeded as an asset, so the manual issue can find it by number.
        db.Assets.Add(new Sensor { ID = Guid.NewGuid(), AssetTypeId = epd.ID, SerialNo = ManualEpdSerialNo, IsEnabled = true });
        db.SaveChanges();
    }

    public LicensedBackEndHost BackEnd { get; } = new();

    public string Address { get; }

    /// <summary>The client's drives are the folders under it.</summary>
    public string MountRoot { get; private set; }

    /// <summary>
    /// The scope is disposed on return, but the context keeps only the domain ID read through it,
    /// so it outlives the scope; the caller disposes the context.
    /// </summary>
    public CoreDbContext Db()
    {
        using var scope = BackEnd.Services.CreateScope();
        return new CoreDbContext(AuthContext.GetFullDomainAccess(scope.ServiceProvider.GetRequiredService<Domain>().ID));
    }

    /// <summary>The client's main page once it is onboarded and connected.</summary>
    public Task<MasterPage> Onboarded => onboarding ??= Onboard();

    private async Task<MasterPage> Onboard()
    {
        // A fresh temporary folder holds the client's data, with its drives under "media" inside
        // it.
        var data = Directory.CreateTempSubdirectory("bravitra-").FullName;
        MountRoot = Path.Combine(data, "media");
        var app = ClientHost.Start(data, MountRoot);

        // A terminal not yet set up starts on the getting started page: the server's address, then its admin's
        // credentials, then the zone.
        var start = await Shown<GettingStartedPage>(app);
        start.ViewModel.ServerUrl = Address;
        Tap(Named<View>(start, "NextButton"));
        var setup = await Shown<SystemSetupPage>(app);
        // The credentials typed next are those of the admin account the page reports as already
        // created.
        Assert.True(setup.IsAdminAccountCreated);
        setup.ViewModel.Username = "admin@example.com";
        setup.ViewModel.Password = LicensedBackEndHost.AdminPassword;
        Tap(Named<View>(setup, "NextButton"));
        var zones = await Shown<BraviTra.Pages.SelectZonePage>(app);
        // The button is enabled once its bindings have taken the loaded zones in; a tap before that is swallowed.
        await Until(() => zones.ViewModel.SelectedZone != null && !zones.ViewModel.IsLoading && Named<View>(zones, "NextButton").IsEnabled);
        // The NextButton tap that moves on from zone selection, sent once the wait above has
        // passed.
        Tap(Named<View>(zones, "NextButton"));

        var master = await Shown<MasterPage>(app);
        // Onboarding has to leave a stored access token and the server address behind.
        Assert.False(string.IsNullOrEmpty(AppState.Instance.AccessToken));
        Assert.Equal(Address, AppState.Instance.ServerUrl);
        // Tests start only once the main page's connection reports Connected.
        await Until(() => master.ViewModel.ServerStatus == BraviTra.Core.Net.ServerStatus.Connected);
        return master;
    }

    /// <summary>
    /// Polls until the navigation page's current page is a TPage, then reads it again for the cast.
    /// </summary>
    private static async Task<TPage> Shown<TPage>(Xamarin.Forms.Application app) where TPage : Page
    {
        await Until(() => (app.MainPage as NavigationPage)?.CurrentPage is TPage);
        return (TPage)((NavigationPage)app.MainPage).CurrentPage;
    }

    /// <summary>
    /// Checks the condition before each 100 ms delay, so a condition already true returns at once.
    /// With seconds = 5, waited runs 0, 100 … 4900 with the check false each time; at 5000 the
    /// assertion fails. Only delay time is counted, so slow checks stretch the real wait.
    /// </summary>
    public static async Task Until(Func<bool> condition, int seconds = 30)
    {
        for (var waited = 0; !condition(); waited += 100)
        {
            Assert.True(waited < seconds * 1000, "Timed out waiting.");
            await Task.Delay(100);
        }
    }

    /// <summary>A field the page's XAML names (or its hand-written InitializeComponent keeps).</summary>
    public static T Named<T>(object page, string name)
        => (T)page.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance)!.GetValue(page);

    /// <summary>The element and every element under it, templated ones included.</summary>
    public static IEnumerable<Element> Descendants(Element element)
        => ((IElementController)element).LogicalChildren.SelectMany(Descendants).Prepend(element);

    /// <summary>
    /// Single throws unless the view has exactly one TapGestureRecognizer.
    /// </summary>
    public static void Tap(View button) => button.GestureRecognizers.OfType<TapGestureRecognizer>().Single().SendTapped(button);

    /// <summary>Runs the handler a tap on a page's unnamed button raises.</summary>
    public static void Tap(object page, string handler)
        => page.GetType().GetMethod(handler, BindingFlags.NonPublic | BindingFlags.Instance)!.Invoke(page, [null, EventArgs.Empty]);

    /// <summary>
    /// The text is set first, then Completed is raised the way an Enter key would raise it; that
    /// event is what moves the pages on.
    /// </summary>
    public static void Type(object page, string entry, string text)
    {
        var field = Named<Entry>(page, entry);
        field.Text = text;
        ((IEntryController)field).SendCompleted();
    }

    public void Dispose() => BackEnd.Dispose();
}

/// <summary>
/// The fixture and the client it starts are shared by every test here, so state one test leaves
/// behind (settings, the reader's slot, the PIN) is visible to the next.
/// </summary>
[Collection("Client")]
public class ClientJobsTests(ClientOnBackEnd client) : IClassFixture<ClientOnBackEnd>
{
    /// <summary>The wizard's page once it is shown and done loading.</summary>
    private static async Task<TPage> Shown<TPage>(Func<IssueReturnWizardFrame> frame) where TPage : IssueReturnWizardPage
    {
        // Frame is called again on each poll and on return, because the wizard frame can be
        // swapped or still be null.
        await ClientOnBackEnd.Until(() => frame()?.CurrentPage is TPage { IsBusy: false });
        await Task.Delay(200);
        return (TPage)frame().CurrentPage;
    }

    /// <summary>
    /// Resets the settings the wizard tests read. Another test turns exact-match searching on and
    /// then leaves it on.
    /// </summary>
    private static void UseTheDefaultIssueReturnSettings()
    {
        Settings.Instance.TerminalMode = TerminalMode.IssueReturn;
        Settings.Instance.IssueReturnMode = IssueReturnMode.Auto;
        Settings.Instance.IsUserEntryRequiredOnReturn = false;
        Settings.Instance.IsExactMatchSearchingEnabled = false;
    }

    [Fact]
    public async Task After_onboarding_an_EPD_in_the_reader_is_issued_to_its_wearer_and_returned()
    {
        var master = await client.Onboarded;
        UseTheDefaultIssueReturnSettings();
        master.NavigateTo(typeof(ElectronicIssueReturnPage));
        var page = (ElectronicIssueReturnPage)master.Detail;
        // A local function, so each call reads the wizard's current frame instead of one captured
        // earlier.
        IssueReturnWizardFrame Frame() => page.Wizard.WizardFrame;

        var epd = new EpdStandIn(uint.Parse(ClientOnBackEnd.EpdSerialNo));
        // Insert raises EpdDiscovered only while the reader is discovering. The wizard then starts
        // a session, which matches the slot by serial number.
        ClientHost.Reader.Insert(epd);
        ClientOnBackEnd.Type(await Shown<EnterUserPage>(Frame), "UserNumberTextBox", "U100");
        ClientOnBackEnd.Type(await Shown<EnterActivityPage>(Frame), "ActivityCodeTextBox", "T1");
        ClientOnBackEnd.Tap(await Shown<IssueConfirmationPage>(Frame), "NextButton_Tapped");
        await Shown<IssueSuccessPage>(Frame);

        // Issue stored the wearer, name and task, set IsIssued, reset the dose and raised
        // IssueCount from 0 to 1.
        Assert.True(epd.IsIssued);
        Assert.Equal(("U100", "Ada Wearer", "T1"), (epd.WearerId, epd.WearerName, epd.ActivityCode));
        using (var db = client.Db())
        {
            // Single also checks that the issue created exactly one record for this serial.
            var issued = db.IssueReturnRecords.Include(m => m.User).Include(m => m.Asset).Single(m => m.Asset.SerialNo == ClientOnBackEnd.EpdSerialNo);
            Assert.Equal((IssueReturnRecordType.Electronic, "U100"), (issued.Type, issued.User.UserNumber));
            Assert.Null(issued.DateReturned);
        }

        // Taken out and, after the reader's re-insert guard (10 s), put back: the EPD is returned.
        ClientHost.Reader.Remove();
        // 10 s for the reader's re-insert guard, plus half a second of margin.
        await Task.Delay(TimeSpan.FromSeconds(10.5));
        // Issue reset the dose to 0, so the return reads 0.00012 Sv; the assertion below expects
        // exactly that in the record.
        epd.Hp10Dose = 0.00012;
        ClientHost.Reader.Insert(epd);
        var success = await Shown<ReturnSuccessPage>(Frame);

        // Return cleared IsIssued, and FailsToClear was not set.
        Assert.False(epd.IsIssued);
        // The server finds the open record from the EPD's issue count, so the client knows the wearer.
        Assert.Equal("U100", success.ViewModel.ReturnViewModel.User?.UserNumber);
        using (var db = client.Db())
        {
            // Still Single: the return fills in the issue's record instead of adding a second one.
            var returned = db.IssueReturnRecords.Include(m => m.ReturnResult).Single(m => m.Asset.SerialNo == ClientOnBackEnd.EpdSerialNo);
            Assert.NotNull(returned.DateReturned);
            Assert.Equal(0.00012, returned.ReturnResult.Hp10Dose);
        }
        ClientHost.Reader.Remove();
    }

    [Fact]
    public async Task A_return_whose_EPD_could_not_be_cleared_keeps_its_warning_on_screen_until_tapped()
    {
        var master = await client.Onboarded;
        UseTheDefaultIssueReturnSettings();
        master.NavigateTo(typeof(ElectronicIssueReturnPage));
        var page = (ElectronicIssueReturnPage)master.Detail;
        IssueReturnWizardFrame Frame() => page.Wizard.WizardFrame;

        // A serial different from the first test's, so its records do not mix with that EPD's.
        var epd = new EpdStandIn(234567);
        ClientHost.Reader.Insert(epd);
        ClientOnBackEnd.Type(await Shown<EnterUserPage>(Frame), "UserNumberTextBox", "U100");
        ClientOnBackEnd.Type(await Shown<EnterActivityPage>(Frame), "ActivityCodeTextBox", "T1");
        ClientOnBackEnd.Tap(await Shown<IssueConfirmationPage>(Frame), "NextButton_Tapped");
        await Shown<IssueSuccessPage>(Frame);
        ClientHost.Reader.Remove();
        await Task.Delay(TimeSpan.FromSeconds(10.5));
        // Set after the issue, so only the Return call throws its TimeoutException.
        epd.FailsToClear = true;
        ClientHost.Reader.Insert(epd);
        var success = await Shown<ReturnSuccessPage>(Frame);

        Assert.NotEmpty(success.SafeReturnViewModel.Warnings);
        ClientHost.Reader.Remove();
        // Waits a second past the page's usual display time: a page showing warnings has to still
        // be there afterwards.
        await Task.Delay(HoldablePage.DISPLAY_TIME + TimeSpan.FromSeconds(1));
        Assert.Same(success, Frame()?.CurrentPage);
        // Tapping the page itself dismisses it, after which the wizard frame goes away.
        ClientOnBackEnd.Tap(success);
        await ClientOnBackEnd.Until(() => Frame() == null);
    }

    [Fact]
    public async Task A_manual_issue_asks_for_the_wearer_the_zone_and_the_asset()
    {
        var master = await client.Onboarded;
        UseTheDefaultIssueReturnSettings();
        master.NavigateTo(typeof(ManualIssueReturnPage));
        var page = (ManualIssueReturnPage)master.Detail;
        // The manual wizard is the content of the page's named ContentView; the as-cast gives null
        // until the wizard is placed there.
        IssueReturnWizardFrame Frame() => ClientOnBackEnd.Named<ContentView>(page, "ContentView").Content as IssueReturnWizardFrame;

        // The handler is called by reflection with a null sender, as a tap on the unnamed issue
        // button would call it.
        ClientOnBackEnd.Tap(page, "IssueBtn_OnTapped");
        ClientOnBackEnd.Type(await Shown<EnterUserPage>(Frame), "UserNumberTextBox", "U100");
        // Turned on after the wearer is entered, so the zone name and asset number below are
        // matched exactly.
        Settings.Instance.IsExactMatchSearchingEnabled = true;
        ClientOnBackEnd.Type(await Shown<EnterZonePage>(Frame), "ZoneNameTextBox", "Gate 1");
        ClientOnBackEnd.Type(await Shown<EnterAssetPage>(Frame), "AssetNumberTextBox", ClientOnBackEnd.ManualEpdSerialNo);
        ClientOnBackEnd.Type(await Shown<EnterActivityPage>(Frame), "ActivityCodeTextBox", "T1");
        ClientOnBackEnd.Tap(await Shown<IssueConfirmationPage>(Frame), "NextButton_Tapped");
        await Shown<IssueSuccessPage>(Frame);

        using var db = client.Db();
        var issued = db.IssueReturnRecords.Include(m => m.User).Include(m => m.Zone).Include(m => m.Activity).Single(m => m.Asset.SerialNo == ClientOnBackEnd.ManualEpdSerialNo);
        // The record is typed Manual and carries the wearer, zone and task that were entered.
        Assert.Equal((IssueReturnRecordType.Manual, "U100", "Gate 1", "T1"), (issued.Type, issued.User.UserNumber, issued.Zone.Name, issued.Activity.ActivityCode));
        Assert.Null(issued.DateReturned);
    }

    [Fact]
    public async Task A_supervisor_PIN_set_in_security_settings_is_asked_for_and_a_wrong_one_refused()
    {
        var master = await client.Onboarded;
        // With no PIN set, Settings opens directly instead of asking for one.
        Settings.Instance.SupervisorPin = null;
        master.NavigateTo(typeof(SettingsPage));
        var settings = (SettingsPage)master.Detail;
        settings.NavigateTo<SecuritySettingsPage>();
        // The security page is added under the settings page after navigation, so the test polls
        // for it among the descendants.
        await ClientOnBackEnd.Until(() => ClientOnBackEnd.Descendants(settings).OfType<SecuritySettingsPage>().Any());
        ClientOnBackEnd.Tap(ClientOnBackEnd.Descendants(settings).OfType<SecuritySettingsPage>().Single(), "AddSupervisorPinButton_Clicked");

        // The new PIN, then its confirmation: another PIN does not confirm it.
        ClientOnBackEnd.Type(master.Detail, "PinNumberTextBox", "2468");
        // After the first PIN is entered, the detail is a PinEntryPage asking for confirmation.
        var confirm = Assert.IsType<PinEntryPage>(master.Detail);
        ClientOnBackEnd.Type(confirm, "PinNumberTextBox", "1357");
        // The confirmation page stays on screen when the second PIN differs.
        Assert.Same(confirm, master.Detail);
        ClientOnBackEnd.Type(confirm, "PinNumberTextBox", "2468");
        // A matching PIN goes back to settings and saves it.
        Assert.Same(settings, master.Detail);
        Assert.Equal("2468", Settings.Instance.SupervisorPin);

        // Settings, opened from another page, asks for it: a wrong PIN is refused with its message, the right one opens them.
        master.NavigateTo(typeof(ElectronicIssueReturnPage));
        // Opening Settings from another page is what makes it ask for the PIN.
        master.NavigateTo(typeof(SettingsPage));
        var asked = Assert.IsType<PinEntryPage>(master.Detail);
        ClientOnBackEnd.Type(asked, "PinNumberTextBox", "1111");
        Assert.Same(asked, master.Detail);
        // The incorrect-PIN message is found among the page's labels.
        Assert.Contains(ClientOnBackEnd.Descendants(asked).OfType<Label>(), m => m.Text == BraviTra.Resources.LocalizedText.PinEntryPage_IncorrectPin);
        ClientOnBackEnd.Type(asked, "PinNumberTextBox", "2468");
        Assert.IsType<SettingsPage>(master.Detail);
    }

    [Fact]
    public async Task Export_writes_the_issue_return_dose_and_session_records_to_the_drive()
    {
        var master = await client.Onboarded;
        using (var db = client.Db())
        {
            var epd = new EpdSensorType().SensorTypes.Single(m => m.MeasurementType == typeof(EpdMeasurement));
            var asset = new Sensor { ID = Guid.NewGuid(), AssetTypeId = epd.ID, SerialNo = "777777", IsEnabled = true };
            db.Assets.Add(asset);
            // A manual record that has already been returned, dated a second or two ago so that it
            // falls inside the exported date range.
            db.IssueReturnRecords.Add(new IssueReturnRecord
            {
                ID = Guid.NewGuid(), AssetId = asset.ID, UserId = db.Users.Single(m => m.UserNumber == "U100").ID, Type = IssueReturnRecordType.Manual,
                Reason = "Returned by hand", DateIssued = DateTimeOffset.UtcNow.AddSeconds(-2), DateReturned = DateTimeOffset.UtcNow.AddSeconds(-1)
            });
            db.SaveChanges();
        }
        // A folder under MountRoot acts as a drive. MountRoot is set only during onboarding, so
        // this follows the await above.
        var drive = Directory.CreateDirectory(Path.Combine(client.MountRoot, "USB")).FullName;
        Settings.Instance.SupervisorPin = null;
        master.NavigateTo(typeof(ExportPage));
        var page = (ExportPage)master.Detail;
        // Export can only start once a storage device has been selected.
        await ClientOnBackEnd.Until(() => page.ExportViewModel?.SelectedStorageDevice != null);

        ClientOnBackEnd.Tap(page, "ExportBtn_Tapped");

        // Each file is named as the server names it (its filename*), after the terminal.
        string Exported(string folder) => Directory.GetFiles(Path.Combine(drive, "BraviTra", folder)).SingleOrDefault();
        // IsExporting may still be false before the export begins, so the wait also requires the
        // output folder to exist.
        await ClientOnBackEnd.Until(() => !page.ExportViewModel.IsExporting && Directory.Exists(Path.Combine(drive, "BraviTra")));
        Assert.Matches(@"Issue Return Records \d{4}-\d{2}-\d{2} to \d{4}-\d{2}-\d{2}\.csv$", Exported("Issue Return Records"));
        // Expects quoted, comma-separated fields with the serial directly followed by the wearer
        // number.
        Assert.Contains("\"777777\",\"U100\"", File.ReadAllText(Exported("Issue Return Records")));
        // SingleOrDefault gives null for an empty folder and throws if it holds more than one
        // file.
        Assert.NotNull(Exported("Dose Records"));
        Assert.NotNull(Exported("Session Records"));
    }

    [Fact]
    public async Task Cancel_on_the_getting_started_page_stops_a_setup_whose_server_does_not_answer()
    {
        await client.Onboarded;
        var navigation = ((NavigationPage)Xamarin.Forms.Application.Current.MainPage).Navigation;
        // The listener accepts connections but never answers, so validating the server URL hangs
        // until it is cancelled.
        var silent = new System.Net.Sockets.TcpListener(IPAddress.Loopback, 0);
        silent.Start();
        try
        {
            var start = new GettingStartedPage();
            await navigation.PushAsync(start);
            start.ViewModel.ServerUrl = $"http://127.0.0.1:{((IPEndPoint)silent.LocalEndpoint).Port}";

            ClientOnBackEnd.Tap(ClientOnBackEnd.Named<View>(start, "NextButton"));
            // The tap starts validation at once, so it can be checked before Cancel is sent.
            Assert.True(start.ViewModel.IsValidatingServerUrl);
            ClientOnBackEnd.Tap(start, "CancelButton_Tapped");

            await ClientOnBackEnd.Until(() => !start.ViewModel.IsValidatingServerUrl, seconds: 5);
            // Cancel stops the validation but leaves the getting started page on top of the stack.
            Assert.Same(start, navigation.NavigationStack.Last());
            // Pops the page so later tests see the navigation stack as onboarding left it.
            await navigation.PopAsync();
        }
        finally
        {
            // Stopped in finally so the port is released even when an assertion fails.
            silent.Stop();
        }
    }

    [Fact]
    public async Task A_disposed_team_view_model_lets_go_of_its_records_and_their_rows()
    {
        var master = await client.Onboarded;
        var epd = new EpdSensorType().SensorTypes.Single(m => m.MeasurementType == typeof(EpdMeasurement));
        var asset = new Sensor { ID = Guid.NewGuid(), AssetTypeId = epd.ID, SerialNo = "888888", IsEnabled = true };
        using (var db = client.Db())
        {
            db.Assets.Add(asset);
            // An open record in Gate 1, for the team view to pick up.
            db.IssueReturnRecords.Add(new IssueReturnRecord
            {
                ID = Guid.NewGuid(), AssetId = asset.ID, UserId = db.Users.Single(m => m.UserNumber == "U100").ID, Type = IssueReturnRecordType.Manual,
                ZoneId = db.Zones.Single(m => m.Name == "Gate 1").ID, DateIssued = DateTimeOffset.UtcNow
            });
            db.SaveChanges();
        }
        var team = new TeamViewModel(master.ViewModel);
        await ClientOnBackEnd.Until(() => team.Rows.Any(m => m.Record.AssetId == asset.ID));

        // Disposing has to clear the rows that were loaded for the record.
        team.Dispose();

        Assert.Empty(team.Rows);
    }

    [Fact]
    public async Task A_zone_observable_made_again_on_a_new_connection_follows_changes_to_the_zone()
    {
        var server = (await client.Onboarded).ViewModel.Client;
        // The main page's connection sets up its own observables just after it reports Connected; they read the zone first.
        await Task.Delay(TimeSpan.FromSeconds(2));
        // Each call builds a fresh client with the main connection's server, auth state, HTTP
        // client and certificate thumbprint.
        BraviTra.Core.SignalR.CollectionChangedClient Connection() => new(server.ServerUri, server.AuthState, server.HttpClient, server.AllowCertificateWithThumbprint);
        // AppState's zone is shared by every test, so it is saved here and put back in finally.
        var allZones = AppState.Instance.Zone;
        using var db = client.Db();
        var gate = db.Zones.Single(m => m.Name == "Gate 1");
        // The observable follows only the zone whose ID is set here.
        AppState.Instance.Zone = new BraviTra.Core.Models.ZoneItem { ID = gate.ID };
        try
        {
            // As the main page does on each connection: its observable is disposed, then its client.
            using (var first = Connection())
            using (var zone = (BraviTra.Core.SignalR.ZoneObservable)await BraviTra.Core.SignalR.ZoneObservable.Create(first))
                await ClientOnBackEnd.Until(() => zone.Zone != null);
            // A second connection and observable, made after the first pair has been disposed in
            // that order.
            using var again = Connection();
            using var zoneAgain = (BraviTra.Core.SignalR.ZoneObservable)await BraviTra.Core.SignalR.ZoneObservable.Create(again);
            await ClientOnBackEnd.Until(() => zoneAgain.Zone != null);

            // A change saved on the server has to reach the second observable within 10 s.
            gate.ControlledAreaAccessCode = 7;
            db.SaveChanges();
            await ClientOnBackEnd.Until(() => zoneAgain.Zone.ControlledAreaAccessCode == 7, seconds: 10);
        }
        finally
        {
            AppState.Instance.Zone = allZones;
        }
    }

    [Fact]
    public async Task A_finished_RSSI_calibration_tells_its_view_the_new_average()
    {
        await client.Onboarded;
        // A diagnostics record for the first EPD sensor type, with a fixed serial.
        var record = new BraviTra.ViewModels.TelemetryDiagnosticsRecord(new EpdSensorType().SensorTypes.First(), "424242");
        var region = new BraviTra.ViewModels.RssiRegionCalibrationViewModel();
        var changed = new List<string>();
        region.PropertyChanged += (_, e) => changed.Add(e.PropertyName);

        // Calibration starts before any measurements arrive, and its task is awaited only after
        // they have been fed in.
        var calibration = region.Calibrate(record);
        for (var i = 0; i < BraviTra.ViewModels.RssiRegionCalibrationViewModel.REQUIRED_MEASUREMENT_COUNT; i++)
            record.Update(new EpdMeasurement { Timestamp = DateTime.UtcNow, Info = new QualaNor.Providers.MeasurementInfo(60) });
        await calibration;

        Assert.Equal(60, region.AverageRssi);
        // The view learns of the new average only through PropertyChanged.
        Assert.Contains(nameof(region.AverageRssi), changed);
    }

    [Fact]
    public async Task The_onboarding_page_gone_back_to_goes_on_again()
    {
        var master = await client.Onboarded;
        var navigation = ((NavigationPage)Xamarin.Forms.Application.Current.MainPage).Navigation;
        // The callback pushes a blank page, which the test uses to tell that Done went on.
        var onboarding = new OnboardingPage(client.Address, "BraviTra", () => navigation.PushAsync(new ContentPage()));
        await navigation.PushAsync(onboarding);

        // Done, back from the next page, and Done again: the next page is shown again, with no error.
        ClientOnBackEnd.Tap(onboarding, "DoneButton_Click");
        // Done has gone on once the pushed page is on top.
        await ClientOnBackEnd.Until(() => navigation.NavigationStack.Last() != onboarding);
        await navigation.PopAsync();
        ClientOnBackEnd.Tap(onboarding, "DoneButton_Click");
        await ClientOnBackEnd.Until(() => navigation.NavigationStack.Last() != onboarding);
        // No error message may be shown after the second Done.
        Assert.Null(ClientOnBackEnd.Named<Label>(onboarding, "ErrorMessage").Text);
        await navigation.PopToRootAsync();
        // Popping to the root has to leave the main page on top for later tests.
        Assert.Same(master, navigation.NavigationStack.Last());
    }
}
