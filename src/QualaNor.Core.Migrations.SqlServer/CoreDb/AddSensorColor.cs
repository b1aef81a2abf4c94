/*
 * Adds a nullable Color column, at most 9 characters long, to the Sensors table, and drops it
 * again on rollback. Up and Down are exact inverses of each other. BuildTargetModel describes the
 * whole database model as it stands once Up has run, not just the one change. It builds that model
 * in two passes. The first pass gives every entity type its properties, key, indexes, table and
 * discriminator. The second pass adds the foreign-key relationships between types already declared
 * in the first. The hexColor mapping on the Sensor entity uses the same column name and length
 * that Up creates.
 */
using System;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Migrations;
using QualaNor.Core.Database;
using QualaNor.Core.DbModels;
using QualaNor.Core.DbModels.Abstract;
using QualaNor.Core.DbModels.Endpoints;
using QualaNor.Core.DbModels.EventTriggers;
using QualaNor.Core.DbModels.NotificationTargets;
using QualaNor.Core.DbModels.ViewSettings;
using QualaNor.Modules;
using QualaNor.SensorTypes;
using QualaNor.SensorTypes.Epd;

namespace QualaNor.Core.Migrations.SqlServer.CoreDb
{
    /// <summary>
    /// DbContext binds this migration to CoreDbContext, so it is applied only when that context is
    /// migrated. Migration supplies the ID string by which EF Core orders migrations and records
    /// them in its history table once applied.
    /// </summary>
    [DbContext(typeof(CoreDbContext))]
    [Migration("20180521154728_AddSensorColor")]
    public class AddSensorColor : Migration
    {
        /// <summary>
        /// Adds the column to an existing table. Because of nullable: true, existing Sensors rows
        /// get NULL and no default value is needed. On SQL Server a string with maxLength 9 becomes
        /// nvarchar(9), so writing a 10-character value fails.
        /// </summary>
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The name and the length must match the hexColor mapping in BuildTargetModel below.
            // If they drift apart, the next model comparison would see a pending change on
            // Sensors.
            migrationBuilder.AddColumn<string>(
                name: "Color",
                table: "Sensors",
                nullable: true,
                maxLength: 9);
        }

        /// <summary>
        /// Reverts Up by dropping the column. Any colors stored since Up ran are lost; running Up
        /// again recreates the column with every row NULL.
        /// </summary>
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Dropping needs only the table and column names, not the type or length.
            migrationBuilder.DropColumn(
                name: "Color",
                table: "Sensors");
        }

        /// <summary>
        /// Entity types are named by their full type-name strings rather than by generic type
        /// arguments. Each entity appears twice: first with its columns, then again further down
        /// with its relationships.
        /// </summary>
        protected override void BuildTargetModel(ModelBuilder modelBuilder)
        {
            // Records the EF Core version as a model annotation. It adds no table or column.
            modelBuilder
                .HasAnnotation("ProductVersion", "2.0.2-rtm-10011");

            // Root of a hierarchy. HttpEndpoint and TcpEndpoint below name this type as their
            // base, and the EndpointType column tells their rows apart.
            modelBuilder.Entity("QualaNor.Core.DbModels.Abstract.Endpoint", b =>
                {
                    // With ValueGeneratedOnAdd, EF Core supplies a new Guid when an entity is
                    // added with an unset key. The same setting appears on the ID of each root
                    // entity in this model.
                    b.Property<Guid>("ID")
                        .ValueGeneratedOnAdd();

                    // Guid? makes the Customer link optional. The relationship itself is set up in
                    // the second pass, where deleting a customer that endpoints still reference is
                    // restricted.
                    b.Property<Guid?>("CustomerId");

                    b.Property<DateTimeOffset>("DateCreated");

                    b.Property<DateTimeOffset?>("DateDeleted");

                    // DomainId is a required Guid, but no relationship in this model targets it.
                    // The schema therefore only requires that it be non-null.
                    b.Property<Guid>("DomainId");

                    // Discriminator column. IsRequired makes it non-null, so every row must name
                    // its concrete type.
                    b.Property<string>("EndpointType")
                        .IsRequired();

                    b.Property<Guid?>("FacilityId");

                    b.Property<bool>("IsAutoCreateSensorsEnabled");

                    b.Property<bool>("IsDeleted");

                    b.Property<bool>("IsEnabled");

                    b.Property<string>("ProviderName");

                    // SensorType here is a plain string, not a foreign key to the SensorTypes
                    // table, unlike SensorTypeId on other entities.
                    b.Property<string>("SensorType");

                    b.Property<string>("SerialNo");

                    b.HasKey("ID");

                    // Each optional foreign key, CustomerId and FacilityId, gets its own
                    // non-unique index.
                    b.HasIndex("CustomerId");

                    b.HasIndex("FacilityId");

                    b.ToTable("Endpoints");

                    // Rows of the base type itself store "Endpoint". Derived types set their own
                    // value, so a TcpEndpoint row stores "TcpEndpoint".
                    b.HasDiscriminator<string>("EndpointType").HasValue("Endpoint");
                });

            // Root of the trigger hierarchy, with subtypes SensorIdleEventTrigger and
            // ThresholdEventTrigger below. Notification targets, events and sensors all point back
            // at it.
            modelBuilder.Entity("QualaNor.Core.DbModels.Abstract.EventTrigger", b =>
                {
                    b.Property<Guid>("ID")
                        .ValueGeneratedOnAdd();

                    // The SQL Server provider maps TimeSpan to time by default, which holds only
                    // values below 24 hours. A one-day AutoCloseTimeout therefore cannot be
                    // stored, while null is allowed.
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

                    // SensorTypeId is a non-nullable Guid, which makes the SensorType relationship
                    // below required: every trigger must name an existing sensor type.
                    b.Property<Guid>("SensorTypeId");

                    b.HasKey("ID");

                    b.HasIndex("CustomerId");

                    b.HasIndex("FacilityId");

                    b.HasIndex("SensorTypeId");

                    b.ToTable("EventTriggers");

                    // Rows that are exactly of the base type store "EventTrigger".
                    b.HasDiscriminator<string>("EventTriggerType").HasValue("EventTrigger");
                });

            // Root of the notification-target hierarchy, with subtypes EmailTarget, GroupTarget,
            // PersonTarget and SmsTarget, told apart by NotificationTargetType.
            modelBuilder.Entity("QualaNor.Core.DbModels.Abstract.NotificationTarget", b =>
                {
                    b.Property<Guid>("ID")
                        .ValueGeneratedOnAdd();

                    b.Property<Guid?>("CustomerId");

                    b.Property<DateTimeOffset>("DateCreated");

                    b.Property<DateTimeOffset?>("DateDeleted");

                    b.Property<Guid>("DomainId");

                    // Required Guid: every target belongs to exactly one trigger, reached through
                    // EventTrigger.NotificationTargets in the second pass.
                    b.Property<Guid>("EventTriggerId");

                    b.Property<Guid?>("FacilityId");

                    b.Property<bool>("IsDeleted");

                    b.Property<string>("NotificationTargetType")
                        .IsRequired();

                    // NotifyOnClose and NotifyOnCreate are independent flags, so a target can have
                    // both, one, or neither set.
                    b.Property<bool>("NotifyOnClose");

                    b.Property<bool>("NotifyOnCreate");

                    b.HasKey("ID");

                    b.HasIndex("CustomerId");

                    b.HasIndex("EventTriggerId");

                    b.HasIndex("FacilityId");

                    b.ToTable("NotificationTargets");

                    b.HasDiscriminator<string>("NotificationTargetType").HasValue("NotificationTarget");
                });

            // Unlike most roots, ViewSetting has no CustomerId, FacilityId or DomainId. It hangs
            // off TokenId or UserId, both optional, so the schema allows either, both or neither.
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

                    // Base discriminator value. The four view-setting subtypes below each set
                    // their own value in ViewSettingType.
                    b.HasDiscriminator<string>("ViewSettingType").HasValue("ViewSetting");
                });

            // AccessToken rows are scoped by optional Customer and Facility links. SensorReader,
            // DisplaySettings and ViewSetting point at them further down.
            modelBuilder.Entity("QualaNor.Core.DbModels.AccessToken", b =>
                {
                    b.Property<Guid>("ID")
                        .ValueGeneratedOnAdd();

                    b.Property<Guid?>("CustomerId");

                    b.Property<DateTimeOffset>("DateCreated");

                    b.Property<DateTimeOffset?>("DateDeleted");

                    // DateExpires and LastUsed are nullable, so a token row can exist with neither
                    // value set.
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

            // Mapped to issuereturn_Activities, so the table name differs from the entity name.
            // Queries written in SQL must use the table name.
            modelBuilder.Entity("QualaNor.Core.DbModels.Activity", b =>
                {
                    b.Property<Guid>("ID")
                        .ValueGeneratedOnAdd();

                    b.Property<string>("ActivityCode");

                    b.Property<Guid?>("CustomerId");

                    b.Property<DateTimeOffset>("DateCreated");

                    b.Property<DateTimeOffset?>("DateDeleted");

                    b.Property<Guid>("DomainId");

                    b.Property<DateTimeOffset?>("EndDate");

                    b.Property<Guid?>("FacilityId");

                    b.Property<bool>("IsDeleted");

                    b.Property<bool>("IsEnabled");

                    b.Property<string>("Name");

                    b.Property<Guid>("SensorTypeId");

                    b.Property<DateTimeOffset?>("StartDate");

                    // ZoneId is optional. It is reached from Zone.Activities in the second pass.
                    b.Property<Guid?>("ZoneId");

                    b.HasKey("ID");

                    b.HasIndex("CustomerId");

                    b.HasIndex("FacilityId");

                    b.HasIndex("SensorTypeId");

                    b.HasIndex("ZoneId");

                    // Activities, thresholds, records and zones share the issuereturn_ table
                    // prefix.
                    b.ToTable("issuereturn_Activities");
                });

            // Unlike most entities, ActivityThreshold has no soft-delete or timestamp columns. Its
            // rows carry only their links, names and one numeric threshold.
            modelBuilder.Entity("QualaNor.Core.DbModels.ActivityThreshold", b =>
                {
                    b.Property<Guid>("ID")
                        .ValueGeneratedOnAdd();

                    // Required link to its Activity through Activity.Thresholds. Deleting an
                    // activity that still has thresholds is restricted below.
                    b.Property<Guid>("ActivityId");

                    b.Property<string>("Name");

                    b.Property<string>("PropertyName");

                    b.Property<Guid>("SensorTypeId");

                    // ThresholdValue is a non-nullable double, so every threshold row must carry a
                    // number.
                    b.Property<double>("ThresholdValue");

                    b.HasKey("ID");

                    b.HasIndex("ActivityId");

                    b.HasIndex("SensorTypeId");

                    b.ToTable("issuereturn_ActivityThresholds");
                });

            // Address has no CustomerId or DomainId. Customers and facilities point at it through
            // their optional AddressId.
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

                    // The model property is lower-case street but the column is Street. Raw SQL
                    // must use the column name, while LINQ uses the property name.
                    b.Property<string>("street")
                        .HasColumnName("Street");

                    b.HasKey("ID");

                    b.ToTable("Addresses");
                });

            // Customer is the principal for many optional CustomerId links below. Because all of
            // them are Restrict, a customer row cannot be deleted while any of them still
            // references it.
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

            // DisplaySettings can be scoped by Customer, Facility or Token, all optional. Its unit
            // settings are free-form strings with no length limit.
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

            // Event rows record occurrences. SensorId and TriggerId are both optional, so an event
            // may exist with no sensor or no trigger.
            modelBuilder.Entity("QualaNor.Core.DbModels.Event", b =>
                {
                    b.Property<Guid>("ID")
                        .ValueGeneratedOnAdd();

                    b.Property<Guid?>("CustomerId");

                    // DateClosed is nullable beside the IsOpen flag. The schema does not tie the
                    // two together, so both must be kept consistent when they are written.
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

                    // Timestamp is a required column separate from DateCreated, so every event
                    // stores both values.
                    b.Property<DateTimeOffset>("Timestamp");

                    b.Property<Guid?>("TriggerId");

                    // The lower-case property is mapped to a capitalised column, as with longitude
                    // below. Both are nullable doubles, so either can be absent.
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
            // ThresholdEventTriggerCriterion below. It has no soft-delete columns.
            modelBuilder.Entity("QualaNor.Core.DbModels.EventTriggers.EventTriggerCriterion", b =>
                {
                    b.Property<Guid>("ID")
                        .ValueGeneratedOnAdd();

                    b.Property<string>("EventTriggerCriterionType")
                        .IsRequired();

                    // Required Guid. The second pass relates it to ThresholdEventTrigger rather
                    // than to the base EventTrigger.
                    b.Property<Guid>("EventTriggerId");

                    // PropertyName is an unconstrained string, so nothing in the schema checks it
                    // against any class member.
                    b.Property<string>("PropertyName");

                    b.HasKey("ID");

                    b.HasIndex("EventTriggerId");

                    b.ToTable("EventTriggerCriteria");

                    b.HasDiscriminator<string>("EventTriggerCriterionType").HasValue("EventTriggerCriterion");
                });

            // Facility links optionally to a Customer through Customer.Facilities, and to an
            // Address.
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

            // IssueReturnRecord links a Sensor and a User, both required, to optional Activity,
            // Zone, SensorResult, Customer and Facility rows.
            modelBuilder.Entity("QualaNor.Core.DbModels.IssueReturnRecord", b =>
                {
                    b.Property<Guid>("ID")
                        .ValueGeneratedOnAdd();

                    b.Property<Guid?>("ActivityId");

                    // ApprovalBatchNo and ApprovalStatus are plain ints with no constraint on
                    // their range.
                    b.Property<int>("ApprovalBatchNo");

                    b.Property<int>("ApprovalStatus");

                    b.Property<Guid?>("CustomerId");

                    b.Property<DateTimeOffset>("DateCreated");

                    b.Property<DateTimeOffset?>("DateDeleted");

                    // DateIssued is required but DateReturned is nullable, so a record can exist
                    // without a return date.
                    b.Property<DateTimeOffset>("DateIssued");

                    b.Property<DateTimeOffset?>("DateReturned");

                    b.Property<Guid>("DomainId");

                    b.Property<Guid?>("FacilityId");

                    b.Property<bool>("IsDeleted");

                    b.Property<bool>("IsManual");

                    b.Property<Guid>("SensorId");

                    b.Property<Guid?>("SensorResultId");

                    b.Property<Guid>("UserId");

                    b.Property<Guid?>("ZoneId");

                    b.HasKey("ID");

                    b.HasIndex("ActivityId");

                    b.HasIndex("CustomerId");

                    b.HasIndex("FacilityId");

                    b.HasIndex("SensorId");

                    // Each of the seven foreign keys on this entity gets its own index.
                    b.HasIndex("SensorResultId");

                    b.HasIndex("UserId");

                    b.HasIndex("ZoneId");

                    b.ToTable("issuereturn_Records");
                });

            // ScopedModule ties a required Module to an optional Customer and Facility scope.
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

            // ScopedSensorSettings follows the same scoping pattern for SensorSettings. Sensors
            // point back at it through their optional ScopedSensorSettingsId.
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

            // Sensor entity, the only one whose mapping Up and Down touch: the Color column.
            modelBuilder.Entity("QualaNor.Core.DbModels.Sensor", b =>
                {
                    b.Property<Guid>("ID")
                        .ValueGeneratedOnAdd();

                    // CalibrationDueDate and LastCalibratedDate use DateTime without an offset,
                    // unlike the DateTimeOffset dates on the same entity.
                    b.Property<DateTime?>("CalibrationDueDate");

                    b.Property<Guid?>("CustomerId");

                    b.Property<DateTimeOffset>("DateCreated");

                    b.Property<DateTimeOffset?>("DateDeleted");

                    // DateDisabled is non-nullable and part of the unique index below, so every
                    // sensor row must carry a value.
                    b.Property<DateTimeOffset>("DateDisabled");

                    b.Property<Guid>("DomainId");

                    // The ID suffix is upper-case. HasForeignKey in the second pass uses exactly
                    // this spelling.
                    b.Property<Guid?>("EventTriggerID");

                    b.Property<Guid?>("FacilityId");

                    // Required TimeSpan. With the provider's default time mapping it must stay
                    // below 24 hours.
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

                    // Maps the lower-case hexColor property to the Color column that Up creates.
                    // There is no IsRequired, so it stays nullable to match nullable: true.
                    // HasMaxLength(9) keeps it to 9 characters.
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

                    // The composite key SensorTypeId, SerialNo and DateDisabled must be unique.
                    // For example, two sensors of the same type with serial "A1" are allowed only
                    // if their DateDisabled values differ. SQL Server unique indexes treat NULL
                    // SerialNo values as equal.
                    b.HasIndex("SensorTypeId", "SerialNo", "DateDisabled")
                        .IsUnique();

                    b.ToTable("Sensors");
                });

            // SensorReader has two required links, AccessTokenId and ZoneId, so a reader cannot
            // exist without a token and a zone.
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

            // User rows are optionally scoped to a Customer and a Facility through Customer.Users
            // and Facility.Users.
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

                    // Gender and NotificationOption are stored as plain non-nullable ints.
                    b.Property<int>("Gender");

                    b.Property<bool>("IsDeleted");

                    b.Property<bool>("IsEnabled");

                    b.Property<string>("LastName");

                    b.Property<int>("NotificationOption");

                    // Pin is an unbounded nullable string with no index.
                    b.Property<string>("Pin");

                    b.Property<string>("UserNumber");

                    b.HasKey("ID");

                    b.HasIndex("CustomerId");

                    b.HasIndex("FacilityId");

                    b.ToTable("Users");
                });

            // Zone is stored in issuereturn_Zones, with a nullable position like Event and Sensor.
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

            // Module has only a name and a TypeName string, with no timestamps or soft delete.
            // ScopedModule references it.
            modelBuilder.Entity("QualaNor.Modules.Module", b =>
                {
                    b.Property<Guid>("ID")
                        .ValueGeneratedOnAdd();

                    b.Property<string>("Name");

                    b.Property<string>("TypeName");

                    b.HasKey("ID");

                    b.ToTable("Modules");
                });

            // Root of the result hierarchy, told apart by SensorResultType. It carries only a
            // SerialNo, and EpdResult below adds the measured values.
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

            // No relationships are declared for AmendedById, NewResultsId or OldResultsId, so they
            // are plain columns with no foreign keys or indexes here.
            modelBuilder.Entity("QualaNor.SensorTypes.SensorResultAmendment", b =>
                {
                    b.Property<Guid>("ID")
                        .ValueGeneratedOnAdd();

                    b.Property<Guid>("AmendedById");

                    b.Property<DateTime>("AmendmentDate");

                    b.Property<string>("Description");

                    // NewResultsId is required, while OldResultsId is nullable.
                    b.Property<Guid>("NewResultsId");

                    b.Property<Guid?>("OldResultsId");

                    b.HasKey("ID");

                    b.ToTable("SensorResultAmendments");
                });

            // Root of the settings hierarchy, with subtypes Adr1500Settings and EpdSettings,
            // soft-delete columns and a GroupName string.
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

            // SensorType is referenced by triggers, activities, thresholds and sensors.
            modelBuilder.Entity("QualaNor.SensorTypes.SensorType", b =>
                {
                    b.Property<Guid>("ID")
                        .ValueGeneratedOnAdd();

                    // The DisplayName property is stored in a column named FullName, so raw SQL
                    // must use FullName.
                    b.Property<string>("DisplayName")
                        .HasColumnName("FullName");

                    b.Property<string>("MeasurementTypeName");

                    b.Property<string>("Name");

                    b.Property<string>("TypeName");

                    b.HasKey("ID");

                    b.ToTable("SensorTypes");
                });

            // HttpEndpoint derives from Endpoint. It adds a Template string and a nullable
            // AuthenticationType int.
            modelBuilder.Entity("QualaNor.Core.DbModels.Endpoints.HttpEndpoint", b =>
                {
                    b.HasBaseType("QualaNor.Core.DbModels.Abstract.Endpoint");

                    b.Property<string>("Template");

                    // The lower-case property maps to a capitalised column. Being int?, it allows
                    // rows with no authentication type.
                    b.Property<int?>("authenticationType")
                        .HasColumnName("AuthenticationType");

                    b.ToTable("HttpEndpoint");

                    // HasDiscriminator() with no argument uses the base's EndpointType column,
                    // storing "HttpEndpoint" for these rows.
                    b.HasDiscriminator().HasValue("HttpEndpoint");
                });

            // TcpEndpoint derives from Endpoint. Port is a required int, while EncryptionKey and
            // EncryptionType are nullable.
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

            // SensorIdleEventTrigger adds a required SensorIdleTimeout. It sits alongside the
            // base's nullable AutoCloseTimeout, and the two are separate columns.
            modelBuilder.Entity("QualaNor.Core.DbModels.EventTriggers.SensorIdleEventTrigger", b =>
                {
                    b.HasBaseType("QualaNor.Core.DbModels.Abstract.EventTrigger");

                    b.Property<TimeSpan>("SensorIdleTimeout");

                    b.ToTable("SensorIdleEventTrigger");

                    b.HasDiscriminator().HasValue("SensorIdleEventTrigger");
                });

            // ThresholdEventTrigger adds no columns. Its conditions are the EventTriggerCriterion
            // rows attached through EventTriggerCriteria in the second pass.
            modelBuilder.Entity("QualaNor.Core.DbModels.EventTriggers.ThresholdEventTrigger", b =>
                {
                    b.HasBaseType("QualaNor.Core.DbModels.Abstract.EventTrigger");

                    b.ToTable("ThresholdEventTrigger");

                    b.HasDiscriminator().HasValue("ThresholdEventTrigger");
                });

            // EmailTarget adds only an EmailAddress string. It has no format or length constraint.
            modelBuilder.Entity("QualaNor.Core.DbModels.NotificationTargets.EmailTarget", b =>
                {
                    b.HasBaseType("QualaNor.Core.DbModels.Abstract.NotificationTarget");

                    b.Property<string>("EmailAddress");

                    b.ToTable("EmailTarget");

                    b.HasDiscriminator().HasValue("EmailTarget");
                });

            modelBuilder.Entity("QualaNor.Core.DbModels.NotificationTargets.GroupTarget", b =>
                {
                    b.HasBaseType("QualaNor.Core.DbModels.Abstract.NotificationTarget");

                    // UserGroupID is a required Guid with no relationship or index in this model.
                    b.Property<Guid>("UserGroupID");

                    b.ToTable("GroupTarget");

                    b.HasDiscriminator().HasValue("GroupTarget");
                });

            modelBuilder.Entity("QualaNor.Core.DbModels.NotificationTargets.PersonTarget", b =>
                {
                    b.HasBaseType("QualaNor.Core.DbModels.Abstract.NotificationTarget");

                    // UserId is indexed here. The relationship at the end of the file makes
                    // deleting a User also delete these rows.
                    b.Property<Guid>("UserId");

                    b.HasIndex("UserId");

                    b.ToTable("PersonTarget");

                    b.HasDiscriminator().HasValue("PersonTarget");
                });

            modelBuilder.Entity("QualaNor.Core.DbModels.NotificationTargets.SmsTarget", b =>
                {
                    b.HasBaseType("QualaNor.Core.DbModels.Abstract.NotificationTarget");

                    // SmsNumber is an unconstrained nullable string.
                    b.Property<string>("SmsNumber");

                    b.ToTable("SmsTarget");

                    b.HasDiscriminator().HasValue("SmsTarget");
                });

            modelBuilder.Entity("QualaNor.Core.DbModels.ViewSettings.DashboardViewSettings", b =>
                {
                    b.HasBaseType("QualaNor.Core.DbModels.Abstract.ViewSetting");

                    // The column name is set explicitly. IssueReturnTeamViewSettings below
                    // declares the same column name for its own SelectedZoneId.
                    b.Property<Guid?>("SelectedZoneId")
                        .HasColumnName("SelectedZoneId");

                    b.ToTable("DashboardViewSettings");

                    b.HasDiscriminator().HasValue("DashboardViewSettings");
                });

            modelBuilder.Entity("QualaNor.Core.DbModels.ViewSettings.IssueReturnTeamViewSettings", b =>
                {
                    b.HasBaseType("QualaNor.Core.DbModels.Abstract.ViewSetting");

                    // Six independent non-nullable display flags, each stored as a bit column.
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

            modelBuilder.Entity("QualaNor.Core.DbModels.ViewSettings.IssueReturnWizardViewSettings", b =>
                {
                    b.HasBaseType("QualaNor.Core.DbModels.Abstract.ViewSetting");

                    // SelectedReaderId is a nullable Guid with no relationship declared.
                    b.Property<Guid?>("SelectedReaderId");

                    b.ToTable("IssueReturnWizardViewSettings");

                    b.HasDiscriminator().HasValue("IssueReturnWizardViewSettings");
                });

            modelBuilder.Entity("QualaNor.Core.DbModels.ViewSettings.MapHomeViewSettings", b =>
                {
                    b.HasBaseType("QualaNor.Core.DbModels.Abstract.ViewSetting");

                    b.Property<bool>("IsAutoZoomEnabled");

                    b.Property<bool>("IsDataHistoryVisible");

                    // SelectedMapId is a string, not a Guid, and has no relationship.
                    b.Property<string>("SelectedMapId");

                    b.ToTable("MapHomeViewSettings");

                    b.HasDiscriminator().HasValue("MapHomeViewSettings");
                });

            modelBuilder.Entity("QualaNor.Core.DbModels.EventTriggers.AlarmFlagEventTriggerCriterion", b =>
                {
                    b.HasBaseType("QualaNor.Core.DbModels.EventTriggers.EventTriggerCriterion");

                    // AlarmValue is the flag value this criterion compares against.
                    b.Property<bool>("AlarmValue");

                    b.ToTable("AlarmFlagEventTriggerCriterion");

                    b.HasDiscriminator().HasValue("AlarmFlagEventTriggerCriterion");
                });

            modelBuilder.Entity("QualaNor.Core.DbModels.EventTriggers.ThresholdEventTriggerCriterion", b =>
                {
                    b.HasBaseType("QualaNor.Core.DbModels.EventTriggers.EventTriggerCriterion");

                    // ComparisonType is a plain int. ThresholdValue is the double it compares
                    // against.
                    b.Property<int>("ComparisonType");

                    b.Property<double>("ThresholdValue");

                    b.ToTable("ThresholdEventTriggerCriterion");

                    b.HasDiscriminator().HasValue("ThresholdEventTriggerCriterion");
                });

            // EpdResult derives from SensorResult and stores one reading's values. Hp07 and Hp10
            // values are non-nullable, while every Neutron value is nullable, so a row may have no
            // neutron data.
            modelBuilder.Entity("QualaNor.SensorTypes.Epd.EpdResult", b =>
                {
                    b.HasBaseType("QualaNor.SensorTypes.SensorResult");

                    b.Property<int>("AlarmStatus");

                    b.Property<int>("BcCounts");

                    b.Property<int>("EepromBadsectors");

                    b.Property<int>("EpdClock");

                    b.Property<int>("ErrorStatus");

                    b.Property<int>("FbCounts");

                    b.Property<int>("FuncFlags");

                    b.Property<int>("HgCounts");

                    b.Property<double>("Hp07Dose");

                    b.Property<double>("Hp07DoseAlarm");

                    b.Property<double>("Hp07PeakRate");

                    // Hp07PeakTime and Hp10PeakTime are required DateTime values without an
                    // offset. NeutronPeakTime further down is nullable.
                    b.Property<DateTime>("Hp07PeakTime");

                    b.Property<double>("Hp07RateOffAlarm");

                    b.Property<double>("Hp07RateOnAlarm");

                    b.Property<double>("Hp07TotalDose");

                    b.Property<double>("Hp10Dose");

                    b.Property<double>("Hp10DoseAlarm");

                    b.Property<double>("Hp10PeakRate");

                    b.Property<DateTime>("Hp10PeakTime");

                    b.Property<double>("Hp10RateOffAlarm");

                    b.Property<double>("Hp10RateOnAlarm");

                    b.Property<double>("Hp10TotalDose");

                    b.Property<int>("HwVer");

                    b.Property<int>("IssueCount");

                    b.Property<int>("Knocks");

                    // The seven Neutron columns are the only nullable measurements in EpdResult.
                    b.Property<double?>("NeutronDose");

                    b.Property<double?>("NeutronDoseAlarm");

                    b.Property<double?>("NeutronPeakRate");

                    b.Property<DateTime?>("NeutronPeakTime");

                    b.Property<double?>("NeutronRateOffAlarm");

                    b.Property<double?>("NeutronRateOnAlarm");

                    b.Property<double?>("NeutronTotalDose");

                    b.Property<int>("OffTime");

                    b.Property<int>("OperatingStatus");

                    b.Property<int>("OtherAlarms");

                    b.Property<int>("QualityData");

                    b.Property<int>("RealTime");

                    b.Property<int>("Resets");

                    b.Property<int>("SgCounts");

                    b.Property<int>("SwVer");

                    // EpdResult rows store "EpdResult" in the base SensorResultType column.
                    b.ToTable("EpdResult");

                    b.HasDiscriminator().HasValue("EpdResult");
                });

            // Adr1500Settings derives from SensorSettings with required numeric and flag values.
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

            // EpdSettings derives from SensorSettings, adding four required doubles: one scalar
            // and three thresholds.
            modelBuilder.Entity("QualaNor.SensorTypes.Epd.EpdSettings", b =>
                {
                    b.HasBaseType("QualaNor.SensorTypes.SensorSettings");

                    b.Property<double>("Hp07Scalar");

                    b.Property<double>("Hp10DoseAlarmThreshold");

                    b.Property<double>("Hp10DoseRateAlarmThreshold");

                    b.Property<double>("Hp10DoseRateWarningThreshold");

                    b.ToTable("EpdSettings");

                    b.HasDiscriminator().HasValue("EpdSettings");
                });

            // Start of the second pass: relationships. Every one except the last uses Restrict, so
            // deleting a principal row that dependents still reference fails instead of deleting
            // or nulling them.
            modelBuilder.Entity("QualaNor.Core.DbModels.Abstract.Endpoint", b =>
                {
                    // WithMany() with no name means Customer has no collection navigation back to
                    // its endpoints.
                    b.HasOne("QualaNor.Core.DbModels.Customer", "Customer")
                        .WithMany()
                        .HasForeignKey("CustomerId")
                        .OnDelete(DeleteBehavior.Restrict);

                    b.HasOne("QualaNor.Core.DbModels.Facility", "Facility")
                        .WithMany()
                        .HasForeignKey("FacilityId")
                        .OnDelete(DeleteBehavior.Restrict);
                });

            // Triggers are reachable from both Customer.Triggers and Facility.Triggers.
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

                    // Required, because SensorTypeId is a non-nullable Guid. A sensor type cannot
                    // be deleted while triggers use it.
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

                    // Required link through EventTrigger.NotificationTargets. Because of Restrict,
                    // a trigger's targets must be removed before the trigger itself.
                    b.HasOne("QualaNor.Core.DbModels.Abstract.EventTrigger", "EventTrigger")
                        .WithMany("NotificationTargets")
                        .HasForeignKey("EventTriggerId")
                        .OnDelete(DeleteBehavior.Restrict);

                    b.HasOne("QualaNor.Core.DbModels.Facility", "Facility")
                        .WithMany()
                        .HasForeignKey("FacilityId")
                        .OnDelete(DeleteBehavior.Restrict);
                });

            // Both links are optional. Deleting a token or user that view settings still reference
            // fails.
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

            // Activity links: Zone is reached through Zone.Activities, and SensorType is required.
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

            // Required link through Activity.Thresholds. An activity's thresholds must be deleted
            // before the activity.
            modelBuilder.Entity("QualaNor.Core.DbModels.ActivityThreshold", b =>
                {
                    b.HasOne("QualaNor.Core.DbModels.Activity", "Activity")
                        .WithMany("Thresholds")
                        .HasForeignKey("ActivityId")
                        .OnDelete(DeleteBehavior.Restrict);

                    b.HasOne("QualaNor.SensorTypes.SensorType", "SensorType")
                        .WithMany()
                        .HasForeignKey("SensorTypeId")
                        .OnDelete(DeleteBehavior.Restrict);
                });

            // An Address shared by a Customer cannot be deleted while that customer still
            // references it.
            modelBuilder.Entity("QualaNor.Core.DbModels.Customer", b =>
                {
                    b.HasOne("QualaNor.Core.DbModels.Address", "Address")
                        .WithMany()
                        .HasForeignKey("AddressId")
                        .OnDelete(DeleteBehavior.Restrict);
                });

            // DisplaySettings links to Customer, Facility and Token, all optional and Restrict.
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

            // Event exposes all four links from the principal side as Events collections on
            // Customer, Facility, Sensor and EventTrigger.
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

            // In the model, criteria attach only to ThresholdEventTrigger through
            // EventTriggerCriteria, not to the base EventTrigger or to SensorIdleEventTrigger.
            modelBuilder.Entity("QualaNor.Core.DbModels.EventTriggers.EventTriggerCriterion", b =>
                {
                    b.HasOne("QualaNor.Core.DbModels.EventTriggers.ThresholdEventTrigger", "EventTrigger")
                        .WithMany("EventTriggerCriteria")
                        .HasForeignKey("EventTriggerId")
                        .OnDelete(DeleteBehavior.Restrict);
                });

            // Facility links to Address, and to Customer through Customer.Facilities.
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

            // Records reach Activity through Activity.Records. Their required Sensor and User
            // links stop either from being deleted while records exist.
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

                    b.HasOne("QualaNor.Core.DbModels.Sensor", "Sensor")
                        .WithMany()
                        .HasForeignKey("SensorId")
                        .OnDelete(DeleteBehavior.Restrict);

                    b.HasOne("QualaNor.SensorTypes.SensorResult", "SensorResult")
                        .WithMany()
                        .HasForeignKey("SensorResultId")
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

            // ScopedModule requires its Module, so a Module row cannot be deleted while any scope
            // references it.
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

            // Required SensorSettings link, restricted on delete like the rest.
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

            // Sensor appears in Customer.Sensors, Facility.Sensors, EventTrigger.Sensors and
            // ScopedSensorSettings.Sensors.
            modelBuilder.Entity("QualaNor.Core.DbModels.Sensor", b =>
                {
                    b.HasOne("QualaNor.Core.DbModels.Customer", "Customer")
                        .WithMany("Sensors")
                        .HasForeignKey("CustomerId")
                        .OnDelete(DeleteBehavior.Restrict);

                    // No navigation name is given, so Sensor has no property for its trigger and
                    // only EventTrigger.Sensors exposes the link through EventTriggerID.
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

            // Both AccessToken and Zone are required here, with the reader listed in
            // Zone.SensorReaders.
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

            // Users are listed in Customer.Users and Facility.Users, both optional.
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

            // Zone links to Customer and Facility without collections on either side.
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

            // This is the only Cascade in the model: deleting a User also deletes its PersonTarget
            // rows. Other references to users, in IssueReturnRecord and ViewSetting, are Restrict
            // and must be cleared first or the delete fails.
            modelBuilder.Entity("QualaNor.Core.DbModels.NotificationTargets.PersonTarget", b =>
                {
                    b.HasOne("QualaNor.Core.DbModels.User", "User")
                        .WithMany()
                        .HasForeignKey("UserId")
                        .OnDelete(DeleteBehavior.Cascade);
                });
        }
    }
}
