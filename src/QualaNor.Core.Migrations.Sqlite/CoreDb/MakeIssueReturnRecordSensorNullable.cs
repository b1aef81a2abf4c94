/*
 * Changes the SensorId column of the issuereturn_Records table in the SQLite core database from
 * NOT NULL to nullable, and records the whole model that results. The EF Core migrator calls Up
 * when it applies this migration and Down when it reverts it. Neither method runs SQL itself: each
 * adds operations to the MigrationBuilder it is given, and the provider turns them into SQL
 * afterwards. BuildTargetModel rebuilds the full CoreDbContext model as it stands once Up has run,
 * using string entity names: columns, keys, indexes, inheritance discriminators, relationships and
 * navigations. The SQLite provider reads that model when it turns the operations into SQL, so the
 * operations and the model must describe the same schema.
 */
using System;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Migrations;
using QualaNor.Core.Database;

namespace QualaNor.Core.Migrations.Sqlite.CoreDb
{
    /// <summary>
    /// DbContext ties the migration to CoreDbContext, so the migrator offers it only for that
    /// context. The Migration id is the value stored in the migrations history table. Ids are
    /// compared as strings to order migrations, so the leading digits decide where this one runs
    /// relative to the others.
    /// </summary>
    [DbContext(typeof(CoreDbContext))]
    [Migration("20210722105244_MakeIssueReturnRecordSensorNullable")]
    public class MakeIssueReturnRecordSensorNullable : Migration
    {
        /// <summary>
        /// Widens SensorId to accept NULL and keeps its BLOB storage and byte[] CLR type. SQLite
        /// has no statement for changing a column's nullability, so EF Core's SQLite provider
        /// carries this out by building a new issuereturn_Records table from the target model
        /// below, copying the existing rows into it and swapping it in. Existing SensorId values
        /// come through unchanged. After this step, records can be saved without a sensor.
        /// </summary>
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The type is BLOB before and after, so nullability is the only difference between the
            // new state and the old state described by oldClrType and oldType. oldNullable is left
            // at its default of false, which records that the column was NOT NULL before Up.
            migrationBuilder.AlterColumn<byte[]>(
                name: "SensorId",
                table: "issuereturn_Records",
                type: "BLOB",
                nullable: true,
                oldClrType: typeof(byte[]),
                oldType: "BLOB");
        }

        /// <summary>
        /// Reverses Up by making SensorId NOT NULL again. oldNullable: true describes the state Up
        /// left behind, so the provider sees this as a narrowing change on the same BLOB column.
        /// Rows saved while the column was nullable may hold NULL, and the column no longer accepts
        /// NULL after this step. Any sensor a record was saved without is not recovered by
        /// reverting.
        /// </summary>
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // defaultValue gives the NOT NULL column a zero-length byte array as its default, so
            // the column has a value to fall back on wherever none is supplied. The argument order
            // matches Up, with the new and old states swapped.
            migrationBuilder.AlterColumn<byte[]>(
                name: "SensorId",
                table: "issuereturn_Records",
                type: "BLOB",
                nullable: false,
                defaultValue: new byte[0],
                oldClrType: typeof(byte[]),
                oldType: "BLOB",
                oldNullable: true);
        }

        /// <summary>
        /// Describes the model of CoreDbContext after this migration, entity by entity. Entities
        /// are named by string and properties by name and CLR type, so this block does not depend
        /// on the entity classes as they are now and stays valid if those classes change later. The
        /// calls come in passes. Scalar properties, keys, indexes and tables come first, with each
        /// derived type after its base. Relationships with their foreign keys and delete rules
        /// follow, and collection navigations on the principal side come last. Calling
        /// modelBuilder.Entity again with the same name adds to the same entity rather than
        /// declaring a second one.
        /// </summary>
        protected override void BuildTargetModel(ModelBuilder modelBuilder)
        {
            // This annotation is stored as metadata on the model and declares no table or column.
            modelBuilder
                .HasAnnotation("ProductVersion", "5.0.7");

            // Endpoints is the root of a table-per-hierarchy mapping. HttpEndpoint and
            // TcpEndpoint, declared further down with HasBaseType, store their rows and extra
            // columns in this same table, and EndpointType tells the rows apart. ID is a byte[]
            // primary key held as BLOB. The same holds for every entity in this model, so no key
            // is an SQLite integer rowid alias, and the database generates no key values.
            modelBuilder.Entity("QualaNor.Core.DbModels.Abstract.Endpoint", b =>
                {
                    b.Property<byte[]>("ID")
                        .HasColumnType("BLOB");

                    b.Property<byte[]>("CustomerId")
                        .HasColumnType("BLOB");

                    // Dates are held as strings in TEXT columns. DateCreated is required, while
                    // DateDeleted may be NULL. SQLite compares TEXT as text, so sorting or range
                    // filters on these columns follow string order of the format that is written.
                    b.Property<string>("DateCreated")
                        .IsRequired()
                        .HasColumnType("TEXT");

                    b.Property<string>("DateDeleted")
                        .HasColumnType("TEXT");

                    b.Property<byte[]>("DomainId")
                        .IsRequired()
                        .HasColumnType("BLOB");

                    // Discriminator column. It is required because EF reads its value to choose
                    // which CLR type to create for each row. For this base type the value is
                    // "Endpoint", set at the end of this block. A row whose value matches no
                    // declared type in the hierarchy cannot be materialised.
                    b.Property<string>("EndpointType")
                        .IsRequired()
                        .HasColumnType("TEXT");

                    b.Property<byte[]>("FacilityId")
                        .HasColumnType("BLOB");

                    // SQLite has no boolean column type, so bool properties are stored as INTEGER,
                    // and the same applies to every bool in this model.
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

                    // Every entity in this model is keyed on a single ID column. Composite keys do
                    // not appear.
                    b.HasKey("ID");

                    // The CustomerId and FacilityId indexes back the foreign keys declared in the
                    // relationship pass below. Nearly every foreign-key column in this model gets
                    // its own index in the same way.
                    b.HasIndex("CustomerId");

                    b.HasIndex("FacilityId");

                    b.ToTable("Endpoints");

                    // Sets the discriminator value for the base type itself. Each derived type
                    // sets its own value further down with HasDiscriminator().HasValue.
                    b.HasDiscriminator<string>("EndpointType").HasValue("Endpoint");
                });

            // EventTriggers is a table-per-hierarchy root for SensorIdleEventTrigger and
            // ThresholdEventTrigger, which add their rows with EventTriggerType as the
            // discriminator. Sensors, Events and NotificationTargets point back at this table, as
            // the relationship pass shows.
            modelBuilder.Entity("QualaNor.Core.DbModels.Abstract.EventTrigger", b =>
                {
                    b.Property<byte[]>("ID")
                        .HasColumnType("BLOB");

                    // The SQLite provider stores TimeSpan as TEXT. Because the property is
                    // nullable, the column accepts NULL, unlike the non-nullable IdleTimeout on
                    // Sensor.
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

                    // Required foreign key to SensorTypes. A trigger row cannot be saved without
                    // it, and the Restrict rule declared later keeps a SensorType that still has
                    // triggers from being deleted by cascade.
                    b.Property<byte[]>("SensorTypeId")
                        .IsRequired()
                        .HasColumnType("BLOB");

                    b.HasKey("ID");

                    b.HasIndex("CustomerId");

                    b.HasIndex("FacilityId");

                    b.HasIndex("SensorTypeId");

                    b.ToTable("EventTriggers");

                    b.HasDiscriminator<string>("EventTriggerType").HasValue("EventTrigger");
                });

            // MoveOperationRules is the table-per-hierarchy root of BatchMoveOperationRule and
            // SensorMoveOperationRule. Its SensorTypeId has no IsRequired, so a rule may exist
            // without a sensor type. BatchMoveChecklist and Activity, by contrast, require one.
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

                    // An int property held in an INTEGER column. The same pattern recurs for
                    // MoveType on BatchMoveChecklist and BatchMoveRecord.
                    b.Property<int>("MoveType")
                        .HasColumnType("INTEGER");

                    b.Property<string>("Name")
                        .HasColumnType("TEXT");

                    b.Property<byte[]>("SensorTypeId")
                        .HasColumnType("BLOB");

                    b.HasKey("ID");

                    b.HasIndex("SensorTypeId");

                    b.ToTable("MoveOperationRules");

                    b.HasDiscriminator<string>("MoveOperationRuleType").HasValue("MoveOperationRule");
                });

            // NotificationTargets is the table-per-hierarchy root of EmailTarget, GroupTarget,
            // PersonTarget and SmsTarget. EventTriggerId is required, so each target row belongs
            // to exactly one trigger.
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

                    // NotifyOnClose and NotifyOnCreate are plain flags on every target type. Being
                    // non-nullable bools, they are NOT NULL INTEGER columns.
                    b.Property<bool>("NotifyOnClose")
                        .HasColumnType("INTEGER");

                    b.Property<bool>("NotifyOnCreate")
                        .HasColumnType("INTEGER");

                    b.HasKey("ID");

                    b.HasIndex("CustomerId");

                    b.HasIndex("EventTriggerId");

                    b.HasIndex("FacilityId");

                    b.ToTable("NotificationTargets");

                    b.HasDiscriminator<string>("NotificationTargetType").HasValue("NotificationTarget");
                });

            // ViewSettings is the table-per-hierarchy root of four view-settings types. TokenId
            // and UserId are both optional, so a row may belong to an access token, to a user, to
            // both or to neither as far as the schema is concerned.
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

                    b.ToTable("ViewSettings");

                    b.HasDiscriminator<string>("ViewSettingType").HasValue("ViewSetting");
                });

            // AccessTokens has no discriminator, so each row maps to AccessToken alone.
            // SensorReader, DisplaySettings and ViewSetting refer to it by foreign key.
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

                    // DateExpires and LastUsed are optional string dates held as TEXT, so either
                    // may be NULL.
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

                    b.ToTable("AccessTokens");
                });

            // ToTable overrides the default table name. Raw SQL must use issuereturn_Activities,
            // which carries the same prefix as issuereturn_Records and issuereturn_Zones.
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

                    // SensorTypeId is required here, while ZoneId is optional. An activity can
                    // therefore exist without a zone but never without a sensor type.
                    b.Property<byte[]>("SensorTypeId")
                        .IsRequired()
                        .HasColumnType("BLOB");

                    b.Property<string>("StartDate")
                        .HasColumnType("TEXT");

                    b.Property<byte[]>("ZoneId")
                        .HasColumnType("BLOB");

                    b.HasKey("ID");

                    b.HasIndex("CustomerId");

                    b.HasIndex("FacilityId");

                    b.HasIndex("SensorTypeId");

                    b.HasIndex("ZoneId");

                    b.ToTable("issuereturn_Activities");
                });

            // Each threshold row belongs to one Activity, through a required ActivityId, and to
            // one SensorType.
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

                    // The model knows this property as thresholdValueJson, but the column is named
                    // ThresholdValue. LINQ queries use the property name and raw SQL uses the
                    // column name.
                    b.Property<string>("thresholdValueJson")
                        .HasColumnName("ThresholdValue")
                        .HasColumnType("TEXT");

                    b.HasKey("ID");

                    b.HasIndex("ActivityId");

                    b.HasIndex("SensorTypeId");

                    b.ToTable("issuereturn_ActivityThresholds");
                });

            // Addresses has no foreign keys of its own. Customer and Facility each point at it
            // through an optional AddressId.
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

                    // Another case where the property name, street, differs from the column name,
                    // Street.
                    b.Property<string>("street")
                        .HasColumnName("Street")
                        .HasColumnType("TEXT");

                    b.HasKey("ID");

                    b.ToTable("Addresses");
                });

            // SensorTypeId is required. The checklist's prompts live in MovePrompts, which are
            // deleted along with the checklist by the cascade declared further down.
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

                    b.Property<byte[]>("SensorTypeId")
                        .IsRequired()
                        .HasColumnType("BLOB");

                    b.HasKey("ID");

                    b.HasIndex("SensorTypeId");

                    b.ToTable("BatchMoveChecklists");
                });

            // BatchMoveRecord requires both IssuePeriod and ZoneId. Its InstrumentMoveRecord rows
            // and MovePromptValue rows point back to it.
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

                    // IssuePeriod is a required string held as TEXT. The schema places no format
                    // rule on its contents.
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

            // Customers is referenced by most other tables through a nullable CustomerId. Its own
            // Address link is optional.
            modelBuilder.Entity("QualaNor.Core.DbModels.Customer", b =>
                {
                    b.Property<byte[]>("ID")
                        .HasColumnType("BLOB");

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

            // Links one Tag to one Sensor. TagId is required and SensorId is optional, and neither
            // column has a uniqueness rule, so the same tag and sensor pair can appear in more
            // than one row.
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

            // DisplaySettings holds a wide set of display flags and unit choices, scoped by
            // optional CustomerId, FacilityId and TokenId. Only DomainId is required.
            modelBuilder.Entity("QualaNor.Core.DbModels.DisplaySettings", b =>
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

                    // TelemetryTimeout is a nullable TimeSpan held as TEXT, so it may be NULL.
                    b.Property<TimeSpan?>("TelemetryTimeout")
                        .HasColumnType("TEXT");

                    b.Property<string>("TemperatureUnit")
                        .HasColumnType("TEXT");

                    b.Property<byte[]>("TokenId")
                        .HasColumnType("BLOB");

                    // Stored in the DisplayProperties column under the property name
                    // displayPropertiesJson.
                    b.Property<string>("displayPropertiesJson")
                        .HasColumnName("DisplayProperties")
                        .HasColumnType("TEXT");

                    b.HasKey("ID");

                    b.HasIndex("CustomerId");

                    b.HasIndex("FacilityId");

                    b.HasIndex("TokenId");

                    b.ToTable("DisplaySettings");
                });

            // DoseLimits stands alone with no foreign keys. Users point at it through an optional
            // DoseLimitId.
            modelBuilder.Entity("QualaNor.Core.DbModels.DoseLimit", b =>
                {
                    b.Property<byte[]>("ID")
                        .HasColumnType("BLOB");

                    b.Property<string>("DateCreated")
                        .IsRequired()
                        .HasColumnType("TEXT");

                    b.Property<string>("DateDeleted")
                        .HasColumnType("TEXT");

                    // Both limits are nullable doubles held as REAL, so either may be absent
                    // independently.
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

            // Events may refer to a Sensor and to a trigger, and both references are optional.
            // Timestamp and DateCreated are both required strings.
            modelBuilder.Entity("QualaNor.Core.DbModels.Event", b =>
                {
                    b.Property<byte[]>("ID")
                        .HasColumnType("BLOB");

                    b.Property<byte[]>("CustomerId")
                        .HasColumnType("BLOB");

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

                    b.Property<string>("Timestamp")
                        .IsRequired()
                        .HasColumnType("TEXT");

                    b.Property<byte[]>("TriggerId")
                        .HasColumnType("BLOB");

                    // Stored in the Latitude column under the property name latitude. Longitude
                    // follows the same pattern, and Sensor and Zone repeat it.
                    b.Property<double?>("latitude")
                        .HasColumnName("Latitude")
                        .HasColumnType("REAL");

                    b.Property<double?>("longitude")
                        .HasColumnName("Longitude")
                        .HasColumnType("REAL");

                    b.HasKey("ID");

                    b.HasIndex("CustomerId");

                    b.HasIndex("FacilityId");

                    b.HasIndex("SensorId");

                    b.HasIndex("TriggerId");

                    b.ToTable("Events");
                });

            // EventTriggerCriteria is the table-per-hierarchy root of
            // AlarmFlagEventTriggerCriterion and ThresholdEventTriggerCriterion. EventTriggerId is
            // required, and the relationship pass ties it to ThresholdEventTrigger rather than to
            // the EventTrigger base.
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

                    b.ToTable("EventTriggerCriteria");

                    b.HasDiscriminator<string>("EventTriggerCriterionType").HasValue("EventTriggerCriterion");
                });

            // Facilities has an optional Customer and an optional Address. Customer exposes the
            // reverse collection as Facilities.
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

            // Mapped to the MoveRecords table rather than a table named after the entity.
            // BatchMoveRecordId and SensorId are required, while SensorResultId may be NULL.
            modelBuilder.Entity("QualaNor.Core.DbModels.InstrumentMoveRecord", b =>
                {
                    b.Property<byte[]>("ID")
                        .HasColumnType("BLOB");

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

                    b.Property<byte[]>("SensorResultId")
                        .HasColumnType("BLOB");

                    b.HasKey("ID");

                    b.HasIndex("BatchMoveRecordId");

                    b.HasIndex("SensorId");

                    b.HasIndex("SensorResultId");

                    b.ToTable("MoveRecords");
                });

            // This is the entity whose SensorId column Up changes. The property list below is the
            // state after Up, and the SQLite provider rebuilds issuereturn_Records from exactly
            // these columns.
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

                    // DateIssued is required and DateReturned may be NULL, so a record can exist
                    // before a return is stored.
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

                    // IssueResultId and ReturnResultId both point at SensorResults and are told
                    // apart only by their navigation names, IssueResult and ReturnResult, in the
                    // relationship pass.
                    b.Property<byte[]>("IssueResultId")
                        .HasColumnType("BLOB");

                    b.Property<byte[]>("ReturnResultId")
                        .HasColumnType("BLOB");

                    // SensorId carries no IsRequired here, matching the nullable column Up
                    // produces. Down restores the NOT NULL column, but it leaves this model as it
                    // is.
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

                    // The nullable SensorId and its index now live in this table.
                    b.ToTable("issuereturn_Records");
                });

            // BatchMoveCriteria is the table-per-hierarchy root of
            // SingleSensorTypeBatchMoveCriterion. MoveOperationRuleId is required and, in the
            // relationship pass, points at BatchMoveOperationRule.
            modelBuilder.Entity("QualaNor.Core.DbModels.MoveOperationRules.BatchCriteria.Abstractions.BatchMoveCriterion", b =>
                {
                    b.Property<byte[]>("ID")
                        .HasColumnType("BLOB");

                    b.Property<string>("BatchMoveCriterionType")
                        .IsRequired()
                        .HasColumnType("TEXT");

                    b.Property<byte[]>("MoveOperationRuleId")
                        .IsRequired()
                        .HasColumnType("BLOB");

                    b.HasKey("ID");

                    b.HasIndex("MoveOperationRuleId");

                    b.ToTable("BatchMoveCriteria");

                    b.HasDiscriminator<string>("BatchMoveCriterionType").HasValue("BatchMoveCriterion");
                });

            // SensorMoveCriteria is the table-per-hierarchy root of BooleanSensorMoveCriterion,
            // RelativeDateTimeSensorMoveCriterion and TagsSensorMoveCriterion. Their extra columns
            // all live in this table.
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

                    b.ToTable("SensorMoveCriteria");

                    b.HasDiscriminator<string>("SensorMoveCriterionType").HasValue("SensorMoveCriterion");
                });

            // MovePrompts is the table-per-hierarchy root of BooleanMovePrompt, OptionMovePrompt
            // and TextMovePrompt. The required BatchMoveChecklistId is the foreign key whose
            // delete rule is Cascade.
            modelBuilder.Entity("QualaNor.Core.DbModels.MovePrompts.Abstractions.MovePrompt", b =>
                {
                    b.Property<byte[]>("ID")
                        .HasColumnType("BLOB");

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

                    b.ToTable("MovePrompts");

                    b.HasDiscriminator<string>("MovePromptType").HasValue("MovePrompt");
                });

            // MovePromptValues is the table-per-hierarchy root of the three prompt-value types.
            // MovePromptId is required. BatchMoveRecordId and MoveRecordId are both optional, so
            // the schema lets a value hang off a batch record, an instrument record, both or
            // neither.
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

                    b.ToTable("MovePromptValues");

                    b.HasDiscriminator<string>("MovePromptValueType").HasValue("MovePromptValue");
                });

            // Links a Module to an optional Customer and Facility. ModuleId is required.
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

            // Links a SensorSettings row to an optional Customer and Facility. Sensors point back
            // at it through ScopedSensorSettingsId.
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

            // Sensors is the most referenced table in the model. Events, DbEntityTags, MoveRecords
            // and issuereturn_Records all point at it, and each of those relationships uses
            // Restrict.
            modelBuilder.Entity("QualaNor.Core.DbModels.Sensor", b =>
                {
                    b.Property<byte[]>("ID")
                        .HasColumnType("BLOB");

                    b.Property<DateTime?>("CalibrationDueDate")
                        .HasColumnType("TEXT");

                    b.Property<byte[]>("CustomerId")
                        .HasColumnType("BLOB");

                    b.Property<string>("DateCreated")
                        .IsRequired()
                        .HasColumnType("TEXT");

                    b.Property<string>("DateDeleted")
                        .HasColumnType("TEXT");

                    // DateDisabled is required. It takes part in the unique index at the end of
                    // this block, so its value decides whether two sensors with the same type and
                    // serial number may coexist.
                    b.Property<string>("DateDisabled")
                        .IsRequired()
                        .HasColumnType("TEXT");

                    b.Property<byte[]>("DomainId")
                        .IsRequired()
                        .HasColumnType("BLOB");

                    // EventTriggerID backs a relationship that has no navigation on Sensor; only
                    // EventTrigger.Sensors exposes it.
                    b.Property<byte[]>("EventTriggerID")
                        .HasColumnType("BLOB");

                    b.Property<byte[]>("FacilityId")
                        .HasColumnType("BLOB");

                    // IdleTimeout is a non-nullable TimeSpan, so the TEXT column is NOT NULL,
                    // unlike the nullable TimeSpan columns elsewhere.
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

                    // Stored in the Color column under the property name hexColor. HasMaxLength(9)
                    // is recorded in the model, but SQLite does not enforce a length on TEXT
                    // columns, so the limit matters only where EF or other code checks it.
                    b.Property<string>("hexColor")
                        .HasMaxLength(9)
                        .HasColumnName("Color")
                        .HasColumnType("TEXT");

                    b.Property<double?>("latitude")
                        .HasColumnName("Latitude")
                        .HasColumnType("REAL");

                    b.Property<double?>("longitude")
                        .HasColumnName("Longitude")
                        .HasColumnType("REAL");

                    b.HasKey("ID");

                    b.HasIndex("CustomerId");

                    b.HasIndex("EventTriggerID");

                    b.HasIndex("FacilityId");

                    b.HasIndex("ScopedSensorSettingsId");

                    b.HasIndex("SensorTypeId");

                    // Unique over SensorTypeId, SerialNo and DateDisabled together. Two sensors of
                    // the same type with serial "A" and the same DateDisabled value conflict.
                    // Changing DateDisabled on one of them lets both rows stand. SQLite treats
                    // NULLs as distinct in unique indexes, so rows with a NULL SerialNo never
                    // conflict with each other.
                    b.HasIndex("SensorTypeId", "SerialNo", "DateDisabled")
                        .IsUnique();

                    b.ToTable("Sensors");
                });

            // A SensorReader requires both an AccessToken and a Zone. Customer and Facility are
            // optional.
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

                    // Tag values must be unique. Because SQLite treats NULLs as distinct, several
                    // tags may still have a NULL Value.
                    b.HasIndex("Value")
                        .IsUnique();

                    b.ToTable("Tags");
                });

            // Users can be scoped to an optional Customer and Facility and may point at a
            // DoseLimit. PersonTarget rows and issuereturn_Records refer back to users.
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

                    // A nullable DateTime, which the SQLite provider stores as TEXT.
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

                    // Gender and NotificationOption are int properties held as INTEGER columns.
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

            // Mapped to issuereturn_Zones. Activities, BatchMoveRecords, SensorReaders and
            // issuereturn_Records all point at zones.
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
                        .HasColumnName("Latitude")
                        .HasColumnType("REAL");

                    b.Property<double?>("longitude")
                        .HasColumnName("Longitude")
                        .HasColumnType("REAL");

                    b.HasKey("ID");

                    b.HasIndex("CustomerId");

                    b.HasIndex("FacilityId");

                    b.ToTable("issuereturn_Zones");
                });

            // Modules has no scope columns. ScopedModule supplies the customer and facility link
            // through its required ModuleId.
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

            // SensorResults is the table-per-hierarchy root of EpdResult and TldResult, so every
            // EPD and TLD column below is added to this one table. Both Timestamp and the
            // discriminator are required.
            modelBuilder.Entity("QualaNor.SensorTypes.SensorResult", b =>
                {
                    b.Property<byte[]>("ID")
                        .HasColumnType("BLOB");

                    b.Property<string>("SensorResultType")
                        .IsRequired()
                        .HasColumnType("TEXT");

                    b.Property<string>("SerialNo")
                        .HasColumnType("TEXT");

                    b.Property<string>("Timestamp")
                        .IsRequired()
                        .HasColumnType("TEXT");

                    b.HasKey("ID");

                    b.ToTable("SensorResults");

                    b.HasDiscriminator<string>("SensorResultType").HasValue("SensorResult");
                });

            // AmendedById and NewResultsId are required and OldResultsId is optional. This model
            // declares no relationship or index on any of them, so the database does not check
            // their values against another table.
            modelBuilder.Entity("QualaNor.SensorTypes.SensorResultAmendment", b =>
                {
                    b.Property<byte[]>("ID")
                        .HasColumnType("BLOB");

                    b.Property<byte[]>("AmendedById")
                        .IsRequired()
                        .HasColumnType("BLOB");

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

            // SensorSettings is the table-per-hierarchy root of Adr1500Settings and EpdSettings.
            // ScopedSensorSettings refers to it through a required SensorSettingsId.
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

                    b.ToTable("SensorSettings");

                    b.HasDiscriminator<string>("SensorSettingsType").HasValue("SensorSettings");
                });

            modelBuilder.Entity("QualaNor.SensorTypes.SensorType", b =>
                {
                    b.Property<byte[]>("ID")
                        .HasColumnType("BLOB");

                    // Stored in the FullName column under the property name DisplayName.
                    b.Property<string>("DisplayName")
                        .HasColumnName("FullName")
                        .HasColumnType("TEXT");

                    b.Property<string>("MeasurementTypeName")
                        .HasColumnType("TEXT");

                    b.Property<string>("Name")
                        .HasColumnType("TEXT");

                    b.Property<string>("TypeName")
                        .HasColumnType("TEXT");

                    b.HasKey("ID");

                    b.ToTable("SensorTypes");
                });

            // Derived types add columns to their base table. Rows of any other type in the
            // hierarchy leave those columns NULL, so each such column is nullable in the table
            // even where the CLR property, like Port on TcpEndpoint, is not.
            modelBuilder.Entity("QualaNor.Core.DbModels.Endpoints.HttpEndpoint", b =>
                {
                    b.HasBaseType("QualaNor.Core.DbModels.Abstract.Endpoint");

                    b.Property<string>("Template")
                        .HasColumnType("TEXT");

                    // Stored in the AuthenticationType column under the property name
                    // authenticationType. Being a nullable int, it may be NULL even for
                    // HttpEndpoint rows.
                    b.Property<int?>("authenticationType")
                        .HasColumnName("AuthenticationType")
                        .HasColumnType("INTEGER");

                    // HasDiscriminator() without arguments reuses the base's EndpointType column.
                    // Rows written for this type carry "HttpEndpoint" in that column.
                    b.HasDiscriminator().HasValue("HttpEndpoint");
                });

            // TcpEndpoint adds Port, EncryptionKey and EncryptionType to the Endpoints table.
            modelBuilder.Entity("QualaNor.Core.DbModels.Endpoints.TcpEndpoint", b =>
                {
                    b.HasBaseType("QualaNor.Core.DbModels.Abstract.Endpoint");

                    b.Property<string>("EncryptionKey")
                        .HasColumnType("TEXT");

                    b.Property<int>("Port")
                        .HasColumnType("INTEGER");

                    // Stored in the EncryptionType column under the property name encryptionType.
                    b.Property<int?>("encryptionType")
                        .HasColumnName("EncryptionType")
                        .HasColumnType("INTEGER");

                    b.HasDiscriminator().HasValue("TcpEndpoint");
                });

            // Adds a required TimeSpan column to EventTriggers. Other trigger types leave it NULL,
            // as with the derived endpoint columns above.
            modelBuilder.Entity("QualaNor.Core.DbModels.EventTriggers.SensorIdleEventTrigger", b =>
                {
                    b.HasBaseType("QualaNor.Core.DbModels.Abstract.EventTrigger");

                    b.Property<TimeSpan>("SensorIdleTimeout")
                        .HasColumnType("TEXT");

                    b.HasDiscriminator().HasValue("SensorIdleEventTrigger");
                });

            // Adds no columns, only its discriminator value. It is the principal for
            // EventTriggerCriteria, so criteria hang off this type rather than off every trigger.
            modelBuilder.Entity("QualaNor.Core.DbModels.EventTriggers.ThresholdEventTrigger", b =>
                {
                    b.HasBaseType("QualaNor.Core.DbModels.Abstract.EventTrigger");

                    b.HasDiscriminator().HasValue("ThresholdEventTrigger");
                });

            // Both move-rule subtypes add only discriminator values to MoveOperationRules. Each is
            // the principal for its own criteria table.
            modelBuilder.Entity("QualaNor.Core.DbModels.MoveOperationRules.BatchMoveOperationRule", b =>
                {
                    b.HasBaseType("QualaNor.Core.DbModels.Abstract.MoveOperationRule");

                    b.HasDiscriminator().HasValue("BatchMoveOperationRule");
                });

            modelBuilder.Entity("QualaNor.Core.DbModels.MoveOperationRules.SensorMoveOperationRule", b =>
                {
                    b.HasBaseType("QualaNor.Core.DbModels.Abstract.MoveOperationRule");

                    b.HasDiscriminator().HasValue("SensorMoveOperationRule");
                });

            // Adds an EmailAddress column to NotificationTargets. This is separate from the
            // EmailAddress columns of Customer and Facility, which live in other tables.
            modelBuilder.Entity("QualaNor.Core.DbModels.NotificationTargets.EmailTarget", b =>
                {
                    b.HasBaseType("QualaNor.Core.DbModels.Abstract.NotificationTarget");

                    b.Property<string>("EmailAddress")
                        .HasColumnType("TEXT");

                    b.HasDiscriminator().HasValue("EmailTarget");
                });

            // UserGroupID is required for GroupTarget rows only. Other target types leave it NULL
            // in the shared table, and this model declares no relationship on it.
            modelBuilder.Entity("QualaNor.Core.DbModels.NotificationTargets.GroupTarget", b =>
                {
                    b.HasBaseType("QualaNor.Core.DbModels.Abstract.NotificationTarget");

                    b.Property<byte[]>("UserGroupID")
                        .IsRequired()
                        .HasColumnType("BLOB");

                    b.HasDiscriminator().HasValue("GroupTarget");
                });

            // PersonTarget's UserId is a separate column from ViewSetting.UserId, which lives in a
            // different table. It gets its own index, and the relationship pass gives it a Cascade
            // delete rule.
            modelBuilder.Entity("QualaNor.Core.DbModels.NotificationTargets.PersonTarget", b =>
                {
                    b.HasBaseType("QualaNor.Core.DbModels.Abstract.NotificationTarget");

                    b.Property<byte[]>("UserId")
                        .IsRequired()
                        .HasColumnType("BLOB");

                    b.HasIndex("UserId");

                    b.HasDiscriminator().HasValue("PersonTarget");
                });

            modelBuilder.Entity("QualaNor.Core.DbModels.NotificationTargets.SmsTarget", b =>
                {
                    b.HasBaseType("QualaNor.Core.DbModels.Abstract.NotificationTarget");

                    b.Property<string>("SmsNumber")
                        .HasColumnType("TEXT");

                    b.HasDiscriminator().HasValue("SmsTarget");
                });

            // DashboardViewSettings and IssueReturnTeamViewSettings both map a SelectedZoneId
            // property to the same SelectedZoneId column in ViewSettings.
            // ValueGeneratedOnUpdateSometimes is the flag EF places on a property that shares its
            // column with a sibling type.
            modelBuilder.Entity("QualaNor.Core.DbModels.ViewSettings.DashboardViewSettings", b =>
                {
                    b.HasBaseType("QualaNor.Core.DbModels.Abstract.ViewSetting");

                    b.Property<byte[]>("SelectedZoneId")
                        .ValueGeneratedOnUpdateSometimes()
                        .HasColumnName("SelectedZoneId")
                        .HasColumnType("BLOB");

                    b.HasDiscriminator().HasValue("DashboardViewSettings");
                });

            // IssueReturnTeamViewSettings adds six flags and shares the SelectedZoneId column with
            // DashboardViewSettings.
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
                        .HasColumnName("SelectedZoneId")
                        .HasColumnType("BLOB");

                    b.HasDiscriminator().HasValue("IssueReturnTeamViewSettings");
                });

            // SelectedReaderId is a BLOB with no relationship declared in this model.
            modelBuilder.Entity("QualaNor.Core.DbModels.ViewSettings.IssueReturnWizardViewSettings", b =>
                {
                    b.HasBaseType("QualaNor.Core.DbModels.Abstract.ViewSetting");

                    b.Property<byte[]>("SelectedReaderId")
                        .HasColumnType("BLOB");

                    b.HasDiscriminator().HasValue("IssueReturnWizardViewSettings");
                });

            // SelectedMapId is held as TEXT, unlike the BLOB selections of the other view types.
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

            // Adds a non-nullable bool, AlarmValue, to EventTriggerCriteria. Rows of the other
            // criterion type leave that column NULL.
            modelBuilder.Entity("QualaNor.Core.DbModels.EventTriggers.AlarmFlagEventTriggerCriterion", b =>
                {
                    b.HasBaseType("QualaNor.Core.DbModels.EventTriggers.EventTriggerCriterion");

                    b.Property<bool>("AlarmValue")
                        .HasColumnType("INTEGER");

                    b.HasDiscriminator().HasValue("AlarmFlagEventTriggerCriterion");
                });

            // ComparisonType and ThresholdValue live in EventTriggerCriteria. ActivityThreshold
            // also has a ThresholdValue column, but that one is in a different table.
            modelBuilder.Entity("QualaNor.Core.DbModels.EventTriggers.ThresholdEventTriggerCriterion", b =>
                {
                    b.HasBaseType("QualaNor.Core.DbModels.EventTriggers.EventTriggerCriterion");

                    b.Property<int>("ComparisonType")
                        .HasColumnType("INTEGER");

                    b.Property<double>("ThresholdValue")
                        .HasColumnType("REAL");

                    b.HasDiscriminator().HasValue("ThresholdEventTriggerCriterion");
                });

            // Adds only a discriminator value to BatchMoveCriteria.
            modelBuilder.Entity("QualaNor.Core.DbModels.MoveOperationRules.BatchCriteria.SingleSensorTypeBatchMoveCriterion", b =>
                {
                    b.HasBaseType("QualaNor.Core.DbModels.MoveOperationRules.BatchCriteria.Abstractions.BatchMoveCriterion");

                    b.HasDiscriminator().HasValue("SingleSensorTypeBatchMoveCriterion");
                });

            // ComparisonValue is a bool column in SensorMoveCriteria, used by
            // BooleanSensorMoveCriterion rows.
            modelBuilder.Entity("QualaNor.Core.DbModels.MoveOperationRules.SensorCriteria.BooleanSensorMoveCriterion", b =>
                {
                    b.HasBaseType("QualaNor.Core.DbModels.MoveOperationRules.SensorCriteria.Abstractions.SensorMoveCriterion");

                    b.Property<bool>("ComparisonValue")
                        .HasColumnType("INTEGER");

                    b.HasDiscriminator().HasValue("BooleanSensorMoveCriterion");
                });

            // ComparisonType and Offset, a TimeSpan held as TEXT, are added to SensorMoveCriteria
            // for this type.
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

                    // TagsSensorMoveCriterion maps its ComparisonType to a column with its own
                    // prefixed name. It therefore does not share the ComparisonType column that
                    // RelativeDateTimeSensorMoveCriterion writes in the same table, and each type
                    // reads only its own column.
                    b.Property<int>("ComparisonType")
                        .HasColumnName("TagsSensorMoveCriterion_ComparisonType")
                        .HasColumnType("INTEGER");

                    b.Property<string>("Value")
                        .HasColumnType("TEXT");

                    b.HasDiscriminator().HasValue("TagsSensorMoveCriterion");
                });

            // Three prompt types share MovePrompts. Only OptionMovePrompt adds a column.
            modelBuilder.Entity("QualaNor.Core.DbModels.MovePrompts.BooleanMovePrompt", b =>
                {
                    b.HasBaseType("QualaNor.Core.DbModels.MovePrompts.Abstractions.MovePrompt");

                    b.HasDiscriminator().HasValue("BooleanMovePrompt");
                });

            modelBuilder.Entity("QualaNor.Core.DbModels.MovePrompts.OptionMovePrompt", b =>
                {
                    b.HasBaseType("QualaNor.Core.DbModels.MovePrompts.Abstractions.MovePrompt");

                    // Stored in the Options column under the property name optionsJson.
                    b.Property<string>("optionsJson")
                        .HasColumnName("Options")
                        .HasColumnType("TEXT");

                    b.HasDiscriminator().HasValue("OptionMovePrompt");
                });

            modelBuilder.Entity("QualaNor.Core.DbModels.MovePrompts.TextMovePrompt", b =>
                {
                    b.HasBaseType("QualaNor.Core.DbModels.MovePrompts.Abstractions.MovePrompt");

                    b.HasDiscriminator().HasValue("TextMovePrompt");
                });

            // BooleanMovePromptValue and TextMovePromptValue both have a property named value.
            // They map it to separate columns, BooleanValue as INTEGER and TextValue as TEXT, so
            // one MovePromptValues table can hold both without a type clash.
            modelBuilder.Entity("QualaNor.Core.DbModels.MovePrompts.BooleanMovePromptValue", b =>
                {
                    b.HasBaseType("QualaNor.Core.DbModels.MovePrompts.Abstractions.MovePromptValue");

                    b.Property<bool>("value")
                        .HasColumnName("BooleanValue")
                        .HasColumnType("INTEGER");

                    b.HasDiscriminator().HasValue("BooleanMovePromptValue");
                });

            modelBuilder.Entity("QualaNor.Core.DbModels.MovePrompts.OptionMovePromptValue", b =>
                {
                    b.HasBaseType("QualaNor.Core.DbModels.MovePrompts.Abstractions.MovePromptValue");

                    // Stored as TEXT in MovePromptValues and filled only by OptionMovePromptValue
                    // rows.
                    b.Property<string>("SelectedOption")
                        .HasColumnType("TEXT");

                    b.HasDiscriminator().HasValue("OptionMovePromptValue");
                });

            modelBuilder.Entity("QualaNor.Core.DbModels.MovePrompts.TextMovePromptValue", b =>
                {
                    b.HasBaseType("QualaNor.Core.DbModels.MovePrompts.Abstractions.MovePromptValue");

                    b.Property<string>("value")
                        .HasColumnName("TextValue")
                        .HasColumnType("TEXT");

                    b.HasDiscriminator().HasValue("TextMovePromptValue");
                });

            // EpdResult adds its columns to SensorResults. The non-nullable counters, doses and
            // DateTime peak times are NOT NULL for EPD rows only; TldResult rows leave them NULL
            // in the shared table.
            modelBuilder.Entity("QualaNor.SensorTypes.Epd.EpdResult", b =>
                {
                    b.HasBaseType("QualaNor.SensorTypes.SensorResult");

                    // The count properties are nullable ints, so an EPD result may omit any of
                    // them.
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

                    // The peak times are non-nullable DateTime properties, which the SQLite
                    // provider stores as TEXT.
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

                    // The alarmStatus, errorStatus and operatingStatus properties map to the
                    // AlarmStatus, ErrorStatus and OperatingStatus columns.
                    b.Property<int>("alarmStatus")
                        .HasColumnName("AlarmStatus")
                        .HasColumnType("INTEGER");

                    b.Property<int>("errorStatus")
                        .HasColumnName("ErrorStatus")
                        .HasColumnType("INTEGER");

                    b.Property<int>("operatingStatus")
                        .HasColumnName("OperatingStatus")
                        .HasColumnType("INTEGER");

                    b.HasDiscriminator().HasValue("EpdResult");
                });

            // TldResult adds four nullable REAL dose columns to SensorResults.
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

            // Adr1500Settings adds its columns to the SensorSettings table under its own
            // discriminator value.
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

            // EpdSettings adds its own IsTelemetryEnabled column. It is unrelated to the column of
            // the same name on EpdResult, which lives in SensorResults.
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

            // The relationship pass starts here. In each HasOne, the first argument is the
            // principal type and the second is the navigation on this entity. The WithMany
            // argument names the collection on the principal, and an empty WithMany means the
            // principal has no collection. Restrict means EF never deletes dependents when their
            // principal is deleted, and the foreign key refuses the delete while dependents
            // remain.
            modelBuilder.Entity("QualaNor.Core.DbModels.Abstract.Endpoint", b =>
                {
                    // Without IsRequired the foreign key is optional, so CustomerId may be NULL
                    // and an endpoint need not belong to a customer.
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

            // Customer and Facility expose their triggers as Triggers collections. SensorType has
            // no collection back, and the SensorType link is required.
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

            // EventTrigger.NotificationTargets is the reverse collection. Since EventTriggerId is
            // required with Restrict, a trigger that still has targets cannot be deleted.
            modelBuilder.Entity("QualaNor.Core.DbModels.Abstract.NotificationTarget", b =>
                {
                    b.HasOne("QualaNor.Core.DbModels.Customer", "Customer")
                        .WithMany()
                        .HasForeignKey("CustomerId")
                        .OnDelete(DeleteBehavior.Restrict);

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

            // Both links are optional. A user or token that still has view settings cannot be
            // deleted, because of the Restrict rule.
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

            // Zone.Activities is the reverse of the optional Zone link, and SensorType is
            // required.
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
                        .OnDelete(DeleteBehavior.Restrict)
                        .IsRequired();

                    b.HasOne("QualaNor.Core.DbModels.Zone", "Zone")
                        .WithMany("Activities")
                        .HasForeignKey("ZoneId")
                        .OnDelete(DeleteBehavior.Restrict);

                    b.Navigation("Customer");

                    b.Navigation("Facility");

                    b.Navigation("SensorType");

                    b.Navigation("Zone");
                });

            // Activity.Thresholds is the reverse collection. Both links are required, so every
            // threshold names an activity and a sensor type.
            modelBuilder.Entity("QualaNor.Core.DbModels.ActivityThreshold", b =>
                {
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

            // A batch move record must name a zone. Zone has no collection of batch records.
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

            // Sensor.Tags and Tag.EntityTags are the reverse collections of this link row.
            // Deleting a tag or sensor that still has link rows is refused.
            modelBuilder.Entity("QualaNor.Core.DbModels.DbEntityTag", b =>
                {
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

            // Events has four optional principals, each with an Events collection on the
            // principal. The trigger is reached through the navigation named Trigger over the
            // TriggerId column.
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

                    b.Navigation("Customer");

                    b.Navigation("Facility");

                    b.Navigation("Sensor");

                    b.Navigation("Trigger");
                });

            // The principal is the derived ThresholdEventTrigger. The database foreign key can
            // only point at the shared EventTriggers table, though, so the trigger type of the
            // referenced row is checked by EF and not by SQLite.
            modelBuilder.Entity("QualaNor.Core.DbModels.EventTriggers.EventTriggerCriterion", b =>
                {
                    b.HasOne("QualaNor.Core.DbModels.EventTriggers.ThresholdEventTrigger", "EventTrigger")
                        .WithMany("EventTriggerCriteria")
                        .HasForeignKey("EventTriggerId")
                        .OnDelete(DeleteBehavior.Restrict)
                        .IsRequired();

                    b.Navigation("EventTrigger");
                });

            // Customer.Facilities is the reverse of the optional Customer link, and Address has no
            // collection back.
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

            // Sensor.InstrumentMoveRecords and BatchMoveRecord.MoveRecords are the reverse
            // collections. The SensorResult link is optional and has no collection.
            modelBuilder.Entity("QualaNor.Core.DbModels.InstrumentMoveRecord", b =>
                {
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

                    b.HasOne("QualaNor.SensorTypes.SensorResult", "SensorResult")
                        .WithMany()
                        .HasForeignKey("SensorResultId")
                        .OnDelete(DeleteBehavior.Restrict);

                    b.Navigation("BatchMoveRecord");

                    b.Navigation("Sensor");

                    b.Navigation("SensorResult");
                });

            // Eight optional links, all with Restrict. Activity.Records and
            // User.IssueReturnRecords are the only reverse collections.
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

                    // Two relationships to SensorResult are kept apart by navigation name and
                    // column. A single result row can be referenced as an issue result, a return
                    // result, or both.
                    b.HasOne("QualaNor.SensorTypes.SensorResult", "IssueResult")
                        .WithMany()
                        .HasForeignKey("IssueResultId")
                        .OnDelete(DeleteBehavior.Restrict);

                    b.HasOne("QualaNor.SensorTypes.SensorResult", "ReturnResult")
                        .WithMany()
                        .HasForeignKey("ReturnResultId")
                        .OnDelete(DeleteBehavior.Restrict);

                    // This is the relationship whose column Up made nullable. It is optional here,
                    // so a record with a NULL SensorId loads with no Sensor.
                    b.HasOne("QualaNor.Core.DbModels.Sensor", "Sensor")
                        .WithMany()
                        .HasForeignKey("SensorId")
                        .OnDelete(DeleteBehavior.Restrict);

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

            // BatchMoveOperationRule.Criteria is the reverse collection, and a rule with criteria
            // cannot be deleted.
            modelBuilder.Entity("QualaNor.Core.DbModels.MoveOperationRules.BatchCriteria.Abstractions.BatchMoveCriterion", b =>
                {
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

            // Cascade is used here, unlike nearly every other relationship: deleting a
            // BatchMoveChecklist deletes its prompts. A prompt that has values stops that cascade,
            // because MovePromptValue's required link to MovePrompt is Restrict.
            modelBuilder.Entity("QualaNor.Core.DbModels.MovePrompts.Abstractions.MovePrompt", b =>
                {
                    b.HasOne("QualaNor.Core.DbModels.BatchMoveChecklist", "BatchMoveChecklist")
                        .WithMany("AllPrompts")
                        .HasForeignKey("BatchMoveChecklistId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    b.Navigation("BatchMoveChecklist");
                });

            // Values point at their prompt, which is required, and optionally at a batch record or
            // an instrument record. Both of those expose a PromptValues collection.
            modelBuilder.Entity("QualaNor.Core.DbModels.MovePrompts.Abstractions.MovePromptValue", b =>
                {
                    b.HasOne("QualaNor.Core.DbModels.BatchMoveRecord", "BatchMoveRecord")
                        .WithMany("PromptValues")
                        .HasForeignKey("BatchMoveRecordId")
                        .OnDelete(DeleteBehavior.Restrict);

                    b.HasOne("QualaNor.Core.DbModels.MovePrompts.Abstractions.MovePrompt", "MovePrompt")
                        .WithMany()
                        .HasForeignKey("MovePromptId")
                        .OnDelete(DeleteBehavior.Restrict)
                        .IsRequired();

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

                    b.HasOne("QualaNor.SensorTypes.SensorSettings", "SensorSettings")
                        .WithMany()
                        .HasForeignKey("SensorSettingsId")
                        .OnDelete(DeleteBehavior.Restrict)
                        .IsRequired();

                    b.Navigation("Customer");

                    b.Navigation("Facility");

                    b.Navigation("SensorSettings");
                });

            // ScopedSensorSettings.Sensors, Customer.Sensors and Facility.Sensors are reverse
            // collections. The EventTrigger link is named null here, so Sensor has no navigation
            // to it; only EventTrigger.Sensors exposes it.
            modelBuilder.Entity("QualaNor.Core.DbModels.Sensor", b =>
                {
                    b.HasOne("QualaNor.Core.DbModels.Customer", "Customer")
                        .WithMany("Sensors")
                        .HasForeignKey("CustomerId")
                        .OnDelete(DeleteBehavior.Restrict);

                    b.HasOne("QualaNor.Core.DbModels.Abstract.EventTrigger", null)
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
                        .OnDelete(DeleteBehavior.Restrict)
                        .IsRequired();

                    b.Navigation("Customer");

                    b.Navigation("Facility");

                    b.Navigation("ScopedSensorSettings");

                    b.Navigation("SensorType");
                });

            // Zone.SensorReaders is the reverse collection. AccessToken and Zone are required.
            modelBuilder.Entity("QualaNor.Core.DbModels.SensorReader", b =>
                {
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

            // Customer.Users and Facility.Users are the reverse collections. DoseLimit has no
            // collection back.
            modelBuilder.Entity("QualaNor.Core.DbModels.User", b =>
                {
                    b.HasOne("QualaNor.Core.DbModels.Customer", "Customer")
                        .WithMany("Users")
                        .HasForeignKey("CustomerId")
                        .OnDelete(DeleteBehavior.Restrict);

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

            // Cascade is used here as well: deleting a User deletes that user's PersonTarget rows.
            // The user's view settings and issue-return records still block the delete, because
            // those links use Restrict.
            modelBuilder.Entity("QualaNor.Core.DbModels.NotificationTargets.PersonTarget", b =>
                {
                    b.HasOne("QualaNor.Core.DbModels.User", "User")
                        .WithMany()
                        .HasForeignKey("UserId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    b.Navigation("User");
                });

            // The navigation pass lists the collections on principal types that the relationships
            // above refer to. Each name must match a WithMany argument declared earlier for that
            // principal.
            modelBuilder.Entity("QualaNor.Core.DbModels.Abstract.EventTrigger", b =>
                {
                    b.Navigation("Events");

                    b.Navigation("NotificationTargets");

                    b.Navigation("Sensors");
                });

            modelBuilder.Entity("QualaNor.Core.DbModels.Activity", b =>
                {
                    b.Navigation("Records");

                    b.Navigation("Thresholds");
                });

            modelBuilder.Entity("QualaNor.Core.DbModels.BatchMoveChecklist", b =>
                {
                    b.Navigation("AllPrompts");
                });

            modelBuilder.Entity("QualaNor.Core.DbModels.BatchMoveRecord", b =>
                {
                    b.Navigation("MoveRecords");

                    b.Navigation("PromptValues");
                });

            // Customer's five collections match the WithMany names given by Event, Facility,
            // Sensor, EventTrigger and User.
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

            // These match the WithMany names given by Event, InstrumentMoveRecord and DbEntityTag.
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

            modelBuilder.Entity("QualaNor.Core.DbModels.Zone", b =>
                {
                    b.Navigation("Activities");

                    b.Navigation("SensorReaders");
                });

            // This collection lives on the derived trigger type, matching the
            // EventTriggerCriterion relationship above.
            modelBuilder.Entity("QualaNor.Core.DbModels.EventTriggers.ThresholdEventTrigger", b =>
                {
                    b.Navigation("EventTriggerCriteria");
                });

            modelBuilder.Entity("QualaNor.Core.DbModels.MoveOperationRules.BatchMoveOperationRule", b =>
                {
                    b.Navigation("Criteria");
                });

            // Each move-rule subtype has its own Criteria collection, each filled from a different
            // criteria table.
            modelBuilder.Entity("QualaNor.Core.DbModels.MoveOperationRules.SensorMoveOperationRule", b =>
                {
                    b.Navigation("Criteria");
                });
#pragma warning restore 612, 618
        }
    }
}
