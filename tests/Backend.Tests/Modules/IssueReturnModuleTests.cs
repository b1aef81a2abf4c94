/*
 * Tests the issue/return module: its service registration, the record validator's rule that an
 * electronic record's results come from its own asset, and the end-date issue check. A full
 * licensed back end is used for the dose CSV download. RecordChanges is a bare context that maps
 * only the scalar properties of IssueReturnRecord, so a record with navigations set can be tracked
 * without the core model. Its tracked entries are handed to the validator with no database. Both
 * CSV tests seed data through one helper and differ only in the table storage the host uses.
 */
using Backend.Tests.Web;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.TestHost;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;
using QualaNor.Core.Database.Validation;
using QualaNor.Core.DbModels;
using QualaNor.Core.DbModels.EventTriggers.ReturnChecks;
using QualaNor.Modules.IssueReturn;
using QualaNor.Modules.IssueReturn.Helpers;
using QualaNor.Modules.IssueReturn.Validation.EntityValidators;
using QualaNor.Modules.IssueReturn.Validation.IssueChecks;
using QualaNor.Modules.IssueReturn.Validation.IssueChecks.Interfaces;
using QualaNor.Providers;
using QualaNor.SensorTypes;
using QualaNor.SensorTypes.Epd;
using QualaNor.SensorTypes.Tld;
using QualaNor.TableStorage;
using QualaNor.TableStorage.NoOp;
using Sylenix.Observable.Validation;
using Xunit;

namespace Backend.Tests.Modules;

public class IssueReturnModuleTests
{
    /// <summary>Tracks issue/return records only (their navigations left out), to hand a save's entries to a validator.</summary>
    private sealed class RecordChanges : DbContext
    {
        /// <summary>
        /// The connection is never opened here; the context is used only to track entities and
        /// produce their entries.
        /// </summary>
        protected override void OnConfiguring(DbContextOptionsBuilder optionsBuilder) => optionsBuilder.UseSqlite("Data Source=:memory:");

        protected override void OnModelCreating(ModelBuilder modelBuilder)
        {
            var record = modelBuilder.Entity<IssueReturnRecord>();
            // Keeps primitives, enums, strings, Guids, dates and decimals, nullable or not, and
            // ignores every other property, such as the Asset and IssueResult navigations, so EF
            // Core does not try to map related types.
            foreach (var property in typeof(IssueReturnRecord).GetProperties())
            {
                // Unwraps Nullable<T>, so for example a Guid? property is kept just like a Guid.
                var type = Nullable.GetUnderlyingType(property.PropertyType) ?? property.PropertyType;
                if (!(type.IsPrimitive || type.IsEnum || type == typeof(string) || type == typeof(Guid) || type == typeof(DateTime)
                      || type == typeof(DateTimeOffset) || type == typeof(decimal)))
                {
                    record.Ignore(property.Name);
                }
            }
        }
    }

    [Fact]
    public void The_module_adds_its_issue_checks_and_the_dose_manager()
    {
        var services = new ServiceCollection();
        // Only fills the collection; nothing is built or resolved, so the test reads the
        // registrations directly.
        new IssueReturnModule().ConfigureServices(services);

        var checks = services.Where(m => m.ServiceType == typeof(IIssueCheck)).Select(m => m.ImplementationType).ToArray();
        Assert.Contains(typeof(UserReturnedSensorsCheck), checks);
        Assert.Contains(typeof(SensorReturnedCheck), checks);
        // Single also requires that exactly one IDoseManager registration exists.
        Assert.Equal(typeof(DoseManager), services.Single(m => m.ServiceType == typeof(IDoseManager)).ImplementationType);
    }

    [Theory]
    [InlineData("TLD-7", true)]
    [InlineData("TLD-8", false)]
    public void An_electronic_record_needs_results_read_from_its_own_asset(string resultSerialNo, bool accepted)
    {
        // The result's serial number is compared with the asset's: TLD-7 matches and is accepted,
        // while TLD-8 is rejected.
        var asset = new Sensor { ID = Guid.NewGuid(), SerialNo = "TLD-7" };
        var result = new TldResult { ID = Guid.NewGuid(), SerialNo = resultSerialNo, Dose1 = 0.1 };
        using var changes = new RecordChanges();
        changes.Add(new IssueReturnRecord
        {
            Type = IssueReturnRecordType.Standard,
            Asset = asset, AssetId = asset.ID,
            IssueResult = result, IssueResultId = result.ID,
        });

        // The validator gets null for the database, so this rule has to be decided from the
        // tracked record and its navigations alone.
        var validate = () => new IssueReturnRecordValidator().Validate(null, new DbValidationRequest(changes.ChangeTracker.Entries().ToArray()));

        if (accepted)
            validate();
        else
            Assert.Throws<ValidationException>(validate);
    }

    /// <summary>
    /// -1 puts the end date at yesterday, so issuing fails; 0 puts it at the current moment, so
    /// issuing still passes. No start date is set in either case.
    /// </summary>
    [Theory]
    [InlineData(-1, PassOrFail.Fail)]
    [InlineData(0, PassOrFail.Pass)]
    public void A_user_with_only_an_end_date_is_not_issued_equipment_after_it(int endDayFromToday, PassOrFail expected)
    {
        var user = new User { FirstName = "Ada", LastName = "Ward", EndDate = DateTimeOffset.UtcNow.AddDays(endDayFromToday) };

        var result = new UserStartEndDatesCheck().CheckCanIssue(null, new IssueCheckParameters { User = user });

        Assert.Equal(expected, result.Result);
    }
}

/// <summary>
/// Tests in the StartTests collection run one after another, so these back-end hosts do not
/// overlap.
/// </summary>
[Collection(nameof(StartTests))]
public class IssueReturnCsvDownloadTests
{
    /// <summary>The back end whose measurement reads fail, as when the storage cannot be read.</summary>
    private sealed class FailingReadsHost : LicensedBackEndHost
    {
        /// <summary>
        /// Every read of stored measurements throws, while every other storage call keeps
        /// NoOpStorage's behaviour.
        /// </summary>
        private sealed class FailingReads : NoOpStorage
        {
            public override Task<IEnumerable<IStorageEntity>> Select(HandlerInfo handlerInfo, Guid sensorId, DateTime from, DateTime? to, bool includeStartKey = true, bool includeStopKey = true, int? take = null)
                => throw new IOException("The storage could not be read.");
        }

        protected override void ConfigureWebHost(IWebHostBuilder builder)
        {
            base.ConfigureWebHost(builder);
            // Replace swaps the table storage registration after the base host's services are set
            // up, so the host resolves the failing storage.
            builder.ConfigureTestServices(services => services.Replace(ServiceDescriptor.Singleton<ITableStorage, FailingReads>()));
        }
    }

    /// <summary>Downloads the dose CSV of one returned EPD that measured once, worn by the given wearer.</summary>
    private static async Task<string> DownloadDoseCsv(LicensedBackEndHost host, string wearerName)
    {
        // The module is enabled through the admin client before its data is seeded and its route
        // is called.
        var client = await host.AdminClient();
        await host.AddModules(client, "QualaNor.Modules.IssueReturn");
        // The sensor is issued eight hours ago and returned now; its one measurement, an hour
        // after issue, falls inside that window.
        var issued = DateTimeOffset.UtcNow.AddHours(-8);
        using (var db = host.Db())
        {
            var epd = db.AssetTypes.OfType<SensorType>().Single(m => m.Name == "EPD");
            var sensor = new Sensor { SerialNo = "EPD-1", AssetTypeId = epd.ID };
            // Adding the record with a new sensor saves both, and the sensor's generated ID then
            // keys the stored measurement.
            db.IssueReturnRecords.Add(new IssueReturnRecord { Type = IssueReturnRecordType.Manual, Asset = sensor, DateIssued = issued, DateReturned = issued.AddHours(8), Reason = "End of shift" });
            db.SaveChanges();
            await host.Services.GetRequiredService<ITableStorage>().Insert(epd.ToHandlerInfo().CreatePacket(sensor.ID, new EpdMeasurement { Timestamp = issued.UtcDateTime.AddHours(1), WearerName = wearerName }));
        }
        // Returns the response body as text without checking the status code.
        return await (await client.GetAsync("/IssueReturnRecords/DownloadDoseCsv")).Content.ReadAsStringAsync();
    }

    [Fact]
    public async Task A_quote_in_a_dose_csv_value_is_doubled_so_the_row_keeps_its_columns()
    {
        using var host = new LicensedBackEndHost();

        // A value holding quotes is wrapped in quotes with each inner quote doubled, so the commas
        // and quotes stay inside one field.
        Assert.Contains("\"Ann \"\"Red\"\" Lee\"", await DownloadDoseCsv(host, "Ann \"Red\" Lee"));
    }

    [Fact]
    public async Task A_dose_csv_whose_measurements_cannot_be_read_fails_instead_of_arriving_as_a_complete_file()
    {
        using var host = new FailingReadsHost();

        // The download itself is expected to throw rather than hand back content as if it were
        // complete.
        await Assert.ThrowsAsync<HttpRequestException>(() => DownloadDoseCsv(host, "Ann"));
    }
}
