/*
 * Adds a required integer DoseProfileConfiguration column to the issuereturn_Activities table, and
 * records the whole CoreDbContext model as it stands once that column exists. Up and Down are the
 * two directions EF Core's migrator can run. Up adds the column with a default of 0 so that rows
 * already in the table receive a value. Down drops the column again, discarding whatever values
 * were stored in it. BuildTargetModel is never executed against the database; EF Core reads it as
 * the snapshot this migration leaves behind and compares the next model change against it. Inside
 * it, every entity is first declared with its columns, keys, indexes and inheritance, and a second
 * pass then wires up the foreign keys between them.
 */
using System;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Migrations;
using QualaNor.Core.Database;
using QualaNor.Core.DbModels;
using QualaNor.Core.DbModels.Abstract;
using QualaNor.Core.DbModels.EventTriggers;
using QualaNor.Core.DbModels.NotificationTargets;
using QualaNor.Authentication;
using QualaNor.Core.DbModels.ViewSettings;
using QualaNor.SensorTypes;
using QualaNor.SensorTypes.Adr1500;
using QualaNor.SensorTypes.Epd;
using QualaNor.Core.DbModels.Endpoints;
using QualaNor.SensorTypes.RadioactiveSource;
using Sylenix.Observable;

namespace QualaNor.Core.Migrations.SqlServer.CoreDb
{
    /// <summary>
    /// The DbContext attribute binds this migration to CoreDbContext, so the tooling only applies
    /// it when migrating that context. The Migration attribute supplies the identifier that EF Core
    /// sorts migrations by and writes to its history table once Up has run. If that identifier is
    /// changed after the migration has been applied, the database no longer recognises the
    /// migration as applied, and the migrator would try to run it again.
    /// </summary>
    [Microsoft.EntityFrameworkCore.Infrastructure.DbContext(typeof(CoreDbContext))]
    [Migration("20200228100301_AddActivityDoseProfileConfiguration")]
    public class AddActivityDoseProfileConfiguration : Migration
    {
        /// <summary>
        /// Runs when the database is migrated forward past this migration. It changes only this one
        /// column and creates or alters nothing else, even though BuildTargetModel below describes
        /// every table in the model.
        /// </summary>
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The column is NOT NULL, so SQL Server needs a default value to fill the rows already
            // present. With defaultValue 0, every existing activity reads back 0 after the
            // upgrade, and the default constraint also supplies 0 to any insert that leaves the
            // column out. The int type and the non-null setting must match the
            // DoseProfileConfiguration entry in the Activity block of BuildTargetModel; otherwise
            // the next model comparison reports a difference and scaffolds another change for this
            // column.
            migrationBuilder.AddColumn<int>(
                name: "DoseProfileConfiguration",
                table: "issuereturn_Activities",
                nullable: false,
                defaultValue: 0);
        }

        /// <summary>
        /// Reverts Up when the database is migrated back to the previous migration. It has to undo
        /// exactly what Up did, so that running Up and then Down leaves the schema as it was
        /// before.
        /// </summary>
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Dropping the column deletes every stored DoseProfileConfiguration value. Migrating
            // up again afterwards recreates the column with 0 in every row; the earlier values are
            // not restored.
            migrationBuilder.DropColumn(
                name: "DoseProfileConfiguration",
                table: "issuereturn_Activities");
        }

        /// <summary>
        /// Describes the full model after this migration, not only the changed column. EF Core uses
        /// it as the reference point when a new migration is scaffolded and when it checks for
        /// pending model changes, so a hand edit here changes what later migrations contain.
        /// Entities and related types are named by string rather than by CLR type. As a result, the
        /// snapshot does not depend on the entity classes still having these members.
        /// </summary>
        protected override void BuildTargetModel(ModelBuilder modelBuilder)
        {
            // Records the EF Core version whose conventions produced this model; the tools read
            // this annotation when they compare one model snapshot with another.
            modelBuilder
                .HasAnnotation("ProductVersion", "2.0.3-rtm-10026");

            // Root of the endpoint inheritance hierarchy. HttpEndpoint and TcpEndpoint, declared
            // further down, name it as their base type, and the EndpointType discriminator column
            // tells their rows apart from plain Endpoint rows.
            modelBuilder.Entity("QualaNor.Core.DbModels.Abstract.Endpoint", b =>
                {
                    // Guid key that EF Core fills in on insert when the entity still holds
                    // Guid.Empty. Every root entity in this snapshot declares its ID the same way;
                    // derived types inherit their key from their base type instead of declaring
                    // one.
                    b.Property<Guid>("ID")
                        .ValueGeneratedOnAdd();

                    // Nullable, so an endpoint may belong to no customer. The relationship in the
                    // second pass makes this column an optional foreign key to Customers;
                    // FacilityId below follows the same pattern toward Facilities.
                    b.Property<Guid?>("CustomerId");

                    b.Property<DateTimeOffset>("DateCreated");

                    b.Property<DateTimeOffset?>("DateDeleted");

                    // A required Guid with no relationship or index configured anywhere in this
                    // snapshot, so the database keeps it as a plain column with no foreign key
                    // checking its value.
                    b.Property<Guid>("DomainId");

                    // Discriminator column. It is required because EF Core reads it to decide
                    // which CLR type to build for each row, and a row holding a value that matches
                    // no type in the hierarchy cannot be materialised.
                    b.Property<string>("EndpointType")
                        .IsRequired();

                    b.Property<Guid?>("FacilityId");

                    b.Property<bool>("IsAutoCreateSensorsEnabled");

                    b.Property<bool>("IsDeleted");

                    b.Property<bool>("IsEnabled");

                    b.Property<string>("ProviderName");

                    // SensorType and SerialNo are plain string columns here, unlike the
                    // SensorTypeId foreign key used by Activity, Sensor and the triggers; no
                    // relationship ties an endpoint to the SensorTypes table.
                    b.Property<string>("SensorType");

                    b.Property<string>("SerialNo");

                    b.HasKey("ID");

                    // Indexes on the optional foreign key columns. EF Core creates an index for a
                    // foreign key by convention, and listing the index here keeps the snapshot in
                    // step with the database.
                    b.HasIndex("CustomerId");

                    b.HasIndex("FacilityId");

                    b.ToTable("Endpoints");

                    // Sets the discriminator value stored for rows that are plain Endpoint
                    // instances rather than one of the derived endpoint types.
                    b.HasDiscriminator<string>("EndpointType").HasValue("Endpoint");
                });

            // Root of the trigger hierarchy, with SensorIdleEventTrigger and ThresholdEventTrigger
            // as derived types. Events, notification targets and sensors all point back to
            // triggers through relationships configured in the second pass.
            modelBuilder.Entity("QualaNor.Core.DbModels.Abstract.EventTrigger", b =>
                {
                    b.Property<Guid>("ID")
                        .ValueGeneratedOnAdd();

                    // A nullable TimeSpan. The SQL Server provider stores TimeSpan as a time
                    // column, which only holds values from zero up to just under 24 hours; null
                    // means no timeout value is stored.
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

                    // Required Guid. The relationship in the second pass makes it a foreign key to
                    // SensorTypes, so every trigger must name an existing sensor type, and that
                    // sensor type cannot be deleted while the trigger refers to it.
                    b.Property<Guid>("SensorTypeId");

                    b.HasKey("ID");

                    b.HasIndex("CustomerId");

                    b.HasIndex("FacilityId");

                    b.HasIndex("SensorTypeId");

                    b.ToTable("EventTriggers");

                    b.HasDiscriminator<string>("EventTriggerType").HasValue("EventTrigger");
                });

            // Root of the notification target hierarchy. Its derived types EmailTarget,
            // GroupTarget, PersonTarget and SmsTarget each add one column. Because EventTriggerId
            // is non-nullable, every target belongs to exactly one event trigger.
            modelBuilder.Entity("QualaNor.Core.DbModels.Abstract.NotificationTarget", b =>
                {
                    b.Property<Guid>("ID")
                        .ValueGeneratedOnAdd();

                    b.Property<Guid?>("CustomerId");

                    b.Property<DateTimeOffset>("DateCreated");

                    b.Property<DateTimeOffset?>("DateDeleted");

                    b.Property<Guid>("DomainId");

                    // Required link to the owning trigger. Because the relationship uses Restrict,
                    // a trigger cannot be deleted while any notification target still refers to
                    // it; the targets have to be removed first.
                    b.Property<Guid>("EventTriggerId");

                    b.Property<Guid?>("FacilityId");

                    b.Property<bool>("IsDeleted");

                    b.Property<string>("NotificationTargetType")
                        .IsRequired();

                    b.Property<bool>("NotifyOnClose");

                    b.Property<bool>("NotifyOnCreate");

                    b.HasKey("ID");

                    b.HasIndex("CustomerId");

                    b.HasIndex("EventTriggerId");

                    b.HasIndex("FacilityId");

                    b.ToTable("NotificationTargets");

                    b.HasDiscriminator<string>("NotificationTargetType").HasValue("NotificationTarget");
                });

            // Root of the per-view settings hierarchy. Both owner columns are nullable, so a row
            // can be tied to an access token, to a user, to both or to neither; nothing in the
            // model requires exactly one owner.
            modelBuilder.Entity("QualaNor.Core.DbModels.Abstract.ViewSetting", b =>
                {
                    b.Property<Guid>("ID")
                        .ValueGeneratedOnAdd();

                    b.Property<DateTimeOffset>("DateCreated");

                    b.Property<DateTimeOffset?>("DateDeleted");

                    b.Property<bool>("IsDeleted");

                    b.Property<Guid?>("TokenId");

                    b.Property<Guid?>("UserId");

                    b.Property<string>("ViewSettingType")
                        .IsRequired();

                    b.HasKey("ID");

                    b.HasIndex("TokenId");

                    b.HasIndex("UserId");

                    b.ToTable("ViewSettings");

                    b.HasDiscriminator<string>("ViewSettingType").HasValue("ViewSetting");
                });

            // Access tokens are referenced by ViewSetting, DisplaySettings and SensorReader. Each
            // of those relationships uses Restrict, so a token row cannot be deleted while any of
            // those rows still points at it.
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

                    // Token, URL and SourceAddress are strings with no length limit and no index,
                    // so the database accepts any text in them and does not keep Token values
                    // unique.
                    b.Property<string>("Token");

                    b.Property<string>("URL");

                    b.HasKey("ID");

                    b.HasIndex("CustomerId");

                    b.HasIndex("FacilityId");

                    b.ToTable("AccessTokens");
                });

            // Activities are stored in the issuereturn_Activities table that Up alters. An
            // activity belongs to one required sensor type and may also belong to a zone. Its
            // thresholds and issue/return records point back to it through the relationships
            // configured in the second pass.
            modelBuilder.Entity("QualaNor.Core.DbModels.Activity", b =>
                {
                    b.Property<Guid>("ID")
                        .ValueGeneratedOnAdd();

                    b.Property<string>("ActivityCode");

                    b.Property<Guid?>("CustomerId");

                    b.Property<DateTimeOffset>("DateCreated");

                    b.Property<DateTimeOffset?>("DateDeleted");

                    b.Property<Guid>("DomainId");

                    // The column that Up adds, typed int here to match AddColumn<int>. Rows that
                    // existed before the upgrade hold 0, so any code that reads this value
                    // receives 0 for them.
                    b.Property<int>("DoseProfileConfiguration");

                    b.Property<DateTimeOffset?>("EndDate");

                    b.Property<Guid?>("FacilityId");

                    b.Property<bool>("IsDeleted");

                    b.Property<bool>("IsEnabled");

                    b.Property<string>("Name");

                    b.Property<Guid>("SensorTypeId");

                    b.Property<DateTimeOffset?>("StartDate");

                    b.Property<Guid?>("ZoneId");

                    b.HasKey("ID");

                    b.HasIndex("CustomerId");

                    b.HasIndex("FacilityId");

                    b.HasIndex("SensorTypeId");

                    b.HasIndex("ZoneId");

                    b.ToTable("issuereturn_Activities");
                });

            // Each threshold belongs to one activity, because ActivityId is required, and also
            // names a sensor type. Deleting an activity is refused while any of its thresholds
            // still exist.
            modelBuilder.Entity("QualaNor.Core.DbModels.ActivityThreshold", b =>
                {
                    b.Property<Guid>("ID")
                        .ValueGeneratedOnAdd();

                    b.Property<Guid>("ActivityId");

                    b.Property<string>("Name");

                    b.Property<string>("PropertyName");

                    b.Property<Guid>("SensorTypeId");

                    // The lowercase member thresholdValueJson is stored in the ThresholdValue
                    // column as an unbounded string. If the member is renamed without keeping
                    // HasColumnName, the next migration will rename or recreate the column.
                    b.Property<string>("thresholdValueJson")
                        .HasColumnName("ThresholdValue");

                    b.HasKey("ID");

                    b.HasIndex("ActivityId");

                    b.HasIndex("SensorTypeId");

                    b.ToTable("issuereturn_ActivityThresholds");
                });

            // Addresses are referenced by Customer and Facility through optional AddressId foreign
            // keys. Neither relationship declares an inverse collection, so an Address has no
            // navigation listing the customers or facilities that use it.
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

                    // Same pattern as thresholdValueJson: a lowercase member is mapped to a
                    // capitalised column name, so any raw SQL has to use Street.
                    b.Property<string>("street")
                        .HasColumnName("Street");

                    b.HasKey("ID");

                    b.ToTable("Addresses");
                });

            // Customers are the principal end of most CustomerId foreign keys in this model. The
            // collections named in WithMany (Triggers, Events, Facilities, Sensors and Users) are
            // the navigations Customer exposes; the other relationships to Customer have no
            // inverse collection.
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

            // Display units and feature flags, scoped by optional customer, facility and
            // access-token foreign keys. The unit columns are plain unbounded strings, so the
            // database does not restrict which unit names they hold.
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

                    b.Property<bool>("IsDeleted");

                    b.Property<bool>("IsMappingEnabled");

                    b.Property<bool>("IsPinEntryEnabled");

                    b.Property<string>("TemperatureUnit");

                    b.Property<Guid?>("TokenId");

                    b.HasKey("ID");

                    b.HasIndex("CustomerId");

                    b.HasIndex("FacilityId");

                    b.HasIndex("TokenId");

                    b.ToTable("DisplaySettings");
                });

            // Events carry optional links to the customer, facility, sensor and trigger they
            // relate to. Each of these links uses Restrict, so a sensor or trigger that still has
            // events cannot be deleted until those events are removed or their link is cleared.
            modelBuilder.Entity("QualaNor.Core.DbModels.Event", b =>
                {
                    b.Property<Guid>("ID")
                        .ValueGeneratedOnAdd();

                    b.Property<Guid?>("CustomerId");

                    // IsOpen and DateClosed are stored separately, and the database does not tie
                    // them together. As a result, nothing in the schema prevents a row from
                    // holding IsOpen true together with a DateClosed value.
                    b.Property<DateTimeOffset?>("DateClosed");

                    b.Property<DateTimeOffset>("DateCreated");

                    b.Property<DateTimeOffset?>("DateDeleted");

                    b.Property<string>("Description");

                    b.Property<Guid>("DomainId");

                    b.Property<Guid?>("FacilityId");

                    b.Property<bool>("IsDeleted");

                    b.Property<bool>("IsOpen");

                    b.Property<string>("Name");

                    b.Property<int>("Priority");

                    b.Property<Guid?>("SensorId");

                    b.Property<DateTimeOffset>("Timestamp");

                    b.Property<Guid?>("TriggerId");

                    // Nullable doubles, stored as float on SQL Server, mapped from lowercase
                    // members to capitalised column names; null means no coordinate is stored.
                    // Sensor and Zone use the same pair of column names.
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

            // Root of the criterion hierarchy, with AlarmFlagEventTriggerCriterion and
            // ThresholdEventTriggerCriterion as derived types. In the model, its relationship
            // targets ThresholdEventTrigger rather than the abstract EventTrigger, so only
            // threshold triggers expose an EventTriggerCriteria collection.
            modelBuilder.Entity("QualaNor.Core.DbModels.EventTriggers.EventTriggerCriterion", b =>
                {
                    b.Property<Guid>("ID")
                        .ValueGeneratedOnAdd();

                    b.Property<string>("EventTriggerCriterionType")
                        .IsRequired();

                    b.Property<Guid>("EventTriggerId");

                    b.Property<string>("PropertyName");

                    b.HasKey("ID");

                    b.HasIndex("EventTriggerId");

                    b.ToTable("EventTriggerCriteria");

                    b.HasDiscriminator<string>("EventTriggerCriterionType").HasValue("EventTriggerCriterion");
                });

            // Facilities optionally belong to a customer and an address, and Customer.Facilities
            // is the inverse collection. Most other entities carry CustomerId and FacilityId as
            // two independent columns. The database therefore does not check that a row's facility
            // belongs to the same customer as the row.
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

            // One issue/return entry for a sensor. SensorId is required, while the activity, user,
            // zone and both result links are optional. IssueResultId and ReturnResultId both point
            // to SensorResults; the separate IssueResult and ReturnResult navigations are what let
            // EF Core tell these two relationships apart, and deleting a result that either column
            // still references is refused.
            modelBuilder.Entity("QualaNor.Core.DbModels.IssueReturnRecord", b =>
                {
                    b.Property<Guid>("ID")
                        .ValueGeneratedOnAdd();

                    b.Property<Guid?>("ActivityId");

                    // ApprovalBatchNo and ApprovalStatus are plain required int columns with no
                    // index, and the database does not check which values they hold.
                    b.Property<int>("ApprovalBatchNo");

                    b.Property<int>("ApprovalStatus");

                    b.Property<Guid?>("CustomerId");

                    b.Property<DateTimeOffset>("DateCreated");

                    b.Property<DateTimeOffset?>("DateDeleted");

                    b.Property<DateTimeOffset>("DateIssued");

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

            // Links a Module to an optional customer and facility. ModuleId is required and uses
            // Restrict, so a module cannot be deleted while any ScopedModule row refers to it.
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

            // Links one SensorSettings row to an optional customer and facility. Sensors point at
            // this row through Sensor.ScopedSensorSettingsId, and WithMany("Sensors") lets several
            // sensors share the same scoped settings.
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

            // Sensors are the most connected entity in the model. Each sensor belongs to a
            // required sensor type and may also belong to a customer, a facility, a scoped
            // settings row and a trigger. Events and issue/return records in turn refer to
            // sensors.
            modelBuilder.Entity("QualaNor.Core.DbModels.Sensor", b =>
                {
                    b.Property<Guid>("ID")
                        .ValueGeneratedOnAdd();

                    // CalibrationDueDate and LastCalibratedDate are DateTime rather than
                    // DateTimeOffset, so they are stored as datetime2 without an offset, unlike
                    // the DateCreated and DateDeleted columns.
                    b.Property<DateTime?>("CalibrationDueDate");

                    b.Property<Guid?>("CustomerId");

                    b.Property<DateTimeOffset>("DateCreated");

                    b.Property<DateTimeOffset?>("DateDeleted");

                    // Non-nullable and part of the unique index below, so every sensor row,
                    // enabled or not, must carry a DateDisabled value. That value decides whether
                    // a second row with the same type and serial number can be added.
                    b.Property<DateTimeOffset>("DateDisabled");

                    b.Property<Guid>("DomainId");

                    // Spelled with a capital ID. The relationship in the second pass gives this
                    // foreign key no navigation on Sensor; the only navigation is the Sensors
                    // collection on EventTrigger.
                    b.Property<Guid?>("EventTriggerID");

                    b.Property<Guid?>("FacilityId");

                    // Required TimeSpan, stored as a SQL Server time column, so it is limited to
                    // values below 24 hours just like AutoCloseTimeout.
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

                    // The member hexColor is stored in a Color column limited to 9 characters. On
                    // SQL Server, saving a longer string fails with a truncation error raised by
                    // the database.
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

                    // Composite unique index: two sensors may share a sensor type and serial
                    // number only if their DateDisabled values differ. For example, inserting a
                    // second row with the same SensorTypeId, SerialNo and DateDisabled as an
                    // existing row is rejected. If the first row is given a different
                    // DateDisabled, the second row can be added.
                    b.HasIndex("SensorTypeId", "SerialNo", "DateDisabled")
                        .IsUnique();

                    b.ToTable("Sensors");
                });

            // A reader belongs to a required zone and a required access token. Both relationships
            // use Restrict, so neither the zone nor the token can be deleted while a reader refers
            // to it; Zone.SensorReaders is the inverse collection.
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

            // Users are referenced by ViewSetting, IssueReturnRecord and PersonTarget. Deleting a
            // user is refused while view settings or records point at it. PersonTarget rows
            // pointing at the user are deleted along with it instead.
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

                    // Gender and NotificationOption are required int columns, and the database
                    // does not check which integer values they hold.
                    b.Property<int>("Gender");

                    b.Property<bool>("IsDeleted");

                    b.Property<bool>("IsEnabled");

                    b.Property<string>("LastName");

                    b.Property<int>("NotificationOption");

                    b.Property<string>("Pin");

                    b.Property<string>("UserNumber");

                    b.HasKey("ID");

                    b.HasIndex("CustomerId");

                    b.HasIndex("FacilityId");

                    b.ToTable("Users");
                });

            // Zones are stored in the issuereturn_Zones table and are referenced by activities,
            // issue/return records and sensor readers. Each of those relationships uses Restrict,
            // so a zone that is still in use cannot be deleted.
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

            // Modules have no customer or facility columns of their own; they are given a scope
            // through ScopedModule rows that point at them.
            modelBuilder.Entity("QualaNor.Modules.Module", b =>
                {
                    b.Property<Guid>("ID")
                        .ValueGeneratedOnAdd();

                    b.Property<string>("Name");

                    b.Property<string>("TypeName");

                    b.HasKey("ID");

                    b.ToTable("Modules");
                });

            // Root of the result hierarchy. EpdResult is its only derived type in this model and
            // adds the device-specific columns. IssueReturnRecord refers to results through two
            // optional foreign keys.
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

            // NewResultsId, OldResultsId and AmendedById are plain Guid columns. No relationship
            // or index is configured for them, so the database does not check that they name
            // existing rows.
            modelBuilder.Entity("QualaNor.SensorTypes.SensorResultAmendment", b =>
                {
                    b.Property<Guid>("ID")
                        .ValueGeneratedOnAdd();

                    b.Property<Guid>("AmendedById");

                    b.Property<DateTime>("AmendmentDate");

                    b.Property<string>("Description");

                    b.Property<Guid>("NewResultsId");

                    b.Property<Guid?>("OldResultsId");

                    b.HasKey("ID");

                    b.ToTable("SensorResultAmendments");
                });

            // Root of the settings hierarchy, with Adr1500Settings and EpdSettings as derived
            // types. A settings row carries no scope of its own; ScopedSensorSettings attaches it
            // to a customer and facility.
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

            modelBuilder.Entity("QualaNor.SensorTypes.SensorType", b =>
                {
                    b.Property<Guid>("ID")
                        .ValueGeneratedOnAdd();

                    // DisplayName is stored in a column named FullName. LINQ queries use
                    // DisplayName, while raw SQL has to use FullName.
                    b.Property<string>("DisplayName")
                        .HasColumnName("FullName");

                    b.Property<string>("MeasurementTypeName");

                    b.Property<string>("Name");

                    b.Property<string>("TypeName");

                    b.HasKey("ID");

                    b.ToTable("SensorTypes");
                });

            // HasBaseType places HttpEndpoint in the Endpoint hierarchy, so it inherits the ID key
            // and every base property and declares only its own. HasDiscriminator().HasValue marks
            // its rows with HttpEndpoint in EndpointType.
            modelBuilder.Entity("QualaNor.Core.DbModels.Endpoints.HttpEndpoint", b =>
                {
                    b.HasBaseType("QualaNor.Core.DbModels.Abstract.Endpoint");

                    b.Property<string>("Template");

                    // A nullable int read from the lowercase member authenticationType and stored
                    // in the AuthenticationType column. The database does not check which integer
                    // values it holds.
                    b.Property<int?>("authenticationType")
                        .HasColumnName("AuthenticationType");

                    b.ToTable("HttpEndpoint");

                    b.HasDiscriminator().HasValue("HttpEndpoint");
                });

            // Same pattern as HttpEndpoint: it adds Port, EncryptionKey and the encryptionType
            // member, the last stored in the EncryptionType column, and its rows carry TcpEndpoint
            // as the discriminator value.
            modelBuilder.Entity("QualaNor.Core.DbModels.Endpoints.TcpEndpoint", b =>
                {
                    b.HasBaseType("QualaNor.Core.DbModels.Abstract.Endpoint");

                    b.Property<string>("EncryptionKey");

                    b.Property<int>("Port");

                    b.Property<int?>("encryptionType")
                        .HasColumnName("EncryptionType");

                    b.ToTable("TcpEndpoint");

                    b.HasDiscriminator().HasValue("TcpEndpoint");
                });

            // Idle triggers add a required SensorIdleTimeout. It is a TimeSpan stored in a time
            // column, so it shares the under-24-hour range of the other TimeSpan columns.
            modelBuilder.Entity("QualaNor.Core.DbModels.EventTriggers.SensorIdleEventTrigger", b =>
                {
                    b.HasBaseType("QualaNor.Core.DbModels.Abstract.EventTrigger");

                    b.Property<TimeSpan>("SensorIdleTimeout");

                    b.ToTable("SensorIdleEventTrigger");

                    b.HasDiscriminator().HasValue("SensorIdleEventTrigger");
                });

            // Adds no columns of its own. It appears in the model as its own type because
            // EventTriggerCriterion's relationship names it as the principal that owns the
            // criteria.
            modelBuilder.Entity("QualaNor.Core.DbModels.EventTriggers.ThresholdEventTrigger", b =>
                {
                    b.HasBaseType("QualaNor.Core.DbModels.Abstract.EventTrigger");

                    b.ToTable("ThresholdEventTrigger");

                    b.HasDiscriminator().HasValue("ThresholdEventTrigger");
                });

            modelBuilder.Entity("QualaNor.Core.DbModels.NotificationTargets.EmailTarget", b =>
                {
                    b.HasBaseType("QualaNor.Core.DbModels.Abstract.NotificationTarget");

                    b.Property<string>("EmailAddress");

                    b.ToTable("EmailTarget");

                    b.HasDiscriminator().HasValue("EmailTarget");
                });

            // UserGroupID is a required Guid with no relationship or index configured, so the
            // database does not check it against any table.
            modelBuilder.Entity("QualaNor.Core.DbModels.NotificationTargets.GroupTarget", b =>
                {
                    b.HasBaseType("QualaNor.Core.DbModels.Abstract.NotificationTarget");

                    b.Property<Guid>("UserGroupID");

                    b.ToTable("GroupTarget");

                    b.HasDiscriminator().HasValue("GroupTarget");
                });

            // PersonTarget is the only derived type that declares its own index; UserId is indexed
            // because it is the foreign key for the cascading relationship at the end of the
            // second pass.
            modelBuilder.Entity("QualaNor.Core.DbModels.NotificationTargets.PersonTarget", b =>
                {
                    b.HasBaseType("QualaNor.Core.DbModels.Abstract.NotificationTarget");

                    b.Property<Guid>("UserId");

                    b.HasIndex("UserId");

                    b.ToTable("PersonTarget");

                    b.HasDiscriminator().HasValue("PersonTarget");
                });

            modelBuilder.Entity("QualaNor.Core.DbModels.NotificationTargets.SmsTarget", b =>
                {
                    b.HasBaseType("QualaNor.Core.DbModels.Abstract.NotificationTarget");

                    b.Property<string>("SmsNumber");

                    b.ToTable("SmsTarget");

                    b.HasDiscriminator().HasValue("SmsTarget");
                });

            // SelectedZoneId is given an explicit column name here and again in
            // IssueReturnTeamViewSettings, so both derived types map this property to a column
            // named SelectedZoneId. Neither declaration adds a foreign key to Zones.
            modelBuilder.Entity("QualaNor.Core.DbModels.ViewSettings.DashboardViewSettings", b =>
                {
                    b.HasBaseType("QualaNor.Core.DbModels.Abstract.ViewSetting");

                    b.Property<Guid?>("SelectedZoneId")
                        .HasColumnName("SelectedZoneId");

                    b.ToTable("DashboardViewSettings");

                    b.HasDiscriminator().HasValue("DashboardViewSettings");
                });

            modelBuilder.Entity("QualaNor.Core.DbModels.ViewSettings.IssueReturnTeamViewSettings", b =>
                {
                    b.HasBaseType("QualaNor.Core.DbModels.Abstract.ViewSetting");

                    b.Property<bool>("IsAudibleAlarmEnabled");

                    b.Property<bool>("IsFlashOnAlarmEnabled");

                    b.Property<bool>("IsHideOnIdleEnabled");

                    b.Property<bool>("IsLogScaleEnabled");

                    b.Property<bool>("IsMaxValueMarkerVisible");

                    b.Property<bool>("IsValueVisible");

                    b.Property<Guid?>("SelectedZoneId")
                        .HasColumnName("SelectedZoneId");

                    b.ToTable("IssueReturnTeamViewSettings");

                    b.HasDiscriminator().HasValue("IssueReturnTeamViewSettings");
                });

            // SelectedReaderId is a nullable Guid with no relationship to SensorReaders
            // configured, so the database does not check that it names an existing reader.
            modelBuilder.Entity("QualaNor.Core.DbModels.ViewSettings.IssueReturnWizardViewSettings", b =>
                {
                    b.HasBaseType("QualaNor.Core.DbModels.Abstract.ViewSetting");

                    b.Property<Guid?>("SelectedReaderId");

                    b.ToTable("IssueReturnWizardViewSettings");

                    b.HasDiscriminator().HasValue("IssueReturnWizardViewSettings");
                });

            modelBuilder.Entity("QualaNor.Core.DbModels.ViewSettings.MapHomeViewSettings", b =>
                {
                    b.HasBaseType("QualaNor.Core.DbModels.Abstract.ViewSetting");

                    b.Property<bool>("IsAutoZoomEnabled");

                    b.Property<bool>("IsDataHistoryVisible");

                    b.Property<string>("SelectedMapId");

                    b.ToTable("MapHomeViewSettings");

                    b.HasDiscriminator().HasValue("MapHomeViewSettings");
                });

            modelBuilder.Entity("QualaNor.Core.DbModels.EventTriggers.AlarmFlagEventTriggerCriterion", b =>
                {
                    b.HasBaseType("QualaNor.Core.DbModels.EventTriggers.EventTriggerCriterion");

                    b.Property<bool>("AlarmValue");

                    b.ToTable("AlarmFlagEventTriggerCriterion");

                    b.HasDiscriminator().HasValue("AlarmFlagEventTriggerCriterion");
                });

            // ComparisonType is a required int, and the database does not check which values it
            // holds. ThresholdValue is a required double stored as float.
            modelBuilder.Entity("QualaNor.Core.DbModels.EventTriggers.ThresholdEventTriggerCriterion", b =>
                {
                    b.HasBaseType("QualaNor.Core.DbModels.EventTriggers.EventTriggerCriterion");

                    b.Property<int>("ComparisonType");

                    b.Property<double>("ThresholdValue");

                    b.ToTable("ThresholdEventTriggerCriterion");

                    b.HasDiscriminator().HasValue("ThresholdEventTriggerCriterion");
                });

            // The widest type in the model: each device reading gets its own column. SQL Server
            // has no unsigned integer types, so the provider stores the uint members AlarmStatus,
            // ErrorStatus and OperatingStatus as bigint, which holds the full uint range. The
            // short? EpdType is stored as a nullable smallint.
            modelBuilder.Entity("QualaNor.SensorTypes.Epd.EpdResult", b =>
                {
                    b.HasBaseType("QualaNor.SensorTypes.SensorResult");

                    b.Property<uint>("AlarmStatus");

                    // The counter columns ending in Counts are nullable ints, so a missing count
                    // is stored as null rather than 0. The other int columns in this type are
                    // required.
                    b.Property<int?>("An1Counts");

                    b.Property<int?>("BcCounts");

                    b.Property<int>("EepromBadsectors");

                    b.Property<int>("EpdClock");

                    b.Property<short?>("EpdType");

                    b.Property<uint>("ErrorStatus");

                    b.Property<int?>("Fb2Counts");

                    b.Property<int?>("FbCounts");

                    b.Property<int?>("Fn2Counts");

                    b.Property<int>("FuncFlags");

                    b.Property<int?>("Hg2Counts");

                    b.Property<int?>("HgCounts");

                    b.Property<double>("Hp07Dose");

                    b.Property<double>("Hp07DoseAlarm");

                    b.Property<double>("Hp07PeakRate");

                    // The peak-time columns are DateTime rather than DateTimeOffset, so they are
                    // stored without an offset.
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

                    b.Property<uint>("OperatingStatus");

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

                    b.ToTable("EpdResult");

                    b.HasDiscriminator().HasValue("EpdResult");
                });

            // Adr1500Settings and EpdSettings each extend SensorSettings with their own required
            // columns and carry their type name as the SensorSettingsType discriminator value.
            modelBuilder.Entity("QualaNor.SensorTypes.Adr1500.Adr1500Settings", b =>
                {
                    b.HasBaseType("QualaNor.SensorTypes.SensorSettings");

                    b.Property<double>("AlarmLevel");

                    b.Property<int>("AlarmType");

                    b.Property<double>("CalibrationFactor");

                    b.Property<bool>("RhCorrect");

                    b.ToTable("Adr1500Settings");

                    b.HasDiscriminator().HasValue("Adr1500Settings");
                });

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

                    b.ToTable("EpdSettings");

                    b.HasDiscriminator().HasValue("EpdSettings");
                });

            // Second pass over the same entities, configuring only relationships from here on.
            // Calling Entity again with the same name extends the type declared above instead of
            // creating a new one. Because every foreign key comes after all types have been
            // declared, each HasOne target is already known when it is referenced.
            modelBuilder.Entity("QualaNor.Core.DbModels.Abstract.Endpoint", b =>
                {
                    // Restrict makes the database refuse to delete a customer while an endpoint
                    // still refers to it, rather than deleting the endpoint or clearing its
                    // CustomerId. Every relationship in this snapshot uses this delete rule except
                    // PersonTarget to User.
                    b.HasOne("QualaNor.Core.DbModels.Customer", "Customer")
                        .WithMany()
                        .HasForeignKey("CustomerId")
                        .OnDelete(DeleteBehavior.Restrict);

                    b.HasOne("QualaNor.Core.DbModels.Facility", "Facility")
                        .WithMany()
                        .HasForeignKey("FacilityId")
                        .OnDelete(DeleteBehavior.Restrict);
                });

            modelBuilder.Entity("QualaNor.Core.DbModels.Abstract.EventTrigger", b =>
                {
                    // WithMany("Triggers") names the collection on Customer that holds these
                    // triggers; Facility exposes a collection with the same name through the
                    // relationship that follows.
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

                    // A required relationship whose inverse is EventTrigger.NotificationTargets.
                    // Targets have to be removed before their trigger can be deleted.
                    b.HasOne("QualaNor.Core.DbModels.Abstract.EventTrigger", "EventTrigger")
                        .WithMany("NotificationTargets")
                        .HasForeignKey("EventTriggerId")
                        .OnDelete(DeleteBehavior.Restrict);

                    b.HasOne("QualaNor.Core.DbModels.Facility", "Facility")
                        .WithMany()
                        .HasForeignKey("FacilityId")
                        .OnDelete(DeleteBehavior.Restrict);
                });

            modelBuilder.Entity("QualaNor.Core.DbModels.Abstract.ViewSetting", b =>
                {
                    // Both owners are optional. Deleting a token or a user is refused while any
                    // view setting still points at it.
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

                    // Zone.Activities is the inverse collection. Because ZoneId is nullable, an
                    // activity can exist with no zone.
                    b.HasOne("QualaNor.Core.DbModels.Zone", "Zone")
                        .WithMany("Activities")
                        .HasForeignKey("ZoneId")
                        .OnDelete(DeleteBehavior.Restrict);
                });

            modelBuilder.Entity("QualaNor.Core.DbModels.ActivityThreshold", b =>
                {
                    // Required link whose inverse is Activity.Thresholds. Deleting an activity is
                    // refused until its thresholds are removed.
                    b.HasOne("QualaNor.Core.DbModels.Activity", "Activity")
                        .WithMany("Thresholds")
                        .HasForeignKey("ActivityId")
                        .OnDelete(DeleteBehavior.Restrict);

                    b.HasOne("QualaNor.SensorTypes.SensorType", "SensorType")
                        .WithMany()
                        .HasForeignKey("SensorTypeId")
                        .OnDelete(DeleteBehavior.Restrict);
                });

            modelBuilder.Entity("QualaNor.Core.DbModels.Customer", b =>
                {
                    b.HasOne("QualaNor.Core.DbModels.Address", "Address")
                        .WithMany()
                        .HasForeignKey("AddressId")
                        .OnDelete(DeleteBehavior.Restrict);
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
                    // The principal is ThresholdEventTrigger, and its EventTriggerCriteria
                    // collection is the inverse; the required EventTriggerId means every criterion
                    // must have a threshold trigger.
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

            modelBuilder.Entity("QualaNor.Core.DbModels.IssueReturnRecord", b =>
                {
                    // Activity.Records is the inverse collection. Because ActivityId is nullable,
                    // a record can exist with no activity.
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

                    // Two relationships from one entity to the same SensorResult type. Each has
                    // its own foreign key column and navigation name, and neither has an inverse
                    // collection on SensorResult.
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

                    b.HasOne("QualaNor.Core.DbModels.User", "User")
                        .WithMany()
                        .HasForeignKey("UserId")
                        .OnDelete(DeleteBehavior.Restrict);

                    b.HasOne("QualaNor.Core.DbModels.Zone", "Zone")
                        .WithMany()
                        .HasForeignKey("ZoneId")
                        .OnDelete(DeleteBehavior.Restrict);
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

                    b.HasOne("QualaNor.Modules.Module", "Module")
                        .WithMany()
                        .HasForeignKey("ModuleId")
                        .OnDelete(DeleteBehavior.Restrict);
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

                    // HasOne is called without a navigation name because Sensor has no property
                    // for its trigger; EventTrigger.Sensors is the only way to navigate this
                    // relationship.
                    b.HasOne("QualaNor.Core.DbModels.Abstract.EventTrigger")
                        .WithMany("Sensors")
                        .HasForeignKey("EventTriggerID")
                        .OnDelete(DeleteBehavior.Restrict);

                    b.HasOne("QualaNor.Core.DbModels.Facility", "Facility")
                        .WithMany("Sensors")
                        .HasForeignKey("FacilityId")
                        .OnDelete(DeleteBehavior.Restrict);

                    // ScopedSensorSettings.Sensors is the inverse collection. Deleting a scoped
                    // settings row is refused while any sensor still uses it.
                    b.HasOne("QualaNor.Core.DbModels.ScopedSensorSettings", "ScopedSensorSettings")
                        .WithMany("Sensors")
                        .HasForeignKey("ScopedSensorSettingsId")
                        .OnDelete(DeleteBehavior.Restrict);

                    b.HasOne("QualaNor.SensorTypes.SensorType", "SensorType")
                        .WithMany()
                        .HasForeignKey("SensorTypeId")
                        .OnDelete(DeleteBehavior.Restrict);
                });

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

                    // ZoneId on SensorReader is non-nullable, so this is a required relationship;
                    // Zone.SensorReaders lists a zone's readers.
                    b.HasOne("QualaNor.Core.DbModels.Zone", "Zone")
                        .WithMany("SensorReaders")
                        .HasForeignKey("ZoneId")
                        .OnDelete(DeleteBehavior.Restrict);
                });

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

            modelBuilder.Entity("QualaNor.Core.DbModels.NotificationTargets.PersonTarget", b =>
                {
                    // The one cascading relationship: deleting a User also deletes every
                    // PersonTarget whose UserId points at that user. If the user is also
                    // referenced by view settings or issue/return records, those Restrict
                    // relationships still block the delete, and it fails as a whole.
                    b.HasOne("QualaNor.Core.DbModels.User", "User")
                        .WithMany()
                        .HasForeignKey("UserId")
                        .OnDelete(DeleteBehavior.Cascade);
                });
        }
    }
}
