/*
 * Moves the SQLite core schema forward so it can store RadEye sensor readings and settings, and
 * back again. Up adds nullable columns to the shared SensorSettings and SensorResults tables.
 * Between two of those additions it runs one SQL statement that copies the wearer values of
 * existing EpdResult rows into columns reserved for that type. Down drops the same columns and
 * copies nothing back. BuildTargetModel names every entity by string and describes the model the
 * schema matches once Up has run, in three passes: columns, keys and indexes; then relationships;
 * then collection navigations. EF Core finds the class through its attributes and calls these
 * methods itself, and none of them calls another.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Migrations;
using QualaNor.Core.Database;
using System;

#pragma warning disable IDE1006 // Naming Styles

namespace QualaNor.Core.Migrations.Sqlite.CoreDb
{
    /// <summary>
    /// The DbContext attribute ties the migration to CoreDbContext, so the EF Core tools and
    /// Migrate apply it only to that context's database. The Migration attribute's id is the key EF
    /// writes to its migrations history table after Up succeeds and deletes after Down. Pending
    /// migrations are applied in the order of these ids, so the leading digits decide where this
    /// step falls. Changing the id makes EF treat the step as a new migration that has not been
    /// applied.
    /// </summary>
    [DbContext(typeof(CoreDbContext))]
    [Migration("20220210105114_AddRadEyeResult")]
    public class AddRadEyeResult : Migration
    {
        /// <summary>
        /// Up adds fourteen columns to two existing tables: three to SensorSettings and eleven to
        /// SensorResults. Both tables hold rows of several types in one table per hierarchy, and
        /// only rows of the owning type give a column a value. That is why every column is
        /// nullable. Only the EpdResult wearer columns are backfilled.
        /// </summary>
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The RadEyeSettings_ prefix keeps these thresholds apart from sibling types with the
            // same property names. In BuildTargetModel, EpdSettings maps its trio to EpdSettings_
            // columns and RadFlashSettings maps its trio to the unprefixed Hp10DoseAlarmThreshold
            // columns, so each settings type reads and writes only its own set. Each name here
            // must equal the HasColumnName in the RadEyeSettings block further down. If the two
            // drifted apart, EF would query a column that Up never created.
            migrationBuilder.AddColumn<double>(
                name: "RadEyeSettings_Hp10DoseAlarmThreshold",
                table: "SensorSettings",
                type: "REAL",
                nullable: true);

            // REAL is SQLite's floating-point storage class and matches the double property in the
            // target model. SQLite's ALTER TABLE ADD COLUMN accepts a NOT NULL column only when a
            // non-null default is given. With nullable: true and no default, the column can be
            // added to a table that already holds rows, and those rows read null here.
            migrationBuilder.AddColumn<double>(
                name: "RadEyeSettings_Hp10DoseRateAlarmThreshold",
                table: "SensorSettings",
                type: "REAL",
                nullable: true);

            // Existing EpdSettings, RadFlashSettings and Adr1500Settings rows get null in this
            // column and keep it, because only RadEyeSettings maps a property to it. A
            // RadEyeSettings row saved through EF after Up always writes a number here, since the
            // target model types the property as a non-nullable double.
            migrationBuilder.AddColumn<double>(
                name: "RadEyeSettings_Hp10DoseRateWarningThreshold",
                table: "SensorSettings",
                type: "REAL",
                nullable: true);

            // BatteryVoltage has no type prefix because, in the target model, RadEyeResult is the
            // only result type with a property of that name; RadFlashResult stores BatteryLevel
            // instead. The column is INTEGER for an int property. Rows of every other result type,
            // existing or new, hold null here.
            migrationBuilder.AddColumn<int>(
                name: "BatteryVoltage",
                table: "SensorResults",
                type: "INTEGER",
                nullable: true);

            // EpdResult and RadEyeResult both declare WearerId and WearerName. In the target
            // model, RadEyeResult's pair maps to the plain "WearerId" and "WearerName" columns,
            // which Up does not add. EpdResult's pair maps to this column and the next. Up copies
            // existing EpdResult rows' plain wearer values into them; other rows start null here.
            migrationBuilder.AddColumn<string>(
                name: "EpdResult_WearerId",
                table: "SensorResults",
                type: "TEXT",
                nullable: true);

            // This column and EpdResult_WearerId must both be added before the UPDATE below. That
            // statement assigns both columns, and SQLite rejects an UPDATE that names a column the
            // table does not have. Moving the Sql call ahead of either AddColumn would make Up
            // fail at that point.
            migrationBuilder.AddColumn<string>(
                name: "EpdResult_WearerName",
                table: "SensorResults",
                type: "TEXT",
                nullable: true);

            // Identifiers are quoted with double quotes, which SQLite reads as names. The filter
            // uses 'EpdResult', the discriminator value that the EpdResult block of
            // BuildTargetModel registers. If either string changed without the other, the copy
            // would quietly match no rows. Example: an EpdResult row with WearerId 'W7' and
            // WearerName 'N1' gets 'W7' and 'N1' in the new columns, while TldResult and
            // RadFlashResult rows are skipped. The plain WearerId and WearerName columns are only
            // read, so they must already exist, and they keep their old values afterwards.
            migrationBuilder.Sql(
                "UPDATE \"SensorResults\" SET \"EpdResult_WearerId\" = \"WearerId\", \"EpdResult_WearerName\" = \"WearerName\" WHERE \"SensorResultType\" = 'EpdResult';");

            // This column and the next seven carry the RadEyeResult_ prefix because, in the target
            // model, RadFlashResult maps same-named properties (BatteryLowAlarm, FirmwareVersion,
            // the four Hp10 alarm flags, OverrangeAlarm and UnitFaultAlarm) to unprefixed columns.
            // The prefix keeps the two types' readings in separate columns. Booleans are INTEGER
            // because SQLite has no boolean storage class; EF writes false as 0 and true as 1.
            migrationBuilder.AddColumn<bool>(
                name: "RadEyeResult_BatteryLowAlarm",
                table: "SensorResults",
                type: "INTEGER",
                nullable: true);

            // FirmwareVersion is TEXT for a string property. A RadFlashResult's firmware string
            // stays in the unprefixed FirmwareVersion column, so a query that filters on one of
            // the two columns never sees the other type's values.
            migrationBuilder.AddColumn<string>(
                name: "RadEyeResult_FirmwareVersion",
                table: "SensorResults",
                type: "TEXT",
                nullable: true);

            // EpdResult's Hp10DoseAlarm is a different member: a double stored as REAL in the
            // target model. Here Hp10DoseAlarm1 and Hp10DoseAlarm2 are two separate true/false
            // columns, not one numeric value.
            migrationBuilder.AddColumn<bool>(
                name: "RadEyeResult_Hp10DoseAlarm1",
                table: "SensorResults",
                type: "INTEGER",
                nullable: true);

            // SQLite does not restrict an INTEGER column to 0 and 1. This column accepts any
            // integer or null, so the true/false meaning holds only as long as writers go through
            // the bool property.
            migrationBuilder.AddColumn<bool>(
                name: "RadEyeResult_Hp10DoseAlarm2",
                table: "SensorResults",
                type: "INTEGER",
                nullable: true);

            // The two rate flags follow the same naming as the dose flags. In the RadEyeResult
            // block of BuildTargetModel, each has an explicit HasColumnName with this exact
            // prefixed name, and that call is what binds the property to this column.
            migrationBuilder.AddColumn<bool>(
                name: "RadEyeResult_Hp10DoseRateAlarm1",
                table: "SensorResults",
                type: "INTEGER",
                nullable: true);

            // No default value clause is given, so SQLite fills every row that exists when Up runs
            // with null here, whatever its discriminator.
            migrationBuilder.AddColumn<bool>(
                name: "RadEyeResult_Hp10DoseRateAlarm2",
                table: "SensorResults",
                type: "INTEGER",
                nullable: true);

            // The bare name OverrangeAlarm already belongs to RadFlashResult in the target model.
            // The prefix, matched by HasColumnName further down, keeps RadEye and RadFlash
            // overrange flags from landing in the same column.
            migrationBuilder.AddColumn<bool>(
                name: "RadEyeResult_OverrangeAlarm",
                table: "SensorResults",
                type: "INTEGER",
                nullable: true);

            // This is the last addition. Apart from the two wearer columns, which must precede the
            // UPDATE, none of the additions depends on another, so they could run in any order.
            // Each one becomes its own ALTER TABLE statement.
            migrationBuilder.AddColumn<bool>(
                name: "RadEyeResult_UnitFaultAlarm",
                table: "SensorResults",
                type: "INTEGER",
                nullable: true);
        }

        /// <summary>
        /// Down undoes only the schema half of Up. It drops the fourteen columns but runs no SQL to
        /// copy EpdResult_WearerId and EpdResult_WearerName back into WearerId and WearerName.
        /// After a rollback, EpdResult rows show whatever the plain columns still hold, which is
        /// their value from before Up unless something wrote there since. Wearer data saved for
        /// EpdResult rows after Up is lost with the dropped columns, and so are all RadEye readings
        /// and thresholds. The rows themselves remain, including any whose discriminator is
        /// RadEyeResult or RadEyeSettings.
        /// </summary>
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // The drops follow Up's order, but the order has no effect here because no column
            // references another. SQLite's ALTER TABLE support is narrow, so the EF SQLite
            // provider may carry out a drop by rebuilding the table rather than with a single
            // statement.
            migrationBuilder.DropColumn(
                name: "RadEyeSettings_Hp10DoseAlarmThreshold",
                table: "SensorSettings");

            migrationBuilder.DropColumn(
                name: "RadEyeSettings_Hp10DoseRateAlarmThreshold",
                table: "SensorSettings");

            migrationBuilder.DropColumn(
                name: "RadEyeSettings_Hp10DoseRateWarningThreshold",
                table: "SensorSettings");

            // Dropping BatteryVoltage discards the battery readings of every RadEyeResult row.
            // RadFlashResult's separate BatteryLevel column is not touched.
            migrationBuilder.DropColumn(
                name: "BatteryVoltage",
                table: "SensorResults");

            // These two drops remove the only copy of EpdResult wearer values written after Up,
            // because the target model sends EpdResult wearer reads and writes only to these
            // columns.
            migrationBuilder.DropColumn(
                name: "EpdResult_WearerId",
                table: "SensorResults");

            migrationBuilder.DropColumn(
                name: "EpdResult_WearerName",
                table: "SensorResults");

            // The eight RadEyeResult_ drops leave RadFlashResult's unprefixed columns of the same
            // names in place, so RadFlash readings survive a rollback unchanged.
            migrationBuilder.DropColumn(
                name: "RadEyeResult_BatteryLowAlarm",
                table: "SensorResults");

            migrationBuilder.DropColumn(
                name: "RadEyeResult_FirmwareVersion",
                table: "SensorResults");

            migrationBuilder.DropColumn(
                name: "RadEyeResult_Hp10DoseAlarm1",
                table: "SensorResults");

            migrationBuilder.DropColumn(
                name: "RadEyeResult_Hp10DoseAlarm2",
                table: "SensorResults");

            migrationBuilder.DropColumn(
                name: "RadEyeResult_Hp10DoseRateAlarm1",
                table: "SensorResults");

            migrationBuilder.DropColumn(
                name: "RadEyeResult_Hp10DoseRateAlarm2",
                table: "SensorResults");

            migrationBuilder.DropColumn(
                name: "RadEyeResult_OverrangeAlarm",
                table: "SensorResults");

            // After this last drop, SensorResults and SensorSettings have the same columns they
            // had before Up, and EF removes this migration's id from its history table.
            migrationBuilder.DropColumn(
                name: "RadEyeResult_UnitFaultAlarm",
                table: "SensorResults");
        }

        /// <summary>
        /// Describes the full model the database is in after Up without referring to any entity
        /// class. Each entity is named by its full type name as a string, and each property by name
        /// with its CLR type, store type, nullability and column name. EF Core builds the
        /// migration's TargetModel from this method. Because nothing here touches the entity
        /// classes, later edits to those classes do not change what this migration describes.
        /// Calling Entity again with a name already used returns that same entity, so the later
        /// passes extend the entities declared in the first.
        /// </summary>
        protected override void BuildTargetModel(ModelBuilder modelBuilder)
        {
#pragma warning disable 612, 618
            // Records, as a model annotation, the EF Core version this description was written
            // for. It creates no column or constraint.
            modelBuilder
                .HasAnnotation("ProductVersion", "6.0.0");

            // The first pass begins here. Each block lists an entity's columns, key, indexes and
            // table and, for a hierarchy root, its discriminator. Endpoint is such a root:
            // HttpEndpoint and TcpEndpoint name it with HasBaseType further down and store their
            // rows in the same Endpoints table, told apart by EndpointType.
            modelBuilder.Entity("QualaNor.Core.DbModels.Abstract.Endpoint", b =>
                {
                    // Every entity in this model keys on an ID of type byte[] stored as BLOB.
                    // SQLite compares BLOBs byte by byte, so two keys are equal only when all
                    // their bytes match.
                    b.Property<byte[]>("ID")
                        .HasColumnType("BLOB");

                    b.Property<byte[]>("CustomerId")
                        .HasColumnType("BLOB");

                    // DateCreated is a required string, so its column is NOT NULL and every insert
                    // must supply it. DateDeleted is optional and may stay null. The same
                    // DateCreated, DateDeleted and IsDeleted trio recurs in most entities below.
                    b.Property<string>("DateCreated")
                        .IsRequired()
                        .HasColumnType("TEXT");

                    b.Property<string>("DateDeleted")
                        .HasColumnType("TEXT");

                    // DomainId is required, but unlike CustomerId and FacilityId, no relationship
                    // or index is declared for it anywhere in this model. Nothing beyond NOT NULL
                    // constrains its value.
                    b.Property<byte[]>("DomainId")
                        .IsRequired()
                        .HasColumnType("BLOB");

                    // EndpointType is the discriminator column named in HasDiscriminator below. It
                    // is required because EF reads it to choose the CLR type for each row. It
                    // holds one of the HasValue strings: Endpoint, HttpEndpoint or TcpEndpoint.
                    b.Property<string>("EndpointType")
                        .IsRequired()
                        .HasColumnType("TEXT");

                    b.Property<byte[]>("FacilityId")
                        .HasColumnType("BLOB");

                    // A non-nullable bool property is required even without IsRequired, because
                    // its CLR type cannot hold null. On this root entity the column is NOT NULL
                    // and stores 0 or 1.
                    b.Property<bool>("IsAutoCreateSensorsEnabled")
                        .HasColumnType("INTEGER");

                    b.Property<bool>("IsDeleted")
                        .HasColumnType("INTEGER");

                    b.Property<bool>("IsEnabled")
                        .HasColumnType("INTEGER");

                    b.Property<string>("ProviderName")
                        .HasColumnType("TEXT");

                    // SensorType on Endpoint is a plain string, not a key. No relationship to the
                    // SensorTypes table is declared for it, unlike the SensorTypeId members of
                    // other entities.
                    b.Property<string>("SensorType")
                        .HasColumnType("TEXT");

                    b.Property<string>("SerialNo")
                        .HasColumnType("TEXT");

                    b.HasKey("ID");

                    // The indexes on CustomerId and FacilityId match the two relationships
                    // declared for Endpoint in the second pass. They let lookups by parent, and
                    // the restrict check when a parent is deleted, find dependents without
                    // scanning the table.
                    b.HasIndex("CustomerId");

                    b.HasIndex("FacilityId");

                    b.ToTable("Endpoints");

                    // Registers EndpointType as the discriminator and "Endpoint" as the value for
                    // rows of the root type itself. Each derived block adds its own value through
                    // HasDiscriminator().HasValue.
                    b.HasDiscriminator<string>("EndpointType").HasValue("Endpoint");
                });

            // EventTrigger is the root of the EventTriggers hierarchy. SensorIdleEventTrigger and
            // ThresholdEventTrigger extend it further down, and the EventTriggerType column tells
            // their rows apart.
            modelBuilder.Entity("QualaNor.Core.DbModels.Abstract.EventTrigger", b =>
                {
                    b.Property<byte[]>("ID")
                        .HasColumnType("BLOB");

                    // A nullable TimeSpan is stored as TEXT, as EF's SQLite provider does for
                    // TimeSpan. A null value is kept as SQL null, not as a zero duration.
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

                    // SensorTypeId is required here, and the matching relationship in the second
                    // pass is marked IsRequired, so every trigger must point to an existing
                    // SensorTypes row.
                    b.Property<byte[]>("SensorTypeId")
                        .IsRequired()
                        .HasColumnType("BLOB");

                    b.HasKey("ID");

                    b.HasIndex("CustomerId");

                    b.HasIndex("FacilityId");

                    // The third index covers SensorTypeId, the one required foreign key among the
                    // three indexed columns.
                    b.HasIndex("SensorTypeId");

                    b.ToTable("EventTriggers");

                    // The root value "EventTrigger" is stored for rows that are of the base type
                    // itself. Derived rows store "SensorIdleEventTrigger" or
                    // "ThresholdEventTrigger".
                    b.HasDiscriminator<string>("EventTriggerType").HasValue("EventTrigger");
                });

            // MoveOperationRule is the root of BatchMoveOperationRule and SensorMoveOperationRule.
            // Unlike EventTrigger, its SensorTypeId is optional, so a rule may name no sensor type
            // at all.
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

                    b.Property<byte[]>("SensorTypeId")
                        .HasColumnType("BLOB");

                    b.HasKey("ID");

                    b.HasIndex("SensorTypeId");

                    b.ToTable("MoveOperationRules");

                    b.HasDiscriminator<string>("MoveOperationRuleType").HasValue("MoveOperationRule");
                });

            // NotificationTarget is the root of EmailTarget, GroupTarget, PersonTarget and
            // SmsTarget. All of them live in the NotificationTargets table, and each adds one
            // column of its own further down.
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

                    // EventTriggerId is required, so every target belongs to exactly one trigger.
                    // The second pass declares that link with the trigger's NotificationTargets
                    // collection.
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

                    // NotifyOnClose and NotifyOnCreate are independent flags; both may be true on
                    // the same target.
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

            // ViewSetting is the root of the dashboard, team, wizard and map view settings.
            // TokenId and UserId are both optional, and no rule here requires either one to be
            // set.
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

            // AccessToken is referenced by ViewSetting, DisplaySettings and SensorReader. Only
            // SensorReader's link to it is required.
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

                    // DateExpires and LastUsed are optional strings, so a token row can exist with
                    // neither set.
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

            // Activity is mapped to the table issuereturn_Activities, not to a table named after
            // the entity. Migration code and raw SQL must use the table name.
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

                    // SensorTypeId is required while ZoneId is optional. The second pass mirrors
                    // this: the sensor-type link is IsRequired and the zone link is not.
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

            // ActivityThreshold has no soft-delete columns. It belongs to one Activity through the
            // required ActivityId and appears in that activity's Thresholds collection.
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

                    // The property thresholdValueJson is stored in a column named ThresholdValue.
                    // LINQ refers to the property name, while migrations and raw SQL must use the
                    // column name.
                    b.Property<string>("thresholdValueJson")
                        .HasColumnType("TEXT")
                        .HasColumnName("ThresholdValue");

                    b.HasKey("ID");

                    b.HasIndex("ActivityId");

                    b.HasIndex("SensorTypeId");

                    b.ToTable("issuereturn_ActivityThresholds");
                });

            // Address has no relationships of its own. Customer and Facility each point to it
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

                    // The lower-case property street maps to the column Street by HasColumnName.
                    // The other Address members need no mapping because their names are their
                    // column names.
                    b.Property<string>("street")
                        .HasColumnType("TEXT")
                        .HasColumnName("Street");

                    b.HasKey("ID");

                    b.ToTable("Addresses");
                });

            // BatchMoveChecklist owns its prompts through AllPrompts. That is one of the two
            // relationships in this model declared with Cascade, so deleting a checklist reaches
            // its MovePrompts rows.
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

            // BatchMoveRecord requires a ZoneId and an IssuePeriod. It groups InstrumentMoveRecord
            // rows through MoveRecords and MovePromptValue rows through PromptValues.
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

                    // IssuePeriod is a required string, unlike most optional text members here, so
                    // its column is NOT NULL.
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

            // Customer is the most-referenced principal in the model. Its collections Events,
            // Facilities, Sensors, Triggers and Users are declared in the second and third passes.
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

            // DbEntityTag links a Sensor to a Tag. TagId is required, but SensorId is optional, so
            // a DbEntityTag row may exist without any sensor.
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

            // DisplaySettings holds many bool flags. Each one is NOT NULL in the table because its
            // CLR type is non-nullable, so every insert stores 0 or 1 for each.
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

                    // TelemetryTimeout is a nullable TimeSpan stored as TEXT, so "no timeout set"
                    // is kept as null rather than as a zero duration.
                    b.Property<TimeSpan?>("TelemetryTimeout")
                        .HasColumnType("TEXT");

                    b.Property<string>("TemperatureUnit")
                        .HasColumnType("TEXT");

                    b.Property<byte[]>("TokenId")
                        .HasColumnType("BLOB");

                    // The property displayPropertiesJson is stored in the column
                    // DisplayProperties, the same property-to-column renaming pattern used by
                    // ActivityThreshold's ThresholdValue.
                    b.Property<string>("displayPropertiesJson")
                        .HasColumnType("TEXT")
                        .HasColumnName("DisplayProperties");

                    b.HasKey("ID");

                    b.HasIndex("CustomerId");

                    b.HasIndex("FacilityId");

                    b.HasIndex("TokenId");

                    b.ToTable("DisplaySettings");
                });

            // DoseLimit has no foreign keys. Users point to it through the optional DoseLimitId.
            modelBuilder.Entity("QualaNor.Core.DbModels.DoseLimit", b =>
                {
                    b.Property<byte[]>("ID")
                        .HasColumnType("BLOB");

                    b.Property<string>("DateCreated")
                        .IsRequired()
                        .HasColumnType("TEXT");

                    b.Property<string>("DateDeleted")
                        .HasColumnType("TEXT");

                    // Both limits are nullable doubles, so a DoseLimit can hold a value for one of
                    // Hp07 and Hp10 and null for the other.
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

            // Event has four optional parents: Customer, Facility, Sensor and Trigger. Each has an
            // index below and a collection named Events on the parent side.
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

                    // Timestamp is required while DateClosed is optional. An event row must carry
                    // a time, but it may never be closed.
                    b.Property<string>("Timestamp")
                        .IsRequired()
                        .HasColumnType("TEXT");

                    b.Property<byte[]>("TriggerId")
                        .HasColumnType("BLOB");

                    // The lower-case latitude and longitude properties map to the columns Latitude
                    // and Longitude. Both are nullable doubles, so an event without a position
                    // stores null rather than zero.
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

            // EventTriggerCriterion is the root of the criteria hierarchy in EventTriggerCriteria.
            // Its required EventTriggerId is tied to ThresholdEventTrigger, not to the trigger
            // root, in the second pass.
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

            // Facility belongs to an optional Customer. It holds its own Events, Sensors, Triggers
            // and Users collections, declared in the later passes.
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

            // InstrumentMoveRecord is mapped to the table MoveRecords. It requires both a
            // BatchMoveRecordId and a SensorId, while its SensorResultId is optional.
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

                    // SensorResultDateUpdated is an optional string stored alongside the optional
                    // SensorResultId. No rule in this model keeps the two columns consistent with
                    // each other.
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

            // IssueReturnRecord carries eight optional foreign keys, each with its own index
            // below. Every link to another table is therefore nullable.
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

                    // DateIssued is required and DateReturned is optional, so a record can be
                    // stored with an issue date and no return date.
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

                    // IssueResultId and ReturnResultId both point into SensorResults. They are
                    // told apart only by their column names and by the navigation names in the
                    // second pass.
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

                    b.ToTable("issuereturn_Records");
                });

            // BatchMoveCriterion is the root of criteria in BatchMoveCriteria. Its required
            // MoveOperationRuleId is tied to BatchMoveOperationRule in the second pass.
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

            // SensorMoveCriterion uses the same column name, MoveOperationRuleId, but in its own
            // table, and the second pass ties it to SensorMoveOperationRule instead.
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

            // MovePrompt is the root of Boolean, Option and Text prompts. Every prompt must belong
            // to a BatchMoveChecklist through the required BatchMoveChecklistId.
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

            // MovePromptValue must name its MovePrompt. Its two other parents, BatchMoveRecordId
            // and MoveRecordId, are both optional, and no rule here requires exactly one of them
            // to be set.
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

            // ScopedModule links a required Module to an optional Customer and Facility.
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

            // ScopedSensorSettings links a required SensorSettings row to an optional Customer and
            // Facility. Sensors point to it through ScopedSensorSettingsId.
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

            // Sensor is referenced by Events, DbEntityTags, InstrumentMoveRecords and
            // IssueReturnRecords. It has a required SensorTypeId and a composite unique index
            // further down.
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

                    // DateDisabled is a required string. Because it is part of the unique index
                    // below, its value decides whether a serial number can be reused for the same
                    // sensor type.
                    b.Property<string>("DateDisabled")
                        .IsRequired()
                        .HasColumnType("TEXT");

                    b.Property<byte[]>("DomainId")
                        .IsRequired()
                        .HasColumnType("BLOB");

                    // The capitalised spelling EventTriggerID differs from the EventTriggerId used
                    // elsewhere. It must stay as written, since it is the property and column name
                    // the relationship in the second pass refers to.
                    b.Property<byte[]>("EventTriggerID")
                        .HasColumnType("BLOB");

                    b.Property<byte[]>("FacilityId")
                        .HasColumnType("BLOB");

                    // IdleTimeout is a non-nullable TimeSpan, so every sensor row stores a TEXT
                    // duration here.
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

                    // The property hexColor is stored in the column Color with a maximum length of
                    // 9. SQLite itself does not enforce the length of TEXT values.
                    b.Property<string>("hexColor")
                        .HasColumnType("TEXT")
                        .HasColumnName("Color")
                        .HasMaxLength(9);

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

                    // The unique index spans SensorTypeId, SerialNo and DateDisabled. Two sensors
                    // of the same type with SerialNo 'S-1' and identical DateDisabled text
                    // collide, so the second insert fails. If their DateDisabled strings differ by
                    // even one character, both are accepted. A null SerialNo never collides,
                    // because SQLite treats NULLs in a unique index as distinct.
                    b.HasIndex("SensorTypeId", "SerialNo", "DateDisabled")
                        .IsUnique();

                    b.ToTable("Sensors");
                });

            // SensorReader requires both an AccessTokenId and a ZoneId. Customer and Facility are
            // optional, as on most entities here.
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

            // Tag holds one Value per row. It is linked to sensors only through DbEntityTag and
            // its EntityTags collection.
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

                    // The unique index on Value rejects a second Tag with the same text: inserting
                    // 'red' twice fails on the second insert. Value is nullable, and SQLite treats
                    // NULLs as distinct, so several tags with a null Value are allowed.
                    b.HasIndex("Value")
                        .IsUnique();

                    b.ToTable("Tags");
                });

            // User belongs to an optional Customer, Facility and DoseLimit. ViewSetting,
            // IssueReturnRecord and PersonTarget point back to it.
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

                    b.Property<DateTime?>("DoB")
                        .HasColumnType("TEXT");

                    b.Property<byte[]>("DomainId")
                        .IsRequired()
                        .HasColumnType("BLOB");

                    // DoseLimitId is optional, so a user may have no dose limit assigned. The
                    // relationship in the second pass is Restrict, so a DoseLimit still referenced
                    // by a user cannot be deleted.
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

            // Zone is mapped to the table issuereturn_Zones. It holds Activities and SensorReaders
            // collections, and its latitude and longitude map to capitalised columns like those on
            // Event and Sensor.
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

                    b.ToTable("issuereturn_Zones");
                });

            // Module lives in a different namespace from the other entities, QualaNor.Modules.
            // ScopedModule requires a link to it.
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

            // SensorResult is the root of the SensorResults hierarchy that Up extends. EpdResult,
            // RadEyeResult, RadFlashResult and TldResult share this one table, and
            // SensorResultType tells their rows apart.
            modelBuilder.Entity("QualaNor.SensorTypes.SensorResult", b =>
                {
                    b.Property<byte[]>("ID")
                        .HasColumnType("BLOB");

                    // Hp07Dose and Hp10Dose are non-nullable doubles on the root, so every result
                    // row of every type stores both values.
                    b.Property<double>("Hp07Dose")
                        .HasColumnType("REAL");

                    b.Property<double>("Hp10Dose")
                        .HasColumnType("REAL");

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

            // SensorResultAmendment stores AmendedById, NewResultsId and OldResultsId as plain
            // BLOB columns. No relationship or index is declared for any of them in this model.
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

            // SensorSettings is the root of the SensorSettings hierarchy that Up extends with
            // three RadEyeSettings_ columns. Adr1500Settings, EpdSettings, RadEyeSettings and
            // RadFlashSettings share this table.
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

                    // The property DisplayName is stored in the column FullName. LINQ refers to
                    // DisplayName, while raw SQL must use FullName.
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

            // HttpEndpoint adds Template and a nullable authenticationType to the Endpoints table.
            // Its rows carry "HttpEndpoint" in EndpointType.
            modelBuilder.Entity("QualaNor.Core.DbModels.Endpoints.HttpEndpoint", b =>
                {
                    b.HasBaseType("QualaNor.Core.DbModels.Abstract.Endpoint");

                    b.Property<string>("Template")
                        .HasColumnType("TEXT");

                    b.Property<int?>("authenticationType")
                        .HasColumnType("INTEGER")
                        .HasColumnName("AuthenticationType");

                    b.HasDiscriminator().HasValue("HttpEndpoint");
                });

            // TcpEndpoint adds EncryptionKey, Port and a nullable encryptionType. The lower-case
            // property is stored in the column EncryptionType.
            modelBuilder.Entity("QualaNor.Core.DbModels.Endpoints.TcpEndpoint", b =>
                {
                    b.HasBaseType("QualaNor.Core.DbModels.Abstract.Endpoint");

                    b.Property<string>("EncryptionKey")
                        .HasColumnType("TEXT");

                    b.Property<int>("Port")
                        .HasColumnType("INTEGER");

                    b.Property<int?>("encryptionType")
                        .HasColumnType("INTEGER")
                        .HasColumnName("EncryptionType");

                    b.HasDiscriminator().HasValue("TcpEndpoint");
                });

            // AlarmFlagEventTriggerCriterion adds one bool, AlarmValue, to the
            // EventTriggerCriteria table.
            modelBuilder.Entity("QualaNor.Core.DbModels.EventTriggers.AlarmFlagEventTriggerCriterion", b =>
                {
                    b.HasBaseType("QualaNor.Core.DbModels.EventTriggers.EventTriggerCriterion");

                    b.Property<bool>("AlarmValue")
                        .HasColumnType("INTEGER");

                    b.HasDiscriminator().HasValue("AlarmFlagEventTriggerCriterion");
                });

            // SensorIdleEventTrigger adds a non-nullable SensorIdleTimeout stored as TEXT,
            // separate from the root's nullable AutoCloseTimeout.
            modelBuilder.Entity("QualaNor.Core.DbModels.EventTriggers.SensorIdleEventTrigger", b =>
                {
                    b.HasBaseType("QualaNor.Core.DbModels.Abstract.EventTrigger");

                    b.Property<TimeSpan>("SensorIdleTimeout")
                        .HasColumnType("TEXT");

                    b.HasDiscriminator().HasValue("SensorIdleEventTrigger");
                });

            // ThresholdEventTrigger adds no columns. Its role in this model is to own
            // EventTriggerCriteria, a collection the root trigger type does not have.
            modelBuilder.Entity("QualaNor.Core.DbModels.EventTriggers.ThresholdEventTrigger", b =>
                {
                    b.HasBaseType("QualaNor.Core.DbModels.Abstract.EventTrigger");

                    b.HasDiscriminator().HasValue("ThresholdEventTrigger");
                });

            // ThresholdEventTriggerCriterion's ComparisonType is stored in the plain column
            // ComparisonType of the EventTriggerCriteria table. That table is separate from
            // SensorMoveCriteria, where the same property name also appears.
            modelBuilder.Entity("QualaNor.Core.DbModels.EventTriggers.ThresholdEventTriggerCriterion", b =>
                {
                    b.HasBaseType("QualaNor.Core.DbModels.EventTriggers.EventTriggerCriterion");

                    b.Property<int>("ComparisonType")
                        .HasColumnType("INTEGER");

                    b.Property<double>("ThresholdValue")
                        .HasColumnType("REAL");

                    b.HasDiscriminator().HasValue("ThresholdEventTriggerCriterion");
                });

            // SingleSensorTypeBatchMoveCriterion adds no columns. Only its discriminator value
            // distinguishes it from other batch criteria.
            modelBuilder.Entity("QualaNor.Core.DbModels.MoveOperationRules.BatchCriteria.SingleSensorTypeBatchMoveCriterion", b =>
                {
                    b.HasBaseType("QualaNor.Core.DbModels.MoveOperationRules.BatchCriteria.Abstractions.BatchMoveCriterion");

                    b.HasDiscriminator().HasValue("SingleSensorTypeBatchMoveCriterion");
                });

            // BatchMoveOperationRule adds no columns. It is the principal of BatchMoveCriterion
            // through the Criteria collection.
            modelBuilder.Entity("QualaNor.Core.DbModels.MoveOperationRules.BatchMoveOperationRule", b =>
                {
                    b.HasBaseType("QualaNor.Core.DbModels.Abstract.MoveOperationRule");

                    b.HasDiscriminator().HasValue("BatchMoveOperationRule");
                });

            // BooleanSensorMoveCriterion adds one bool, ComparisonValue, to SensorMoveCriteria.
            modelBuilder.Entity("QualaNor.Core.DbModels.MoveOperationRules.SensorCriteria.BooleanSensorMoveCriterion", b =>
                {
                    b.HasBaseType("QualaNor.Core.DbModels.MoveOperationRules.SensorCriteria.Abstractions.SensorMoveCriterion");

                    b.Property<bool>("ComparisonValue")
                        .HasColumnType("INTEGER");

                    b.HasDiscriminator().HasValue("BooleanSensorMoveCriterion");
                });

            // RelativeDateTimeSensorMoveCriterion keeps its ComparisonType in the plain
            // ComparisonType column of SensorMoveCriteria. Offset is a TimeSpan stored as TEXT.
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

                    // TagsSensorMoveCriterion's ComparisonType gets its own prefixed column, so it
                    // does not share the plain ComparisonType column used by
                    // RelativeDateTimeSensorMoveCriterion in the same table.
                    b.Property<int>("ComparisonType")
                        .HasColumnType("INTEGER")
                        .HasColumnName("TagsSensorMoveCriterion_ComparisonType");

                    b.Property<string>("Value")
                        .HasColumnType("TEXT");

                    b.HasDiscriminator().HasValue("TagsSensorMoveCriterion");
                });

            modelBuilder.Entity("QualaNor.Core.DbModels.MoveOperationRules.SensorMoveOperationRule", b =>
                {
                    b.HasBaseType("QualaNor.Core.DbModels.Abstract.MoveOperationRule");

                    b.HasDiscriminator().HasValue("SensorMoveOperationRule");
                });

            // BooleanMovePrompt and TextMovePrompt add no columns. OptionMovePrompt adds Options,
            // and the matching value types carry the answers.
            modelBuilder.Entity("QualaNor.Core.DbModels.MovePrompts.BooleanMovePrompt", b =>
                {
                    b.HasBaseType("QualaNor.Core.DbModels.MovePrompts.Abstractions.MovePrompt");

                    b.HasDiscriminator().HasValue("BooleanMovePrompt");
                });

            modelBuilder.Entity("QualaNor.Core.DbModels.MovePrompts.BooleanMovePromptValue", b =>
                {
                    b.HasBaseType("QualaNor.Core.DbModels.MovePrompts.Abstractions.MovePromptValue");

                    // The property value is stored in BooleanValue here and in TextValue on
                    // TextMovePromptValue. The same property name on the two types maps to two
                    // different columns of MovePromptValues.
                    b.Property<bool>("value")
                        .HasColumnType("INTEGER")
                        .HasColumnName("BooleanValue");

                    b.HasDiscriminator().HasValue("BooleanMovePromptValue");
                });

            modelBuilder.Entity("QualaNor.Core.DbModels.MovePrompts.OptionMovePrompt", b =>
                {
                    b.HasBaseType("QualaNor.Core.DbModels.MovePrompts.Abstractions.MovePrompt");

                    // The property optionsJson is stored in the column Options, using the same
                    // renaming pattern as the other ...Json members in this model.
                    b.Property<string>("optionsJson")
                        .HasColumnType("TEXT")
                        .HasColumnName("Options");

                    b.HasDiscriminator().HasValue("OptionMovePrompt");
                });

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

                    b.Property<string>("value")
                        .HasColumnType("TEXT")
                        .HasColumnName("TextValue");

                    b.HasDiscriminator().HasValue("TextMovePromptValue");
                });

            // Each notification target type adds exactly one column: EmailAddress, UserGroupID,
            // UserId or SmsNumber.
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

                    // UserGroupID is required on GroupTarget, but no relationship or index is
                    // declared for it in this model, unlike PersonTarget's UserId.
                    b.Property<byte[]>("UserGroupID")
                        .IsRequired()
                        .HasColumnType("BLOB");

                    b.HasDiscriminator().HasValue("GroupTarget");
                });

            modelBuilder.Entity("QualaNor.Core.DbModels.NotificationTargets.PersonTarget", b =>
                {
                    b.HasBaseType("QualaNor.Core.DbModels.Abstract.NotificationTarget");

                    // PersonTarget's UserId is required and indexed. Its relationship to User,
                    // declared later, is one of the two that use Cascade.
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

            modelBuilder.Entity("QualaNor.Core.DbModels.ViewSettings.DashboardViewSettings", b =>
                {
                    b.HasBaseType("QualaNor.Core.DbModels.Abstract.ViewSetting");

                    // DashboardViewSettings and IssueReturnTeamViewSettings both map
                    // SelectedZoneId to the one column named SelectedZoneId. A ViewSettings row
                    // therefore keeps a single value there whichever of the two types it is. The
                    // ValueGeneratedOnUpdateSometimes marker appears on both declarations.
                    b.Property<byte[]>("SelectedZoneId").HasColumnName("SelectedZoneId")
                        .ValueGeneratedOnUpdateSometimes()
                        .HasColumnType("BLOB");

                    b.HasDiscriminator().HasValue("DashboardViewSettings");
                });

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

                    // This is the same shared SelectedZoneId column as in DashboardViewSettings.
                    // The explicit HasColumnName on both sides is what puts the two properties on
                    // one column, instead of the prefixed split used for sibling properties
                    // elsewhere.
                    b.Property<byte[]>("SelectedZoneId").HasColumnName("SelectedZoneId")
                        .ValueGeneratedOnUpdateSometimes()
                        .HasColumnType("BLOB");

                    b.HasDiscriminator().HasValue("IssueReturnTeamViewSettings");
                });

            modelBuilder.Entity("QualaNor.Core.DbModels.ViewSettings.IssueReturnWizardViewSettings", b =>
                {
                    b.HasBaseType("QualaNor.Core.DbModels.Abstract.ViewSetting");

                    // SelectedReaderId is an optional BLOB. No relationship to SensorReader is
                    // declared for it in this model.
                    b.Property<byte[]>("SelectedReaderId")
                        .HasColumnType("BLOB");

                    b.HasDiscriminator().HasValue("IssueReturnWizardViewSettings");
                });

            modelBuilder.Entity("QualaNor.Core.DbModels.ViewSettings.MapHomeViewSettings", b =>
                {
                    b.HasBaseType("QualaNor.Core.DbModels.Abstract.ViewSetting");

                    b.Property<bool>("IsAutoZoomEnabled")
                        .HasColumnType("INTEGER");

                    b.Property<bool>("IsDataHistoryVisible")
                        .HasColumnType("INTEGER");

                    // SelectedMapId is stored as TEXT, unlike the BLOB ids used elsewhere.
                    b.Property<string>("SelectedMapId")
                        .HasColumnType("TEXT");

                    b.HasDiscriminator().HasValue("MapHomeViewSettings");
                });

            // Adr1500Settings adds four non-nullable members to SensorSettings. None of them is
            // prefixed, because no sibling settings type declares the same names.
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

            modelBuilder.Entity("QualaNor.SensorTypes.Epd.EpdResult", b =>
                {
                    b.HasBaseType("QualaNor.SensorTypes.SensorResult");

                    // The count members are int?, so they may be null even on an EpdResult row.
                    // Members such as EpdClock and FuncFlags are plain int and carry a value
                    // whenever EF saves the row.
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

                    b.Property<double>("Hp07DoseAlarm")
                        .HasColumnType("REAL");

                    b.Property<double>("Hp07PeakRate")
                        .HasColumnType("REAL");

                    // The peak times are nullable DateTime values stored as TEXT, so a reading
                    // without a recorded peak keeps null rather than a default date.
                    b.Property<DateTime?>("Hp07PeakTime")
                        .HasColumnType("TEXT");

                    b.Property<double>("Hp07RateOffAlarm")
                        .HasColumnType("REAL");

                    b.Property<double>("Hp07RateOnAlarm")
                        .HasColumnType("REAL");

                    b.Property<double>("Hp07TotalDose")
                        .HasColumnType("REAL");

                    b.Property<double>("Hp10DoseAlarm")
                        .HasColumnType("REAL");

                    b.Property<double>("Hp10PeakRate")
                        .HasColumnType("REAL");

                    b.Property<DateTime?>("Hp10PeakTime")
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

                    // These two HasColumnName calls make EF read and write EpdResult wearer data
                    // in the columns Up creates and fills. Renaming either one here without a
                    // matching migration would point EpdResult at a column the database does not
                    // have.
                    b.Property<string>("WearerId")
                        .HasColumnType("TEXT")
                        .HasColumnName("EpdResult_WearerId");

                    b.Property<string>("WearerName")
                        .HasColumnType("TEXT")
                        .HasColumnName("EpdResult_WearerName");

                    // The lower-case properties alarmStatus, errorStatus and operatingStatus map
                    // to capitalised columns. LINQ refers to the property names, while raw SQL and
                    // migrations must use the column names.
                    b.Property<int>("alarmStatus")
                        .HasColumnType("INTEGER")
                        .HasColumnName("AlarmStatus");

                    b.Property<int>("errorStatus")
                        .HasColumnType("INTEGER")
                        .HasColumnName("ErrorStatus");

                    b.Property<int>("operatingStatus")
                        .HasColumnType("INTEGER")
                        .HasColumnName("OperatingStatus");

                    // "EpdResult" is the discriminator string that Up's UPDATE compares against.
                    // The two must stay identical for the wearer copy to find any rows.
                    b.HasDiscriminator().HasValue("EpdResult");
                });

            // EpdSettings prefixes only the three Hp10 thresholds that sibling settings types also
            // declare. HpGPlusHpNDoseAlarmThreshold and the scalars keep plain column names.
            modelBuilder.Entity("QualaNor.SensorTypes.Epd.EpdSettings", b =>
                {
                    b.HasBaseType("QualaNor.SensorTypes.SensorSettings");

                    b.Property<double>("Hp07Scalar")
                        .HasColumnType("REAL");

                    // This is the EpdSettings_ member of the three threshold columns that share a
                    // property name. Example: saving an EpdSettings with an alarm threshold of 5.0
                    // writes 5.0 to EpdSettings_Hp10DoseAlarmThreshold and nothing to the
                    // RadEyeSettings_ or unprefixed columns.
                    b.Property<double>("Hp10DoseAlarmThreshold")
                        .HasColumnType("REAL")
                        .HasColumnName("EpdSettings_Hp10DoseAlarmThreshold");

                    b.Property<double>("Hp10DoseRateAlarmThreshold")
                        .HasColumnType("REAL")
                        .HasColumnName("EpdSettings_Hp10DoseRateAlarmThreshold");

                    b.Property<double>("Hp10DoseRateWarningThreshold")
                        .HasColumnType("REAL")
                        .HasColumnName("EpdSettings_Hp10DoseRateWarningThreshold");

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

            // The RadEyeResult block describes the columns Up adds to SensorResults: eight
            // prefixed flag and firmware columns plus BatteryVoltage. Its wearer members use the
            // plain WearerId and WearerName columns.
            modelBuilder.Entity("QualaNor.SensorTypes.RadEye.RadEyeResult", b =>
                {
                    b.HasBaseType("QualaNor.SensorTypes.SensorResult");

                    // Each HasColumnName in this block repeats exactly a name passed to AddColumn
                    // in Up. The two must change together, or EF and the schema will disagree.
                    b.Property<bool>("BatteryLowAlarm")
                        .HasColumnType("INTEGER")
                        .HasColumnName("RadEyeResult_BatteryLowAlarm");

                    // BatteryVoltage, WearerId and WearerName are the RadEyeResult members without
                    // HasColumnName, so each is stored in the column named after the property.
                    b.Property<int>("BatteryVoltage")
                        .HasColumnType("INTEGER");

                    b.Property<string>("FirmwareVersion")
                        .HasColumnType("TEXT")
                        .HasColumnName("RadEyeResult_FirmwareVersion");

                    b.Property<bool>("Hp10DoseAlarm1")
                        .HasColumnType("INTEGER")
                        .HasColumnName("RadEyeResult_Hp10DoseAlarm1");

                    b.Property<bool>("Hp10DoseAlarm2")
                        .HasColumnType("INTEGER")
                        .HasColumnName("RadEyeResult_Hp10DoseAlarm2");

                    b.Property<bool>("Hp10DoseRateAlarm1")
                        .HasColumnType("INTEGER")
                        .HasColumnName("RadEyeResult_Hp10DoseRateAlarm1");

                    b.Property<bool>("Hp10DoseRateAlarm2")
                        .HasColumnType("INTEGER")
                        .HasColumnName("RadEyeResult_Hp10DoseRateAlarm2");

                    b.Property<bool>("OverrangeAlarm")
                        .HasColumnType("INTEGER")
                        .HasColumnName("RadEyeResult_OverrangeAlarm");

                    b.Property<bool>("UnitFaultAlarm")
                        .HasColumnType("INTEGER")
                        .HasColumnName("RadEyeResult_UnitFaultAlarm");

                    b.Property<string>("WearerId")
                        .HasColumnType("TEXT");

                    b.Property<string>("WearerName")
                        .HasColumnType("TEXT");

                    // "RadEyeResult" is written to SensorResultType for every row of this type.
                    // Rows saved before Up never carry it, so they read null in all the
                    // RadEyeResult_ columns.
                    b.HasDiscriminator().HasValue("RadEyeResult");
                });

            // RadEyeSettings maps its three thresholds to the RadEyeSettings_ columns added at the
            // start of Up. Like the other settings types, it adds nothing else to the table.
            modelBuilder.Entity("QualaNor.SensorTypes.RadEye.RadEyeSettings", b =>
                {
                    b.HasBaseType("QualaNor.SensorTypes.SensorSettings");

                    b.Property<double>("Hp10DoseAlarmThreshold")
                        .HasColumnType("REAL")
                        .HasColumnName("RadEyeSettings_Hp10DoseAlarmThreshold");

                    b.Property<double>("Hp10DoseRateAlarmThreshold")
                        .HasColumnType("REAL")
                        .HasColumnName("RadEyeSettings_Hp10DoseRateAlarmThreshold");

                    b.Property<double>("Hp10DoseRateWarningThreshold")
                        .HasColumnType("REAL")
                        .HasColumnName("RadEyeSettings_Hp10DoseRateWarningThreshold");

                    b.HasDiscriminator().HasValue("RadEyeSettings");
                });

            // RadFlashResult keeps the unprefixed column names for the members that RadEyeResult
            // prefixes. That is why Up needed new RadEyeResult_ columns instead of reusing these.
            modelBuilder.Entity("QualaNor.SensorTypes.RadFlash.RadFlashResult", b =>
                {
                    b.HasBaseType("QualaNor.SensorTypes.SensorResult");

                    b.Property<int>("BatteryLevel")
                        .HasColumnType("INTEGER");

                    b.Property<bool>("BatteryLowAlarm")
                        .HasColumnType("INTEGER");

                    b.Property<string>("BluetoothVersion")
                        .HasColumnType("TEXT");

                    // DaylightSaving is a byte (0 to 255) and TimeZone an sbyte (-128 to 127).
                    // Both are stored as INTEGER, so SQLite itself accepts values outside those
                    // ranges if they are written by other means.
                    b.Property<byte>("DaylightSaving")
                        .HasColumnType("INTEGER");

                    // DeviceTime is marked required on a derived type, so EF insists on a value
                    // for every RadFlashResult it saves.
                    b.Property<string>("DeviceTime")
                        .IsRequired()
                        .HasColumnType("TEXT");

                    b.Property<int>("DoseTimeSeconds")
                        .HasColumnType("INTEGER");

                    b.Property<string>("FirmwareVersion")
                        .HasColumnType("TEXT");

                    b.Property<string>("HardwareVersion")
                        .HasColumnType("TEXT");

                    b.Property<bool>("Hp10DoseAlarm1")
                        .HasColumnType("INTEGER");

                    b.Property<bool>("Hp10DoseAlarm2")
                        .HasColumnType("INTEGER");

                    b.Property<bool>("Hp10DoseRateAlarm1")
                        .HasColumnType("INTEGER");

                    b.Property<bool>("Hp10DoseRateAlarm2")
                        .HasColumnType("INTEGER");

                    b.Property<bool>("OverrangeAlarm")
                        .HasColumnType("INTEGER");

                    b.Property<sbyte>("TimeZone")
                        .HasColumnType("INTEGER");

                    b.Property<bool>("UnitFaultAlarm")
                        .HasColumnType("INTEGER");

                    b.HasDiscriminator().HasValue("RadFlashResult");
                });

            // RadFlashSettings uses the unprefixed Hp10 threshold columns. Across the three
            // settings types that declare these names, each trio lands in its own set: plain,
            // EpdSettings_ or RadEyeSettings_.
            modelBuilder.Entity("QualaNor.SensorTypes.RadFlash.RadFlashSettings", b =>
                {
                    b.HasBaseType("QualaNor.SensorTypes.SensorSettings");

                    b.Property<double>("Hp10DoseAlarmThreshold")
                        .HasColumnType("REAL");

                    b.Property<double>("Hp10DoseRateAlarmThreshold")
                        .HasColumnType("REAL");

                    b.Property<double>("Hp10DoseRateWarningThreshold")
                        .HasColumnType("REAL");

                    b.HasDiscriminator().HasValue("RadFlashSettings");
                });

            // TldResult adds four nullable doses, so a TLD row may hold any subset of Dose1 to
            // Dose4.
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

            // The second pass begins here: relationships. Each HasOne names the principal entity
            // and this entity's navigation to it. WithMany names the principal's collection or
            // leaves it unnamed, and HasForeignKey names the column declared in the first pass.
            modelBuilder.Entity("QualaNor.Core.DbModels.Abstract.Endpoint", b =>
                {
                    // With Restrict, deleting a Customer that an Endpoint still references is
                    // refused; the delete neither cascades nor clears the key. Every relationship
                    // in this pass uses Restrict except the two Cascade ones on MovePrompt and
                    // PersonTarget.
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

            // EventTrigger's Customer and Facility links both feed collections named Triggers on
            // the principal, so a customer's or facility's triggers can be reached from either
            // side.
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

                    // IsRequired makes the sensor-type link mandatory, matching the required
                    // SensorTypeId column from the first pass. An EventTrigger cannot be saved
                    // without it.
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

                    // The required EventTrigger link fills the trigger's NotificationTargets
                    // collection. Because it is Restrict, a trigger that still has targets cannot
                    // be deleted until they are removed.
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

            // Both ViewSetting links are optional and Restrict. A User or AccessToken still
            // referenced by a view setting cannot be deleted.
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

            // AccessToken's Customer and Facility links are unnamed on the principal side, so
            // neither Customer nor Facility exposes a collection of tokens.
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

            // Activity has four parents, and only its sensor-type link is required. The zone link
            // feeds Zone.Activities.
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

            // Both ActivityThreshold links are required. A threshold cannot exist without its
            // Activity and SensorType, and the activity side sees it through Thresholds.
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

            // A checklist must name a SensorType, and deleting that SensorType is refused while
            // the checklist exists.
            modelBuilder.Entity("QualaNor.Core.DbModels.BatchMoveChecklist", b =>
                {
                    b.HasOne("QualaNor.SensorTypes.SensorType", "SensorType")
                        .WithMany()
                        .HasForeignKey("SensorTypeId")
                        .OnDelete(DeleteBehavior.Restrict)
                        .IsRequired();

                    b.Navigation("SensorType");
                });

            // A BatchMoveRecord must belong to a Zone. Deleting a zone that still has batch move
            // records is refused.
            modelBuilder.Entity("QualaNor.Core.DbModels.BatchMoveRecord", b =>
                {
                    b.HasOne("QualaNor.Core.DbModels.Zone", "Zone")
                        .WithMany()
                        .HasForeignKey("ZoneId")
                        .OnDelete(DeleteBehavior.Restrict)
                        .IsRequired();

                    b.Navigation("Zone");
                });

            // Customer and Facility each point to an Address without a collection on the Address
            // side, so no Address property lists its owners.
            modelBuilder.Entity("QualaNor.Core.DbModels.Customer", b =>
                {
                    b.HasOne("QualaNor.Core.DbModels.Address", "Address")
                        .WithMany()
                        .HasForeignKey("AddressId")
                        .OnDelete(DeleteBehavior.Restrict);

                    b.Navigation("Address");
                });

            // Through Sensor.Tags and Tag.EntityTags, both ends can navigate to the link rows. The
            // Tag link is required and the Sensor link is not.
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

            // DisplaySettings links optionally to Customer, Facility and AccessToken, and none of
            // them exposes a collection back to it.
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

            // Event's four links feed collections named Events on Customer, Facility, Sensor and
            // EventTrigger. Deleting any of those principals is refused while events still
            // reference it.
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

            // Criteria point at ThresholdEventTrigger, not at the EventTrigger root, so in this
            // model only threshold triggers own criteria. The key still refers to the
            // EventTriggers table, where all trigger types live.
            modelBuilder.Entity("QualaNor.Core.DbModels.EventTriggers.EventTriggerCriterion", b =>
                {
                    b.HasOne("QualaNor.Core.DbModels.EventTriggers.ThresholdEventTrigger", "EventTrigger")
                        .WithMany("EventTriggerCriteria")
                        .HasForeignKey("EventTriggerId")
                        .OnDelete(DeleteBehavior.Restrict)
                        .IsRequired();

                    b.Navigation("EventTrigger");
                });

            // Facility's Customer link fills Customer.Facilities. Its Address link, like
            // Customer's, has no collection on the Address side.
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

            // InstrumentMoveRecord must belong to a BatchMoveRecord and a Sensor, seen from those
            // sides as MoveRecords and InstrumentMoveRecords. Its link to a SensorResult is
            // optional.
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

            // IssueReturnRecord has eight optional links. Only Activity.Records and
            // User.IssueReturnRecords expose them from the principal side.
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

                    // IssueResult and ReturnResult both target SensorResult with no collection on
                    // that side. EF distinguishes them by navigation name and key column, and
                    // either key may be null.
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

            // Batch criteria must belong to a BatchMoveOperationRule and appear in its Criteria
            // collection. The next block gives SensorMoveOperationRule its own Criteria in the
            // same way.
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

            // Cascade means that deleting a BatchMoveChecklist also deletes its MovePrompts. Each
            // prompt is in turn held by a required, Restrict link from MovePromptValue. Example: a
            // checklist with two prompts, one of which has a stored value, cannot be deleted while
            // that value exists, because removing the prompt is refused.
            modelBuilder.Entity("QualaNor.Core.DbModels.MovePrompts.Abstractions.MovePrompt", b =>
                {
                    b.HasOne("QualaNor.Core.DbModels.BatchMoveChecklist", "BatchMoveChecklist")
                        .WithMany("AllPrompts")
                        .HasForeignKey("BatchMoveChecklistId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    b.Navigation("BatchMoveChecklist");
                });

            // MovePromptValue can belong to a BatchMoveRecord, an InstrumentMoveRecord, or
            // neither. Both links are optional and both feed collections named PromptValues.
            modelBuilder.Entity("QualaNor.Core.DbModels.MovePrompts.Abstractions.MovePromptValue", b =>
                {
                    b.HasOne("QualaNor.Core.DbModels.BatchMoveRecord", "BatchMoveRecord")
                        .WithMany("PromptValues")
                        .HasForeignKey("BatchMoveRecordId")
                        .OnDelete(DeleteBehavior.Restrict);

                    // The link to MovePrompt is required and Restrict, and unnamed on the prompt
                    // side, so a prompt has no collection of its values.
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

            // ScopedModule must name a Module. Deleting a Module that any scoped entry still uses
            // is refused.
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

            // ScopedSensorSettings must name a SensorSettings row, and sensors attach to it
            // through the ScopedSensorSettings.Sensors collection declared below.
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

            // Sensor's required SensorType link and its four optional links are all Restrict. A
            // Customer, Facility, trigger, scoped settings row or sensor type cannot be deleted
            // while a sensor still points to it.
            modelBuilder.Entity("QualaNor.Core.DbModels.Sensor", b =>
                {
                    b.HasOne("QualaNor.Core.DbModels.Customer", "Customer")
                        .WithMany("Sensors")
                        .HasForeignKey("CustomerId")
                        .OnDelete(DeleteBehavior.Restrict);

                    // The null navigation name means Sensor has no property for this trigger. The
                    // link exists only through the EventTriggerID column and the trigger's Sensors
                    // collection.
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

            // SensorReader requires both an AccessToken and a Zone. The zone side lists its
            // readers in SensorReaders, while AccessToken has no collection back.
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

            // User's Customer and Facility links feed collections named Users. Its DoseLimit link
            // has no collection on the DoseLimit side.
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

            // Zone's Customer and Facility links are optional and have no collections on the
            // principal side.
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

            // This Cascade means that deleting a User also deletes the PersonTarget rows naming
            // that user. The user's ViewSetting and IssueReturnRecord links are Restrict, so the
            // delete is still refused while any of those rows exist.
            modelBuilder.Entity("QualaNor.Core.DbModels.NotificationTargets.PersonTarget", b =>
                {
                    b.HasOne("QualaNor.Core.DbModels.User", "User")
                        .WithMany()
                        .HasForeignKey("UserId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    b.Navigation("User");
                });

            // The last pass names the collection side of relationships already declared, recording
            // each as a navigation on the principal. It adds no columns, keys or constraints.
            modelBuilder.Entity("QualaNor.Core.DbModels.Abstract.EventTrigger", b =>
                {
                    b.Navigation("Events");

                    b.Navigation("NotificationTargets");

                    b.Navigation("Sensors");
                });

            // Records comes from IssueReturnRecord and Thresholds from ActivityThreshold, the two
            // relationships declared with Activity as principal.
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

            // These five collections match the WithMany names used for Customer in the second
            // pass. A navigation named here must match one of those names, or EF has no
            // relationship to attach it to.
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

            // Events, InstrumentMoveRecords and Tags match the collection names given in the
            // Event, InstrumentMoveRecord and DbEntityTag relationships.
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

            // Only ThresholdEventTrigger declares EventTriggerCriteria, in line with the second
            // pass tying criteria to this derived type rather than to the trigger root.
            modelBuilder.Entity("QualaNor.Core.DbModels.EventTriggers.ThresholdEventTrigger", b =>
                {
                    b.Navigation("EventTriggerCriteria");
                });

            modelBuilder.Entity("QualaNor.Core.DbModels.MoveOperationRules.BatchMoveOperationRule", b =>
                {
                    b.Navigation("Criteria");
                });

            // This is the last navigation. SensorMoveOperationRule's Criteria mirrors
            // BatchMoveOperationRule's, and each collection reads from its own criteria table.
            modelBuilder.Entity("QualaNor.Core.DbModels.MoveOperationRules.SensorMoveOperationRule", b =>
                {
                    b.Navigation("Criteria");
                });
#pragma warning restore 612, 618
        }
    }
}
