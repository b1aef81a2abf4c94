/*
 * Adds a nullable DisplayProperties column to the DisplaySettings table when applied, and drops it
 * again when rolled back. BuildTargetModel describes every entity, column, index, inheritance
 * hierarchy and foreign key as they stand once Up has run. EF Core's migration tooling reads that
 * description instead of the live entity classes. The two attributes on the class tie it to
 * CoreDbContext and give it the ID that fixes its place in the migration sequence. EF Core runs Up
 * for pending migrations in ascending ID order, and runs Down in descending order when moving back
 * to an earlier migration.
 */
using System;
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore;
using QualaNor.Core.Database;

namespace QualaNor.Core.Migrations.SqlServer.CoreDb
{
    /// <summary>
    /// EF Core discovers this migration only for CoreDbContext. It sorts migrations by the ID
    /// string in the Migration attribute and writes that ID to the migrations history table once Up
    /// has finished, so renaming the ID makes the database treat this migration as not yet applied.
    /// </summary>
    [DbContext(typeof(CoreDbContext))]
    [Migration("20200902083926_AddDisplayProperties")]
    public class AddDisplayProperties : Migration
    {
        /// <summary>
        /// The column allows NULL, so the ALTER TABLE succeeds on a DisplaySettings table that
        /// already holds rows; each existing row reads back NULL until something writes a value. No
        /// data is copied or transformed here.
        /// </summary>
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The call gives no maximum length, so the SQL Server provider maps the string to
            // nvarchar(max). In the model below, this column backs the displayPropertiesJson
            // property on DisplaySettings.
            migrationBuilder.AddColumn<string>(
                name: "DisplayProperties",
                table: "DisplaySettings",
                nullable: true);
        }

        /// <summary>
        /// Reverses Up exactly. Dropping the column deletes every value stored in it, so rolling
        /// the database back past this migration loses all DisplayProperties content, and a later
        /// reapply recreates the column empty.
        /// </summary>
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // The column and table names must match those used in Up; if they differ, the rollback
            // targets a different column or fails against the database.
            migrationBuilder.DropColumn(
                name: "DisplayProperties",
                table: "DisplaySettings");
        }

        /// <summary>
        /// Builds the model by entity type name strings rather than CLR types, so this description
        /// does not change when entity classes change later. It only configures metadata and issues
        /// no SQL. Entities are declared first with their columns and indexes, then declared again
        /// further down to add relationships; EF Core merges repeated Entity calls for the same
        /// name into one entity.
        /// </summary>
        protected override void BuildTargetModel(ModelBuilder modelBuilder)
        {
#pragma warning disable 612, 618
            // The ProductVersion annotation is metadata on this model only and creates no table,
            // column or index.
            modelBuilder
                .HasAnnotation("ProductVersion", "2.2.6-servicing-10079");

            // Endpoint is the root of a table-per-hierarchy mapping. Endpoint, HttpEndpoint and
            // TcpEndpoint rows all live in the Endpoints table, and each row's EndpointType value
            // decides which class EF Core materialises.
            modelBuilder.Entity("QualaNor.Core.DbModels.Abstract.Endpoint", b =>
                {
                    // With ValueGeneratedOnAdd on a Guid key, EF Core supplies a new value on the
                    // client when an entity is added with an empty Guid, so callers may leave ID
                    // unset. The same pattern is used for every key in this model.
                    b.Property<Guid>("ID")
                        .ValueGeneratedOnAdd();

                    // CustomerId and FacilityId are optional foreign keys, configured in the
                    // relationship section further down. DomainId is required but has no
                    // relationship anywhere in this model, so it is a plain column with no foreign
                    // key constraint.
                    b.Property<Guid?>("CustomerId");

                    b.Property<DateTimeOffset>("DateCreated");

                    b.Property<DateTimeOffset?>("DateDeleted");

                    b.Property<Guid>("DomainId");

                    // The discriminator column is required, so every row must carry one of the
                    // type names registered with HasValue. Rows whose value matches no registered
                    // name cannot be materialised by EF Core.
                    b.Property<string>("EndpointType")
                        .IsRequired();

                    b.Property<Guid?>("FacilityId");

                    b.Property<bool>("IsAutoCreateSensorsEnabled");

                    b.Property<bool>("IsDeleted");

                    b.Property<bool>("IsEnabled");

                    b.Property<string>("ProviderName");

                    b.Property<string>("SensorType");

                    b.Property<string>("SerialNo");

                    b.HasKey("ID");

                    // EF Core adds an index on each foreign key column by convention; these two
                    // serve the Customer and Facility relationships declared later.
                    b.HasIndex("CustomerId");

                    b.HasIndex("FacilityId");

                    b.ToTable("Endpoints");

                    // Rows saved as the base Endpoint type store "Endpoint" in EndpointType; the
                    // derived types register "HttpEndpoint" and "TcpEndpoint" further down.
                    b.HasDiscriminator<string>("EndpointType").HasValue("Endpoint");
                });

            // EventTrigger is another table-per-hierarchy root. The EventTriggers table holds base
            // rows plus SensorIdleEventTrigger and ThresholdEventTrigger rows, told apart by
            // EventTriggerType.
            modelBuilder.Entity("QualaNor.Core.DbModels.Abstract.EventTrigger", b =>
                {
                    b.Property<Guid>("ID")
                        .ValueGeneratedOnAdd();

                    // TimeSpan maps to the SQL Server time type, which holds values from zero up
                    // to just under 24 hours. A timeout of 25 hours therefore cannot be stored in
                    // this column.
                    b.Property<TimeSpan?>("AutoCloseTimeout");

                    b.Property<Guid?>("CustomerId");

                    b.Property<DateTimeOffset>("DateCreated");

                    b.Property<DateTimeOffset?>("DateDeleted");

                    b.Property<Guid>("DomainId");

                    b.Property<string>("EventTriggerType")
                        .IsRequired();

                    b.Property<Guid?>("FacilityId");

                    b.Property<bool>("IsDeleted");

                    b.Property<string>("Name");

                    b.Property<int>("Priority");

                    // SensorTypeId is required. Together with the Restrict rule declared later, a
                    // SensorType cannot be deleted while any trigger still references it.
                    b.Property<Guid>("SensorTypeId");

                    b.HasKey("ID");

                    b.HasIndex("CustomerId");

                    b.HasIndex("FacilityId");

                    b.HasIndex("SensorTypeId");

                    b.ToTable("EventTriggers");

                    b.HasDiscriminator<string>("EventTriggerType").HasValue("EventTrigger");
                });

            // NotificationTarget is the root of a third hierarchy. The NotificationTargets table
            // stores EmailTarget, GroupTarget, PersonTarget and SmsTarget rows alongside base
            // rows.
            modelBuilder.Entity("QualaNor.Core.DbModels.Abstract.NotificationTarget", b =>
                {
                    b.Property<Guid>("ID")
                        .ValueGeneratedOnAdd();

                    b.Property<Guid?>("CustomerId");

                    b.Property<DateTimeOffset>("DateCreated");

                    b.Property<DateTimeOffset?>("DateDeleted");

                    b.Property<Guid>("DomainId");

                    // EventTriggerId is a required Guid, so every notification target belongs to
                    // exactly one trigger. The trigger side exposes these rows through its
                    // NotificationTargets collection.
                    b.Property<Guid>("EventTriggerId");

                    b.Property<Guid?>("FacilityId");

                    b.Property<bool>("IsDeleted");

                    b.Property<string>("NotificationTargetType")
                        .IsRequired();

                    // The two flags are stored independently, so a target can be set for creation,
                    // closing, both or neither.
                    b.Property<bool>("NotifyOnClose");

                    b.Property<bool>("NotifyOnCreate");

                    b.HasKey("ID");

                    b.HasIndex("CustomerId");

                    b.HasIndex("EventTriggerId");

                    b.HasIndex("FacilityId");

                    b.ToTable("NotificationTargets");

                    b.HasDiscriminator<string>("NotificationTargetType").HasValue("NotificationTarget");
                });

            // ViewSetting rows carry no CustomerId, FacilityId or DomainId. They attach only
            // through the optional TokenId and UserId keys, so a row may reference a token, a
            // user, both or neither.
            modelBuilder.Entity("QualaNor.Core.DbModels.Abstract.ViewSetting", b =>
                {
                    b.Property<Guid>("ID")
                        .ValueGeneratedOnAdd();

                    b.Property<DateTimeOffset>("DateCreated");

                    b.Property<DateTimeOffset?>("DateDeleted");

                    b.Property<bool>("IsDeleted");

                    b.Property<Guid?>("TokenId");

                    b.Property<Guid?>("UserId");

                    // ViewSettingType discriminates four derived settings types that share the
                    // ViewSettings table; each derived type's extra columns stay NULL for rows of
                    // the other types.
                    b.Property<string>("ViewSettingType")
                        .IsRequired();

                    b.HasKey("ID");

                    b.HasIndex("TokenId");

                    b.HasIndex("UserId");

                    b.ToTable("ViewSettings");

                    b.HasDiscriminator<string>("ViewSettingType").HasValue("ViewSetting");
                });

            // AccessTokens carries the optional Customer and Facility scope used by most tables
            // here. ViewSettings, DisplaySettings and SensorReaders reference it by foreign key.
            modelBuilder.Entity("QualaNor.Core.DbModels.AccessToken", b =>
                {
                    b.Property<Guid>("ID")
                        .ValueGeneratedOnAdd();

                    b.Property<Guid?>("CustomerId");

                    b.Property<DateTimeOffset>("DateCreated");

                    b.Property<DateTimeOffset?>("DateDeleted");

                    b.Property<DateTimeOffset?>("DateExpires");

                    b.Property<Guid>("DomainId");

                    b.Property<Guid?>("FacilityId");

                    b.Property<bool>("IsDeleted");

                    b.Property<DateTimeOffset?>("LastUsed");

                    b.Property<string>("Name");

                    b.Property<string>("SourceAddress");

                    b.Property<string>("Token");

                    b.Property<string>("URL");

                    b.HasKey("ID");

                    b.HasIndex("CustomerId");

                    b.HasIndex("FacilityId");

                    b.ToTable("AccessTokens");
                });

            // Activities are stored in a table with an issuereturn_ prefix that differs from the
            // entity name, so raw SQL must use the table name rather than the class name.
            modelBuilder.Entity("QualaNor.Core.DbModels.Activity", b =>
                {
                    b.Property<Guid>("ID")
                        .ValueGeneratedOnAdd();

                    b.Property<string>("ActivityCode");

                    b.Property<Guid?>("CustomerId");

                    b.Property<DateTimeOffset>("DateCreated");

                    b.Property<DateTimeOffset?>("DateDeleted");

                    b.Property<Guid>("DomainId");

                    // DoseProfileConfiguration is a non-nullable int, so every row holds a number
                    // and zero is what a row gets when nothing sets it.
                    b.Property<int>("DoseProfileConfiguration");

                    b.Property<DateTimeOffset?>("EndDate");

                    b.Property<Guid?>("FacilityId");

                    b.Property<bool>("IsDeleted");

                    b.Property<bool>("IsEnabled");

                    b.Property<string>("Name");

                    b.Property<Guid>("SensorTypeId");

                    b.Property<DateTimeOffset?>("StartDate");

                    // ZoneId is optional. The Zone relationship declared later exposes these
                    // activities through the zone's Activities collection.
                    b.Property<Guid?>("ZoneId");

                    b.HasKey("ID");

                    b.HasIndex("CustomerId");

                    b.HasIndex("FacilityId");

                    b.HasIndex("SensorTypeId");

                    b.HasIndex("ZoneId");

                    b.ToTable("issuereturn_Activities");
                });

            // ActivityThreshold rows have no DateCreated, IsDeleted or DateDeleted columns, unlike
            // most tables here, so they cannot be soft-deleted through these columns.
            modelBuilder.Entity("QualaNor.Core.DbModels.ActivityThreshold", b =>
                {
                    b.Property<Guid>("ID")
                        .ValueGeneratedOnAdd();

                    b.Property<Guid>("ActivityId");

                    b.Property<string>("Name");

                    b.Property<string>("PropertyName");

                    b.Property<Guid>("SensorTypeId");

                    // The property name and the column name differ. EF Core reads and writes
                    // thresholdValueJson through the ThresholdValue column, so SQL written by hand
                    // must use ThresholdValue.
                    b.Property<string>("thresholdValueJson")
                        .HasColumnName("ThresholdValue");

                    b.HasKey("ID");

                    b.HasIndex("ActivityId");

                    b.HasIndex("SensorTypeId");

                    b.ToTable("issuereturn_ActivityThresholds");
                });

            // Address holds no foreign keys of its own. Customer and Facility each point at it
            // through an optional AddressId.
            modelBuilder.Entity("QualaNor.Core.DbModels.Address", b =>
                {
                    b.Property<Guid>("ID")
                        .ValueGeneratedOnAdd();

                    b.Property<string>("City");

                    b.Property<DateTimeOffset>("DateCreated");

                    b.Property<DateTimeOffset?>("DateDeleted");

                    b.Property<bool>("IsDeleted");

                    b.Property<string>("State");

                    b.Property<string>("ZipCode");

                    // The lower-case property street is stored in the column Street.
                    b.Property<string>("street")
                        .HasColumnName("Street");

                    b.HasKey("ID");

                    b.ToTable("Addresses");
                });

            // Customer rows are referenced by almost every scoped table here, always with
            // Restrict, so a customer row can only be deleted once no dependent row in those
            // tables points at it.
            modelBuilder.Entity("QualaNor.Core.DbModels.Customer", b =>
                {
                    b.Property<Guid>("ID")
                        .ValueGeneratedOnAdd();

                    b.Property<Guid?>("AddressId");

                    b.Property<string>("ContactName");

                    b.Property<DateTimeOffset>("DateCreated");

                    b.Property<DateTimeOffset?>("DateDeleted");

                    b.Property<Guid>("DomainId");

                    b.Property<string>("EmailAddress");

                    b.Property<bool>("IsDeleted");

                    b.Property<string>("Name");

                    b.Property<string>("Telephone");

                    b.HasKey("ID");

                    b.HasIndex("AddressId");

                    b.ToTable("Customers");
                });

            // DisplaySettings is the table this migration changes. Every entry here other than the
            // DisplayProperties column was already part of the model before Up ran.
            modelBuilder.Entity("QualaNor.Core.DbModels.DisplaySettings", b =>
                {
                    b.Property<Guid>("ID")
                        .ValueGeneratedOnAdd();

                    b.Property<Guid?>("CustomerId");

                    b.Property<DateTimeOffset>("DateCreated");

                    b.Property<DateTimeOffset?>("DateDeleted");

                    b.Property<Guid>("DomainId");

                    b.Property<string>("DoseRateUnit");

                    b.Property<string>("DoseUnit");

                    b.Property<Guid?>("FacilityId");

                    b.Property<bool>("IsAnonymousIssueEnabled");

                    b.Property<bool>("IsClientUserCreationEnabled");

                    b.Property<bool>("IsDeleted");

                    b.Property<bool>("IsDemoModeEnabled");

                    b.Property<bool>("IsInstrumentCreationDuringIssueEnabled");

                    b.Property<bool>("IsLightControlEnabled");

                    b.Property<bool>("IsLogScaleEnabled");

                    b.Property<bool>("IsMappingEnabled");

                    b.Property<bool>("IsPinEntryEnabled");

                    b.Property<bool>("IsShowUserNameEnabled");

                    b.Property<bool>("IsSparklineEnabled");

                    b.Property<bool>("IsTaskCreationDuringIssueEnabled");

                    b.Property<bool>("IsTelemetryForwardingEnabled");

                    b.Property<bool>("IsTransferTerminal");

                    b.Property<bool>("PlaySoundOnAlarm");

                    // SupervisorPin is an unbounded nullable string with no index, so the database
                    // places no rule on its format.
                    b.Property<string>("SupervisorPin");

                    // As with other TimeSpan columns, TelemetryTimeout maps to time and cannot
                    // exceed 24 hours.
                    b.Property<TimeSpan?>("TelemetryTimeout");

                    b.Property<string>("TemperatureUnit");

                    b.Property<Guid?>("TokenId");

                    // This is the column Up adds: the model property displayPropertiesJson maps to
                    // DisplayProperties. The property and column names must stay in step with the
                    // AddColumn call, or the model and the database disagree.
                    b.Property<string>("displayPropertiesJson")
                        .HasColumnName("DisplayProperties");

                    b.HasKey("ID");

                    b.HasIndex("CustomerId");

                    b.HasIndex("FacilityId");

                    b.HasIndex("TokenId");

                    b.ToTable("DisplaySettings");
                });

            // Events link to Customer, Facility, Sensor and EventTrigger through optional keys, so
            // an event may exist with none of them set.
            modelBuilder.Entity("QualaNor.Core.DbModels.Event", b =>
                {
                    b.Property<Guid>("ID")
                        .ValueGeneratedOnAdd();

                    b.Property<Guid?>("CustomerId");

                    b.Property<DateTimeOffset?>("DateClosed");

                    b.Property<DateTimeOffset>("DateCreated");

                    b.Property<DateTimeOffset?>("DateDeleted");

                    b.Property<string>("Description");

                    b.Property<Guid>("DomainId");

                    b.Property<Guid?>("FacilityId");

                    b.Property<bool>("IsDeleted");

                    // IsOpen and DateClosed are separate columns, so nothing in the schema forces
                    // DateClosed to be set when IsOpen is false.
                    b.Property<bool>("IsOpen");

                    b.Property<string>("Name");

                    b.Property<int>("Priority");

                    b.Property<Guid?>("SensorId");

                    b.Property<DateTimeOffset>("Timestamp");

                    b.Property<Guid?>("TriggerId");

                    // Latitude and Longitude are nullable doubles, mapped to SQL Server float; a
                    // row can lack a position entirely or have only one coordinate set.
                    b.Property<double?>("latitude")
                        .HasColumnName("Latitude");

                    b.Property<double?>("longitude")
                        .HasColumnName("Longitude");

                    b.HasKey("ID");

                    b.HasIndex("CustomerId");

                    b.HasIndex("FacilityId");

                    b.HasIndex("SensorId");

                    b.HasIndex("TriggerId");

                    b.ToTable("Events");
                });

            // EventTriggerCriterion is a hierarchy root too. AlarmFlag and Threshold criteria
            // share the EventTriggerCriteria table, told apart by EventTriggerCriterionType.
            modelBuilder.Entity("QualaNor.Core.DbModels.EventTriggers.EventTriggerCriterion", b =>
                {
                    b.Property<Guid>("ID")
                        .ValueGeneratedOnAdd();

                    b.Property<string>("EventTriggerCriterionType")
                        .IsRequired();

                    // EventTriggerId is required. The relationship declared later points at
                    // ThresholdEventTrigger, not at the abstract base.
                    b.Property<Guid>("EventTriggerId");

                    b.Property<string>("PropertyName");

                    b.HasKey("ID");

                    b.HasIndex("EventTriggerId");

                    b.ToTable("EventTriggerCriteria");

                    b.HasDiscriminator<string>("EventTriggerCriterionType").HasValue("EventTriggerCriterion");
                });

            // A Facility has an optional Customer; the customer side lists facilities through its
            // Facilities collection.
            modelBuilder.Entity("QualaNor.Core.DbModels.Facility", b =>
                {
                    b.Property<Guid>("ID")
                        .ValueGeneratedOnAdd();

                    b.Property<Guid?>("AddressId");

                    b.Property<string>("ContactName");

                    b.Property<Guid?>("CustomerId");

                    b.Property<DateTimeOffset>("DateCreated");

                    b.Property<DateTimeOffset?>("DateDeleted");

                    b.Property<Guid>("DomainId");

                    b.Property<string>("EmailAddress");

                    b.Property<bool>("IsDeleted");

                    b.Property<string>("Name");

                    b.Property<string>("Telephone");

                    b.HasKey("ID");

                    b.HasIndex("AddressId");

                    b.HasIndex("CustomerId");

                    b.ToTable("Facilities");
                });

            // IssueReturnRecord ties a sensor to an optional user, zone, activity and two optional
            // sensor results. Only SensorId is a required foreign key.
            modelBuilder.Entity("QualaNor.Core.DbModels.IssueReturnRecord", b =>
                {
                    b.Property<Guid>("ID")
                        .ValueGeneratedOnAdd();

                    b.Property<Guid?>("ActivityId");

                    // ApprovalBatchNo and ApprovalStatus are non-nullable ints, so rows not yet
                    // placed in a batch still hold a number, zero by default.
                    b.Property<int>("ApprovalBatchNo");

                    b.Property<int>("ApprovalStatus");

                    b.Property<Guid?>("CustomerId");

                    b.Property<DateTimeOffset>("DateCreated");

                    b.Property<DateTimeOffset?>("DateDeleted");

                    b.Property<DateTimeOffset>("DateIssued");

                    // DateReturned is nullable while DateIssued is not, so a row may have an issue
                    // time without a return time.
                    b.Property<DateTimeOffset?>("DateReturned");

                    b.Property<Guid>("DomainId");

                    b.Property<Guid?>("FacilityId");

                    b.Property<bool>("IsDeleted");

                    b.Property<bool>("IsManual");

                    b.Property<bool>("IsTransfer");

                    b.Property<Guid?>("IssueResultId");

                    b.Property<Guid?>("ReturnResultId");

                    b.Property<Guid>("SensorId");

                    b.Property<Guid?>("UserId");

                    b.Property<Guid?>("ZoneId");

                    b.HasKey("ID");

                    b.HasIndex("ActivityId");

                    b.HasIndex("CustomerId");

                    b.HasIndex("FacilityId");

                    b.HasIndex("IssueResultId");

                    b.HasIndex("ReturnResultId");

                    b.HasIndex("SensorId");

                    b.HasIndex("UserId");

                    b.HasIndex("ZoneId");

                    b.ToTable("issuereturn_Records");
                });

            // ScopedModule links a Module to an optional Customer and Facility; ModuleId is
            // required.
            modelBuilder.Entity("QualaNor.Core.DbModels.ScopedModule", b =>
                {
                    b.Property<Guid>("ID")
                        .ValueGeneratedOnAdd();

                    b.Property<Guid?>("CustomerId");

                    b.Property<DateTimeOffset>("DateCreated");

                    b.Property<DateTimeOffset?>("DateDeleted");

                    b.Property<Guid>("DomainId");

                    b.Property<Guid?>("FacilityId");

                    b.Property<bool>("IsDeleted");

                    b.Property<Guid>("ModuleId");

                    b.HasKey("ID");

                    b.HasIndex("CustomerId");

                    b.HasIndex("FacilityId");

                    b.HasIndex("ModuleId");

                    b.ToTable("ScopedModules");
                });

            // ScopedSensorSettings links a required SensorSettings row to an optional Customer and
            // Facility. Sensors point back at it through ScopedSensorSettingsId.
            modelBuilder.Entity("QualaNor.Core.DbModels.ScopedSensorSettings", b =>
                {
                    b.Property<Guid>("ID")
                        .ValueGeneratedOnAdd();

                    b.Property<Guid?>("CustomerId");

                    b.Property<DateTimeOffset>("DateCreated");

                    b.Property<DateTimeOffset?>("DateDeleted");

                    b.Property<Guid>("DomainId");

                    b.Property<Guid?>("FacilityId");

                    b.Property<bool>("IsDeleted");

                    b.Property<Guid>("SensorSettingsId");

                    b.HasKey("ID");

                    b.HasIndex("CustomerId");

                    b.HasIndex("FacilityId");

                    b.HasIndex("SensorSettingsId");

                    b.ToTable("ScopedSensorSettings");
                });

            // Sensor carries optional scope keys, a required SensorType, an optional shadow link
            // to an EventTrigger and an optional ScopedSensorSettings link.
            modelBuilder.Entity("QualaNor.Core.DbModels.Sensor", b =>
                {
                    b.Property<Guid>("ID")
                        .ValueGeneratedOnAdd();

                    // CalibrationDueDate and LastCalibratedDate use DateTime, not DateTimeOffset
                    // like the other dates here, so they are stored without a UTC offset.
                    b.Property<DateTime?>("CalibrationDueDate");

                    b.Property<Guid?>("CustomerId");

                    b.Property<DateTimeOffset>("DateCreated");

                    b.Property<DateTimeOffset?>("DateDeleted");

                    // DateDisabled is a non-nullable DateTimeOffset, so every sensor row holds a
                    // value even while the sensor is enabled, which matters for the unique index
                    // below.
                    b.Property<DateTimeOffset>("DateDisabled");

                    b.Property<Guid>("DomainId");

                    b.Property<Guid?>("EventTriggerID");

                    b.Property<Guid?>("FacilityId");

                    b.Property<TimeSpan>("IdleTimeout");

                    b.Property<bool>("IsDeleted");

                    b.Property<bool>("IsEnabled");

                    b.Property<bool>("IsStatic");

                    b.Property<DateTime?>("LastCalibratedDate");

                    b.Property<string>("Name");

                    b.Property<Guid?>("ScopedSensorSettingsId");

                    b.Property<Guid>("SensorTypeId");

                    b.Property<string>("SerialNo");

                    b.Property<bool>("SettingsInSync");

                    // The hexColor property is stored in the Color column, limited to nine
                    // characters; a seven-character value like #RRGGBB fits, and a ten-character
                    // string is rejected by the database.
                    b.Property<string>("hexColor")
                        .HasColumnName("Color")
                        .HasMaxLength(9);

                    b.Property<double?>("latitude")
                        .HasColumnName("Latitude");

                    b.Property<double?>("longitude")
                        .HasColumnName("Longitude");

                    b.HasKey("ID");

                    b.HasIndex("CustomerId");

                    b.HasIndex("EventTriggerID");

                    b.HasIndex("FacilityId");

                    b.HasIndex("ScopedSensorSettingsId");

                    b.HasIndex("SensorTypeId");

                    // SensorTypeId, SerialNo and DateDisabled must be unique together. For
                    // example, two sensors of one type with serial A1 can coexist only if their
                    // DateDisabled values differ; a second row with the same type, serial and
                    // DateDisabled fails on insert or update.
                    b.HasIndex("SensorTypeId", "SerialNo", "DateDisabled")
                        .IsUnique();

                    b.ToTable("Sensors");
                });

            // SensorReader requires both an AccessToken and a Zone. The zone side lists readers
            // through its SensorReaders collection.
            modelBuilder.Entity("QualaNor.Core.DbModels.SensorReader", b =>
                {
                    b.Property<Guid>("ID")
                        .ValueGeneratedOnAdd();

                    b.Property<Guid>("AccessTokenId");

                    b.Property<Guid?>("CustomerId");

                    b.Property<DateTimeOffset>("DateCreated");

                    b.Property<DateTimeOffset?>("DateDeleted");

                    b.Property<Guid>("DomainId");

                    b.Property<Guid?>("FacilityId");

                    b.Property<bool>("IsDeleted");

                    b.Property<string>("Name");

                    b.Property<string>("SerialNo");

                    b.Property<Guid>("ZoneId");

                    b.HasKey("ID");

                    b.HasIndex("AccessTokenId");

                    b.HasIndex("CustomerId");

                    b.HasIndex("FacilityId");

                    b.HasIndex("ZoneId");

                    b.ToTable("SensorReaders");
                });

            // User rows are scoped by optional Customer and Facility and carry Gender and
            // NotificationOption as non-nullable ints.
            modelBuilder.Entity("QualaNor.Core.DbModels.User", b =>
                {
                    b.Property<Guid>("ID")
                        .ValueGeneratedOnAdd();

                    b.Property<string>("CellPhoneNumber");

                    b.Property<Guid?>("CustomerId");

                    b.Property<DateTimeOffset>("DateCreated");

                    b.Property<DateTimeOffset?>("DateDeleted");

                    b.Property<DateTime?>("DoB");

                    b.Property<Guid>("DomainId");

                    b.Property<string>("EmailAddress");

                    b.Property<Guid?>("FacilityId");

                    b.Property<string>("FirstName");

                    b.Property<int>("Gender");

                    b.Property<bool>("IsDeleted");

                    b.Property<bool>("IsEnabled");

                    b.Property<string>("LastName");

                    b.Property<int>("NotificationOption");

                    // Pin is an unbounded nullable string with no index or uniqueness rule, so
                    // several users may hold the same value.
                    b.Property<string>("Pin");

                    b.Property<string>("UserNumber");

                    b.HasKey("ID");

                    b.HasIndex("CustomerId");

                    b.HasIndex("FacilityId");

                    b.ToTable("Users");
                });

            // Zones share the issuereturn_ table prefix with Activities and Records.
            modelBuilder.Entity("QualaNor.Core.DbModels.Zone", b =>
                {
                    b.Property<Guid>("ID")
                        .ValueGeneratedOnAdd();

                    b.Property<Guid?>("CustomerId");

                    b.Property<DateTimeOffset>("DateCreated");

                    b.Property<DateTimeOffset?>("DateDeleted");

                    b.Property<Guid>("DomainId");

                    b.Property<Guid?>("FacilityId");

                    b.Property<bool>("IsDeleted");

                    b.Property<string>("Name");

                    b.Property<double?>("latitude")
                        .HasColumnName("Latitude");

                    b.Property<double?>("longitude")
                        .HasColumnName("Longitude");

                    b.HasKey("ID");

                    b.HasIndex("CustomerId");

                    b.HasIndex("FacilityId");

                    b.ToTable("issuereturn_Zones");
                });

            // Module rows carry only a name and a type name, with no scope or soft-delete columns.
            modelBuilder.Entity("QualaNor.Modules.Module", b =>
                {
                    b.Property<Guid>("ID")
                        .ValueGeneratedOnAdd();

                    b.Property<string>("Name");

                    b.Property<string>("TypeName");

                    b.HasKey("ID");

                    b.ToTable("Modules");
                });

            // SensorResult is a hierarchy root whose only derived type here is EpdResult.
            // IssueReturnRecord references it twice, through IssueResultId and ReturnResultId.
            modelBuilder.Entity("QualaNor.SensorTypes.SensorResult", b =>
                {
                    b.Property<Guid>("ID")
                        .ValueGeneratedOnAdd();

                    b.Property<string>("SensorResultType")
                        .IsRequired();

                    b.Property<string>("SerialNo");

                    b.HasKey("ID");

                    b.ToTable("SensorResults");

                    b.HasDiscriminator<string>("SensorResultType").HasValue("SensorResult");
                });

            // AmendedById, NewResultsId and OldResultsId have no relationship configured in this
            // model, so the database holds them as plain Guid columns with no foreign key
            // constraints or indexes.
            modelBuilder.Entity("QualaNor.SensorTypes.SensorResultAmendment", b =>
                {
                    b.Property<Guid>("ID")
                        .ValueGeneratedOnAdd();

                    b.Property<Guid>("AmendedById");

                    // AmendmentDate is a DateTime, stored without an offset.
                    b.Property<DateTime>("AmendmentDate");

                    b.Property<string>("Description");

                    b.Property<Guid>("NewResultsId");

                    b.Property<Guid?>("OldResultsId");

                    b.HasKey("ID");

                    b.ToTable("SensorResultAmendments");
                });

            // SensorSettings is the root of a hierarchy holding Adr1500Settings and EpdSettings
            // rows in the SensorSettings table.
            modelBuilder.Entity("QualaNor.SensorTypes.SensorSettings", b =>
                {
                    b.Property<Guid>("ID")
                        .ValueGeneratedOnAdd();

                    b.Property<DateTimeOffset>("DateCreated");

                    b.Property<DateTimeOffset?>("DateDeleted");

                    b.Property<string>("GroupName");

                    b.Property<bool>("IsDeleted");

                    b.Property<string>("SensorSettingsType")
                        .IsRequired();

                    b.HasKey("ID");

                    b.ToTable("SensorSettings");

                    b.HasDiscriminator<string>("SensorSettingsType").HasValue("SensorSettings");
                });

            // SensorType is referenced by Activities, ActivityThresholds, EventTriggers and
            // Sensors, always with Restrict, so a type in use cannot be deleted.
            modelBuilder.Entity("QualaNor.SensorTypes.SensorType", b =>
                {
                    b.Property<Guid>("ID")
                        .ValueGeneratedOnAdd();

                    // The DisplayName property is stored in the FullName column.
                    b.Property<string>("DisplayName")
                        .HasColumnName("FullName");

                    b.Property<string>("MeasurementTypeName");

                    b.Property<string>("Name");

                    b.Property<string>("TypeName");

                    b.HasKey("ID");

                    b.ToTable("SensorTypes");
                });

            // HttpEndpoint adds its columns to the shared Endpoints table. In a
            // table-per-hierarchy mapping, columns for derived properties are nullable in the
            // database because other types' rows leave them empty.
            modelBuilder.Entity("QualaNor.Core.DbModels.Endpoints.HttpEndpoint", b =>
                {
                    b.HasBaseType("QualaNor.Core.DbModels.Abstract.Endpoint");

                    b.Property<string>("Template");

                    // The authenticationType property is stored in AuthenticationType as a
                    // nullable int.
                    b.Property<int?>("authenticationType")
                        .HasColumnName("AuthenticationType");

                    b.HasDiscriminator().HasValue("HttpEndpoint");
                });

            modelBuilder.Entity("QualaNor.Core.DbModels.Endpoints.TcpEndpoint", b =>
                {
                    b.HasBaseType("QualaNor.Core.DbModels.Abstract.Endpoint");

                    b.Property<string>("EncryptionKey");

                    // Port is a non-nullable int for TcpEndpoint, but the Endpoints column is
                    // nullable since HttpEndpoint rows leave it empty; EF Core enforces the value
                    // only for TcpEndpoint entities.
                    b.Property<int>("Port");

                    b.Property<int?>("encryptionType")
                        .HasColumnName("EncryptionType");

                    b.HasDiscriminator().HasValue("TcpEndpoint");
                });

            // SensorIdleEventTrigger adds a TimeSpan column, mapped to time and limited to under
            // 24 hours.
            modelBuilder.Entity("QualaNor.Core.DbModels.EventTriggers.SensorIdleEventTrigger", b =>
                {
                    b.HasBaseType("QualaNor.Core.DbModels.Abstract.EventTrigger");

                    b.Property<TimeSpan>("SensorIdleTimeout");

                    b.HasDiscriminator().HasValue("SensorIdleEventTrigger");
                });

            // ThresholdEventTrigger adds no columns; only its discriminator value sets it apart.
            // It owns the EventTriggerCriteria collection declared later.
            modelBuilder.Entity("QualaNor.Core.DbModels.EventTriggers.ThresholdEventTrigger", b =>
                {
                    b.HasBaseType("QualaNor.Core.DbModels.Abstract.EventTrigger");

                    b.HasDiscriminator().HasValue("ThresholdEventTrigger");
                });

            modelBuilder.Entity("QualaNor.Core.DbModels.NotificationTargets.EmailTarget", b =>
                {
                    b.HasBaseType("QualaNor.Core.DbModels.Abstract.NotificationTarget");

                    b.Property<string>("EmailAddress");

                    b.HasDiscriminator().HasValue("EmailTarget");
                });

            modelBuilder.Entity("QualaNor.Core.DbModels.NotificationTargets.GroupTarget", b =>
                {
                    b.HasBaseType("QualaNor.Core.DbModels.Abstract.NotificationTarget");

                    // UserGroupID has no relationship configured, so it is stored without a
                    // foreign key constraint.
                    b.Property<Guid>("UserGroupID");

                    b.HasDiscriminator().HasValue("GroupTarget");
                });

            modelBuilder.Entity("QualaNor.Core.DbModels.NotificationTargets.PersonTarget", b =>
                {
                    b.HasBaseType("QualaNor.Core.DbModels.Abstract.NotificationTarget");

                    // UserId is the foreign key for the PersonTarget relationship declared at the
                    // end, the only one here configured to cascade.
                    b.Property<Guid>("UserId");

                    b.HasIndex("UserId");

                    b.HasDiscriminator().HasValue("PersonTarget");
                });

            modelBuilder.Entity("QualaNor.Core.DbModels.NotificationTargets.SmsTarget", b =>
                {
                    b.HasBaseType("QualaNor.Core.DbModels.Abstract.NotificationTarget");

                    b.Property<string>("SmsNumber");

                    b.HasDiscriminator().HasValue("SmsTarget");
                });

            // DashboardViewSettings and IssueReturnTeamViewSettings both set the column name
            // SelectedZoneId explicitly, so both types share one column rather than EF Core giving
            // each a separate name in the ViewSettings table.
            modelBuilder.Entity("QualaNor.Core.DbModels.ViewSettings.DashboardViewSettings", b =>
                {
                    b.HasBaseType("QualaNor.Core.DbModels.Abstract.ViewSetting");

                    b.Property<Guid?>("SelectedZoneId")
                        .HasColumnName("SelectedZoneId");

                    b.HasDiscriminator().HasValue("DashboardViewSettings");
                });

            modelBuilder.Entity("QualaNor.Core.DbModels.ViewSettings.IssueReturnTeamViewSettings", b =>
                {
                    b.HasBaseType("QualaNor.Core.DbModels.Abstract.ViewSetting");

                    // These booleans belong only to IssueReturnTeamViewSettings; they are nullable
                    // in the table and stay NULL for other view setting types.
                    b.Property<bool>("IsAudibleAlarmEnabled");

                    b.Property<bool>("IsFlashOnAlarmEnabled");

                    b.Property<bool>("IsHideOnIdleEnabled");

                    b.Property<bool>("IsLogScaleEnabled");

                    b.Property<bool>("IsMaxValueMarkerVisible");

                    b.Property<bool>("IsValueVisible");

                    b.Property<Guid?>("SelectedZoneId")
                        .HasColumnName("SelectedZoneId");

                    b.HasDiscriminator().HasValue("IssueReturnTeamViewSettings");
                });

            modelBuilder.Entity("QualaNor.Core.DbModels.ViewSettings.IssueReturnWizardViewSettings", b =>
                {
                    b.HasBaseType("QualaNor.Core.DbModels.Abstract.ViewSetting");

                    // SelectedReaderId is an optional Guid with no relationship, so the reader it
                    // names is not enforced by the database.
                    b.Property<Guid?>("SelectedReaderId");

                    b.HasDiscriminator().HasValue("IssueReturnWizardViewSettings");
                });

            modelBuilder.Entity("QualaNor.Core.DbModels.ViewSettings.MapHomeViewSettings", b =>
                {
                    b.HasBaseType("QualaNor.Core.DbModels.Abstract.ViewSetting");

                    b.Property<bool>("IsAutoZoomEnabled");

                    b.Property<bool>("IsDataHistoryVisible");

                    b.Property<string>("SelectedMapId");

                    b.HasDiscriminator().HasValue("MapHomeViewSettings");
                });

            // AlarmFlagEventTriggerCriterion adds one boolean column to EventTriggerCriteria.
            modelBuilder.Entity("QualaNor.Core.DbModels.EventTriggers.AlarmFlagEventTriggerCriterion", b =>
                {
                    b.HasBaseType("QualaNor.Core.DbModels.EventTriggers.EventTriggerCriterion");

                    b.Property<bool>("AlarmValue");

                    b.HasDiscriminator().HasValue("AlarmFlagEventTriggerCriterion");
                });

            modelBuilder.Entity("QualaNor.Core.DbModels.EventTriggers.ThresholdEventTriggerCriterion", b =>
                {
                    b.HasBaseType("QualaNor.Core.DbModels.EventTriggers.EventTriggerCriterion");

                    // ComparisonType is stored as an int and ThresholdValue as a float; both are
                    // nullable in the shared table for alarm flag rows.
                    b.Property<int>("ComparisonType");

                    b.Property<double>("ThresholdValue");

                    b.HasDiscriminator().HasValue("ThresholdEventTriggerCriterion");
                });

            // EpdResult adds its many columns to the SensorResults table. Count columns are
            // nullable ints, while most others are non-nullable, and all become nullable at the
            // database level because base SensorResult rows leave them empty.
            modelBuilder.Entity("QualaNor.SensorTypes.Epd.EpdResult", b =>
                {
                    b.HasBaseType("QualaNor.SensorTypes.SensorResult");

                    b.Property<int?>("An1Counts");

                    b.Property<int?>("BcCounts");

                    b.Property<int>("EepromBadsectors");

                    b.Property<int>("EpdClock");

                    // EpdType is a nullable short, mapped to SQL Server smallint.
                    b.Property<short?>("EpdType");

                    b.Property<int?>("Fb2Counts");

                    b.Property<int?>("FbCounts");

                    b.Property<int?>("Fn2Counts");

                    b.Property<int>("FuncFlags");

                    b.Property<int?>("Hg2Counts");

                    b.Property<int?>("HgCounts");

                    b.Property<double>("Hp07Dose");

                    b.Property<double>("Hp07DoseAlarm");

                    b.Property<double>("Hp07PeakRate");

                    b.Property<DateTime>("Hp07PeakTime");

                    b.Property<double>("Hp07RateOffAlarm");

                    b.Property<double>("Hp07RateOnAlarm");

                    b.Property<double>("Hp07TotalDose");

                    b.Property<double>("Hp10Dose");

                    b.Property<double>("Hp10DoseAlarm");

                    b.Property<double>("Hp10PeakRate");

                    b.Property<DateTime>("Hp10PeakTime");

                    b.Property<double>("Hp10RateOffAlarm");

                    b.Property<double>("Hp10RateOffWarning");

                    b.Property<double>("Hp10RateOnAlarm");

                    b.Property<double>("Hp10RateOnWarning");

                    b.Property<double>("Hp10TotalDose");

                    b.Property<double>("HpGPlusHpNDoseAlarm");

                    b.Property<int>("HwVer");

                    b.Property<bool>("IsTelemetryEnabled");

                    b.Property<int>("IssueCount");

                    b.Property<int>("Knocks");

                    b.Property<int>("OffTime");

                    b.Property<int>("OtherAlarms");

                    b.Property<int>("QualityData");

                    b.Property<int>("RealTime");

                    b.Property<int>("Resets");

                    b.Property<int?>("Sg2Counts");

                    b.Property<int?>("Sg3Counts");

                    b.Property<int?>("SgCounts");

                    b.Property<int>("SwVer");

                    b.Property<string>("TaskId");

                    b.Property<string>("WearerId");

                    b.Property<string>("WearerName");

                    // The lower-case status properties are stored in capitalised columns
                    // AlarmStatus, ErrorStatus and OperatingStatus.
                    b.Property<int>("alarmStatus")
                        .HasColumnName("AlarmStatus");

                    b.Property<int>("errorStatus")
                        .HasColumnName("ErrorStatus");

                    b.Property<int>("operatingStatus")
                        .HasColumnName("OperatingStatus");

                    b.HasDiscriminator().HasValue("EpdResult");
                });

            // Adr1500Settings adds four columns to the SensorSettings table, NULL for rows of
            // other settings types.
            modelBuilder.Entity("QualaNor.SensorTypes.Adr1500.Adr1500Settings", b =>
                {
                    b.HasBaseType("QualaNor.SensorTypes.SensorSettings");

                    b.Property<double>("AlarmLevel");

                    b.Property<int>("AlarmType");

                    b.Property<double>("CalibrationFactor");

                    b.Property<bool>("RhCorrect");

                    b.HasDiscriminator().HasValue("Adr1500Settings");
                });

            // EpdSettings adds its own IsTelemetryEnabled column to SensorSettings; the EpdResult
            // column of the same name lives in SensorResults, so the two do not clash.
            modelBuilder.Entity("QualaNor.SensorTypes.Epd.EpdSettings", b =>
                {
                    b.HasBaseType("QualaNor.SensorTypes.SensorSettings");

                    b.Property<double>("Hp07Scalar");

                    b.Property<double>("Hp10DoseAlarmThreshold");

                    b.Property<double>("Hp10DoseRateAlarmThreshold");

                    b.Property<double>("Hp10DoseRateWarningThreshold");

                    b.Property<double>("HpGPlusHpNDoseAlarmThreshold");

                    b.Property<double>("HpNScalar");

                    b.Property<bool>("IsNeutronEpdOnly");

                    b.Property<bool>("IsTelemetryEnabled");

                    b.HasDiscriminator().HasValue("EpdSettings");
                });

            // Relationships start here, declared on the same entity names as above; EF Core merges
            // these calls into the earlier definitions. Restrict means deleting a Customer or
            // Facility still referenced by an endpoint fails with a foreign key error instead of
            // removing the endpoints.
            modelBuilder.Entity("QualaNor.Core.DbModels.Abstract.Endpoint", b =>
                {
                    b.HasOne("QualaNor.Core.DbModels.Customer", "Customer")
                        .WithMany()
                        .HasForeignKey("CustomerId")
                        .OnDelete(DeleteBehavior.Restrict);

                    b.HasOne("QualaNor.Core.DbModels.Facility", "Facility")
                        .WithMany()
                        .HasForeignKey("FacilityId")
                        .OnDelete(DeleteBehavior.Restrict);
                });

            // Customer and Facility expose triggers through their Triggers collections. Every
            // relationship on EventTrigger uses Restrict, so dependents must be removed or
            // reassigned first.
            modelBuilder.Entity("QualaNor.Core.DbModels.Abstract.EventTrigger", b =>
                {
                    b.HasOne("QualaNor.Core.DbModels.Customer", "Customer")
                        .WithMany("Triggers")
                        .HasForeignKey("CustomerId")
                        .OnDelete(DeleteBehavior.Restrict);

                    b.HasOne("QualaNor.Core.DbModels.Facility", "Facility")
                        .WithMany("Triggers")
                        .HasForeignKey("FacilityId")
                        .OnDelete(DeleteBehavior.Restrict);

                    b.HasOne("QualaNor.SensorTypes.SensorType", "SensorType")
                        .WithMany()
                        .HasForeignKey("SensorTypeId")
                        .OnDelete(DeleteBehavior.Restrict);
                });

            modelBuilder.Entity("QualaNor.Core.DbModels.Abstract.NotificationTarget", b =>
                {
                    b.HasOne("QualaNor.Core.DbModels.Customer", "Customer")
                        .WithMany()
                        .HasForeignKey("CustomerId")
                        .OnDelete(DeleteBehavior.Restrict);

                    // A trigger with notification targets cannot be deleted until those targets
                    // are deleted, because this required key uses Restrict.
                    b.HasOne("QualaNor.Core.DbModels.Abstract.EventTrigger", "EventTrigger")
                        .WithMany("NotificationTargets")
                        .HasForeignKey("EventTriggerId")
                        .OnDelete(DeleteBehavior.Restrict);

                    b.HasOne("QualaNor.Core.DbModels.Facility", "Facility")
                        .WithMany()
                        .HasForeignKey("FacilityId")
                        .OnDelete(DeleteBehavior.Restrict);
                });

            // Both keys are optional. Deleting a referenced token or user still fails while a view
            // setting points at it.
            modelBuilder.Entity("QualaNor.Core.DbModels.Abstract.ViewSetting", b =>
                {
                    b.HasOne("QualaNor.Core.DbModels.AccessToken", "Token")
                        .WithMany()
                        .HasForeignKey("TokenId")
                        .OnDelete(DeleteBehavior.Restrict);

                    b.HasOne("QualaNor.Core.DbModels.User", "User")
                        .WithMany()
                        .HasForeignKey("UserId")
                        .OnDelete(DeleteBehavior.Restrict);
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
                });

            // Activity links to scope, SensorType and Zone; the Zone side lists activities through
            // its Activities collection.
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

                    b.HasOne("QualaNor.SensorTypes.SensorType", "SensorType")
                        .WithMany()
                        .HasForeignKey("SensorTypeId")
                        .OnDelete(DeleteBehavior.Restrict);

                    b.HasOne("QualaNor.Core.DbModels.Zone", "Zone")
                        .WithMany("Activities")
                        .HasForeignKey("ZoneId")
                        .OnDelete(DeleteBehavior.Restrict);
                });

            modelBuilder.Entity("QualaNor.Core.DbModels.ActivityThreshold", b =>
                {
                    // ActivityId is required and restricted, so an activity's thresholds must be
                    // deleted before the activity itself.
                    b.HasOne("QualaNor.Core.DbModels.Activity", "Activity")
                        .WithMany("Thresholds")
                        .HasForeignKey("ActivityId")
                        .OnDelete(DeleteBehavior.Restrict);

                    b.HasOne("QualaNor.SensorTypes.SensorType", "SensorType")
                        .WithMany()
                        .HasForeignKey("SensorTypeId")
                        .OnDelete(DeleteBehavior.Restrict);
                });

            // Deleting an Address referenced by a Customer or Facility fails under Restrict.
            modelBuilder.Entity("QualaNor.Core.DbModels.Customer", b =>
                {
                    b.HasOne("QualaNor.Core.DbModels.Address", "Address")
                        .WithMany()
                        .HasForeignKey("AddressId")
                        .OnDelete(DeleteBehavior.Restrict);
                });

            // DisplaySettings links to Customer, Facility and AccessToken through optional keys;
            // the new DisplayProperties column takes part in none of them.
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
                });

            // Customer, Facility, Sensor and EventTrigger each expose their events through an
            // Events collection.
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

                    b.HasOne("QualaNor.Core.DbModels.Sensor", "Sensor")
                        .WithMany("Events")
                        .HasForeignKey("SensorId")
                        .OnDelete(DeleteBehavior.Restrict);

                    b.HasOne("QualaNor.Core.DbModels.Abstract.EventTrigger", "Trigger")
                        .WithMany("Events")
                        .HasForeignKey("TriggerId")
                        .OnDelete(DeleteBehavior.Restrict);
                });

            modelBuilder.Entity("QualaNor.Core.DbModels.EventTriggers.EventTriggerCriterion", b =>
                {
                    // The principal is ThresholdEventTrigger, not the EventTrigger base. The
                    // database constraint still targets the EventTriggers table, so only EF Core,
                    // not the schema, keeps criteria on threshold triggers.
                    b.HasOne("QualaNor.Core.DbModels.EventTriggers.ThresholdEventTrigger", "EventTrigger")
                        .WithMany("EventTriggerCriteria")
                        .HasForeignKey("EventTriggerId")
                        .OnDelete(DeleteBehavior.Restrict);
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
                });

            // IssueReturnRecord references SensorResult twice, through IssueResultId and
            // ReturnResultId. Two navigations keep the two links apart, and neither has an inverse
            // collection.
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

                    b.HasOne("QualaNor.SensorTypes.SensorResult", "IssueResult")
                        .WithMany()
                        .HasForeignKey("IssueResultId")
                        .OnDelete(DeleteBehavior.Restrict);

                    b.HasOne("QualaNor.SensorTypes.SensorResult", "ReturnResult")
                        .WithMany()
                        .HasForeignKey("ReturnResultId")
                        .OnDelete(DeleteBehavior.Restrict);

                    // SensorId is required, so a sensor with issue and return records cannot be
                    // deleted under Restrict.
                    b.HasOne("QualaNor.Core.DbModels.Sensor", "Sensor")
                        .WithMany()
                        .HasForeignKey("SensorId")
                        .OnDelete(DeleteBehavior.Restrict);

                    b.HasOne("QualaNor.Core.DbModels.User", "User")
                        .WithMany()
                        .HasForeignKey("UserId")
                        .OnDelete(DeleteBehavior.Restrict);

                    b.HasOne("QualaNor.Core.DbModels.Zone", "Zone")
                        .WithMany()
                        .HasForeignKey("ZoneId")
                        .OnDelete(DeleteBehavior.Restrict);
                });

            // ModuleId is required, so a Module used by any ScopedModule cannot be deleted.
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

                    b.HasOne("QualaNor.Modules.Module", "Module")
                        .WithMany()
                        .HasForeignKey("ModuleId")
                        .OnDelete(DeleteBehavior.Restrict);
                });

            // Deleting a SensorSettings row still referenced by ScopedSensorSettings fails under
            // Restrict.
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

                    b.HasOne("QualaNor.SensorTypes.SensorSettings", "SensorSettings")
                        .WithMany()
                        .HasForeignKey("SensorSettingsId")
                        .OnDelete(DeleteBehavior.Restrict);
                });

            modelBuilder.Entity("QualaNor.Core.DbModels.Sensor", b =>
                {
                    b.HasOne("QualaNor.Core.DbModels.Customer", "Customer")
                        .WithMany("Sensors")
                        .HasForeignKey("CustomerId")
                        .OnDelete(DeleteBehavior.Restrict);

                    // This relationship has no navigation on Sensor; only EventTrigger exposes the
                    // Sensors collection, and EventTriggerID acts as the foreign key.
                    b.HasOne("QualaNor.Core.DbModels.Abstract.EventTrigger")
                        .WithMany("Sensors")
                        .HasForeignKey("EventTriggerID")
                        .OnDelete(DeleteBehavior.Restrict);

                    b.HasOne("QualaNor.Core.DbModels.Facility", "Facility")
                        .WithMany("Sensors")
                        .HasForeignKey("FacilityId")
                        .OnDelete(DeleteBehavior.Restrict);

                    b.HasOne("QualaNor.Core.DbModels.ScopedSensorSettings", "ScopedSensorSettings")
                        .WithMany("Sensors")
                        .HasForeignKey("ScopedSensorSettingsId")
                        .OnDelete(DeleteBehavior.Restrict);

                    b.HasOne("QualaNor.SensorTypes.SensorType", "SensorType")
                        .WithMany()
                        .HasForeignKey("SensorTypeId")
                        .OnDelete(DeleteBehavior.Restrict);
                });

            // SensorReader requires an AccessToken and a Zone, both restricted, so neither can be
            // deleted while a reader references it.
            modelBuilder.Entity("QualaNor.Core.DbModels.SensorReader", b =>
                {
                    b.HasOne("QualaNor.Core.DbModels.AccessToken", "AccessToken")
                        .WithMany()
                        .HasForeignKey("AccessTokenId")
                        .OnDelete(DeleteBehavior.Restrict);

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
                        .OnDelete(DeleteBehavior.Restrict);
                });

            // Customer and Facility list users through their Users collections.
            modelBuilder.Entity("QualaNor.Core.DbModels.User", b =>
                {
                    b.HasOne("QualaNor.Core.DbModels.Customer", "Customer")
                        .WithMany("Users")
                        .HasForeignKey("CustomerId")
                        .OnDelete(DeleteBehavior.Restrict);

                    b.HasOne("QualaNor.Core.DbModels.Facility", "Facility")
                        .WithMany("Users")
                        .HasForeignKey("FacilityId")
                        .OnDelete(DeleteBehavior.Restrict);
                });

            // Zone's scope links are optional and restricted like those of the other scoped
            // tables.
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
                });

            // This is the only cascading relationship in the model: deleting a User deletes the
            // PersonTarget rows pointing at it. The delete still fails if restricted rows, such as
            // issue-return records or view settings, reference that user.
            modelBuilder.Entity("QualaNor.Core.DbModels.NotificationTargets.PersonTarget", b =>
                {
                    b.HasOne("QualaNor.Core.DbModels.User", "User")
                        .WithMany()
                        .HasForeignKey("UserId")
                        .OnDelete(DeleteBehavior.Cascade);
                });
#pragma warning restore 612, 618
        }
    }
}
