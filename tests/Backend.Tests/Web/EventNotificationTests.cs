/*
 * Follows events from trigger to sent notification on a licensed host. The first test saves a
 * dose-rate threshold trigger with an email target through the web form. It then feeds one reading
 * above the threshold to the measurement handlers and takes the mail on a minimal SMTP listener
 * that the host's settings point at. The second test stores two issue triggers with one event each
 * and queues both events in one call. It then checks that each notification pairs an event with
 * its own trigger's target.
 */
using System.Net;
using System.Net.Sockets;
using System.Text;
using Microsoft.AspNetCore.Hosting;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using QualaNor.Core.Authentication;
using QualaNor.Core.Database;
using QualaNor.Core.DbModels;
using QualaNor.Core.DbModels.Abstract;
using QualaNor.Core.DbModels.EventTriggers;
using QualaNor.Core.DbModels.Notifications;
using QualaNor.Core.DbModels.NotificationTargets;
using QualaNor.Core.Handlers;
using QualaNor.Core.Notifications;
using QualaNor.Providers;
using QualaNor.SensorTypes;
using QualaNor.SensorTypes.Epd;
using Xunit;

namespace Backend.Tests.Web;

[Collection(nameof(StartTests))]
public class EventNotificationTests
{
    /// <summary>The licensed host with its SMTP sender pointed, through the settings, at a port on this machine.</summary>
    private sealed class SmtpHost(int port) : LicensedBackEndHost
    {
        /// <summary>
        /// The base configuration is applied first, so these in-memory settings come after it and
        /// select the SMTP sender at the given local port.
        /// </summary>
        protected override void ConfigureWebHost(IWebHostBuilder builder)
        {
            base.ConfigureWebHost(builder);
            builder.ConfigureAppConfiguration(configuration => configuration.AddInMemoryCollection(new Dictionary<string, string>
            {
                ["EmailOptions:EmailSender"] = "SMTP",
                ["SmtpEmailOptions:Host"] = "127.0.0.1",
                ["SmtpEmailOptions:Port"] = port.ToString(),
                ["SmtpEmailOptions:Username"] = "alerts@example.com",
                ["SmtpEmailOptions:Password"] = "secret",
            }));
        }
    }

    /// <summary>Takes one mail over SMTP (any login accepted) and returns its message text.</summary>
    private static async Task<string> ReceiveMail(TcpListener listener)
    {
        using var connection = await listener.AcceptTcpClientAsync();
        var stream = connection.GetStream();
        var reader = new StreamReader(stream, Encoding.ASCII);
        var writer = new StreamWriter(stream, Encoding.ASCII) { NewLine = "\r\n", AutoFlush = true };
        var message = new StringBuilder();
        // The server speaks first with its greeting, as SMTP requires.
        await writer.WriteLineAsync("220 localhost");
        for (var line = await reader.ReadLineAsync(); line != null && !line.StartsWith("QUIT"); line = await reader.ReadLineAsync())
        {
            // EHLO gets a two-line reply advertising AUTH PLAIN, so the client logs in, and any
            // login then gets 235.
            if (line.StartsWith("EHLO"))
                await writer.WriteLineAsync("250-localhost\r\n250 AUTH PLAIN");
            else if (line.StartsWith("AUTH"))
                await writer.WriteLineAsync("235 accepted");
            else if (line == "DATA")
            {
                await writer.WriteLineAsync("354 go on");
                // Lines up to the lone dot are the message, kept as sent with its headers, which
                // the test then searches.
                for (line = await reader.ReadLineAsync(); line != "."; line = await reader.ReadLineAsync())
                    message.AppendLine(line);
                await writer.WriteLineAsync("250 queued");
            }
            else
                await writer.WriteLineAsync("250 ok");
        }
        await writer.WriteLineAsync("221 bye");
        return message.ToString();
    }

    /// <summary>
    /// Assembly-qualified name without a version, the form the $type fields of the posted form
    /// carry.
    /// </summary>
    private static string TypeName(Type type) => $"{type.FullName}, {type.Assembly.GetName().Name}";

    /// <summary>The form of a threshold event trigger on every EPD above 1 µSv/h.</summary>
    public static readonly (string, string)[] HighDoseRateTrigger =
    [
        ("$type", TypeName(typeof(ThresholdEventTrigger))),
        ("ID", Guid.Empty.ToString()),
        ("Name", "High dose rate"),
        ("SensorTypeId", "7D7D09D3-256A-4C15-9318-F86BEA6AE1F0"),
        ("EventTriggerCriteria[0].$type", TypeName(typeof(ThresholdEventTriggerCriterion))),
        ("EventTriggerCriteria[0].PropertyName", "Hp10DoseRate"),
        ("EventTriggerCriteria[0].ComparisonType", "GreaterThan"),
        ("EventTriggerCriteria[0].ThresholdValue", "1"),
    ];

    [Fact]
    public async Task A_threshold_event_ends_as_a_notification_sent_through_smtp()
    {
        // Port 0 lets the system pick a free port, which is read back once the listener has
        // started and then passed to the host.
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        using var host = new SmtpHost(((IPEndPoint)listener.LocalEndpoint).Port);
        var client = await host.AdminClient();
        var sensor = new Sensor { AssetTypeId = new Guid("7D7D09D3-256A-4C15-9318-F86BEA6AE1F0"), SerialNo = "S-100", Name = "S-100", IsEnabled = true };
        using (var db = host.Db())
        {
            db.Assets.Add(sensor);
            db.SaveChanges();
        }

        // A trigger on every EPD above 1 µSv/h, with an email target for new events.
        var saved = await client.PostAsync("/EventTriggers/Save", BackEndHost.Form([.. HighDoseRateTrigger,
            ("NotificationTargets[0].$type", TypeName(typeof(EmailTarget))),
            ("NotificationTargets[0].EmailAddress", "rso@example.com"),
            ("NotificationTargets[0].NotifyOnCreate", "true")]));
        Assert.Contains("\"Successful\":true", await saved.Content.ReadAsStringAsync());

        // Accepting starts before the reading is processed and is awaited afterwards with a
        // 60-second timeout.
        var mail = ReceiveMail(listener);
        // A reading above the threshold, queued for the measurement handlers as a sensor's post is.
        var epd = host.Services.GetRequiredService<ISensorTypeAccessor>().FindByName("EPD");
        // A dose rate of 5 is above the trigger's threshold of 1.
        host.Services.GetRequiredService<RootHandler>().ProcessMeasurements(sensor.ID, new MeasurementReceivedEventArgs(epd, new EpdMeasurement { Timestamp = DateTime.UtcNow, Hp10DoseRate = 5 }));

        var message = await mail.WaitAsync(TimeSpan.FromSeconds(60));
        Assert.Contains("To: rso@example.com", message);
        Assert.Contains("Subject: New event: High dose rate - S-100", message);
        using var check = new CoreDbContext(AuthContext.FullSystemAccess);
        // Receiving the mail and storing the notification's status are separate steps, so this
        // waits up to 100 × 100 ms for the Sent state; Single then also requires exactly one
        // notification.
        for (var i = 0; i < 100 && !check.Notifications.Any(m => m.Status == NotificationState.Sent); i++)
            await Task.Delay(100);
        Assert.Equal(NotificationState.Sent, check.Notifications.Select(m => m.Status).Single());
    }

    [Fact]
    public async Task Dosimetry_events_of_two_triggers_queued_together_notify_each_trigger_of_its_own_event_only()
    {
        using var host = new LicensedBackEndHost();
        var epdTypeId = new Guid("7D7D09D3-256A-4C15-9318-F86BEA6AE1F0");
        var sensor = new Sensor { AssetTypeId = epdTypeId, SerialNo = "S-100", Name = "S-100", IsEnabled = true };
        // Two triggers on the same sensor type, each with its own SMS target that notifies on
        // create.
        var triggers = new[] { "Dose limit", "Calibration due" }.Select(name => new IssueEventTrigger
        {
            Name = name, SensorTypeId = epdTypeId, IssueCheckTypeName = name,
            NotificationTargets = [new SmsTarget { SmsNumber = "+15550100", NotifyOnCreate = true }],
        }).ToArray();
        // One active event per trigger, both for the same sensor.
        var events = triggers.Select(trigger => new DosimetryEvent { Name = trigger.Name, Timestamp = DateTimeOffset.UtcNow, DateIssued = DateTimeOffset.UtcNow, Sensor = sensor, Trigger = trigger, EventStatus = EventStatus.Active }).ToArray();
        using (var db = host.Db())
        {
            db.Assets.Add(sensor);
            db.EventTriggers.AddRange(triggers);
            db.Events.AddRange(events);
            db.SaveChanges();
        }

        // Not awaited; the test polls the database instead.
        NotificationProducer.Instance.QueueNotificationsAsync(events);

        using var check = host.Db();
        // Waits up to 100 × 100 ms for any notification to appear.
        for (var i = 0; i < 100 && !check.Notifications.Any(); i++)
            await Task.Delay(100);
        // The pairs of event ID and target ID, ordered by event, must match exactly: two
        // notifications, each sent to the target of its event's own trigger.
        Assert.Equal(
            events.Select(evt => (evt.ID, evt.Trigger.NotificationTargets.Single().ID)).OrderBy(m => m.Item1),
            check.Notifications.OfType<EventNotification>().AsEnumerable().Select(m => (m.EventId, m.TargetId)).OrderBy(m => m.Item1));
    }
}
