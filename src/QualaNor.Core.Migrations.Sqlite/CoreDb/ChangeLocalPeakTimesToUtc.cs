/*
 * Rewrites the Hp07PeakTime and Hp10PeakTime values in the SensorResults table between local time
 * and UTC, and describes the full entity model that applies once that is done. Up sends each
 * non-NULL value through SQLite's datetime() with the 'UTC' modifier, and Down sends it back with
 * 'localtime'; neither direction adds, drops or alters any table or column. Both directions use
 * the time zone of the process running SQLite at that moment, so a value only returns to its
 * earlier text when Up and Down see the same offset for that instant. BuildTargetModel declares,
 * in three passes, each entity's columns, keys, indexes, tables and discriminators, then the
 * foreign keys, then the collection navigations.
 */
using System;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using QualaNor.Core.Database;

// ReSharper disable InconsistentNaming

#nullable disable

namespace QualaNor.Core.Migrations.Sqlite.CoreDb
{
    /// <summary>
    /// Ties this migration to CoreDbContext, so the migrator only offers it when migrating that
    /// context's database; EF finds migration classes through this attribute and the Migration
    /// attribute below.
    /// </summary>
    [DbContext(typeof(CoreDbContext))]
    [Migration("20220107133947_ChangeLocalPeakTimesToUtc")]
    public class ChangeLocalPeakTimesToUtc : Migration
    {
        /// <summary>
        /// Issues one UPDATE per column, and because the two statements touch different columns
        /// their order does not matter. datetime(value,'UTC') reads the stored text as a local time
        /// in the host's zone and returns the matching UTC time in 'YYYY-MM-DD HH:MM:SS' form.
        /// Example: on a host at UTC+2, 10:30:00 becomes 08:30:00, and 01:00:00 becomes 23:00:00 on
        /// the previous day, so the date part can change along with the time.
        /// </summary>
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The filter skips NULL peak times. EpdResult shares SensorResults with other result
            // types through the SensorResultType discriminator, so rows of a type without these
            // columns can hold NULL here. SQLite's datetime() returns NULL for text it cannot
            // parse, so a non-NULL value in a format it does not recognise would be overwritten
            // with NULL.
            string sql1 = "UPDATE [SensorResults] SET Hp07PeakTime = datetime(Hp07PeakTime,'UTC') WHERE NOT Hp07PeakTime IS NULL;";
            // Sql only queues the statement as a migration operation; it runs later, in the order
            // queued, when the migrator applies this migration.
            migrationBuilder.Sql(sql1);

            // Applies the same shift to Hp10PeakTime on its own; the Hp07 update never feeds into
            // this one, so each column is shifted exactly once per run.
            string sql2 = "UPDATE [SensorResults] SET Hp10PeakTime = datetime(Hp10PeakTime,'UTC') WHERE NOT Hp10PeakTime IS NULL;";
            migrationBuilder.Sql(sql2);
        }

        /// <summary>
        /// Reverses Up with the 'localtime' modifier, which reads the stored text as UTC and adds
        /// the host's offset for that instant. Example: on a host at UTC+2, 08:30:00 becomes
        /// 10:30:00 again. Each value is shifted by the offset in force at its own instant, so
        /// values from either side of a daylight-saving change move by different amounts. Text
        /// comes back as it was before Up only if the host's time zone rules match those Up ran
        /// under.
        /// </summary>
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Keeps NULL peak times NULL on rollback; the NULL filter from Up applies here too.
            string sql1 = "UPDATE [SensorResults] SET Hp07PeakTime = datetime(Hp07PeakTime,'localtime') WHERE NOT Hp07PeakTime IS NULL;";
            // Queued like Up's statements; EF runs Down's operations when this migration is
            // reverted and then removes its identifier from the history table.
            migrationBuilder.Sql(sql1);

            // Both Down statements must run so the two peak-time columns end up on the same time
            // basis as each other again; running only one would leave Hp07 and Hp10 values in
            // different zones.
            string sql2 = "UPDATE [SensorResults] SET Hp10PeakTime = datetime(Hp10PeakTime,'localtime') WHERE NOT Hp10PeakTime IS NULL;";
            migrationBuilder.Sql(sql2);
        }

        protected override void BuildTargetModel(ModelBuilder modelBuilder)
        {
#pragma warning disable 612, 618
            // Records which EF Core release this model description belongs to; it is metadata on
            // the model and creates no table or column.
            modelBuilder
                .HasAnnotation("ProductVersion", "6.0.0");

            // Root of a table-per-hierarchy group: HttpEndpoint and TcpEndpoint, declared further
            // down with HasBaseType, store their extra columns in this same Endpoints table, and
            // the EndpointType column tells their rows apart.
            modelBuilder.Entity("QualaNor.Core.DbModels.Abstract.Endpoint", b =>
            {
                // The key is an opaque byte array stored as BLOB; each root entity in this model
                // keys on a byte[] ID column the same way, and derived types inherit it from their
                // base.
                b.Property<byte[]>("ID")
                    .HasColumnType("BLOB");

                // Without IsRequired the column is nullable, so an endpoint need not belong to a
                // customer; the matching relationship to Customer is declared in the second pass.
                b.Property<byte[]>("CustomerId")
                    .HasColumnType("BLOB");

                // Recorded here as a string in a TEXT column; IsRequired makes the column NOT
                // NULL, while DateDeleted just below stays nullable for rows that carry no
                // deletion date.
                b.Property<string>("DateCreated")
                    .IsRequired()
                    .HasColumnType("TEXT");

                b.Property<string>("DateDeleted")
                    .HasColumnType("TEXT");

                // Required on every entity that has it, yet this model gives DomainId no index and
                // no relationship, so the database keeps no foreign key constraint on it.
                b.Property<byte[]>("DomainId")
                    .IsRequired()
                    .HasColumnType("BLOB");

                // Discriminator column, required because EF writes the subtype's value on each
                // insert and reads it back to decide which class to build for a row.
                b.Property<string>("EndpointType")
                    .IsRequired()
                    .HasColumnType("TEXT");

                b.Property<byte[]>("FacilityId")
                    .HasColumnType("BLOB");

                // SQLite has no boolean type, so bool properties are stored as INTEGER 0 or 1
                // throughout this model.
                b.Property<bool>("IsAutoCreateSensorsEnabled")
                    .HasColumnType("INTEGER");

                b.Property<bool>("IsDeleted")
                    .HasColumnType("INTEGER");

                b.Property<bool>("IsEnabled")
                    .HasColumnType("INTEGER");

                b.Property<string>("ProviderName")
                    .HasColumnType("TEXT");

                b.Property<string>("SensorType")
                    .HasColumnType("TEXT");

                b.Property<string>("SerialNo")
                    .HasColumnType("TEXT");

                // ID alone is the primary key, so two endpoints can share a SerialNo or
                // ProviderName without any conflict.
                b.HasKey("ID");

                // Each HasIndex here matches a foreign key column declared in the second pass, so
                // lookups by customer or facility and the checks behind Restrict deletes do not
                // need a full table scan.
                b.HasIndex("CustomerId");

                b.HasIndex("FacilityId");

                // SQLite has no schemas, so the null second argument names no schema; a call with
                // the table name alone, as used elsewhere in this model, maps the same way.
                b.ToTable("Endpoints", (string)null);

                // Rows of the base type carry "Endpoint" in EndpointType; each subtype below sets
                // its own value. Example: a row saved as a TcpEndpoint holds "TcpEndpoint" and
                // fills Port, while an HttpEndpoint row in the same table has no use for Port.
                b.HasDiscriminator<string>("EndpointType").HasValue("Endpoint");
            });

            // Root of the trigger hierarchy: SensorIdleEventTrigger and ThresholdEventTrigger
            // share the EventTriggers table and are told apart by EventTriggerType.
            modelBuilder.Entity("QualaNor.Core.DbModels.Abstract.EventTrigger", b =>
            {
                b.Property<byte[]>("ID")
                    .HasColumnType("BLOB");

                // SQLite has no interval type, so this nullable TimeSpan is stored as TEXT; a NULL
                // value leaves the timeout unset.
                b.Property<TimeSpan?>("AutoCloseTimeout")
                    .HasColumnType("TEXT");

                b.Property<byte[]>("CustomerId")
                    .HasColumnType("BLOB");

                b.Property<string>("DateCreated")
                    .IsRequired()
                    .HasColumnType("TEXT");

                b.Property<string>("DateDeleted")
                    .HasColumnType("TEXT");

                b.Property<byte[]>("DomainId")
                    .IsRequired()
                    .HasColumnType("BLOB");

                b.Property<string>("EventTriggerType")
                    .IsRequired()
                    .HasColumnType("TEXT");

                b.Property<byte[]>("FacilityId")
                    .HasColumnType("BLOB");

                b.Property<bool>("IsDeleted")
                    .HasColumnType("INTEGER");

                b.Property<string>("Name")
                    .HasColumnType("TEXT");

                b.Property<int>("Priority")
                    .HasColumnType("INTEGER");

                // Required, and the relationship to SensorType declared later is required with
                // Restrict, so a trigger cannot exist without a sensor type and a referenced
                // sensor type cannot be deleted.
                b.Property<byte[]>("SensorTypeId")
                    .IsRequired()
                    .HasColumnType("BLOB");

                b.HasKey("ID");

                b.HasIndex("CustomerId");

                b.HasIndex("FacilityId");

                b.HasIndex("SensorTypeId");

                b.ToTable("EventTriggers", (string)null);

                // Base rows carry "EventTrigger"; the subtype values are "SensorIdleEventTrigger"
                // and "ThresholdEventTrigger".
                b.HasDiscriminator<string>("EventTriggerType").HasValue("EventTrigger");
            });

            // Root of the move-rule hierarchy in MoveOperationRules: BatchMoveOperationRule and
            // SensorMoveOperationRule each own their criteria in a separate table,
            // BatchMoveCriteria and SensorMoveCriteria.
            modelBuilder.Entity("QualaNor.Core.DbModels.Abstract.MoveOperationRule", b =>
            {
                b.Property<byte[]>("ID")
                    .HasColumnType("BLOB");

                b.Property<string>("DateCreated")
                    .IsRequired()
                    .HasColumnType("TEXT");

                b.Property<string>("DateDeleted")
                    .HasColumnType("TEXT");

                b.Property<bool>("IsCompulsory")
                    .HasColumnType("INTEGER");

                b.Property<bool>("IsDeleted")
                    .HasColumnType("INTEGER");

                b.Property<string>("MoveOperationRuleType")
                    .IsRequired()
                    .HasColumnType("TEXT");

                b.Property<int>("MoveType")
                    .HasColumnType("INTEGER");

                b.Property<string>("Name")
                    .HasColumnType("TEXT");

                // Unlike the trigger and activity tables, SensorTypeId is optional here, so a move
                // rule can be stored without a sensor type.
                b.Property<byte[]>("SensorTypeId")
                    .HasColumnType("BLOB");

                b.HasKey("ID");

                b.HasIndex("SensorTypeId");

                b.ToTable("MoveOperationRules", (string)null);

                b.HasDiscriminator<string>("MoveOperationRuleType").HasValue("MoveOperationRule");
            });

            // Root of the notification-target hierarchy: EmailTarget, GroupTarget, PersonTarget
            // and SmsTarget add their own columns to NotificationTargets and are told apart by
            // NotificationTargetType.
            modelBuilder.Entity("QualaNor.Core.DbModels.Abstract.NotificationTarget", b =>
            {
                b.Property<byte[]>("ID")
                    .HasColumnType("BLOB");

                b.Property<byte[]>("CustomerId")
                    .HasColumnType("BLOB");

                b.Property<string>("DateCreated")
                    .IsRequired()
                    .HasColumnType("TEXT");

                b.Property<string>("DateDeleted")
                    .HasColumnType("TEXT");

                b.Property<byte[]>("DomainId")
                    .IsRequired()
                    .HasColumnType("BLOB");

                // Required, so each target row belongs to exactly one trigger; the second pass
                // links it to EventTrigger.NotificationTargets.
                b.Property<byte[]>("EventTriggerId")
                    .IsRequired()
                    .HasColumnType("BLOB");

                b.Property<byte[]>("FacilityId")
                    .HasColumnType("BLOB");

                b.Property<bool>("IsDeleted")
                    .HasColumnType("INTEGER");

                b.Property<string>("NotificationTargetType")
                    .IsRequired()
                    .HasColumnType("TEXT");

                // NotifyOnClose and NotifyOnCreate are independent flags in separate columns, so a
                // target can have either, both or neither set.
                b.Property<bool>("NotifyOnClose")
                    .HasColumnType("INTEGER");

                b.Property<bool>("NotifyOnCreate")
                    .HasColumnType("INTEGER");

                b.HasKey("ID");

                b.HasIndex("CustomerId");

                b.HasIndex("EventTriggerId");

                b.HasIndex("FacilityId");

                b.ToTable("NotificationTargets", (string)null);

                b.HasDiscriminator<string>("NotificationTargetType").HasValue("NotificationTarget");
            });

            // Root of the view-setting hierarchy: four subtypes share the ViewSettings table, and
            // both TokenId and UserId are optional, so a row can refer to a token, a user, both or
            // neither.
            modelBuilder.Entity("QualaNor.Core.DbModels.Abstract.ViewSetting", b =>
            {
                b.Property<byte[]>("ID")
                    .HasColumnType("BLOB");

                b.Property<string>("DateCreated")
                    .IsRequired()
                    .HasColumnType("TEXT");

                b.Property<string>("DateDeleted")
                    .HasColumnType("TEXT");

                b.Property<bool>("IsDeleted")
                    .HasColumnType("INTEGER");

                b.Property<byte[]>("TokenId")
                    .HasColumnType("BLOB");

                b.Property<byte[]>("UserId")
                    .HasColumnType("BLOB");

                b.Property<string>("ViewSettingType")
                    .IsRequired()
                    .HasColumnType("TEXT");

                b.HasKey("ID");

                b.HasIndex("TokenId");

                b.HasIndex("UserId");

                b.ToTable("ViewSettings", (string)null);

                b.HasDiscriminator<string>("ViewSettingType").HasValue("ViewSetting");
            });

            // AccessToken has no subtypes and no discriminator; each row maps to this one class.
            modelBuilder.Entity("QualaNor.Core.DbModels.AccessToken", b =>
            {
                b.Property<byte[]>("ID")
                    .HasColumnType("BLOB");

                b.Property<byte[]>("CustomerId")
                    .HasColumnType("BLOB");

                b.Property<string>("DateCreated")
                    .IsRequired()
                    .HasColumnType("TEXT");

                b.Property<string>("DateDeleted")
                    .HasColumnType("TEXT");

                // Nullable, so a token row can be stored with no expiry date.
                b.Property<string>("DateExpires")
                    .HasColumnType("TEXT");

                b.Property<byte[]>("DomainId")
                    .IsRequired()
                    .HasColumnType("BLOB");

                b.Property<byte[]>("FacilityId")
                    .HasColumnType("BLOB");

                b.Property<bool>("IsDeleted")
                    .HasColumnType("INTEGER");

                b.Property<string>("LastUsed")
                    .HasColumnType("TEXT");

                b.Property<string>("Name")
                    .HasColumnType("TEXT");

                b.Property<string>("SourceAddress")
                    .HasColumnType("TEXT");

                b.Property<string>("Token")
                    .HasColumnType("TEXT");

                b.Property<string>("URL")
                    .HasColumnType("TEXT");

                b.HasKey("ID");

                b.HasIndex("CustomerId");

                b.HasIndex("FacilityId");

                // Called with the table name only; the mapping is the same as the two-argument
                // form with a null schema.
                b.ToTable("AccessTokens");
            });

            // Mapped to issuereturn_Activities; four tables in this model carry the issuereturn_
            // prefix: activities, activity thresholds, issue/return records and zones.
            modelBuilder.Entity("QualaNor.Core.DbModels.Activity", b =>
            {
                b.Property<byte[]>("ID")
                    .HasColumnType("BLOB");

                b.Property<string>("ActivityCode")
                    .HasColumnType("TEXT");

                b.Property<byte[]>("CustomerId")
                    .HasColumnType("BLOB");

                b.Property<string>("DateCreated")
                    .IsRequired()
                    .HasColumnType("TEXT");

                b.Property<string>("DateDeleted")
                    .HasColumnType("TEXT");

                b.Property<byte[]>("DomainId")
                    .IsRequired()
                    .HasColumnType("BLOB");

                b.Property<int>("DoseProfileConfiguration")
                    .HasColumnType("INTEGER");

                b.Property<string>("EndDate")
                    .HasColumnType("TEXT");

                b.Property<byte[]>("FacilityId")
                    .HasColumnType("BLOB");

                b.Property<bool>("IsDeleted")
                    .HasColumnType("INTEGER");

                b.Property<bool>("IsEnabled")
                    .HasColumnType("INTEGER");

                b.Property<string>("Name")
                    .HasColumnType("TEXT");

                // Required with a required, Restrict relationship, so every activity names a
                // sensor type that cannot be deleted while the activity refers to it.
                b.Property<byte[]>("SensorTypeId")
                    .IsRequired()
                    .HasColumnType("BLOB");

                b.Property<string>("StartDate")
                    .HasColumnType("TEXT");

                // Optional; when set, the activity appears in the zone's Activities collection
                // declared in the third pass.
                b.Property<byte[]>("ZoneId")
                    .HasColumnType("BLOB");

                b.HasKey("ID");

                b.HasIndex("CustomerId");

                b.HasIndex("FacilityId");

                b.HasIndex("SensorTypeId");

                b.HasIndex("ZoneId");

                b.ToTable("issuereturn_Activities", (string)null);
            });

            // Unlike most entities here, ActivityThreshold has no DateCreated, DateDeleted or
            // IsDeleted columns.
            modelBuilder.Entity("QualaNor.Core.DbModels.ActivityThreshold", b =>
            {
                b.Property<byte[]>("ID")
                    .HasColumnType("BLOB");

                b.Property<byte[]>("ActivityId")
                    .IsRequired()
                    .HasColumnType("BLOB");

                b.Property<string>("Name")
                    .HasColumnType("TEXT");

                b.Property<string>("PropertyName")
                    .HasColumnType("TEXT");

                b.Property<byte[]>("SensorTypeId")
                    .IsRequired()
                    .HasColumnType("BLOB");

                // The lowercase field-style property is stored in the ThresholdValue column;
                // HasColumnName decouples the two, so renaming the column means changing this
                // call, not the property name.
                b.Property<string>("thresholdValueJson")
                    .HasColumnType("TEXT")
                    .HasColumnName("ThresholdValue");

                b.HasKey("ID");

                b.HasIndex("ActivityId");

                b.HasIndex("SensorTypeId");

                b.ToTable("issuereturn_ActivityThresholds", (string)null);
            });

            // Address is only a principal: Customer and Facility point to it through optional
            // AddressId columns, and it has no collection back to either.
            modelBuilder.Entity("QualaNor.Core.DbModels.Address", b =>
            {
                b.Property<byte[]>("ID")
                    .HasColumnType("BLOB");

                b.Property<string>("City")
                    .HasColumnType("TEXT");

                b.Property<string>("DateCreated")
                    .IsRequired()
                    .HasColumnType("TEXT");

                b.Property<string>("DateDeleted")
                    .HasColumnType("TEXT");

                b.Property<bool>("IsDeleted")
                    .HasColumnType("INTEGER");

                b.Property<string>("State")
                    .HasColumnType("TEXT");

                b.Property<string>("ZipCode")
                    .HasColumnType("TEXT");

                // Maps the lowercase street member to the Street column, the same column-renaming
                // pattern used for the other lowercase members in this model.
                b.Property<string>("street")
                    .HasColumnType("TEXT")
                    .HasColumnName("Street");

                b.HasKey("ID");

                b.ToTable("Addresses");
            });

            // Its prompts hang off it through the AllPrompts collection, the only relationship
            // from this entity that cascades deletes.
            modelBuilder.Entity("QualaNor.Core.DbModels.BatchMoveChecklist", b =>
            {
                b.Property<byte[]>("ID")
                    .HasColumnType("BLOB");

                b.Property<string>("DateCreated")
                    .IsRequired()
                    .HasColumnType("TEXT");

                b.Property<string>("DateDeleted")
                    .HasColumnType("TEXT");

                b.Property<bool>("IsActive")
                    .HasColumnType("INTEGER");

                b.Property<bool>("IsDeleted")
                    .HasColumnType("INTEGER");

                b.Property<int>("MoveType")
                    .HasColumnType("INTEGER");

                b.Property<string>("Name")
                    .HasColumnType("TEXT");

                // Required with Restrict, so a checklist always names a sensor type.
                b.Property<byte[]>("SensorTypeId")
                    .IsRequired()
                    .HasColumnType("BLOB");

                b.HasKey("ID");

                b.HasIndex("SensorTypeId");

                b.ToTable("BatchMoveChecklists");
            });

            // A batch move record requires a zone; its instrument records and prompt values are
            // reached through MoveRecords and PromptValues.
            modelBuilder.Entity("QualaNor.Core.DbModels.BatchMoveRecord", b =>
            {
                b.Property<byte[]>("ID")
                    .HasColumnType("BLOB");

                b.Property<string>("BatchNo")
                    .HasColumnType("TEXT");

                b.Property<string>("DateCreated")
                    .IsRequired()
                    .HasColumnType("TEXT");

                b.Property<string>("DateDeleted")
                    .HasColumnType("TEXT");

                b.Property<bool>("IsDeleted")
                    .HasColumnType("INTEGER");

                // IsRequired makes IssuePeriod NOT NULL, so a batch move record cannot be saved
                // without it.
                b.Property<string>("IssuePeriod")
                    .IsRequired()
                    .HasColumnType("TEXT");

                b.Property<int>("MoveType")
                    .HasColumnType("INTEGER");

                b.Property<byte[]>("ZoneId")
                    .IsRequired()
                    .HasColumnType("BLOB");

                b.HasKey("ID");

                b.HasIndex("ZoneId");

                b.ToTable("BatchMoveRecords");
            });

            // Customer is the principal for many relationships; its Events, Facilities, Sensors,
            // Triggers and Users collections are set in the third pass.
            modelBuilder.Entity("QualaNor.Core.DbModels.Customer", b =>
            {
                b.Property<byte[]>("ID")
                    .HasColumnType("BLOB");

                // Optional, and declared later with WithMany() and no inverse, so Address has no
                // collection of the customers that use it.
                b.Property<byte[]>("AddressId")
                    .HasColumnType("BLOB");

                b.Property<string>("ContactName")
                    .HasColumnType("TEXT");

                b.Property<string>("DateCreated")
                    .IsRequired()
                    .HasColumnType("TEXT");

                b.Property<string>("DateDeleted")
                    .HasColumnType("TEXT");

                b.Property<byte[]>("DomainId")
                    .IsRequired()
                    .HasColumnType("BLOB");

                b.Property<string>("EmailAddress")
                    .HasColumnType("TEXT");

                b.Property<bool>("IsDeleted")
                    .HasColumnType("INTEGER");

                b.Property<string>("Name")
                    .HasColumnType("TEXT");

                b.Property<string>("Telephone")
                    .HasColumnType("TEXT");

                b.HasKey("ID");

                b.HasIndex("AddressId");

                b.ToTable("Customers");
            });

            // Links a Tag to a Sensor: TagId is required while SensorId is optional, so a tag link
            // can exist without a sensor.
            modelBuilder.Entity("QualaNor.Core.DbModels.DbEntityTag", b =>
            {
                b.Property<byte[]>("ID")
                    .HasColumnType("BLOB");

                b.Property<string>("DateCreated")
                    .IsRequired()
                    .HasColumnType("TEXT");

                b.Property<string>("DateDeleted")
                    .HasColumnType("TEXT");

                b.Property<bool>("IsDeleted")
                    .HasColumnType("INTEGER");

                b.Property<byte[]>("SensorId")
                    .HasColumnType("BLOB");

                b.Property<byte[]>("TagId")
                    .IsRequired()
                    .HasColumnType("BLOB");

                b.HasKey("ID");

                b.HasIndex("SensorId");

                b.HasIndex("TagId");

                b.ToTable("DbEntityTags");
            });

            // DisplaySettings rows can point at a customer, a facility and an access token, each
            // optional, with indexes on all three.
            modelBuilder.Entity("QualaNor.Core.DbModels.DisplaySettings", b =>
            {
                b.Property<byte[]>("ID")
                    .HasColumnType("BLOB");

                b.Property<string>("CountRateUnit")
                    .HasColumnType("TEXT");

                b.Property<byte[]>("CustomerId")
                    .HasColumnType("BLOB");

                b.Property<string>("DateCreated")
                    .IsRequired()
                    .HasColumnType("TEXT");

                b.Property<string>("DateDeleted")
                    .HasColumnType("TEXT");

                b.Property<byte[]>("DomainId")
                    .IsRequired()
                    .HasColumnType("BLOB");

                b.Property<string>("DoseRateUnit")
                    .HasColumnType("TEXT");

                b.Property<string>("DoseUnit")
                    .HasColumnType("TEXT");

                b.Property<string>("ExposureRateUnit")
                    .HasColumnType("TEXT");

                b.Property<byte[]>("FacilityId")
                    .HasColumnType("BLOB");

                b.Property<bool>("IsAnonymousIssueEnabled")
                    .HasColumnType("INTEGER");

                b.Property<bool>("IsClientUserCreationEnabled")
                    .HasColumnType("INTEGER");

                b.Property<bool>("IsDeleted")
                    .HasColumnType("INTEGER");

                b.Property<bool>("IsDemoModeEnabled")
                    .HasColumnType("INTEGER");

                b.Property<bool>("IsEpdBeepEnabled")
                    .HasColumnType("INTEGER");

                b.Property<bool>("IsInstrumentCreationDuringIssueEnabled")
                    .HasColumnType("INTEGER");

                b.Property<bool>("IsLightControlEnabled")
                    .HasColumnType("INTEGER");

                b.Property<bool>("IsLogScaleEnabled")
                    .HasColumnType("INTEGER");

                b.Property<bool>("IsMappingEnabled")
                    .HasColumnType("INTEGER");

                b.Property<bool>("IsPinEntryEnabled")
                    .HasColumnType("INTEGER");

                b.Property<bool>("IsShowUserNameEnabled")
                    .HasColumnType("INTEGER");

                b.Property<bool>("IsSparklineEnabled")
                    .HasColumnType("INTEGER");

                b.Property<bool>("IsTaskCreationDuringIssueEnabled")
                    .HasColumnType("INTEGER");

                b.Property<bool>("IsTelemetryForwardingEnabled")
                    .HasColumnType("INTEGER");

                b.Property<bool>("IsTransferTerminal")
                    .HasColumnType("INTEGER");

                b.Property<bool>("PlaySoundOnAlarm")
                    .HasColumnType("INTEGER");

                b.Property<string>("RadioactivityUnit")
                    .HasColumnType("TEXT");

                b.Property<string>("SupervisorPin")
                    .HasColumnType("TEXT");

                // Nullable TimeSpan stored as TEXT, as with the other interval values in this
                // model.
                b.Property<TimeSpan?>("TelemetryTimeout")
                    .HasColumnType("TEXT");

                b.Property<string>("TemperatureUnit")
                    .HasColumnType("TEXT");

                b.Property<byte[]>("TokenId")
                    .HasColumnType("BLOB");

                // The displayPropertiesJson member is stored in the DisplayProperties column.
                b.Property<string>("displayPropertiesJson")
                    .HasColumnType("TEXT")
                    .HasColumnName("DisplayProperties");

                b.HasKey("ID");

                b.HasIndex("CustomerId");

                b.HasIndex("FacilityId");

                b.HasIndex("TokenId");

                b.ToTable("DisplaySettings");
            });

            // Both limits are nullable REAL columns, so a dose limit can set one, both or neither;
            // users refer to a dose limit through an optional DoseLimitId.
            modelBuilder.Entity("QualaNor.Core.DbModels.DoseLimit", b =>
            {
                b.Property<byte[]>("ID")
                    .HasColumnType("BLOB");

                b.Property<string>("DateCreated")
                    .IsRequired()
                    .HasColumnType("TEXT");

                b.Property<string>("DateDeleted")
                    .HasColumnType("TEXT");

                b.Property<double?>("Hp07DoseLimit")
                    .HasColumnType("REAL");

                b.Property<double?>("Hp10DoseLimit")
                    .HasColumnType("REAL");

                b.Property<bool>("IsDefault")
                    .HasColumnType("INTEGER");

                b.Property<bool>("IsDeleted")
                    .HasColumnType("INTEGER");

                b.Property<string>("Name")
                    .HasColumnType("TEXT");

                b.HasKey("ID");

                b.ToTable("DoseLimits");
            });

            // Event has optional links to customer, facility, sensor and trigger, each with its
            // own index and a Restrict relationship in the second pass.
            modelBuilder.Entity("QualaNor.Core.DbModels.Event", b =>
            {
                b.Property<byte[]>("ID")
                    .HasColumnType("BLOB");

                b.Property<byte[]>("CustomerId")
                    .HasColumnType("BLOB");

                // Nullable; DateClosed holds no value until one is written for the event.
                b.Property<string>("DateClosed")
                    .HasColumnType("TEXT");

                b.Property<string>("DateCreated")
                    .IsRequired()
                    .HasColumnType("TEXT");

                b.Property<string>("DateDeleted")
                    .HasColumnType("TEXT");

                b.Property<string>("Description")
                    .HasColumnType("TEXT");

                b.Property<byte[]>("DomainId")
                    .IsRequired()
                    .HasColumnType("BLOB");

                b.Property<byte[]>("FacilityId")
                    .HasColumnType("BLOB");

                b.Property<bool>("IsDeleted")
                    .HasColumnType("INTEGER");

                b.Property<bool>("IsOpen")
                    .HasColumnType("INTEGER");

                b.Property<string>("Name")
                    .HasColumnType("TEXT");

                b.Property<int>("Priority")
                    .HasColumnType("INTEGER");

                b.Property<byte[]>("SensorId")
                    .HasColumnType("BLOB");

                // Required text column; Event carries Timestamp alongside DateCreated, and both
                // are NOT NULL.
                b.Property<string>("Timestamp")
                    .IsRequired()
                    .HasColumnType("TEXT");

                b.Property<byte[]>("TriggerId")
                    .HasColumnType("BLOB");

                // Lowercase latitude and longitude members map to capitalised columns and are
                // nullable, so an event may have no position; Sensor and Zone use the same pair.
                b.Property<double?>("latitude")
                    .HasColumnType("REAL")
                    .HasColumnName("Latitude");

                b.Property<double?>("longitude")
                    .HasColumnType("REAL")
                    .HasColumnName("Longitude");

                b.HasKey("ID");

                b.HasIndex("CustomerId");

                b.HasIndex("FacilityId");

                b.HasIndex("SensorId");

                b.HasIndex("TriggerId");

                b.ToTable("Events");
            });

            // Root of the criterion hierarchy in EventTriggerCriteria;
            // AlarmFlagEventTriggerCriterion and ThresholdEventTriggerCriterion are its subtypes,
            // and the second pass ties each criterion to a ThresholdEventTrigger rather than to
            // the trigger base type.
            modelBuilder.Entity("QualaNor.Core.DbModels.EventTriggers.EventTriggerCriterion", b =>
            {
                b.Property<byte[]>("ID")
                    .HasColumnType("BLOB");

                b.Property<string>("EventTriggerCriterionType")
                    .IsRequired()
                    .HasColumnType("TEXT");

                b.Property<byte[]>("EventTriggerId")
                    .IsRequired()
                    .HasColumnType("BLOB");

                b.Property<string>("PropertyName")
                    .HasColumnType("TEXT");

                b.HasKey("ID");

                b.HasIndex("EventTriggerId");

                b.ToTable("EventTriggerCriteria", (string)null);

                b.HasDiscriminator<string>("EventTriggerCriterionType").HasValue("EventTriggerCriterion");
            });

            // Facility refers to an optional customer and address; its Events, Sensors, Triggers
            // and Users collections are declared in the third pass.
            modelBuilder.Entity("QualaNor.Core.DbModels.Facility", b =>
            {
                b.Property<byte[]>("ID")
                    .HasColumnType("BLOB");

                b.Property<byte[]>("AddressId")
                    .HasColumnType("BLOB");

                b.Property<string>("ContactName")
                    .HasColumnType("TEXT");

                b.Property<byte[]>("CustomerId")
                    .HasColumnType("BLOB");

                b.Property<string>("DateCreated")
                    .IsRequired()
                    .HasColumnType("TEXT");

                b.Property<string>("DateDeleted")
                    .HasColumnType("TEXT");

                b.Property<byte[]>("DomainId")
                    .IsRequired()
                    .HasColumnType("BLOB");

                b.Property<string>("EmailAddress")
                    .HasColumnType("TEXT");

                b.Property<bool>("IsDeleted")
                    .HasColumnType("INTEGER");

                b.Property<string>("Name")
                    .HasColumnType("TEXT");

                b.Property<string>("Telephone")
                    .HasColumnType("TEXT");

                b.HasKey("ID");

                b.HasIndex("AddressId");

                b.HasIndex("CustomerId");

                b.ToTable("Facilities");
            });

            // The class name and the table differ: InstrumentMoveRecord rows live in the
            // MoveRecords table.
            modelBuilder.Entity("QualaNor.Core.DbModels.InstrumentMoveRecord", b =>
            {
                b.Property<byte[]>("ID")
                    .HasColumnType("BLOB");

                // Required, so each instrument move record belongs to one batch move record;
                // BatchMoveRecord.MoveRecords is the inverse collection.
                b.Property<byte[]>("BatchMoveRecordId")
                    .IsRequired()
                    .HasColumnType("BLOB");

                b.Property<string>("DateCreated")
                    .IsRequired()
                    .HasColumnType("TEXT");

                b.Property<string>("DateDeleted")
                    .HasColumnType("TEXT");

                b.Property<bool>("IsDeleted")
                    .HasColumnType("INTEGER");

                b.Property<byte[]>("SensorId")
                    .IsRequired()
                    .HasColumnType("BLOB");

                b.Property<string>("SensorResultDateUpdated")
                    .HasColumnType("TEXT");

                // Optional link to a SensorResult row; the result has no collection back to move
                // records.
                b.Property<byte[]>("SensorResultId")
                    .HasColumnType("BLOB");

                b.HasKey("ID");

                b.HasIndex("BatchMoveRecordId");

                b.HasIndex("SensorId");

                b.HasIndex("SensorResultId");

                b.ToTable("MoveRecords");
            });

            // IssueReturnRecord points twice at SensorResult, through IssueResultId and
            // ReturnResultId, and each needs its own column, index and navigation because both
            // target the same table.
            modelBuilder.Entity("QualaNor.Core.DbModels.IssueReturnRecord", b =>
            {
                b.Property<byte[]>("ID")
                    .HasColumnType("BLOB");

                b.Property<byte[]>("ActivityId")
                    .HasColumnType("BLOB");

                b.Property<int>("ApprovalBatchNo")
                    .HasColumnType("INTEGER");

                b.Property<int>("ApprovalStatus")
                    .HasColumnType("INTEGER");

                b.Property<byte[]>("CustomerId")
                    .HasColumnType("BLOB");

                b.Property<string>("DateCreated")
                    .IsRequired()
                    .HasColumnType("TEXT");

                b.Property<string>("DateDeleted")
                    .HasColumnType("TEXT");

                // DateIssued is required while DateReturned is nullable, so a record can exist
                // before it has a return date.
                b.Property<string>("DateIssued")
                    .IsRequired()
                    .HasColumnType("TEXT");

                b.Property<string>("DateReturned")
                    .HasColumnType("TEXT");

                b.Property<byte[]>("DomainId")
                    .IsRequired()
                    .HasColumnType("BLOB");

                b.Property<byte[]>("FacilityId")
                    .HasColumnType("BLOB");

                b.Property<bool>("IsDeleted")
                    .HasColumnType("INTEGER");

                b.Property<bool>("IsTransfer")
                    .HasColumnType("INTEGER");

                b.Property<byte[]>("IssueResultId")
                    .HasColumnType("BLOB");

                b.Property<byte[]>("ReturnResultId")
                    .HasColumnType("BLOB");

                b.Property<byte[]>("SensorId")
                    .HasColumnType("BLOB");

                b.Property<int>("Type")
                    .HasColumnType("INTEGER");

                b.Property<byte[]>("UserId")
                    .HasColumnType("BLOB");

                b.Property<byte[]>("ZoneId")
                    .HasColumnType("BLOB");

                b.HasKey("ID");

                b.HasIndex("ActivityId");

                b.HasIndex("CustomerId");

                b.HasIndex("FacilityId");

                b.HasIndex("IssueResultId");

                b.HasIndex("ReturnResultId");

                b.HasIndex("SensorId");

                b.HasIndex("UserId");

                b.HasIndex("ZoneId");

                b.ToTable("issuereturn_Records", (string)null);
            });

            // Root of batch-move criteria; only SingleSensorTypeBatchMoveCriterion derives from it
            // in this model.
            modelBuilder.Entity("QualaNor.Core.DbModels.MoveOperationRules.BatchCriteria.Abstractions.BatchMoveCriterion", b =>
            {
                b.Property<byte[]>("ID")
                    .HasColumnType("BLOB");

                b.Property<string>("BatchMoveCriterionType")
                    .IsRequired()
                    .HasColumnType("TEXT");

                // Required; the second pass points this column at BatchMoveOperationRule
                // specifically, not at the rule base type.
                b.Property<byte[]>("MoveOperationRuleId")
                    .IsRequired()
                    .HasColumnType("BLOB");

                b.HasKey("ID");

                b.HasIndex("MoveOperationRuleId");

                b.ToTable("BatchMoveCriteria", (string)null);

                b.HasDiscriminator<string>("BatchMoveCriterionType").HasValue("BatchMoveCriterion");
            });

            // Root of sensor-move criteria in SensorMoveCriteria; the Boolean, RelativeDateTime
            // and Tags criteria share this table and its SensorMoveCriterionType column.
            modelBuilder.Entity("QualaNor.Core.DbModels.MoveOperationRules.SensorCriteria.Abstractions.SensorMoveCriterion", b =>
            {
                b.Property<byte[]>("ID")
                    .HasColumnType("BLOB");

                b.Property<byte[]>("MoveOperationRuleId")
                    .IsRequired()
                    .HasColumnType("BLOB");

                b.Property<string>("PropertyName")
                    .HasColumnType("TEXT");

                b.Property<string>("SensorMoveCriterionType")
                    .IsRequired()
                    .HasColumnType("TEXT");

                b.HasKey("ID");

                b.HasIndex("MoveOperationRuleId");

                b.ToTable("SensorMoveCriteria", (string)null);

                b.HasDiscriminator<string>("SensorMoveCriterionType").HasValue("SensorMoveCriterion");
            });

            // Root of move prompts: BooleanMovePrompt, OptionMovePrompt and TextMovePrompt share
            // MovePrompts and are told apart by MovePromptType.
            modelBuilder.Entity("QualaNor.Core.DbModels.MovePrompts.Abstractions.MovePrompt", b =>
            {
                b.Property<byte[]>("ID")
                    .HasColumnType("BLOB");

                // Required; this is the one relationship in this hierarchy that cascades, so
                // deleting a checklist also deletes its prompts.
                b.Property<byte[]>("BatchMoveChecklistId")
                    .IsRequired()
                    .HasColumnType("BLOB");

                b.Property<string>("DateCreated")
                    .IsRequired()
                    .HasColumnType("TEXT");

                b.Property<string>("DateDeleted")
                    .HasColumnType("TEXT");

                b.Property<string>("Description")
                    .HasColumnType("TEXT");

                b.Property<bool>("IsDeleted")
                    .HasColumnType("INTEGER");

                b.Property<bool>("IsPerInstrument")
                    .HasColumnType("INTEGER");

                b.Property<bool>("IsRequired")
                    .HasColumnType("INTEGER");

                b.Property<string>("MovePromptType")
                    .IsRequired()
                    .HasColumnType("TEXT");

                b.Property<string>("Name")
                    .HasColumnType("TEXT");

                b.HasKey("ID");

                b.HasIndex("BatchMoveChecklistId");

                b.ToTable("MovePrompts", (string)null);

                b.HasDiscriminator<string>("MovePromptType").HasValue("MovePrompt");
            });

            // A prompt value must name its prompt but can hang off a batch move record, an
            // instrument move record, both or neither, since both of those columns are nullable.
            modelBuilder.Entity("QualaNor.Core.DbModels.MovePrompts.Abstractions.MovePromptValue", b =>
            {
                b.Property<byte[]>("ID")
                    .HasColumnType("BLOB");

                b.Property<byte[]>("BatchMoveRecordId")
                    .HasColumnType("BLOB");

                b.Property<string>("DateCreated")
                    .IsRequired()
                    .HasColumnType("TEXT");

                b.Property<string>("DateDeleted")
                    .HasColumnType("TEXT");

                b.Property<bool>("IsDeleted")
                    .HasColumnType("INTEGER");

                b.Property<byte[]>("MovePromptId")
                    .IsRequired()
                    .HasColumnType("BLOB");

                b.Property<string>("MovePromptValueType")
                    .IsRequired()
                    .HasColumnType("TEXT");

                b.Property<byte[]>("MoveRecordId")
                    .HasColumnType("BLOB");

                b.HasKey("ID");

                b.HasIndex("BatchMoveRecordId");

                b.HasIndex("MovePromptId");

                b.HasIndex("MoveRecordId");

                b.ToTable("MovePromptValues", (string)null);

                b.HasDiscriminator<string>("MovePromptValueType").HasValue("MovePromptValue");
            });

            // Links a Module with an optional customer and facility; ModuleId is required.
            modelBuilder.Entity("QualaNor.Core.DbModels.ScopedModule", b =>
            {
                b.Property<byte[]>("ID")
                    .HasColumnType("BLOB");

                b.Property<byte[]>("CustomerId")
                    .HasColumnType("BLOB");

                b.Property<string>("DateCreated")
                    .IsRequired()
                    .HasColumnType("TEXT");

                b.Property<string>("DateDeleted")
                    .HasColumnType("TEXT");

                b.Property<byte[]>("DomainId")
                    .IsRequired()
                    .HasColumnType("BLOB");

                b.Property<byte[]>("FacilityId")
                    .HasColumnType("BLOB");

                b.Property<bool>("IsDeleted")
                    .HasColumnType("INTEGER");

                b.Property<byte[]>("ModuleId")
                    .IsRequired()
                    .HasColumnType("BLOB");

                b.HasKey("ID");

                b.HasIndex("CustomerId");

                b.HasIndex("FacilityId");

                b.HasIndex("ModuleId");

                b.ToTable("ScopedModules");
            });

            // Links a SensorSettings row with an optional customer and facility; sensors point
            // back at it through ScopedSensorSettingsId.
            modelBuilder.Entity("QualaNor.Core.DbModels.ScopedSensorSettings", b =>
            {
                b.Property<byte[]>("ID")
                    .HasColumnType("BLOB");

                b.Property<byte[]>("CustomerId")
                    .HasColumnType("BLOB");

                b.Property<string>("DateCreated")
                    .IsRequired()
                    .HasColumnType("TEXT");

                b.Property<string>("DateDeleted")
                    .HasColumnType("TEXT");

                b.Property<byte[]>("DomainId")
                    .IsRequired()
                    .HasColumnType("BLOB");

                b.Property<byte[]>("FacilityId")
                    .HasColumnType("BLOB");

                b.Property<bool>("IsDeleted")
                    .HasColumnType("INTEGER");

                b.Property<byte[]>("SensorSettingsId")
                    .IsRequired()
                    .HasColumnType("BLOB");

                b.HasKey("ID");

                b.HasIndex("CustomerId");

                b.HasIndex("FacilityId");

                b.HasIndex("SensorSettingsId");

                b.ToTable("ScopedSensorSettings");
            });

            // Sensor is the most referenced dependent here: events, tags, move records and
            // issue/return records point at it, and it points at customer, facility, trigger,
            // scoped settings and sensor type.
            modelBuilder.Entity("QualaNor.Core.DbModels.Sensor", b =>
            {
                b.Property<byte[]>("ID")
                    .HasColumnType("BLOB");

                // Unlike DateCreated, this date is declared as a nullable DateTime; the SQLite
                // provider still stores it as TEXT.
                b.Property<DateTime?>("CalibrationDueDate")
                    .HasColumnType("TEXT");

                b.Property<byte[]>("CustomerId")
                    .HasColumnType("BLOB");

                b.Property<string>("DateCreated")
                    .IsRequired()
                    .HasColumnType("TEXT");

                b.Property<string>("DateDeleted")
                    .HasColumnType("TEXT");

                // Required because it is part of the unique index below; a NULL here would let
                // duplicate type/serial pairs slip through, since SQLite treats NULLs in a unique
                // index as distinct.
                b.Property<string>("DateDisabled")
                    .IsRequired()
                    .HasColumnType("TEXT");

                b.Property<byte[]>("DomainId")
                    .IsRequired()
                    .HasColumnType("BLOB");

                // Spelled EventTriggerID with capital D; the index and the relationship below use
                // the exact same string, so any rename has to change all three.
                b.Property<byte[]>("EventTriggerID")
                    .HasColumnType("BLOB");

                b.Property<byte[]>("FacilityId")
                    .HasColumnType("BLOB");

                // Non-nullable TimeSpan stored as TEXT, so every sensor row carries an idle
                // timeout.
                b.Property<TimeSpan>("IdleTimeout")
                    .HasColumnType("TEXT");

                b.Property<bool>("IsDeleted")
                    .HasColumnType("INTEGER");

                b.Property<bool>("IsEnabled")
                    .HasColumnType("INTEGER");

                b.Property<bool>("IsStatic")
                    .HasColumnType("INTEGER");

                b.Property<DateTime?>("LastCalibratedDate")
                    .HasColumnType("TEXT");

                b.Property<string>("Name")
                    .HasColumnType("TEXT");

                b.Property<byte[]>("ScopedSensorSettingsId")
                    .HasColumnType("BLOB");

                b.Property<byte[]>("SensorTypeId")
                    .IsRequired()
                    .HasColumnType("BLOB");

                b.Property<string>("SerialNo")
                    .HasColumnType("TEXT");

                b.Property<bool>("SettingsInSync")
                    .HasColumnType("INTEGER");

                // The hexColor member is stored in the Color column with a declared length of 9;
                // SQLite does not enforce declared lengths on TEXT, so the limit sits only in the
                // model.
                b.Property<string>("hexColor")
                    .HasMaxLength(9)
                    .HasColumnType("TEXT")
                    .HasColumnName("Color");

                b.Property<double?>("latitude")
                    .HasColumnType("REAL")
                    .HasColumnName("Latitude");

                b.Property<double?>("longitude")
                    .HasColumnType("REAL")
                    .HasColumnName("Longitude");

                b.HasKey("ID");

                b.HasIndex("CustomerId");

                b.HasIndex("EventTriggerID");

                b.HasIndex("FacilityId");

                b.HasIndex("ScopedSensorSettingsId");

                b.HasIndex("SensorTypeId");

                // No two sensors may share SensorTypeId, SerialNo and DateDisabled at once.
                // Example: two sensors of the same type with serial "A1" can coexist only if their
                // DateDisabled texts differ. Rows with a NULL SerialNo never collide, because
                // SQLite treats NULLs in a unique index as distinct.
                b.HasIndex("SensorTypeId", "SerialNo", "DateDisabled")
                    .IsUnique();

                b.ToTable("Sensors");
            });

            // A sensor reader requires both an access token and a zone; Zone.SensorReaders is the
            // inverse collection.
            modelBuilder.Entity("QualaNor.Core.DbModels.SensorReader", b =>
            {
                b.Property<byte[]>("ID")
                    .HasColumnType("BLOB");

                b.Property<byte[]>("AccessTokenId")
                    .IsRequired()
                    .HasColumnType("BLOB");

                b.Property<byte[]>("CustomerId")
                    .HasColumnType("BLOB");

                b.Property<string>("DateCreated")
                    .IsRequired()
                    .HasColumnType("TEXT");

                b.Property<string>("DateDeleted")
                    .HasColumnType("TEXT");

                b.Property<byte[]>("DomainId")
                    .IsRequired()
                    .HasColumnType("BLOB");

                b.Property<byte[]>("FacilityId")
                    .HasColumnType("BLOB");

                b.Property<bool>("IsDeleted")
                    .HasColumnType("INTEGER");

                b.Property<string>("Name")
                    .HasColumnType("TEXT");

                b.Property<string>("SerialNo")
                    .HasColumnType("TEXT");

                b.Property<byte[]>("ZoneId")
                    .IsRequired()
                    .HasColumnType("BLOB");

                b.HasKey("ID");

                b.HasIndex("AccessTokenId");

                b.HasIndex("CustomerId");

                b.HasIndex("FacilityId");

                b.HasIndex("ZoneId");

                b.ToTable("SensorReaders");
            });

            // Tag is the principal for DbEntityTag through its EntityTags collection.
            modelBuilder.Entity("QualaNor.Core.DbModels.Tag", b =>
            {
                b.Property<byte[]>("ID")
                    .HasColumnType("BLOB");

                b.Property<string>("DateCreated")
                    .IsRequired()
                    .HasColumnType("TEXT");

                b.Property<string>("DateDeleted")
                    .HasColumnType("TEXT");

                b.Property<bool>("IsDeleted")
                    .HasColumnType("INTEGER");

                b.Property<string>("Value")
                    .HasColumnType("TEXT");

                b.HasKey("ID");

                // Tag values are unique, so saving a second tag with the same text fails; several
                // tags with a NULL Value are still allowed under SQLite's unique rules.
                b.HasIndex("Value")
                    .IsUnique();

                b.ToTable("Tags");
            });

            // User points at an optional customer, facility and dose limit; its IssueReturnRecords
            // collection is declared in the third pass.
            modelBuilder.Entity("QualaNor.Core.DbModels.User", b =>
            {
                b.Property<byte[]>("ID")
                    .HasColumnType("BLOB");

                b.Property<string>("CellPhoneNumber")
                    .HasColumnType("TEXT");

                b.Property<byte[]>("CustomerId")
                    .HasColumnType("BLOB");

                b.Property<string>("DateCreated")
                    .IsRequired()
                    .HasColumnType("TEXT");

                b.Property<string>("DateDeleted")
                    .HasColumnType("TEXT");

                // Nullable DateTime stored as TEXT, so a user can be saved without it.
                b.Property<DateTime?>("DoB")
                    .HasColumnType("TEXT");

                b.Property<byte[]>("DomainId")
                    .IsRequired()
                    .HasColumnType("BLOB");

                b.Property<byte[]>("DoseLimitId")
                    .HasColumnType("BLOB");

                b.Property<string>("EmailAddress")
                    .HasColumnType("TEXT");

                b.Property<byte[]>("FacilityId")
                    .HasColumnType("BLOB");

                b.Property<string>("FirstName")
                    .HasColumnType("TEXT");

                b.Property<int>("Gender")
                    .HasColumnType("INTEGER");

                b.Property<bool>("IsDeleted")
                    .HasColumnType("INTEGER");

                b.Property<bool>("IsEnabled")
                    .HasColumnType("INTEGER");

                b.Property<string>("LastName")
                    .HasColumnType("TEXT");

                b.Property<int>("NotificationOption")
                    .HasColumnType("INTEGER");

                b.Property<string>("Pin")
                    .HasColumnType("TEXT");

                b.Property<string>("UserNumber")
                    .HasColumnType("TEXT");

                b.HasKey("ID");

                b.HasIndex("CustomerId");

                b.HasIndex("DoseLimitId");

                b.HasIndex("FacilityId");

                b.ToTable("Users");
            });

            // Mapped to issuereturn_Zones; zones are the principal for activities, sensor readers,
            // batch move records and issue/return records.
            modelBuilder.Entity("QualaNor.Core.DbModels.Zone", b =>
            {
                b.Property<byte[]>("ID")
                    .HasColumnType("BLOB");

                b.Property<byte[]>("CustomerId")
                    .HasColumnType("BLOB");

                b.Property<string>("DateCreated")
                    .IsRequired()
                    .HasColumnType("TEXT");

                b.Property<string>("DateDeleted")
                    .HasColumnType("TEXT");

                b.Property<byte[]>("DomainId")
                    .IsRequired()
                    .HasColumnType("BLOB");

                b.Property<byte[]>("FacilityId")
                    .HasColumnType("BLOB");

                b.Property<bool>("IsDeleted")
                    .HasColumnType("INTEGER");

                b.Property<string>("Name")
                    .HasColumnType("TEXT");

                b.Property<double?>("latitude")
                    .HasColumnType("REAL")
                    .HasColumnName("Latitude");

                b.Property<double?>("longitude")
                    .HasColumnType("REAL")
                    .HasColumnName("Longitude");

                b.HasKey("ID");

                b.HasIndex("CustomerId");

                b.HasIndex("FacilityId");

                b.ToTable("issuereturn_Zones", (string)null);
            });

            // Module has just an ID, Name and TypeName, with no soft-delete columns; ScopedModule
            // refers to it by ModuleId.
            modelBuilder.Entity("QualaNor.Modules.Module", b =>
            {
                b.Property<byte[]>("ID")
                    .HasColumnType("BLOB");

                b.Property<string>("Name")
                    .HasColumnType("TEXT");

                b.Property<string>("TypeName")
                    .HasColumnType("TEXT");

                b.HasKey("ID");

                b.ToTable("Modules");
            });

            // Root of the result hierarchy in SensorResults, the table this migration's SQL
            // rewrites; EpdResult and TldResult add their columns here and are told apart by
            // SensorResultType.
            modelBuilder.Entity("QualaNor.SensorTypes.SensorResult", b =>
            {
                b.Property<byte[]>("ID")
                    .HasColumnType("BLOB");

                b.Property<string>("SensorResultType")
                    .IsRequired()
                    .HasColumnType("TEXT");

                b.Property<string>("SerialNo")
                    .HasColumnType("TEXT");

                // Required text column present on all result rows, as opposed to the peak-time
                // columns, which only EpdResult declares.
                b.Property<string>("Timestamp")
                    .IsRequired()
                    .HasColumnType("TEXT");

                b.HasKey("ID");

                b.ToTable("SensorResults", (string)null);

                b.HasDiscriminator<string>("SensorResultType").HasValue("SensorResult");
            });

            // Its AmendedById, NewResultsId and OldResultsId columns have no relationship or index
            // in this model, so the database keeps no foreign key constraints on them.
            modelBuilder.Entity("QualaNor.SensorTypes.SensorResultAmendment", b =>
            {
                b.Property<byte[]>("ID")
                    .HasColumnType("BLOB");

                b.Property<byte[]>("AmendedById")
                    .IsRequired()
                    .HasColumnType("BLOB");

                // Non-nullable DateTime stored as TEXT; amendment rows always carry a date.
                b.Property<DateTime>("AmendmentDate")
                    .HasColumnType("TEXT");

                b.Property<string>("Description")
                    .HasColumnType("TEXT");

                b.Property<byte[]>("NewResultsId")
                    .IsRequired()
                    .HasColumnType("BLOB");

                b.Property<byte[]>("OldResultsId")
                    .HasColumnType("BLOB");

                b.HasKey("ID");

                b.ToTable("SensorResultAmendments");
            });

            // Root of the sensor-settings hierarchy: Adr1500Settings and EpdSettings share the
            // SensorSettings table under SensorSettingsType.
            modelBuilder.Entity("QualaNor.SensorTypes.SensorSettings", b =>
            {
                b.Property<byte[]>("ID")
                    .HasColumnType("BLOB");

                b.Property<string>("DateCreated")
                    .IsRequired()
                    .HasColumnType("TEXT");

                b.Property<string>("DateDeleted")
                    .HasColumnType("TEXT");

                b.Property<string>("GroupName")
                    .HasColumnType("TEXT");

                b.Property<bool>("IsDeleted")
                    .HasColumnType("INTEGER");

                b.Property<string>("SensorSettingsType")
                    .IsRequired()
                    .HasColumnType("TEXT");

                b.HasKey("ID");

                b.ToTable("SensorSettings", (string)null);

                b.HasDiscriminator<string>("SensorSettingsType").HasValue("SensorSettings");
            });

            modelBuilder.Entity("QualaNor.SensorTypes.SensorType", b =>
            {
                b.Property<byte[]>("ID")
                    .HasColumnType("BLOB");

                // The DisplayName property is stored in the FullName column, so SQL against this
                // table must use FullName.
                b.Property<string>("DisplayName")
                    .HasColumnType("TEXT")
                    .HasColumnName("FullName");

                b.Property<bool>("IsAutoTrimEnabled")
                    .HasColumnType("INTEGER");

                b.Property<string>("MeasurementTypeName")
                    .HasColumnType("TEXT");

                b.Property<string>("Name")
                    .HasColumnType("TEXT");

                b.Property<string>("TypeName")
                    .HasColumnType("TEXT");

                b.HasKey("ID");

                b.ToTable("SensorTypes");
            });

            // Stores its extra columns in the Endpoints table of its base rather than in a table
            // of its own.
            modelBuilder.Entity("QualaNor.Core.DbModels.Endpoints.HttpEndpoint", b =>
            {
                b.HasBaseType("QualaNor.Core.DbModels.Abstract.Endpoint");

                b.Property<string>("Template")
                    .HasColumnType("TEXT");

                // The lowercase authenticationType member is stored in the AuthenticationType
                // column as a nullable integer.
                b.Property<int?>("authenticationType")
                    .HasColumnType("INTEGER")
                    .HasColumnName("AuthenticationType");

                // Called without arguments, HasDiscriminator reuses the base's EndpointType column
                // and only sets the value written for this subtype.
                b.HasDiscriminator().HasValue("HttpEndpoint");
            });

            // Adds Port, EncryptionKey and EncryptionType columns to the shared Endpoints table.
            modelBuilder.Entity("QualaNor.Core.DbModels.Endpoints.TcpEndpoint", b =>
            {
                b.HasBaseType("QualaNor.Core.DbModels.Abstract.Endpoint");

                b.Property<string>("EncryptionKey")
                    .HasColumnType("TEXT");

                b.Property<int>("Port")
                    .HasColumnType("INTEGER");

                // Nullable integer in the EncryptionType column, following the same
                // lowercase-member-to-capitalised-column mapping as authenticationType.
                b.Property<int?>("encryptionType")
                    .HasColumnType("INTEGER")
                    .HasColumnName("EncryptionType");

                b.HasDiscriminator().HasValue("TcpEndpoint");
            });

            // Adds a single AlarmValue flag to the shared EventTriggerCriteria table.
            modelBuilder.Entity("QualaNor.Core.DbModels.EventTriggers.AlarmFlagEventTriggerCriterion", b =>
            {
                b.HasBaseType("QualaNor.Core.DbModels.EventTriggers.EventTriggerCriterion");

                b.Property<bool>("AlarmValue")
                    .HasColumnType("INTEGER");

                b.HasDiscriminator().HasValue("AlarmFlagEventTriggerCriterion");
            });

            // Adds a required SensorIdleTimeout interval to the shared EventTriggers table.
            modelBuilder.Entity("QualaNor.Core.DbModels.EventTriggers.SensorIdleEventTrigger", b =>
            {
                b.HasBaseType("QualaNor.Core.DbModels.Abstract.EventTrigger");

                b.Property<TimeSpan>("SensorIdleTimeout")
                    .HasColumnType("TEXT");

                b.HasDiscriminator().HasValue("SensorIdleEventTrigger");
            });

            // Adds no columns; besides its discriminator value it differs from the base only by
            // the EventTriggerCriteria collection that criteria point to.
            modelBuilder.Entity("QualaNor.Core.DbModels.EventTriggers.ThresholdEventTrigger", b =>
            {
                b.HasBaseType("QualaNor.Core.DbModels.Abstract.EventTrigger");

                b.HasDiscriminator().HasValue("ThresholdEventTrigger");
            });

            // Adds ComparisonType and ThresholdValue to EventTriggerCriteria; these belong to a
            // different table than ActivityThreshold's ThresholdValue column, so the two do not
            // clash.
            modelBuilder.Entity("QualaNor.Core.DbModels.EventTriggers.ThresholdEventTriggerCriterion", b =>
            {
                b.HasBaseType("QualaNor.Core.DbModels.EventTriggers.EventTriggerCriterion");

                b.Property<int>("ComparisonType")
                    .HasColumnType("INTEGER");

                b.Property<double>("ThresholdValue")
                    .HasColumnType("REAL");

                b.HasDiscriminator().HasValue("ThresholdEventTriggerCriterion");
            });

            // Adds no columns, only its discriminator value in BatchMoveCriteria.
            modelBuilder.Entity("QualaNor.Core.DbModels.MoveOperationRules.BatchCriteria.SingleSensorTypeBatchMoveCriterion", b =>
            {
                b.HasBaseType("QualaNor.Core.DbModels.MoveOperationRules.BatchCriteria.Abstractions.BatchMoveCriterion");

                b.HasDiscriminator().HasValue("SingleSensorTypeBatchMoveCriterion");
            });

            modelBuilder.Entity("QualaNor.Core.DbModels.MoveOperationRules.BatchMoveOperationRule", b =>
            {
                b.HasBaseType("QualaNor.Core.DbModels.Abstract.MoveOperationRule");

                b.HasDiscriminator().HasValue("BatchMoveOperationRule");
            });

            // Adds a ComparisonValue flag to SensorMoveCriteria.
            modelBuilder.Entity("QualaNor.Core.DbModels.MoveOperationRules.SensorCriteria.BooleanSensorMoveCriterion", b =>
            {
                b.HasBaseType("QualaNor.Core.DbModels.MoveOperationRules.SensorCriteria.Abstractions.SensorMoveCriterion");

                b.Property<bool>("ComparisonValue")
                    .HasColumnType("INTEGER");

                b.HasDiscriminator().HasValue("BooleanSensorMoveCriterion");
            });

            // Uses the plain ComparisonType column name in SensorMoveCriteria together with an
            // Offset interval stored as TEXT.
            modelBuilder.Entity("QualaNor.Core.DbModels.MoveOperationRules.SensorCriteria.RelativeDateTimeSensorMoveCriterion", b =>
            {
                b.HasBaseType("QualaNor.Core.DbModels.MoveOperationRules.SensorCriteria.Abstractions.SensorMoveCriterion");

                b.Property<int>("ComparisonType")
                    .HasColumnType("INTEGER");

                b.Property<TimeSpan>("Offset")
                    .HasColumnType("TEXT");

                b.HasDiscriminator().HasValue("RelativeDateTimeSensorMoveCriterion");
            });

            modelBuilder.Entity("QualaNor.Core.DbModels.MoveOperationRules.SensorCriteria.TagsSensorMoveCriterion", b =>
            {
                b.HasBaseType("QualaNor.Core.DbModels.MoveOperationRules.SensorCriteria.Abstractions.SensorMoveCriterion");

                // TagsSensorMoveCriterion lives in the same table as
                // RelativeDateTimeSensorMoveCriterion, which already uses ComparisonType, so this
                // property gets a separate prefixed column and the two never overwrite each other.
                b.Property<int>("ComparisonType")
                    .HasColumnType("INTEGER")
                    .HasColumnName("TagsSensorMoveCriterion_ComparisonType");

                b.Property<string>("Value")
                    .HasColumnType("TEXT");

                b.HasDiscriminator().HasValue("TagsSensorMoveCriterion");
            });

            // Adds no columns; its criteria come from SensorMoveCriteria through the Criteria
            // collection declared in the third pass.
            modelBuilder.Entity("QualaNor.Core.DbModels.MoveOperationRules.SensorMoveOperationRule", b =>
            {
                b.HasBaseType("QualaNor.Core.DbModels.Abstract.MoveOperationRule");

                b.HasDiscriminator().HasValue("SensorMoveOperationRule");
            });

            modelBuilder.Entity("QualaNor.Core.DbModels.MovePrompts.BooleanMovePrompt", b =>
            {
                b.HasBaseType("QualaNor.Core.DbModels.MovePrompts.Abstractions.MovePrompt");

                b.HasDiscriminator().HasValue("BooleanMovePrompt");
            });

            // BooleanMovePromptValue and TextMovePromptValue both have a member named value in the
            // same MovePromptValues table; mapping them to BooleanValue and TextValue keeps their
            // columns apart.
            modelBuilder.Entity("QualaNor.Core.DbModels.MovePrompts.BooleanMovePromptValue", b =>
            {
                b.HasBaseType("QualaNor.Core.DbModels.MovePrompts.Abstractions.MovePromptValue");

                b.Property<bool>("value")
                    .HasColumnType("INTEGER")
                    .HasColumnName("BooleanValue");

                b.HasDiscriminator().HasValue("BooleanMovePromptValue");
            });

            modelBuilder.Entity("QualaNor.Core.DbModels.MovePrompts.OptionMovePrompt", b =>
            {
                b.HasBaseType("QualaNor.Core.DbModels.MovePrompts.Abstractions.MovePrompt");

                // The optionsJson member is stored in the Options column of MovePrompts.
                b.Property<string>("optionsJson")
                    .HasColumnType("TEXT")
                    .HasColumnName("Options");

                b.HasDiscriminator().HasValue("OptionMovePrompt");
            });

            // Adds the SelectedOption text column to MovePromptValues.
            modelBuilder.Entity("QualaNor.Core.DbModels.MovePrompts.OptionMovePromptValue", b =>
            {
                b.HasBaseType("QualaNor.Core.DbModels.MovePrompts.Abstractions.MovePromptValue");

                b.Property<string>("SelectedOption")
                    .HasColumnType("TEXT");

                b.HasDiscriminator().HasValue("OptionMovePromptValue");
            });

            modelBuilder.Entity("QualaNor.Core.DbModels.MovePrompts.TextMovePrompt", b =>
            {
                b.HasBaseType("QualaNor.Core.DbModels.MovePrompts.Abstractions.MovePrompt");

                b.HasDiscriminator().HasValue("TextMovePrompt");
            });

            modelBuilder.Entity("QualaNor.Core.DbModels.MovePrompts.TextMovePromptValue", b =>
            {
                b.HasBaseType("QualaNor.Core.DbModels.MovePrompts.Abstractions.MovePromptValue");

                // Text counterpart of the boolean value mapping above, stored in TextValue.
                b.Property<string>("value")
                    .HasColumnType("TEXT")
                    .HasColumnName("TextValue");

                b.HasDiscriminator().HasValue("TextMovePromptValue");
            });

            // Adds an EmailAddress column to NotificationTargets; this column is unrelated to the
            // Customer and Facility tables' EmailAddress columns.
            modelBuilder.Entity("QualaNor.Core.DbModels.NotificationTargets.EmailTarget", b =>
            {
                b.HasBaseType("QualaNor.Core.DbModels.Abstract.NotificationTarget");

                b.Property<string>("EmailAddress")
                    .HasColumnType("TEXT");

                b.HasDiscriminator().HasValue("EmailTarget");
            });

            modelBuilder.Entity("QualaNor.Core.DbModels.NotificationTargets.GroupTarget", b =>
            {
                b.HasBaseType("QualaNor.Core.DbModels.Abstract.NotificationTarget");

                // Required, but no relationship or index is declared for UserGroupID, so it is a
                // plain column without a foreign key.
                b.Property<byte[]>("UserGroupID")
                    .IsRequired()
                    .HasColumnType("BLOB");

                b.HasDiscriminator().HasValue("GroupTarget");
            });

            modelBuilder.Entity("QualaNor.Core.DbModels.NotificationTargets.PersonTarget", b =>
            {
                b.HasBaseType("QualaNor.Core.DbModels.Abstract.NotificationTarget");

                // Required and indexed; the second pass ties it to User with a cascading delete.
                b.Property<byte[]>("UserId")
                    .IsRequired()
                    .HasColumnType("BLOB");

                b.HasIndex("UserId");

                b.HasDiscriminator().HasValue("PersonTarget");
            });

            modelBuilder.Entity("QualaNor.Core.DbModels.NotificationTargets.SmsTarget", b =>
            {
                b.HasBaseType("QualaNor.Core.DbModels.Abstract.NotificationTarget");

                // Adds an SmsNumber column to NotificationTargets.
                b.Property<string>("SmsNumber")
                    .HasColumnType("TEXT");

                b.HasDiscriminator().HasValue("SmsTarget");
            });

            modelBuilder.Entity("QualaNor.Core.DbModels.ViewSettings.DashboardViewSettings", b =>
            {
                b.HasBaseType("QualaNor.Core.DbModels.Abstract.ViewSetting");

                // DashboardViewSettings and IssueReturnTeamViewSettings both map SelectedZoneId
                // onto one shared column of ViewSettings; ValueGeneratedOnUpdateSometimes is the
                // marker EF puts on such shared columns, and the two mappings must keep the same
                // column name to keep sharing it.
                b.Property<byte[]>("SelectedZoneId")
                    .ValueGeneratedOnUpdateSometimes()
                    .HasColumnType("BLOB")
                    .HasColumnName("SelectedZoneId");

                b.HasDiscriminator().HasValue("DashboardViewSettings");
            });

            // Adds six display flags and the shared SelectedZoneId column to ViewSettings.
            modelBuilder.Entity("QualaNor.Core.DbModels.ViewSettings.IssueReturnTeamViewSettings", b =>
            {
                b.HasBaseType("QualaNor.Core.DbModels.Abstract.ViewSetting");

                b.Property<bool>("IsAudibleAlarmEnabled")
                    .HasColumnType("INTEGER");

                b.Property<bool>("IsFlashOnAlarmEnabled")
                    .HasColumnType("INTEGER");

                b.Property<bool>("IsHideOnIdleEnabled")
                    .HasColumnType("INTEGER");

                b.Property<bool>("IsLogScaleEnabled")
                    .HasColumnType("INTEGER");

                b.Property<bool>("IsMaxValueMarkerVisible")
                    .HasColumnType("INTEGER");

                b.Property<bool>("IsValueVisible")
                    .HasColumnType("INTEGER");

                b.Property<byte[]>("SelectedZoneId")
                    .ValueGeneratedOnUpdateSometimes()
                    .HasColumnType("BLOB")
                    .HasColumnName("SelectedZoneId");

                b.HasDiscriminator().HasValue("IssueReturnTeamViewSettings");
            });

            modelBuilder.Entity("QualaNor.Core.DbModels.ViewSettings.IssueReturnWizardViewSettings", b =>
            {
                b.HasBaseType("QualaNor.Core.DbModels.Abstract.ViewSetting");

                // A separate SelectedReaderId column, not shared with the zone selection used by
                // the other view-setting types.
                b.Property<byte[]>("SelectedReaderId")
                    .HasColumnType("BLOB");

                b.HasDiscriminator().HasValue("IssueReturnWizardViewSettings");
            });

            // Adds two flags and a text SelectedMapId to ViewSettings.
            modelBuilder.Entity("QualaNor.Core.DbModels.ViewSettings.MapHomeViewSettings", b =>
            {
                b.HasBaseType("QualaNor.Core.DbModels.Abstract.ViewSetting");

                b.Property<bool>("IsAutoZoomEnabled")
                    .HasColumnType("INTEGER");

                b.Property<bool>("IsDataHistoryVisible")
                    .HasColumnType("INTEGER");

                b.Property<string>("SelectedMapId")
                    .HasColumnType("TEXT");

                b.HasDiscriminator().HasValue("MapHomeViewSettings");
            });

            // Adds alarm and calibration columns to the shared SensorSettings table.
            modelBuilder.Entity("QualaNor.SensorTypes.Adr1500.Adr1500Settings", b =>
            {
                b.HasBaseType("QualaNor.SensorTypes.SensorSettings");

                b.Property<double>("AlarmLevel")
                    .HasColumnType("REAL");

                b.Property<int>("AlarmType")
                    .HasColumnType("INTEGER");

                b.Property<double>("CalibrationFactor")
                    .HasColumnType("REAL");

                b.Property<bool>("RhCorrect")
                    .HasColumnType("INTEGER");

                b.HasDiscriminator().HasValue("Adr1500Settings");
            });

            // Adds the EPD columns to SensorResults, including the two peak-time columns rewritten
            // by Up and Down.
            modelBuilder.Entity("QualaNor.SensorTypes.Epd.EpdResult", b =>
            {
                b.HasBaseType("QualaNor.SensorTypes.SensorResult");

                b.Property<int?>("An1Counts")
                    .HasColumnType("INTEGER");

                b.Property<int?>("BcCounts")
                    .HasColumnType("INTEGER");

                b.Property<int>("EepromBadsectors")
                    .HasColumnType("INTEGER");

                b.Property<int>("EpdClock")
                    .HasColumnType("INTEGER");

                b.Property<short?>("EpdType")
                    .HasColumnType("INTEGER");

                b.Property<int?>("Fb2Counts")
                    .HasColumnType("INTEGER");

                b.Property<int?>("FbCounts")
                    .HasColumnType("INTEGER");

                b.Property<int?>("Fn2Counts")
                    .HasColumnType("INTEGER");

                b.Property<int?>("FnCounts")
                    .HasColumnType("INTEGER");

                b.Property<int>("FuncFlags")
                    .HasColumnType("INTEGER");

                b.Property<int?>("Hg2Counts")
                    .HasColumnType("INTEGER");

                b.Property<int?>("HgCounts")
                    .HasColumnType("INTEGER");

                b.Property<double>("Hp07Dose")
                    .HasColumnType("REAL");

                b.Property<double>("Hp07DoseAlarm")
                    .HasColumnType("REAL");

                b.Property<double>("Hp07PeakRate")
                    .HasColumnType("REAL");

                // Declared as a non-nullable DateTime in the model, stored as TEXT; this is one of
                // the two columns the SQL above converts, and because the table is shared its rows
                // from other result types can be NULL, which the WHERE filter skips.
                b.Property<DateTime>("Hp07PeakTime")
                    .HasColumnType("TEXT");

                b.Property<double>("Hp07RateOffAlarm")
                    .HasColumnType("REAL");

                b.Property<double>("Hp07RateOnAlarm")
                    .HasColumnType("REAL");

                b.Property<double>("Hp07TotalDose")
                    .HasColumnType("REAL");

                b.Property<double>("Hp10Dose")
                    .HasColumnType("REAL");

                b.Property<double>("Hp10DoseAlarm")
                    .HasColumnType("REAL");

                b.Property<double>("Hp10PeakRate")
                    .HasColumnType("REAL");

                // Hp10PeakTime follows the same mapping as Hp07PeakTime, and Up and Down rewrite
                // it with the matching statement.
                b.Property<DateTime>("Hp10PeakTime")
                    .HasColumnType("TEXT");

                b.Property<double>("Hp10RateOffAlarm")
                    .HasColumnType("REAL");

                b.Property<double>("Hp10RateOffWarning")
                    .HasColumnType("REAL");

                b.Property<double>("Hp10RateOnAlarm")
                    .HasColumnType("REAL");

                b.Property<double>("Hp10RateOnWarning")
                    .HasColumnType("REAL");

                b.Property<double>("Hp10TotalDose")
                    .HasColumnType("REAL");

                b.Property<double>("HpGPlusHpNDoseAlarm")
                    .HasColumnType("REAL");

                b.Property<int>("HwVer")
                    .HasColumnType("INTEGER");

                b.Property<bool>("IsTelemetryEnabled")
                    .HasColumnType("INTEGER");

                b.Property<int>("IssueCount")
                    .HasColumnType("INTEGER");

                b.Property<int>("Knocks")
                    .HasColumnType("INTEGER");

                b.Property<int>("OffTime")
                    .HasColumnType("INTEGER");

                b.Property<int>("OtherAlarms")
                    .HasColumnType("INTEGER");

                b.Property<int>("QualityData")
                    .HasColumnType("INTEGER");

                b.Property<int>("RealTime")
                    .HasColumnType("INTEGER");

                b.Property<int>("Resets")
                    .HasColumnType("INTEGER");

                b.Property<int?>("Sg2Counts")
                    .HasColumnType("INTEGER");

                b.Property<int?>("Sg3Counts")
                    .HasColumnType("INTEGER");

                b.Property<int?>("SgCounts")
                    .HasColumnType("INTEGER");

                b.Property<int>("SwVer")
                    .HasColumnType("INTEGER");

                b.Property<string>("TaskId")
                    .HasColumnType("TEXT");

                b.Property<string>("WearerId")
                    .HasColumnType("TEXT");

                b.Property<string>("WearerName")
                    .HasColumnType("TEXT");

                // The lowercase status members map to AlarmStatus, ErrorStatus and OperatingStatus
                // integer columns.
                b.Property<int>("alarmStatus")
                    .HasColumnType("INTEGER")
                    .HasColumnName("AlarmStatus");

                b.Property<int>("errorStatus")
                    .HasColumnType("INTEGER")
                    .HasColumnName("ErrorStatus");

                b.Property<int>("operatingStatus")
                    .HasColumnType("INTEGER")
                    .HasColumnName("OperatingStatus");

                b.HasDiscriminator().HasValue("EpdResult");
            });

            // Adds scalar, threshold and telemetry columns to SensorSettings; its
            // IsTelemetryEnabled lives in a different table from EpdResult's column of the same
            // name.
            modelBuilder.Entity("QualaNor.SensorTypes.Epd.EpdSettings", b =>
            {
                b.HasBaseType("QualaNor.SensorTypes.SensorSettings");

                b.Property<double>("Hp07Scalar")
                    .HasColumnType("REAL");

                b.Property<double>("Hp10DoseAlarmThreshold")
                    .HasColumnType("REAL");

                b.Property<double>("Hp10DoseRateAlarmThreshold")
                    .HasColumnType("REAL");

                b.Property<double>("Hp10DoseRateWarningThreshold")
                    .HasColumnType("REAL");

                b.Property<double>("HpGPlusHpNDoseAlarmThreshold")
                    .HasColumnType("REAL");

                b.Property<double>("HpNScalar")
                    .HasColumnType("REAL");

                b.Property<bool>("IsNeutronEpdOnly")
                    .HasColumnType("INTEGER");

                b.Property<bool>("IsTelemetryEnabled")
                    .HasColumnType("INTEGER");

                b.HasDiscriminator().HasValue("EpdSettings");
            });

            // Adds four nullable dose columns to SensorResults for TLD rows.
            modelBuilder.Entity("QualaNor.SensorTypes.Tld.TldResult", b =>
            {
                b.HasBaseType("QualaNor.SensorTypes.SensorResult");

                b.Property<double?>("Dose1")
                    .HasColumnType("REAL");

                b.Property<double?>("Dose2")
                    .HasColumnType("REAL");

                b.Property<double?>("Dose3")
                    .HasColumnType("REAL");

                b.Property<double?>("Dose4")
                    .HasColumnType("REAL");

                b.HasDiscriminator().HasValue("TldResult");
            });

            // The second pass starts here. Each HasOne names the principal type and the navigation
            // on this entity, and WithMany names the principal's inverse collection or is empty
            // when the principal has none. Every relationship except two uses Restrict; the
            // exceptions are checklist prompts and person targets.
            modelBuilder.Entity("QualaNor.Core.DbModels.Abstract.Endpoint", b =>
            {
                // With Restrict, deleting a customer that an endpoint still references is refused,
                // rather than the endpoint being removed or its CustomerId set to NULL.
                b.HasOne("QualaNor.Core.DbModels.Customer", "Customer")
                    .WithMany()
                    .HasForeignKey("CustomerId")
                    .OnDelete(DeleteBehavior.Restrict);

                b.HasOne("QualaNor.Core.DbModels.Facility", "Facility")
                    .WithMany()
                    .HasForeignKey("FacilityId")
                    .OnDelete(DeleteBehavior.Restrict);

                // Registers the reference navigations the two relationships above use, so EF can
                // load Customer and Facility from an endpoint.
                b.Navigation("Customer");

                b.Navigation("Facility");
            });

            modelBuilder.Entity("QualaNor.Core.DbModels.Abstract.EventTrigger", b =>
            {
                // Unlike the endpoint relationship, this one names an inverse collection,
                // Customer.Triggers, declared in the third pass.
                b.HasOne("QualaNor.Core.DbModels.Customer", "Customer")
                    .WithMany("Triggers")
                    .HasForeignKey("CustomerId")
                    .OnDelete(DeleteBehavior.Restrict);

                b.HasOne("QualaNor.Core.DbModels.Facility", "Facility")
                    .WithMany("Triggers")
                    .HasForeignKey("FacilityId")
                    .OnDelete(DeleteBehavior.Restrict);

                // IsRequired matches the NOT NULL SensorTypeId column, so EF will not save a
                // trigger whose SensorType is unset.
                b.HasOne("QualaNor.SensorTypes.SensorType", "SensorType")
                    .WithMany()
                    .HasForeignKey("SensorTypeId")
                    .OnDelete(DeleteBehavior.Restrict)
                    .IsRequired();

                b.Navigation("Customer");

                b.Navigation("Facility");

                b.Navigation("SensorType");
            });

            modelBuilder.Entity("QualaNor.Core.DbModels.Abstract.MoveOperationRule", b =>
            {
                b.HasOne("QualaNor.SensorTypes.SensorType", "SensorType")
                    .WithMany()
                    .HasForeignKey("SensorTypeId")
                    .OnDelete(DeleteBehavior.Restrict);

                b.Navigation("SensorType");
            });

            modelBuilder.Entity("QualaNor.Core.DbModels.Abstract.NotificationTarget", b =>
            {
                b.HasOne("QualaNor.Core.DbModels.Customer", "Customer")
                    .WithMany()
                    .HasForeignKey("CustomerId")
                    .OnDelete(DeleteBehavior.Restrict);

                // Required, so a notification target cannot be saved without its trigger, and a
                // trigger that still has targets cannot be deleted.
                b.HasOne("QualaNor.Core.DbModels.Abstract.EventTrigger", "EventTrigger")
                    .WithMany("NotificationTargets")
                    .HasForeignKey("EventTriggerId")
                    .OnDelete(DeleteBehavior.Restrict)
                    .IsRequired();

                b.HasOne("QualaNor.Core.DbModels.Facility", "Facility")
                    .WithMany()
                    .HasForeignKey("FacilityId")
                    .OnDelete(DeleteBehavior.Restrict);

                b.Navigation("Customer");

                b.Navigation("EventTrigger");

                b.Navigation("Facility");
            });

            modelBuilder.Entity("QualaNor.Core.DbModels.Abstract.ViewSetting", b =>
            {
                // Both of these view-setting relationships are optional, and neither AccessToken
                // nor User has a collection back to them.
                b.HasOne("QualaNor.Core.DbModels.AccessToken", "Token")
                    .WithMany()
                    .HasForeignKey("TokenId")
                    .OnDelete(DeleteBehavior.Restrict);

                b.HasOne("QualaNor.Core.DbModels.User", "User")
                    .WithMany()
                    .HasForeignKey("UserId")
                    .OnDelete(DeleteBehavior.Restrict);

                b.Navigation("Token");

                b.Navigation("User");
            });

            modelBuilder.Entity("QualaNor.Core.DbModels.AccessToken", b =>
            {
                b.HasOne("QualaNor.Core.DbModels.Customer", "Customer")
                    .WithMany()
                    .HasForeignKey("CustomerId")
                    .OnDelete(DeleteBehavior.Restrict);

                b.HasOne("QualaNor.Core.DbModels.Facility", "Facility")
                    .WithMany()
                    .HasForeignKey("FacilityId")
                    .OnDelete(DeleteBehavior.Restrict);

                b.Navigation("Customer");

                b.Navigation("Facility");
            });

            modelBuilder.Entity("QualaNor.Core.DbModels.Activity", b =>
            {
                b.HasOne("QualaNor.Core.DbModels.Customer", "Customer")
                    .WithMany()
                    .HasForeignKey("CustomerId")
                    .OnDelete(DeleteBehavior.Restrict);

                b.HasOne("QualaNor.Core.DbModels.Facility", "Facility")
                    .WithMany()
                    .HasForeignKey("FacilityId")
                    .OnDelete(DeleteBehavior.Restrict);

                // Required with Restrict, the same rule as EventTrigger: an activity always names
                // its sensor type.
                b.HasOne("QualaNor.SensorTypes.SensorType", "SensorType")
                    .WithMany()
                    .HasForeignKey("SensorTypeId")
                    .OnDelete(DeleteBehavior.Restrict)
                    .IsRequired();

                // Feeds Zone.Activities; the zone column is optional, so an activity may have no
                // zone.
                b.HasOne("QualaNor.Core.DbModels.Zone", "Zone")
                    .WithMany("Activities")
                    .HasForeignKey("ZoneId")
                    .OnDelete(DeleteBehavior.Restrict);

                b.Navigation("Customer");

                b.Navigation("Facility");

                b.Navigation("SensorType");

                b.Navigation("Zone");
            });

            modelBuilder.Entity("QualaNor.Core.DbModels.ActivityThreshold", b =>
            {
                // Required, so thresholds always belong to an activity, and Activity.Thresholds is
                // their inverse; deleting an activity that still has thresholds is refused.
                b.HasOne("QualaNor.Core.DbModels.Activity", "Activity")
                    .WithMany("Thresholds")
                    .HasForeignKey("ActivityId")
                    .OnDelete(DeleteBehavior.Restrict)
                    .IsRequired();

                b.HasOne("QualaNor.SensorTypes.SensorType", "SensorType")
                    .WithMany()
                    .HasForeignKey("SensorTypeId")
                    .OnDelete(DeleteBehavior.Restrict)
                    .IsRequired();

                b.Navigation("Activity");

                b.Navigation("SensorType");
            });

            modelBuilder.Entity("QualaNor.Core.DbModels.BatchMoveChecklist", b =>
            {
                b.HasOne("QualaNor.SensorTypes.SensorType", "SensorType")
                    .WithMany()
                    .HasForeignKey("SensorTypeId")
                    .OnDelete(DeleteBehavior.Restrict)
                    .IsRequired();

                b.Navigation("SensorType");
            });

            modelBuilder.Entity("QualaNor.Core.DbModels.BatchMoveRecord", b =>
            {
                b.HasOne("QualaNor.Core.DbModels.Zone", "Zone")
                    .WithMany()
                    .HasForeignKey("ZoneId")
                    .OnDelete(DeleteBehavior.Restrict)
                    .IsRequired();

                b.Navigation("Zone");
            });

            modelBuilder.Entity("QualaNor.Core.DbModels.Customer", b =>
            {
                b.HasOne("QualaNor.Core.DbModels.Address", "Address")
                    .WithMany()
                    .HasForeignKey("AddressId")
                    .OnDelete(DeleteBehavior.Restrict);

                b.Navigation("Address");
            });

            modelBuilder.Entity("QualaNor.Core.DbModels.DbEntityTag", b =>
            {
                // Optional sensor link feeding Sensor.Tags; the Tag link below is required and
                // feeds Tag.EntityTags.
                b.HasOne("QualaNor.Core.DbModels.Sensor", "Sensor")
                    .WithMany("Tags")
                    .HasForeignKey("SensorId")
                    .OnDelete(DeleteBehavior.Restrict);

                b.HasOne("QualaNor.Core.DbModels.Tag", "Tag")
                    .WithMany("EntityTags")
                    .HasForeignKey("TagId")
                    .OnDelete(DeleteBehavior.Restrict)
                    .IsRequired();

                b.Navigation("Sensor");

                b.Navigation("Tag");
            });

            modelBuilder.Entity("QualaNor.Core.DbModels.DisplaySettings", b =>
            {
                b.HasOne("QualaNor.Core.DbModels.Customer", "Customer")
                    .WithMany()
                    .HasForeignKey("CustomerId")
                    .OnDelete(DeleteBehavior.Restrict);

                b.HasOne("QualaNor.Core.DbModels.Facility", "Facility")
                    .WithMany()
                    .HasForeignKey("FacilityId")
                    .OnDelete(DeleteBehavior.Restrict);

                b.HasOne("QualaNor.Core.DbModels.AccessToken", "Token")
                    .WithMany()
                    .HasForeignKey("TokenId")
                    .OnDelete(DeleteBehavior.Restrict);

                b.Navigation("Customer");

                b.Navigation("Facility");

                b.Navigation("Token");
            });

            modelBuilder.Entity("QualaNor.Core.DbModels.Event", b =>
            {
                b.HasOne("QualaNor.Core.DbModels.Customer", "Customer")
                    .WithMany("Events")
                    .HasForeignKey("CustomerId")
                    .OnDelete(DeleteBehavior.Restrict);

                b.HasOne("QualaNor.Core.DbModels.Facility", "Facility")
                    .WithMany("Events")
                    .HasForeignKey("FacilityId")
                    .OnDelete(DeleteBehavior.Restrict);

                // Events refer to sensors through Sensor.Events; Restrict stops a sensor being
                // deleted while events point at it.
                b.HasOne("QualaNor.Core.DbModels.Sensor", "Sensor")
                    .WithMany("Events")
                    .HasForeignKey("SensorId")
                    .OnDelete(DeleteBehavior.Restrict);

                // The navigation here is named Trigger, while the foreign key column is TriggerId
                // and the principal's collection is EventTrigger.Events.
                b.HasOne("QualaNor.Core.DbModels.Abstract.EventTrigger", "Trigger")
                    .WithMany("Events")
                    .HasForeignKey("TriggerId")
                    .OnDelete(DeleteBehavior.Restrict);

                b.Navigation("Customer");

                b.Navigation("Facility");

                b.Navigation("Sensor");

                b.Navigation("Trigger");
            });

            modelBuilder.Entity("QualaNor.Core.DbModels.EventTriggers.EventTriggerCriterion", b =>
            {
                // The principal is ThresholdEventTrigger, not the base trigger, so only rows that
                // are threshold triggers appear as parents of criteria, through
                // ThresholdEventTrigger.EventTriggerCriteria.
                b.HasOne("QualaNor.Core.DbModels.EventTriggers.ThresholdEventTrigger", "EventTrigger")
                    .WithMany("EventTriggerCriteria")
                    .HasForeignKey("EventTriggerId")
                    .OnDelete(DeleteBehavior.Restrict)
                    .IsRequired();

                b.Navigation("EventTrigger");
            });

            modelBuilder.Entity("QualaNor.Core.DbModels.Facility", b =>
            {
                b.HasOne("QualaNor.Core.DbModels.Address", "Address")
                    .WithMany()
                    .HasForeignKey("AddressId")
                    .OnDelete(DeleteBehavior.Restrict);

                b.HasOne("QualaNor.Core.DbModels.Customer", "Customer")
                    .WithMany("Facilities")
                    .HasForeignKey("CustomerId")
                    .OnDelete(DeleteBehavior.Restrict);

                b.Navigation("Address");

                b.Navigation("Customer");
            });

            modelBuilder.Entity("QualaNor.Core.DbModels.InstrumentMoveRecord", b =>
            {
                // Required, and it feeds BatchMoveRecord.MoveRecords; a batch record that still
                // has instrument records cannot be deleted.
                b.HasOne("QualaNor.Core.DbModels.BatchMoveRecord", "BatchMoveRecord")
                    .WithMany("MoveRecords")
                    .HasForeignKey("BatchMoveRecordId")
                    .OnDelete(DeleteBehavior.Restrict)
                    .IsRequired();

                b.HasOne("QualaNor.Core.DbModels.Sensor", "Sensor")
                    .WithMany("InstrumentMoveRecords")
                    .HasForeignKey("SensorId")
                    .OnDelete(DeleteBehavior.Restrict)
                    .IsRequired();

                // Optional link to a result row with no inverse collection; the SensorResults
                // rewrite in Up and Down does not touch this key.
                b.HasOne("QualaNor.SensorTypes.SensorResult", "SensorResult")
                    .WithMany()
                    .HasForeignKey("SensorResultId")
                    .OnDelete(DeleteBehavior.Restrict);

                b.Navigation("BatchMoveRecord");

                b.Navigation("Sensor");

                b.Navigation("SensorResult");
            });

            modelBuilder.Entity("QualaNor.Core.DbModels.IssueReturnRecord", b =>
            {
                b.HasOne("QualaNor.Core.DbModels.Activity", "Activity")
                    .WithMany("Records")
                    .HasForeignKey("ActivityId")
                    .OnDelete(DeleteBehavior.Restrict);

                b.HasOne("QualaNor.Core.DbModels.Customer", "Customer")
                    .WithMany()
                    .HasForeignKey("CustomerId")
                    .OnDelete(DeleteBehavior.Restrict);

                b.HasOne("QualaNor.Core.DbModels.Facility", "Facility")
                    .WithMany()
                    .HasForeignKey("FacilityId")
                    .OnDelete(DeleteBehavior.Restrict);

                // Two relationships to the same principal: IssueResult and ReturnResult use
                // separate columns and navigations, and neither has an inverse collection on
                // SensorResult.
                b.HasOne("QualaNor.SensorTypes.SensorResult", "IssueResult")
                    .WithMany()
                    .HasForeignKey("IssueResultId")
                    .OnDelete(DeleteBehavior.Restrict);

                b.HasOne("QualaNor.SensorTypes.SensorResult", "ReturnResult")
                    .WithMany()
                    .HasForeignKey("ReturnResultId")
                    .OnDelete(DeleteBehavior.Restrict);

                b.HasOne("QualaNor.Core.DbModels.Sensor", "Sensor")
                    .WithMany()
                    .HasForeignKey("SensorId")
                    .OnDelete(DeleteBehavior.Restrict);

                // Feeds User.IssueReturnRecords; with Restrict, a user who still has records
                // cannot be deleted.
                b.HasOne("QualaNor.Core.DbModels.User", "User")
                    .WithMany("IssueReturnRecords")
                    .HasForeignKey("UserId")
                    .OnDelete(DeleteBehavior.Restrict);

                b.HasOne("QualaNor.Core.DbModels.Zone", "Zone")
                    .WithMany()
                    .HasForeignKey("ZoneId")
                    .OnDelete(DeleteBehavior.Restrict);

                b.Navigation("Activity");

                b.Navigation("Customer");

                b.Navigation("Facility");

                b.Navigation("IssueResult");

                b.Navigation("ReturnResult");

                b.Navigation("Sensor");

                b.Navigation("User");

                b.Navigation("Zone");
            });

            modelBuilder.Entity("QualaNor.Core.DbModels.MoveOperationRules.BatchCriteria.Abstractions.BatchMoveCriterion", b =>
            {
                // Points at BatchMoveOperationRule; the matching sensor criteria below point at
                // SensorMoveOperationRule, each through its own MoveOperationRuleId column.
                b.HasOne("QualaNor.Core.DbModels.MoveOperationRules.BatchMoveOperationRule", "MoveOperationRule")
                    .WithMany("Criteria")
                    .HasForeignKey("MoveOperationRuleId")
                    .OnDelete(DeleteBehavior.Restrict)
                    .IsRequired();

                b.Navigation("MoveOperationRule");
            });

            modelBuilder.Entity("QualaNor.Core.DbModels.MoveOperationRules.SensorCriteria.Abstractions.SensorMoveCriterion", b =>
            {
                b.HasOne("QualaNor.Core.DbModels.MoveOperationRules.SensorMoveOperationRule", "MoveOperationRule")
                    .WithMany("Criteria")
                    .HasForeignKey("MoveOperationRuleId")
                    .OnDelete(DeleteBehavior.Restrict)
                    .IsRequired();

                b.Navigation("MoveOperationRule");
            });

            modelBuilder.Entity("QualaNor.Core.DbModels.MovePrompts.Abstractions.MovePrompt", b =>
            {
                // Cascade: deleting a checklist also deletes its prompts. The Restrict from
                // MovePromptValue to MovePrompt below still applies, so if any prompt has a stored
                // value the delete is refused. Example: a checklist with three prompts, one of
                // which has a value row, cannot be deleted until that value row is removed.
                b.HasOne("QualaNor.Core.DbModels.BatchMoveChecklist", "BatchMoveChecklist")
                    .WithMany("AllPrompts")
                    .HasForeignKey("BatchMoveChecklistId")
                    .OnDelete(DeleteBehavior.Cascade)
                    .IsRequired();

                b.Navigation("BatchMoveChecklist");
            });

            modelBuilder.Entity("QualaNor.Core.DbModels.MovePrompts.Abstractions.MovePromptValue", b =>
            {
                b.HasOne("QualaNor.Core.DbModels.BatchMoveRecord", "BatchMoveRecord")
                    .WithMany("PromptValues")
                    .HasForeignKey("BatchMoveRecordId")
                    .OnDelete(DeleteBehavior.Restrict);

                // Required with Restrict; a prompt that has stored values cannot be removed,
                // whether it is deleted directly or through the checklist cascade.
                b.HasOne("QualaNor.Core.DbModels.MovePrompts.Abstractions.MovePrompt", "MovePrompt")
                    .WithMany()
                    .HasForeignKey("MovePromptId")
                    .OnDelete(DeleteBehavior.Restrict)
                    .IsRequired();

                // Feeds InstrumentMoveRecord.PromptValues; together with the BatchMoveRecord link
                // above, a value can hang off either kind of record.
                b.HasOne("QualaNor.Core.DbModels.InstrumentMoveRecord", "MoveRecord")
                    .WithMany("PromptValues")
                    .HasForeignKey("MoveRecordId")
                    .OnDelete(DeleteBehavior.Restrict);

                b.Navigation("BatchMoveRecord");

                b.Navigation("MovePrompt");

                b.Navigation("MoveRecord");
            });

            modelBuilder.Entity("QualaNor.Core.DbModels.ScopedModule", b =>
            {
                b.HasOne("QualaNor.Core.DbModels.Customer", "Customer")
                    .WithMany()
                    .HasForeignKey("CustomerId")
                    .OnDelete(DeleteBehavior.Restrict);

                b.HasOne("QualaNor.Core.DbModels.Facility", "Facility")
                    .WithMany()
                    .HasForeignKey("FacilityId")
                    .OnDelete(DeleteBehavior.Restrict);

                // Required: a scoped module must name a module, and that module cannot be deleted
                // while it is still referenced.
                b.HasOne("QualaNor.Modules.Module", "Module")
                    .WithMany()
                    .HasForeignKey("ModuleId")
                    .OnDelete(DeleteBehavior.Restrict)
                    .IsRequired();

                b.Navigation("Customer");

                b.Navigation("Facility");

                b.Navigation("Module");
            });

            modelBuilder.Entity("QualaNor.Core.DbModels.ScopedSensorSettings", b =>
            {
                b.HasOne("QualaNor.Core.DbModels.Customer", "Customer")
                    .WithMany()
                    .HasForeignKey("CustomerId")
                    .OnDelete(DeleteBehavior.Restrict);

                b.HasOne("QualaNor.Core.DbModels.Facility", "Facility")
                    .WithMany()
                    .HasForeignKey("FacilityId")
                    .OnDelete(DeleteBehavior.Restrict);

                // Required: scoped settings must name a SensorSettings row; any subtype in that
                // table, such as EpdSettings or Adr1500Settings, is a valid target.
                b.HasOne("QualaNor.SensorTypes.SensorSettings", "SensorSettings")
                    .WithMany()
                    .HasForeignKey("SensorSettingsId")
                    .OnDelete(DeleteBehavior.Restrict)
                    .IsRequired();

                b.Navigation("Customer");

                b.Navigation("Facility");

                b.Navigation("SensorSettings");
            });

            modelBuilder.Entity("QualaNor.Core.DbModels.Sensor", b =>
            {
                b.HasOne("QualaNor.Core.DbModels.Customer", "Customer")
                    .WithMany("Sensors")
                    .HasForeignKey("CustomerId")
                    .OnDelete(DeleteBehavior.Restrict);

                // The null navigation name means Sensor has no reference to its trigger; the link
                // can only be followed from EventTrigger.Sensors, using the EventTriggerID column.
                b.HasOne("QualaNor.Core.DbModels.Abstract.EventTrigger", null)
                    .WithMany("Sensors")
                    .HasForeignKey("EventTriggerID")
                    .OnDelete(DeleteBehavior.Restrict);

                b.HasOne("QualaNor.Core.DbModels.Facility", "Facility")
                    .WithMany("Sensors")
                    .HasForeignKey("FacilityId")
                    .OnDelete(DeleteBehavior.Restrict);

                // Feeds ScopedSensorSettings.Sensors; optional, so a sensor may have no scoped
                // settings.
                b.HasOne("QualaNor.Core.DbModels.ScopedSensorSettings", "ScopedSensorSettings")
                    .WithMany("Sensors")
                    .HasForeignKey("ScopedSensorSettingsId")
                    .OnDelete(DeleteBehavior.Restrict);

                b.HasOne("QualaNor.SensorTypes.SensorType", "SensorType")
                    .WithMany()
                    .HasForeignKey("SensorTypeId")
                    .OnDelete(DeleteBehavior.Restrict)
                    .IsRequired();

                b.Navigation("Customer");

                b.Navigation("Facility");

                b.Navigation("ScopedSensorSettings");

                b.Navigation("SensorType");
            });

            modelBuilder.Entity("QualaNor.Core.DbModels.SensorReader", b =>
            {
                // Required: a sensor reader always has an access token, and a token still used by
                // a reader cannot be deleted.
                b.HasOne("QualaNor.Core.DbModels.AccessToken", "AccessToken")
                    .WithMany()
                    .HasForeignKey("AccessTokenId")
                    .OnDelete(DeleteBehavior.Restrict)
                    .IsRequired();

                b.HasOne("QualaNor.Core.DbModels.Customer", "Customer")
                    .WithMany()
                    .HasForeignKey("CustomerId")
                    .OnDelete(DeleteBehavior.Restrict);

                b.HasOne("QualaNor.Core.DbModels.Facility", "Facility")
                    .WithMany()
                    .HasForeignKey("FacilityId")
                    .OnDelete(DeleteBehavior.Restrict);

                b.HasOne("QualaNor.Core.DbModels.Zone", "Zone")
                    .WithMany("SensorReaders")
                    .HasForeignKey("ZoneId")
                    .OnDelete(DeleteBehavior.Restrict)
                    .IsRequired();

                b.Navigation("AccessToken");

                b.Navigation("Customer");

                b.Navigation("Facility");

                b.Navigation("Zone");
            });

            modelBuilder.Entity("QualaNor.Core.DbModels.User", b =>
            {
                b.HasOne("QualaNor.Core.DbModels.Customer", "Customer")
                    .WithMany("Users")
                    .HasForeignKey("CustomerId")
                    .OnDelete(DeleteBehavior.Restrict);

                // Optional, and DoseLimit has no collection of users; a limit still assigned to
                // users cannot be deleted.
                b.HasOne("QualaNor.Core.DbModels.DoseLimit", "DoseLimit")
                    .WithMany()
                    .HasForeignKey("DoseLimitId")
                    .OnDelete(DeleteBehavior.Restrict);

                b.HasOne("QualaNor.Core.DbModels.Facility", "Facility")
                    .WithMany("Users")
                    .HasForeignKey("FacilityId")
                    .OnDelete(DeleteBehavior.Restrict);

                b.Navigation("Customer");

                b.Navigation("DoseLimit");

                b.Navigation("Facility");
            });

            modelBuilder.Entity("QualaNor.Core.DbModels.Zone", b =>
            {
                b.HasOne("QualaNor.Core.DbModels.Customer", "Customer")
                    .WithMany()
                    .HasForeignKey("CustomerId")
                    .OnDelete(DeleteBehavior.Restrict);

                b.HasOne("QualaNor.Core.DbModels.Facility", "Facility")
                    .WithMany()
                    .HasForeignKey("FacilityId")
                    .OnDelete(DeleteBehavior.Restrict);

                b.Navigation("Customer");

                b.Navigation("Facility");
            });

            modelBuilder.Entity("QualaNor.Core.DbModels.NotificationTargets.PersonTarget", b =>
            {
                // Cascade: deleting a user also deletes the PersonTarget rows that name them.
                // Other rows referring to a user, such as issue/return records and view settings,
                // use Restrict, so the user's delete is still refused while any of those remain.
                b.HasOne("QualaNor.Core.DbModels.User", "User")
                    .WithMany()
                    .HasForeignKey("UserId")
                    .OnDelete(DeleteBehavior.Cascade)
                    .IsRequired();

                b.Navigation("User");
            });

            // The third pass registers collection navigations on the principals; each name must
            // match the WithMany string in the second pass, or EF would treat it as a different
            // relationship.
            modelBuilder.Entity("QualaNor.Core.DbModels.Abstract.EventTrigger", b =>
            {
                b.Navigation("Events");

                b.Navigation("NotificationTargets");

                // This collection matches the relationship on Sensor that has no navigation of its
                // own, so from the trigger side this is the only way to reach those sensors.
                b.Navigation("Sensors");
            });

            modelBuilder.Entity("QualaNor.Core.DbModels.Activity", b =>
            {
                b.Navigation("Records");

                b.Navigation("Thresholds");
            });

            modelBuilder.Entity("QualaNor.Core.DbModels.BatchMoveChecklist", b =>
            {
                // AllPrompts is the collection that the cascading checklist-to-prompt relationship
                // fills.
                b.Navigation("AllPrompts");
            });

            modelBuilder.Entity("QualaNor.Core.DbModels.BatchMoveRecord", b =>
            {
                b.Navigation("MoveRecords");

                b.Navigation("PromptValues");
            });

            // Customer exposes five collections here; its other dependents, such as endpoints and
            // zones, were declared with WithMany() and have no collection on Customer.
            modelBuilder.Entity("QualaNor.Core.DbModels.Customer", b =>
            {
                b.Navigation("Events");

                b.Navigation("Facilities");

                b.Navigation("Sensors");

                b.Navigation("Triggers");

                b.Navigation("Users");
            });

            modelBuilder.Entity("QualaNor.Core.DbModels.Facility", b =>
            {
                b.Navigation("Events");

                b.Navigation("Sensors");

                b.Navigation("Triggers");

                b.Navigation("Users");
            });

            modelBuilder.Entity("QualaNor.Core.DbModels.InstrumentMoveRecord", b =>
            {
                b.Navigation("PromptValues");
            });

            modelBuilder.Entity("QualaNor.Core.DbModels.ScopedSensorSettings", b =>
            {
                b.Navigation("Sensors");
            });

            // Sensor's three collections match the WithMany names used by Event,
            // InstrumentMoveRecord and DbEntityTag.
            modelBuilder.Entity("QualaNor.Core.DbModels.Sensor", b =>
            {
                b.Navigation("Events");

                b.Navigation("InstrumentMoveRecords");

                b.Navigation("Tags");
            });

            modelBuilder.Entity("QualaNor.Core.DbModels.Tag", b =>
            {
                b.Navigation("EntityTags");
            });

            modelBuilder.Entity("QualaNor.Core.DbModels.User", b =>
            {
                b.Navigation("IssueReturnRecords");
            });

            // Zone only exposes Activities and SensorReaders; batch move records and issue/return
            // records point at zones without a collection on Zone.
            modelBuilder.Entity("QualaNor.Core.DbModels.Zone", b =>
            {
                b.Navigation("Activities");

                b.Navigation("SensorReaders");
            });

            // This collection is on the subtype, matching the criterion relationship that names
            // ThresholdEventTrigger as its principal.
            modelBuilder.Entity("QualaNor.Core.DbModels.EventTriggers.ThresholdEventTrigger", b =>
            {
                b.Navigation("EventTriggerCriteria");
            });

            // Both rule subtypes have a collection named Criteria, but each holds a different
            // criterion type from a different table.
            modelBuilder.Entity("QualaNor.Core.DbModels.MoveOperationRules.BatchMoveOperationRule", b =>
            {
                b.Navigation("Criteria");
            });

            modelBuilder.Entity("QualaNor.Core.DbModels.MoveOperationRules.SensorMoveOperationRule", b =>
            {
                b.Navigation("Criteria");
            });
#pragma warning restore 612, 618
        }
    }
}
