/*
 * Moves the SQLite schema of CoreDbContext forward by adding six nullable REAL threshold columns
 * to SensorResults. Raw SQL then sets 0 in the three columns that belong to RadFlashResult rows
 * and in the three that belong to RadEyeResult rows. Down drops the same six columns, and their
 * values go with them. BuildTargetModel does not touch the database: it gives EF Core a full
 * description of the model once this step is applied, including the table-per-hierarchy mappings
 * that decide which new column each result type reads. The column names and discriminator strings
 * in Up must agree with that description.
 */
using System;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore.Storage.ValueConversion;
using QualaNor.Core.Database;

#nullable disable

#pragma warning disable 102
#pragma warning disable 105
#pragma warning disable 108
#pragma warning disable 114
#pragma warning disable 1591

namespace QualaNor.Core.Migrations.Sqlite.CoreDb
{
    /// <summary>
    /// DbContext binds this migration to CoreDbContext, so only that context's migrator applies it.
    /// The Migration id is the key EF Core sorts migrations by, and the value it writes to the
    /// migrations history table once Up succeeds. Changing the id makes the step look unapplied on
    /// databases that already ran it. Up would then run again and fail, because the six columns
    /// already exist.
    /// </summary>
    [DbContext(typeof(CoreDbContext))]
    [Migration("20220210160714_UpdateSensorResults")]
    public class UpdateSensorResults : Migration
    {
        /// <summary>
        /// All six columns are nullable REAL with no default, so every row that already exists gets
        /// NULL in them; the RadFlash and RadEye rows then get 0 in their three, because the model
        /// reads them as non-nullable doubles. They have to be nullable for two reasons. First,
        /// the table is shared with EpdResult, TldResult and base rows, which have no such
        /// properties and could never supply a value. Second, SQLite accepts ALTER TABLE ADD COLUMN
        /// for a NOT NULL column only when it also has a non-null default. The six adds don't
        /// depend on each other, so their order has no effect.
        /// </summary>
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Emits ALTER TABLE SensorResults ADD COLUMN for a REAL column that allows NULL, which
            // SQLite applies to the existing table in place. The three unprefixed names are the
            // columns BuildTargetModel maps to RadFlashResult's threshold properties further down.
            // Renaming one here needs the same rename in that mapping and in the first UPDATE
            // below, or EF Core would query a column that does not exist.
            migrationBuilder.AddColumn<double>(
                name: "Hp10DoseAlarmThreshold",
                table: "SensorResults",
                type: "REAL",
                nullable: true);

            // Holds RadFlashResult's dose rate alarm threshold. Rows of the other result types
            // leave it NULL, and the RadFlash backfill below sets it to 0 together with the two
            // columns beside it.
            migrationBuilder.AddColumn<double>(
                name: "Hp10DoseRateAlarmThreshold",
                table: "SensorResults",
                type: "REAL",
                nullable: true);

            // Last of the three unprefixed columns. With the two above, it makes up the set the
            // first UPDATE statement writes for RadFlash rows, so that statement can only run
            // after this add.
            migrationBuilder.AddColumn<double>(
                name: "Hp10DoseRateWarningThreshold",
                table: "SensorResults",
                type: "REAL",
                nullable: true);

            // The RadEyeResult_ prefix gives RadEyeResult its own column for a property name it
            // shares with RadFlashResult, so the two sibling types in the SensorResults hierarchy
            // never read or overwrite each other's thresholds. After Up, a RadFlash row keeps NULL
            // in this column and a RadEye row keeps NULL in the three unprefixed ones.
            migrationBuilder.AddColumn<double>(
                name: "RadEyeResult_Hp10DoseAlarmThreshold",
                table: "SensorResults",
                type: "REAL",
                nullable: true);

            // Must spell exactly the column name, prefix included, that BuildTargetModel gives
            // RadEyeResult's dose rate alarm threshold. Otherwise EF Core would read a column Up
            // never created.
            migrationBuilder.AddColumn<double>(
                name: "RadEyeResult_Hp10DoseRateAlarmThreshold",
                table: "SensorResults",
                type: "REAL",
                nullable: true);

            // Last of the six adds. The second UPDATE below names all three prefixed columns, so
            // it depends on this column existing before it runs.
            migrationBuilder.AddColumn<double>(
                name: "RadEyeResult_Hp10DoseRateWarningThreshold",
                table: "SensorResults",
                type: "REAL",
                nullable: true);

            // Runs after the six AddColumn calls because SQLite rejects an UPDATE that names a
            // column the table does not have yet. The WHERE matches the discriminator text
            // RadFlashResult that BuildTargetModel assigns to that type. SQLite's default text
            // comparison is case-sensitive, so a row stored with other casing would not match and
            // would keep NULL. Trace: an existing RadFlash row goes from NULL to 0 in its three
            // columns; EpdResult and TldResult rows are not matched and stay NULL.
            migrationBuilder.Sql("UPDATE SensorResults SET Hp10DoseAlarmThreshold = 0, Hp10DoseRateAlarmThreshold = 0, Hp10DoseRateWarningThreshold = 0 WHERE SensorResultType = 'RadFlashResult'");
            // The same backfill for RadEye rows, aimed only at the prefixed columns. Afterwards a
            // RadEye row has 0 in its three RadEyeResult_ thresholds and still NULL in the
            // unprefixed ones, which its mapping never reads. Each statement changes only the rows
            // its discriminator selects, so swapping the two statements gives the same result.
            // Without this step, loading an older RadEye row would put a NULL into a non-nullable
            // double, and EF Core fails on that during materialization.
            migrationBuilder.Sql("UPDATE SensorResults SET RadEyeResult_Hp10DoseAlarmThreshold = 0, RadEyeResult_Hp10DoseRateAlarmThreshold = 0, RadEyeResult_Hp10DoseRateWarningThreshold = 0 WHERE SensorResultType = 'RadEyeResult'");
        }

        /// <summary>
        /// Reverses Up by removing the six columns. Undoing the backfill needs no SQL, because the
        /// zeros disappear with the columns. Any thresholds stored after Up are lost as well, so a
        /// later Up gives existing rows 0 again rather than their old values. Example: a RadEye row
        /// that held 2.5 as its dose alarm threshold comes back after Down and Up with 0.
        /// </summary>
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // EF Core's SQLite provider carries out DropColumn by rebuilding SensorResults: it
            // creates the table again without the column, copies the remaining data across and
            // swaps the tables. The cost therefore grows with the number of result rows.
            migrationBuilder.DropColumn(
                name: "Hp10DoseAlarmThreshold",
                table: "SensorResults");

            migrationBuilder.DropColumn(
                name: "Hp10DoseRateAlarmThreshold",
                table: "SensorResults");

            migrationBuilder.DropColumn(
                name: "Hp10DoseRateWarningThreshold",
                table: "SensorResults");

            // The RadEye columns go the same way as the RadFlash ones. Down does not have to tell
            // the row kinds apart, because dropping a column removes it from every row whatever
            // its discriminator holds.
            migrationBuilder.DropColumn(
                name: "RadEyeResult_Hp10DoseAlarmThreshold",
                table: "SensorResults");

            migrationBuilder.DropColumn(
                name: "RadEyeResult_Hp10DoseRateAlarmThreshold",
                table: "SensorResults");

            migrationBuilder.DropColumn(
                name: "RadEyeResult_Hp10DoseRateWarningThreshold",
                table: "SensorResults");
        }

        /// <summary>
        /// Describes the whole model as it stands after this migration. Entities are named by
        /// strings and properties carry the store-side types, which keeps the description
        /// independent of later edits to the entity classes. EF Core reads it as this migration's
        /// target model. It issues no statements against the database, and changing it alters
        /// neither Up nor Down. The first group of blocks declares columns, keys, indexes and
        /// tables; later groups re-open the same entities to add relationships and navigations.
        /// </summary>
        protected override void BuildTargetModel(ModelBuilder modelBuilder)
        {
            // Records the EF Core version the model was built with. It is metadata only and adds
            // nothing to the schema.
            modelBuilder
                .HasAnnotation("ProductVersion", "6.0.0");

            // The Endpoints table holds Endpoint rows and the rows of the two types declared
            // further down with HasBaseType, HttpEndpoint and TcpEndpoint. Their extra properties
            // become extra columns of this one table instead of separate tables.
            modelBuilder.Entity("QualaNor.Core.DbModels.Abstract.Endpoint", b =>
                {
                    // Every entity in this model is keyed on a byte array property named ID,
                    // stored as BLOB, and every foreign key column below is a BLOB that holds one
                    // of these keys. Raw SQL that joins tables therefore compares blobs, not text.
                    b.Property<byte[]>("ID")
                        .HasColumnType("BLOB");

                    b.Property<byte[]>("CustomerId")
                        .HasColumnType("BLOB");

                    // DateCreated is a required string, so SQLite gets a NOT NULL TEXT column and
                    // an insert without it fails. DateDeleted below has no IsRequired and may be
                    // NULL.
                    b.Property<string>("DateCreated")
                        .IsRequired()
                        .HasColumnType("TEXT");

                    b.Property<string>("DateDeleted")
                        .HasColumnType("TEXT");

                    b.Property<byte[]>("DomainId")
                        .IsRequired()
                        .HasColumnType("BLOB");

                    // EndpointType is the discriminator column configured at the end of this
                    // block. It is required because EF Core decides from this value which class to
                    // build for each row it loads.
                    b.Property<string>("EndpointType")
                        .IsRequired()
                        .HasColumnType("TEXT");

                    b.Property<byte[]>("FacilityId")
                        .HasColumnType("BLOB");

                    // bool properties map to INTEGER columns holding 0 or 1. As non-nullable value
                    // types they are required without an explicit IsRequired, and an insert that
                    // sets no value stores the CLR default, false, as 0.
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

                    // A single-column primary key on ID. Derived types such as HttpEndpoint reuse
                    // it and declare no key of their own.
                    b.HasKey("ID");

                    // HasIndex creates a plain, non-unique index, so many endpoints may share a
                    // customer or facility. The foreign keys that use these columns are declared
                    // in the later Endpoint block.
                    b.HasIndex("CustomerId");

                    b.HasIndex("FacilityId");

                    b.ToTable("Endpoints");

                    // Rows whose EndpointType holds the text Endpoint load as the base type, and
                    // the derived types use the values they set below. A row with any other value
                    // matches no type, and EF Core raises an error when a query loads it. Raw SQL
                    // inserts into Endpoints must therefore use one of the three strings.
                    b.HasDiscriminator<string>("EndpointType").HasValue("Endpoint");
                });

            // EventTriggers holds the trigger hierarchy, extended below by SensorIdleEventTrigger
            // and ThresholdEventTrigger. EventTriggerCriteria, NotificationTargets, Events and
            // Sensors all hold foreign keys into this table.
            modelBuilder.Entity("QualaNor.Core.DbModels.Abstract.EventTrigger", b =>
                {
                    b.Property<byte[]>("ID")
                        .HasColumnType("BLOB");

                    // The SQLite provider stores TimeSpan values as TEXT. Declared as TimeSpan?,
                    // the column also accepts NULL, unlike the required TimeSpan columns used for
                    // IdleTimeout and SensorIdleTimeout.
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

                    // SensorTypeId is required, so every trigger names exactly one sensor type.
                    // The SensorType relationship declared later repeats this with IsRequired.
                    b.Property<byte[]>("SensorTypeId")
                        .IsRequired()
                        .HasColumnType("BLOB");

                    b.HasKey("ID");

                    b.HasIndex("CustomerId");

                    b.HasIndex("FacilityId");

                    b.HasIndex("SensorTypeId");

                    b.ToTable("EventTriggers");

                    // Base-type rows carry EventTrigger in EventTriggerType.
                    // SensorIdleEventTrigger and ThresholdEventTrigger rows carry their own type
                    // names, set in their blocks further down.
                    b.HasDiscriminator<string>("EventTriggerType").HasValue("EventTrigger");
                });

            // MoveOperationRules holds BatchMoveOperationRule and SensorMoveOperationRule rows,
            // told apart by MoveOperationRuleType. Each has its own criteria table,
            // BatchMoveCriteria or SensorMoveCriteria, pointing back here.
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

                    // MoveType is stored as a plain INTEGER. The schema keeps only the number, so
                    // SQL that filters on it must use the numeric values, not names.
                    b.Property<int>("MoveType")
                        .HasColumnType("INTEGER");

                    b.Property<string>("Name")
                        .HasColumnType("TEXT");

                    // Unlike the SensorTypeId of EventTrigger, Activity and BatchMoveChecklist,
                    // this one has no IsRequired. A rule may therefore exist without a sensor
                    // type, and the relationship declared later is optional too.
                    b.Property<byte[]>("SensorTypeId")
                        .HasColumnType("BLOB");

                    b.HasKey("ID");

                    b.HasIndex("SensorTypeId");

                    b.ToTable("MoveOperationRules");

                    b.HasDiscriminator<string>("MoveOperationRuleType").HasValue("MoveOperationRule");
                });

            // NotificationTargets holds the four target kinds declared further down: EmailTarget,
            // GroupTarget, PersonTarget and SmsTarget. Each adds its own column to this table.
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

                    // Every target must name its trigger. The later relationship makes this link
                    // required with Restrict, so a trigger cannot be deleted while any target
                    // still points at it.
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

                    // NotifyOnClose and NotifyOnCreate are independent flags, so a target can be
                    // set to fire on either event, both or neither.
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

            // ViewSettings holds the four settings types declared later: DashboardViewSettings,
            // IssueReturnTeamViewSettings, IssueReturnWizardViewSettings and MapHomeViewSettings.
            // ViewSettingType tells them apart.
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

                    // TokenId and UserId are both optional foreign keys, so a settings row can
                    // belong to an access token, a user, both or neither. Nothing in the model
                    // requires one of them to be set.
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

            // AccessTokens has no discriminator and maps one type only. SensorReader,
            // DisplaySettings and ViewSetting each hold a foreign key to it.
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

                    // DateExpires and LastUsed are nullable TEXT, so a token row can exist with no
                    // expiry and no recorded use.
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

            // Stored in issuereturn_Activities. The later Zone relationship gives Zone an
            // Activities collection, and ActivityThreshold and IssueReturnRecord rows point back
            // at this table.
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

                    // DoseProfileConfiguration is a non-nullable int and so a required INTEGER
                    // column. An insert that never sets it stores the CLR default 0.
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

                    b.Property<byte[]>("SensorTypeId")
                        .IsRequired()
                        .HasColumnType("BLOB");

                    b.Property<string>("StartDate")
                        .HasColumnType("TEXT");

                    // ZoneId is optional, so an activity may exist that belongs to no zone.
                    b.Property<byte[]>("ZoneId")
                        .HasColumnType("BLOB");

                    b.HasKey("ID");

                    b.HasIndex("CustomerId");

                    b.HasIndex("FacilityId");

                    b.HasIndex("SensorTypeId");

                    b.HasIndex("ZoneId");

                    // The issuereturn_ prefix is shared with issuereturn_ActivityThresholds,
                    // issuereturn_Records and issuereturn_Zones. Raw SQL must use these full table
                    // names, which differ from the entity names.
                    b.ToTable("issuereturn_Activities");
                });

            // Each threshold row belongs to one Activity and one sensor type, and both links are
            // required.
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

                    // The model member thresholdValueJson is written to a TEXT column named
                    // ThresholdValue, so SQL must use ThresholdValue. The schema places no
                    // constraint on what the text contains.
                    b.Property<string>("thresholdValueJson")
                        .HasColumnType("TEXT")
                        .HasColumnName("ThresholdValue");

                    b.HasKey("ID");

                    b.HasIndex("ActivityId");

                    b.HasIndex("SensorTypeId");

                    b.ToTable("issuereturn_ActivityThresholds");
                });

            // Addresses holds no foreign keys of its own. Customer and Facility point at it
            // through optional AddressId columns, both with Restrict, so an address in use cannot
            // be deleted.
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

                    // The model property is street in lower case, mapped to the column Street. The
                    // string in Property is the model name and HasColumnName gives the stored
                    // name.
                    b.Property<string>("street")
                        .HasColumnType("TEXT")
                        .HasColumnName("Street");

                    b.HasKey("ID");

                    b.ToTable("Addresses");
                });

            // A checklist needs a sensor type. Its prompts live in MovePrompts and are deleted
            // along with it through the Cascade relationship declared later.
            modelBuilder.Entity("QualaNor.Core.DbModels.BatchMoveChecklist", b =>
                {
                    b.Property<byte[]>("ID")
                        .HasColumnType("BLOB");

                    b.Property<string>("DateCreated")
                        .IsRequired()
                        .HasColumnType("TEXT");

                    b.Property<string>("DateDeleted")
                        .HasColumnType("TEXT");

                    // IsActive is a separate flag from IsDeleted, so a checklist can be inactive
                    // without being deleted, and the other way round.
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

            // BatchMoveRecords is the parent of the per-instrument rows in MoveRecords and of
            // batch-level prompt values in MovePromptValues.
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

                    // IssuePeriod is a required string, unlike BatchNo above it. An insert without
                    // it fails with a NOT NULL error.
                    b.Property<string>("IssuePeriod")
                        .IsRequired()
                        .HasColumnType("TEXT");

                    b.Property<int>("MoveType")
                        .HasColumnType("INTEGER");

                    // ZoneId is required, so every batch move names a zone. The later relationship
                    // uses Restrict, so the zone cannot be deleted while the record exists.
                    b.Property<byte[]>("ZoneId")
                        .IsRequired()
                        .HasColumnType("BLOB");

                    b.HasKey("ID");

                    b.HasIndex("ZoneId");

                    b.ToTable("BatchMoveRecords");
                });

            // Many tables reach Customers through CustomerId, and every one of those relationships
            // uses Restrict. A customer delete is therefore refused while any endpoint, trigger,
            // sensor, user, zone or other dependent row still names it.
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

                    // DomainId is required here and on many other entities, but no relationship in
                    // this model uses it. It is therefore a plain BLOB column with no foreign key
                    // constraint or index.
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

            // Join rows that link a Tag to a Sensor. TagId is required and SensorId is optional,
            // so a tag link can exist with no sensor.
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

            // The scope columns CustomerId, FacilityId and TokenId are all optional and each has
            // its own index. One table therefore holds settings for any mix of customer, facility
            // and token scope.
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

                    // Each feature switch is a separate required INTEGER flag. Adding one later
                    // means another column in DisplaySettings and another migration.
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

                    // A nullable TimeSpan kept as TEXT. NULL means no timeout value is stored,
                    // which differs from a stored zero-length span.
                    b.Property<TimeSpan?>("TelemetryTimeout")
                        .HasColumnType("TEXT");

                    b.Property<string>("TemperatureUnit")
                        .HasColumnType("TEXT");

                    b.Property<byte[]>("TokenId")
                        .HasColumnType("BLOB");

                    // The member displayPropertiesJson is stored as TEXT in the column
                    // DisplayProperties. The schema does not check the text's content or shape.
                    b.Property<string>("displayPropertiesJson")
                        .HasColumnType("TEXT")
                        .HasColumnName("DisplayProperties");

                    b.HasKey("ID");

                    b.HasIndex("CustomerId");

                    b.HasIndex("FacilityId");

                    b.HasIndex("TokenId");

                    b.ToTable("DisplaySettings");
                });

            // DoseLimits is referenced by User through the optional DoseLimitId with Restrict, so
            // a limit assigned to any user cannot be deleted.
            modelBuilder.Entity("QualaNor.Core.DbModels.DoseLimit", b =>
                {
                    b.Property<byte[]>("ID")
                        .HasColumnType("BLOB");

                    b.Property<string>("DateCreated")
                        .IsRequired()
                        .HasColumnType("TEXT");

                    b.Property<string>("DateDeleted")
                        .HasColumnType("TEXT");

                    // Both limits are nullable REAL, so a dose limit can set one, both or neither.
                    // Code reading them must handle null separately from 0.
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

            // Events links to a customer, a facility, a sensor and a trigger. All four links are
            // optional and use Restrict, so none of those rows can be deleted while events name
            // it.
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

                    // Timestamp is required like DateCreated, while DateClosed may be NULL. An
                    // event can therefore be stored before it has a close time.
                    b.Property<string>("Timestamp")
                        .IsRequired()
                        .HasColumnType("TEXT");

                    b.Property<byte[]>("TriggerId")
                        .HasColumnType("BLOB");

                    // latitude and longitude are nullable REAL members stored as Latitude and
                    // Longitude, the same pair of columns that Sensor and Zone use.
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

            // EventTriggerCriteria holds AlarmFlagEventTriggerCriterion and
            // ThresholdEventTriggerCriterion rows, told apart by EventTriggerCriterionType. The
            // base type's own rows use EventTriggerCriterion.
            modelBuilder.Entity("QualaNor.Core.DbModels.EventTriggers.EventTriggerCriterion", b =>
                {
                    b.Property<byte[]>("ID")
                        .HasColumnType("BLOB");

                    b.Property<string>("EventTriggerCriterionType")
                        .IsRequired()
                        .HasColumnType("TEXT");

                    // Required, and the relationship declared later points it at
                    // ThresholdEventTrigger rather than at the base trigger type.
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

            // Facilities points at Customers and Addresses through optional keys. Events, sensors,
            // triggers and users all hold a FacilityId pointing back here.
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

            // The entity is InstrumentMoveRecord but the table is MoveRecords. SQL has to use the
            // table name.
            modelBuilder.Entity("QualaNor.Core.DbModels.InstrumentMoveRecord", b =>
                {
                    b.Property<byte[]>("ID")
                        .HasColumnType("BLOB");

                    // BatchMoveRecordId and SensorId are both required, so each row records one
                    // sensor's part in one batch move.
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

                    // SensorResultDateUpdated is a nullable TEXT value kept beside the optional
                    // SensorResultId. The schema does not tie the two together, so either may be
                    // set without the other.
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

            // issuereturn_Records has eight foreign keys, all optional and all Restrict. Two of
            // them point into SensorResults, as IssueResultId and ReturnResultId.
            modelBuilder.Entity("QualaNor.Core.DbModels.IssueReturnRecord", b =>
                {
                    b.Property<byte[]>("ID")
                        .HasColumnType("BLOB");

                    b.Property<byte[]>("ActivityId")
                        .HasColumnType("BLOB");

                    // ApprovalBatchNo and ApprovalStatus are required INTEGERs. A record inserted
                    // without them stores 0 in each.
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

                    // DateIssued is required and DateReturned is nullable, so a row can hold an
                    // issue date with no return date.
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

                    // IssueResultId and ReturnResultId each point into SensorResults. The
                    // relationships declared later are two separate one-way links, so one result
                    // row could serve as both.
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

            // BatchMoveCriteria rows belong to a rule through a required MoveOperationRuleId. The
            // only subtype declared below is SingleSensorTypeBatchMoveCriterion.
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

            // SensorMoveCriteria holds the boolean, relative date and tags criteria declared
            // below. PropertyName is shared by all of them.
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

            // MovePrompts holds BooleanMovePrompt, OptionMovePrompt and TextMovePrompt rows. Each
            // prompt belongs to one checklist through the required BatchMoveChecklistId.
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

                    // IsPerInstrument and IsRequired are independent flags. The schema does not
                    // link them to whether a value row names a batch record or an instrument
                    // record.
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

            // Values answering a prompt, stored with one of three type names in
            // MovePromptValueType: BooleanMovePromptValue, OptionMovePromptValue or
            // TextMovePromptValue.
            modelBuilder.Entity("QualaNor.Core.DbModels.MovePrompts.Abstractions.MovePromptValue", b =>
                {
                    b.Property<byte[]>("ID")
                        .HasColumnType("BLOB");

                    // BatchMoveRecordId and the MoveRecordId below are both optional, so a value
                    // may belong to a batch move, to one instrument move, to both or to neither.
                    // MovePromptId is the only required link.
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

            // Assigns a Module to a customer and/or facility scope. ModuleId is required; the
            // scope columns are optional.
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

            // Assigns a SensorSettings row to a customer and/or facility scope. Sensors point back
            // here through the optional ScopedSensorSettingsId.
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

            // Sensors links to customer, facility, sensor type, scoped settings and a trigger.
            // Events, tags and instrument move records point back at it.
            modelBuilder.Entity("QualaNor.Core.DbModels.Sensor", b =>
                {
                    b.Property<byte[]>("ID")
                        .HasColumnType("BLOB");

                    // Unlike DateCreated, which the model records as a string, CalibrationDueDate
                    // and LastCalibratedDate are DateTime?. The SQLite provider also stores
                    // DateTime as TEXT, so all of them appear as TEXT columns.
                    b.Property<DateTime?>("CalibrationDueDate")
                        .HasColumnType("TEXT");

                    b.Property<byte[]>("CustomerId")
                        .HasColumnType("BLOB");

                    b.Property<string>("DateCreated")
                        .IsRequired()
                        .HasColumnType("TEXT");

                    b.Property<string>("DateDeleted")
                        .HasColumnType("TEXT");

                    // DateDisabled is required, so every sensor row holds some value here,
                    // including enabled sensors. The unique index below relies on this column.
                    b.Property<string>("DateDisabled")
                        .IsRequired()
                        .HasColumnType("TEXT");

                    b.Property<byte[]>("DomainId")
                        .IsRequired()
                        .HasColumnType("BLOB");

                    // The property is EventTriggerID with a capital D, unlike the EventTriggerId
                    // columns elsewhere. SQLite treats the column names alike whatever their case,
                    // but EF Core needs this exact spelling.
                    b.Property<byte[]>("EventTriggerID")
                        .HasColumnType("BLOB");

                    b.Property<byte[]>("FacilityId")
                        .HasColumnType("BLOB");

                    // A required TimeSpan, so every sensor stores an idle timeout as TEXT. An
                    // unset value is stored as a zero span.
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

                    // The member hexColor is stored in the Color column with a maximum length of 9
                    // in the model. SQLite's TEXT type does not cap length itself, so the database
                    // does not hold values to nine characters.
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

                    // Example: sensor type T, serial SN1 and a given DateDisabled may appear
                    // together only once; a second T and SN1 row is accepted only if its
                    // DateDisabled differs. SQLite treats NULLs as distinct in a unique index, so
                    // any number of rows with NULL SerialNo never clash.
                    b.HasIndex("SensorTypeId", "SerialNo", "DateDisabled")
                        .IsUnique();

                    b.ToTable("Sensors");
                });

            // A reader must have an access token and a zone, both required with Restrict. Neither
            // can be deleted while a reader uses it.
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

            // Tags holds each tag text once. Sensors reach tags through the DbEntityTags join
            // rows.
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

                    // The unique index rejects a second tag with the same Value. SQLite lets any
                    // number of NULL values through, because NULLs never count as equal in a
                    // unique index.
                    b.HasIndex("Value")
                        .IsUnique();

                    b.ToTable("Tags");
                });

            // Users points at customer, facility and dose limit through optional keys.
            // Issue-return records, view settings and person targets point back at it.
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

                    // DoB is a nullable DateTime stored as TEXT, so a user row may have no birth
                    // date.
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

                    // Gender and NotificationOption are required INTEGERs. The schema keeps only
                    // the numbers.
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

            // Stored as issuereturn_Zones. Activities, batch move records, readers and
            // issue-return records point at zones, with required keys from readers and batch
            // moves.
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

            // Modules has only ID, Name and TypeName and no foreign keys. ScopedModule references
            // it through a required ModuleId with Restrict.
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

            // SensorResults is the table Up alters. EpdResult, RadEyeResult, RadFlashResult and
            // TldResult rows, declared further down, all live here. Because the table is shared,
            // each derived type's non-nullable properties still become columns that allow NULL.
            modelBuilder.Entity("QualaNor.SensorTypes.SensorResult", b =>
                {
                    b.Property<byte[]>("ID")
                        .HasColumnType("BLOB");

                    // Hp07Dose and Hp10Dose belong to the base type, so every row, whatever its
                    // discriminator, carries these two required REAL columns.
                    b.Property<double>("Hp07Dose")
                        .HasColumnType("REAL");

                    b.Property<double>("Hp10Dose")
                        .HasColumnType("REAL");

                    b.Property<string>("SensorResultType")
                        .IsRequired()
                        .HasColumnType("TEXT");

                    b.Property<string>("SerialNo")
                        .HasColumnType("TEXT");

                    // Timestamp is required for every result row, while SerialNo above may be
                    // NULL.
                    b.Property<string>("Timestamp")
                        .IsRequired()
                        .HasColumnType("TEXT");

                    b.HasKey("ID");

                    b.ToTable("SensorResults");

                    // Base rows carry SensorResult in SensorResultType. Up's UPDATE statements
                    // match the RadFlashResult and RadEyeResult values set further down, so those
                    // strings must stay in step with the SQL.
                    b.HasDiscriminator<string>("SensorResultType").HasValue("SensorResult");
                });

            // An amendment names an old and a new result by id. No relationship in this model uses
            // AmendedById, NewResultsId or OldResultsId, so they are plain BLOB columns with no
            // foreign key or index.
            modelBuilder.Entity("QualaNor.SensorTypes.SensorResultAmendment", b =>
                {
                    b.Property<byte[]>("ID")
                        .HasColumnType("BLOB");

                    b.Property<byte[]>("AmendedById")
                        .IsRequired()
                        .HasColumnType("BLOB");

                    // AmendmentDate is a non-nullable DateTime, so it is required and stored as
                    // TEXT by the SQLite provider.
                    b.Property<DateTime>("AmendmentDate")
                        .HasColumnType("TEXT");

                    b.Property<string>("Description")
                        .HasColumnType("TEXT");

                    b.Property<byte[]>("NewResultsId")
                        .IsRequired()
                        .HasColumnType("BLOB");

                    // OldResultsId has no IsRequired and may be NULL, while NewResultsId above
                    // must be set.
                    b.Property<byte[]>("OldResultsId")
                        .HasColumnType("BLOB");

                    b.HasKey("ID");

                    b.ToTable("SensorResultAmendments");
                });

            // SensorSettings holds Adr1500Settings, EpdSettings, RadEyeSettings and
            // RadFlashSettings rows, told apart by SensorSettingsType. Up does not change this
            // table.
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

            // SensorTypes has no discriminator. Triggers, activities, thresholds, checklists, move
            // rules and sensors reference it through SensorTypeId.
            modelBuilder.Entity("QualaNor.SensorTypes.SensorType", b =>
                {
                    b.Property<byte[]>("ID")
                        .HasColumnType("BLOB");

                    // The model property DisplayName is stored in the column FullName.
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

            // HttpEndpoint rows live in Endpoints with EndpointType HttpEndpoint. Template and
            // AuthenticationType stay NULL for rows of the other endpoint types.
            modelBuilder.Entity("QualaNor.Core.DbModels.Endpoints.HttpEndpoint", b =>
                {
                    b.HasBaseType("QualaNor.Core.DbModels.Abstract.Endpoint");

                    b.Property<string>("Template")
                        .HasColumnType("TEXT");

                    // The member authenticationType is a nullable int stored as
                    // AuthenticationType, so even an HttpEndpoint row may leave it NULL.
                    b.Property<int?>("authenticationType")
                        .HasColumnType("INTEGER")
                        .HasColumnName("AuthenticationType");

                    b.HasDiscriminator().HasValue("HttpEndpoint");
                });

            // TcpEndpoint adds EncryptionKey, Port and EncryptionType to the Endpoints table.
            modelBuilder.Entity("QualaNor.Core.DbModels.Endpoints.TcpEndpoint", b =>
                {
                    b.HasBaseType("QualaNor.Core.DbModels.Abstract.Endpoint");

                    b.Property<string>("EncryptionKey")
                        .HasColumnType("TEXT");

                    // Port is a non-nullable int in the model, yet its column accepts NULL because
                    // HttpEndpoint and base rows share the table. Only TcpEndpoint rows are
                    // expected to fill it.
                    b.Property<int>("Port")
                        .HasColumnType("INTEGER");

                    b.Property<int?>("encryptionType")
                        .HasColumnType("INTEGER")
                        .HasColumnName("EncryptionType");

                    b.HasDiscriminator().HasValue("TcpEndpoint");
                });

            // Adds an AlarmValue flag to EventTriggerCriteria, used by rows typed
            // AlarmFlagEventTriggerCriterion.
            modelBuilder.Entity("QualaNor.Core.DbModels.EventTriggers.AlarmFlagEventTriggerCriterion", b =>
                {
                    b.HasBaseType("QualaNor.Core.DbModels.EventTriggers.EventTriggerCriterion");

                    b.Property<bool>("AlarmValue")
                        .HasColumnType("INTEGER");

                    b.HasDiscriminator().HasValue("AlarmFlagEventTriggerCriterion");
                });

            // SensorIdleEventTrigger adds a required SensorIdleTimeout to EventTriggers; other
            // trigger rows leave the column NULL.
            modelBuilder.Entity("QualaNor.Core.DbModels.EventTriggers.SensorIdleEventTrigger", b =>
                {
                    b.HasBaseType("QualaNor.Core.DbModels.Abstract.EventTrigger");

                    b.Property<TimeSpan>("SensorIdleTimeout")
                        .HasColumnType("TEXT");

                    b.HasDiscriminator().HasValue("SensorIdleEventTrigger");
                });

            // ThresholdEventTrigger adds no columns. It differs from the base only by its
            // discriminator value, and it is the principal of EventTriggerCriteria.
            modelBuilder.Entity("QualaNor.Core.DbModels.EventTriggers.ThresholdEventTrigger", b =>
                {
                    b.HasBaseType("QualaNor.Core.DbModels.Abstract.EventTrigger");

                    b.HasDiscriminator().HasValue("ThresholdEventTrigger");
                });

            // Rows of this type compare a property against ThresholdValue using ComparisonType.
            // Both columns live in EventTriggerCriteria and stay NULL for alarm-flag rows.
            modelBuilder.Entity("QualaNor.Core.DbModels.EventTriggers.ThresholdEventTriggerCriterion", b =>
                {
                    b.HasBaseType("QualaNor.Core.DbModels.EventTriggers.EventTriggerCriterion");

                    b.Property<int>("ComparisonType")
                        .HasColumnType("INTEGER");

                    b.Property<double>("ThresholdValue")
                        .HasColumnType("REAL");

                    b.HasDiscriminator().HasValue("ThresholdEventTriggerCriterion");
                });

            // Adds no columns to BatchMoveCriteria; the type is known only from its discriminator
            // value.
            modelBuilder.Entity("QualaNor.Core.DbModels.MoveOperationRules.BatchCriteria.SingleSensorTypeBatchMoveCriterion", b =>
                {
                    b.HasBaseType("QualaNor.Core.DbModels.MoveOperationRules.BatchCriteria.Abstractions.BatchMoveCriterion");

                    b.HasDiscriminator().HasValue("SingleSensorTypeBatchMoveCriterion");
                });

            // BatchMoveOperationRule adds no columns of its own. Its Criteria collection, from
            // BatchMoveCriteria, is declared in the relationship blocks below.
            modelBuilder.Entity("QualaNor.Core.DbModels.MoveOperationRules.BatchMoveOperationRule", b =>
                {
                    b.HasBaseType("QualaNor.Core.DbModels.Abstract.MoveOperationRule");

                    b.HasDiscriminator().HasValue("BatchMoveOperationRule");
                });

            // Adds a ComparisonValue flag to SensorMoveCriteria for boolean criteria.
            modelBuilder.Entity("QualaNor.Core.DbModels.MoveOperationRules.SensorCriteria.BooleanSensorMoveCriterion", b =>
                {
                    b.HasBaseType("QualaNor.Core.DbModels.MoveOperationRules.SensorCriteria.Abstractions.SensorMoveCriterion");

                    b.Property<bool>("ComparisonValue")
                        .HasColumnType("INTEGER");

                    b.HasDiscriminator().HasValue("BooleanSensorMoveCriterion");
                });

            // Offset is a required TimeSpan stored as TEXT. ComparisonType here keeps the plain
            // column name.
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

                    // This ComparisonType shares its name with the one on
                    // RelativeDateTimeSensorMoveCriterion, a sibling in SensorMoveCriteria. It is
                    // therefore stored in TagsSensorMoveCriterion_ComparisonType, and the two
                    // never share a column.
                    b.Property<int>("ComparisonType")
                        .HasColumnType("INTEGER")
                        .HasColumnName("TagsSensorMoveCriterion_ComparisonType");

                    b.Property<string>("Value")
                        .HasColumnType("TEXT");

                    b.HasDiscriminator().HasValue("TagsSensorMoveCriterion");
                });

            // SensorMoveOperationRule, like the batch rule, adds no columns. Its criteria come
            // from SensorMoveCriteria.
            modelBuilder.Entity("QualaNor.Core.DbModels.MoveOperationRules.SensorMoveOperationRule", b =>
                {
                    b.HasBaseType("QualaNor.Core.DbModels.Abstract.MoveOperationRule");

                    b.HasDiscriminator().HasValue("SensorMoveOperationRule");
                });

            // BooleanMovePrompt and TextMovePrompt add no columns to MovePrompts; OptionMovePrompt
            // adds Options.
            modelBuilder.Entity("QualaNor.Core.DbModels.MovePrompts.BooleanMovePrompt", b =>
                {
                    b.HasBaseType("QualaNor.Core.DbModels.MovePrompts.Abstractions.MovePrompt");

                    b.HasDiscriminator().HasValue("BooleanMovePrompt");
                });

            modelBuilder.Entity("QualaNor.Core.DbModels.MovePrompts.BooleanMovePromptValue", b =>
                {
                    b.HasBaseType("QualaNor.Core.DbModels.MovePrompts.Abstractions.MovePromptValue");

                    // Both BooleanMovePromptValue and TextMovePromptValue name their member value.
                    // The distinct column names BooleanValue and TextValue keep the two in
                    // separate columns of MovePromptValues, with INTEGER and TEXT storage.
                    b.Property<bool>("value")
                        .HasColumnType("INTEGER")
                        .HasColumnName("BooleanValue");

                    b.HasDiscriminator().HasValue("BooleanMovePromptValue");
                });

            modelBuilder.Entity("QualaNor.Core.DbModels.MovePrompts.OptionMovePrompt", b =>
                {
                    b.HasBaseType("QualaNor.Core.DbModels.MovePrompts.Abstractions.MovePrompt");

                    // The member optionsJson is stored as TEXT in the Options column. The schema
                    // does not check that the text lists the choices that
                    // OptionMovePromptValue.SelectedOption later holds.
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

            modelBuilder.Entity("QualaNor.Core.DbModels.NotificationTargets.EmailTarget", b =>
                {
                    b.HasBaseType("QualaNor.Core.DbModels.Abstract.NotificationTarget");

                    // EmailTarget's EmailAddress is a column of NotificationTargets. It is
                    // separate from the EmailAddress columns of Customers and Facilities.
                    b.Property<string>("EmailAddress")
                        .HasColumnType("TEXT");

                    b.HasDiscriminator().HasValue("EmailTarget");
                });

            modelBuilder.Entity("QualaNor.Core.DbModels.NotificationTargets.GroupTarget", b =>
                {
                    b.HasBaseType("QualaNor.Core.DbModels.Abstract.NotificationTarget");

                    // IsRequired on a derived type binds only rows of that type. The column itself
                    // must accept NULL because EmailTarget, PersonTarget and SmsTarget rows share
                    // the table. No relationship in this model uses UserGroupID.
                    b.Property<byte[]>("UserGroupID")
                        .IsRequired()
                        .HasColumnType("BLOB");

                    b.HasDiscriminator().HasValue("GroupTarget");
                });

            modelBuilder.Entity("QualaNor.Core.DbModels.NotificationTargets.PersonTarget", b =>
                {
                    b.HasBaseType("QualaNor.Core.DbModels.Abstract.NotificationTarget");

                    // PersonTarget's UserId is the foreign key of the Cascade relationship
                    // declared later. As a column of the shared table it also accepts NULL for the
                    // other target kinds.
                    b.Property<byte[]>("UserId")
                        .IsRequired()
                        .HasColumnType("BLOB");

                    // The index on UserId serves the PersonTarget foreign key and speeds up
                    // finding the targets that name a user.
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

                    // Both DashboardViewSettings and IssueReturnTeamViewSettings give this
                    // property the explicit column name SelectedZoneId, so the two sibling types
                    // share one column instead of one getting a prefixed copy.
                    b.Property<byte[]>("SelectedZoneId")
                        .ValueGeneratedOnUpdateSometimes()
                        .HasColumnType("BLOB")
                        .HasColumnName("SelectedZoneId");

                    b.HasDiscriminator().HasValue("DashboardViewSettings");
                });

            modelBuilder.Entity("QualaNor.Core.DbModels.ViewSettings.IssueReturnTeamViewSettings", b =>
                {
                    b.HasBaseType("QualaNor.Core.DbModels.Abstract.ViewSetting");

                    // These display flags are columns of ViewSettings that only
                    // IssueReturnTeamViewSettings rows fill. They are separate from
                    // DisplaySettings.IsLogScaleEnabled, which lives in another table.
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

                    // SelectedReaderId is a plain BLOB with no relationship in this model, so it
                    // is not checked against SensorReaders.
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

                    // SelectedMapId is TEXT, not a BLOB key, and is tied to no table.
                    b.Property<string>("SelectedMapId")
                        .HasColumnType("TEXT");

                    b.HasDiscriminator().HasValue("MapHomeViewSettings");
                });

            // Adr1500Settings adds four columns to SensorSettings. AlarmLevel and
            // CalibrationFactor are REAL, AlarmType is INTEGER and RhCorrect is a flag.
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

            // EpdResult adds its counters, dose values and status fields to SensorResults. Up does
            // not change these columns.
            modelBuilder.Entity("QualaNor.SensorTypes.Epd.EpdResult", b =>
                {
                    b.HasBaseType("QualaNor.SensorTypes.SensorResult");

                    // The counts declared as int? may be NULL even on EpdResult rows, unlike
                    // EpdClock, FuncFlags and the other plain int fields, which the model requires
                    // for this type. short? and int? both map to INTEGER in SQLite.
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

                    // Hp07PeakTime and Hp10PeakTime are DateTime? stored as TEXT, so a result can
                    // hold a peak rate with no peak time.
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

                    // EpdResult's WearerId and WearerName take the EpdResult_ prefix, while
                    // RadEyeResult's same-named properties below keep the plain names. The two
                    // types therefore never share these columns.
                    b.Property<string>("WearerId")
                        .HasColumnType("TEXT")
                        .HasColumnName("EpdResult_WearerId");

                    b.Property<string>("WearerName")
                        .HasColumnType("TEXT")
                        .HasColumnName("EpdResult_WearerName");

                    // alarmStatus, errorStatus and operatingStatus are lower-case members stored
                    // in AlarmStatus, ErrorStatus and OperatingStatus.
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

            // EpdSettings sits in SensorSettings, not SensorResults, so its threshold columns are
            // not among those Up adds.
            modelBuilder.Entity("QualaNor.SensorTypes.Epd.EpdSettings", b =>
                {
                    b.HasBaseType("QualaNor.SensorTypes.SensorSettings");

                    b.Property<double>("Hp07Scalar")
                        .HasColumnType("REAL");

                    // Three settings types name these threshold properties alike. EpdSettings and
                    // RadEyeSettings get prefixed columns and RadFlashSettings keeps the plain
                    // names, each in SensorSettings.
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

            // RadEyeResult stores its alarm flags and firmware text in RadEyeResult_ columns,
            // apart from RadFlashResult's same-named properties.
            modelBuilder.Entity("QualaNor.SensorTypes.RadEye.RadEyeResult", b =>
                {
                    b.HasBaseType("QualaNor.SensorTypes.SensorResult");

                    // The prefix here separates RadEyeResult's BatteryLowAlarm from
                    // RadFlashResult's plain BatteryLowAlarm column. OverrangeAlarm,
                    // UnitFaultAlarm and FirmwareVersion follow the same pattern.
                    b.Property<bool>("BatteryLowAlarm")
                        .HasColumnType("INTEGER")
                        .HasColumnName("RadEyeResult_BatteryLowAlarm");

                    // BatteryVoltage has no prefix because RadFlashResult uses the name
                    // BatteryLevel instead, so no column clashes.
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

                    // Column added by Up as RadEyeResult_Hp10DoseAlarmThreshold. Up gives RadEye
                    // rows written before this migration 0 here.
                    b.Property<double>("Hp10DoseAlarmThreshold")
                        .HasColumnType("REAL")
                        .HasColumnName("RadEyeResult_Hp10DoseAlarmThreshold");

                    b.Property<bool>("Hp10DoseRateAlarm1")
                        .HasColumnType("INTEGER")
                        .HasColumnName("RadEyeResult_Hp10DoseRateAlarm1");

                    b.Property<bool>("Hp10DoseRateAlarm2")
                        .HasColumnType("INTEGER")
                        .HasColumnName("RadEyeResult_Hp10DoseRateAlarm2");

                    // Maps to the RadEyeResult_Hp10DoseRateAlarmThreshold column that Up adds and
                    // backfills with 0 for RadEye rows.
                    b.Property<double>("Hp10DoseRateAlarmThreshold")
                        .HasColumnType("REAL")
                        .HasColumnName("RadEyeResult_Hp10DoseRateAlarmThreshold");

                    // Maps to RadEyeResult_Hp10DoseRateWarningThreshold, the last of the three
                    // prefixed columns that Up adds and fills for existing RadEye rows.
                    b.Property<double>("Hp10DoseRateWarningThreshold")
                        .HasColumnType("REAL")
                        .HasColumnName("RadEyeResult_Hp10DoseRateWarningThreshold");

                    b.Property<bool>("OverrangeAlarm")
                        .HasColumnType("INTEGER")
                        .HasColumnName("RadEyeResult_OverrangeAlarm");

                    b.Property<bool>("UnitFaultAlarm")
                        .HasColumnType("INTEGER")
                        .HasColumnName("RadEyeResult_UnitFaultAlarm");

                    // WearerId and WearerName keep the plain column names, since EpdResult's
                    // versions were moved to prefixed ones.
                    b.Property<string>("WearerId")
                        .HasColumnType("TEXT");

                    b.Property<string>("WearerName")
                        .HasColumnType("TEXT");

                    // The value RadEyeResult is the one Up's second UPDATE matches. Changing it
                    // here without changing that SQL would leave the migration backfilling no
                    // rows.
                    b.HasDiscriminator().HasValue("RadEyeResult");
                });

            // RadEyeSettings adds three prefixed threshold columns to SensorSettings. They are
            // separate from the RadEyeResult_ threshold columns in SensorResults.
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

            // RadFlashResult uses unprefixed column names for all of its properties, including the
            // three thresholds Up adds.
            modelBuilder.Entity("QualaNor.SensorTypes.RadFlash.RadFlashResult", b =>
                {
                    b.HasBaseType("QualaNor.SensorTypes.SensorResult");

                    b.Property<int>("BatteryLevel")
                        .HasColumnType("INTEGER");

                    b.Property<bool>("BatteryLowAlarm")
                        .HasColumnType("INTEGER");

                    b.Property<string>("BluetoothVersion")
                        .HasColumnType("TEXT");

                    // DaylightSaving is a byte and TimeZone below is an sbyte. SQLite stores both
                    // as INTEGER, so values read back must fit those ranges, 0 to 255 and -128 to
                    // 127.
                    b.Property<byte>("DaylightSaving")
                        .HasColumnType("INTEGER");

                    // DeviceTime is required for RadFlash rows only. Its column still allows NULL
                    // because the other result types share the table.
                    b.Property<string>("DeviceTime")
                        .IsRequired()
                        .HasColumnType("TEXT");

                    // DoseTimeSeconds is a plain INTEGER count of seconds. The schema keeps no
                    // unit or TimeSpan form.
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

                    // Column added by Up under its plain name, Hp10DoseAlarmThreshold, together
                    // with the rate alarm and rate warning thresholds below. Up gives RadFlash rows
                    // written before this migration 0 here.
                    b.Property<double>("Hp10DoseAlarmThreshold")
                        .HasColumnType("REAL");

                    b.Property<bool>("Hp10DoseRateAlarm1")
                        .HasColumnType("INTEGER");

                    b.Property<bool>("Hp10DoseRateAlarm2")
                        .HasColumnType("INTEGER");

                    // Maps to the unprefixed Hp10DoseRateAlarmThreshold column that Up adds and
                    // backfills with 0 for RadFlash rows.
                    b.Property<double>("Hp10DoseRateAlarmThreshold")
                        .HasColumnType("REAL");

                    // Maps to Hp10DoseRateWarningThreshold, the last of the three unprefixed
                    // columns that Up fills for existing RadFlash rows.
                    b.Property<double>("Hp10DoseRateWarningThreshold")
                        .HasColumnType("REAL");

                    b.Property<bool>("OverrangeAlarm")
                        .HasColumnType("INTEGER");

                    b.Property<sbyte>("TimeZone")
                        .HasColumnType("INTEGER");

                    b.Property<bool>("UnitFaultAlarm")
                        .HasColumnType("INTEGER");

                    // The value RadFlashResult is the one Up's first UPDATE matches, so the two
                    // must stay identical.
                    b.HasDiscriminator().HasValue("RadFlashResult");
                });

            // RadFlashSettings keeps the plain threshold names in SensorSettings, while
            // EpdSettings and RadEyeSettings use prefixes there.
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

            // TldResult adds four nullable REAL doses. Any of them may be NULL on a TLD row, and
            // the other result types leave them NULL.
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

            // From here on each block re-opens an entity declared above and adds its foreign keys
            // and navigations. EF Core merges these calls into the same entity type. Restrict,
            // used by most links here, means the database refuses to delete a principal row while
            // dependents still point at it; EF Core neither deletes nor clears those dependents.
            modelBuilder.Entity("QualaNor.Core.DbModels.Abstract.Endpoint", b =>
                {
                    // The link is optional because CustomerId is nullable and IsRequired is not
                    // called. WithMany() with no argument means Customer has no collection of
                    // endpoints.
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

            // Customer and Facility each expose a Triggers collection for these rows. That is why
            // the later Customer and Facility blocks list Triggers among their navigations.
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

                    // IsRequired matches the NOT NULL SensorTypeId declared earlier, so a trigger
                    // always loads with a sensor type.
                    b.HasOne("QualaNor.SensorTypes.SensorType", "SensorType")
                        .WithMany()
                        .HasForeignKey("SensorTypeId")
                        .OnDelete(DeleteBehavior.Restrict)
                        .IsRequired();

                    b.Navigation("Customer");

                    b.Navigation("Facility");

                    b.Navigation("SensorType");
                });

            // Optional link, in line with the nullable SensorTypeId of MoveOperationRule. A rule
            // without a sensor type loads with a null SensorType.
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

                    // EventTrigger.NotificationTargets is the inverse collection. Because the link
                    // is required and Restrict, a trigger with targets cannot be deleted first.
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

            // Both links are optional and neither side has an inverse collection. Deleting a user
            // or token is refused while settings rows still name it.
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

            // An access token may be scoped to a customer and/or a facility. Neither link has an
            // inverse collection.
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

            // Activity has four links: customer, facility, a required sensor type and an optional
            // zone.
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

                    // Zone.Activities is the inverse, listed again in the closing Zone block.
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
                    // Activity.Thresholds is the inverse. Because the link is required and
                    // Restrict, an activity cannot be deleted while thresholds remain.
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
                    // Required link to SensorType without an inverse collection.
                    b.HasOne("QualaNor.SensorTypes.SensorType", "SensorType")
                        .WithMany()
                        .HasForeignKey("SensorTypeId")
                        .OnDelete(DeleteBehavior.Restrict)
                        .IsRequired();

                    b.Navigation("SensorType");
                });

            modelBuilder.Entity("QualaNor.Core.DbModels.BatchMoveRecord", b =>
                {
                    // Required zone link without an inverse on Zone, unlike Activities and
                    // SensorReaders.
                    b.HasOne("QualaNor.Core.DbModels.Zone", "Zone")
                        .WithMany()
                        .HasForeignKey("ZoneId")
                        .OnDelete(DeleteBehavior.Restrict)
                        .IsRequired();

                    b.Navigation("Zone");
                });

            modelBuilder.Entity("QualaNor.Core.DbModels.Customer", b =>
                {
                    // The same one-way, optional Address link as Facility's below.
                    b.HasOne("QualaNor.Core.DbModels.Address", "Address")
                        .WithMany()
                        .HasForeignKey("AddressId")
                        .OnDelete(DeleteBehavior.Restrict);

                    b.Navigation("Address");
                });

            modelBuilder.Entity("QualaNor.Core.DbModels.DbEntityTag", b =>
                {
                    // Sensor.Tags and Tag.EntityTags are the inverses, so both sides can reach the
                    // DbEntityTags rows.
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

                    // Token here is an AccessToken, reached through TokenId. Deleting the token is
                    // refused while display settings use it.
                    b.HasOne("QualaNor.Core.DbModels.AccessToken", "Token")
                        .WithMany()
                        .HasForeignKey("TokenId")
                        .OnDelete(DeleteBehavior.Restrict);

                    b.Navigation("Customer");

                    b.Navigation("Facility");

                    b.Navigation("Token");
                });

            // Customer, Facility, Sensor and EventTrigger each expose an Events collection for
            // this table.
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

            modelBuilder.Entity("QualaNor.Core.DbModels.EventTriggers.EventTriggerCriterion", b =>
                {
                    // The principal is ThresholdEventTrigger, not the base trigger type, and its
                    // EventTriggerCriteria collection is the inverse. In SQLite the foreign key
                    // references EventTriggers.ID, so only the model limits criteria to threshold
                    // triggers; the database does not check the discriminator.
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

                    // Customer.Facilities is the inverse. A customer with facilities cannot be
                    // deleted while they still point at it.
                    b.HasOne("QualaNor.Core.DbModels.Customer", "Customer")
                        .WithMany("Facilities")
                        .HasForeignKey("CustomerId")
                        .OnDelete(DeleteBehavior.Restrict);

                    b.Navigation("Address");

                    b.Navigation("Customer");
                });

            modelBuilder.Entity("QualaNor.Core.DbModels.InstrumentMoveRecord", b =>
                {
                    // BatchMoveRecord.MoveRecords and Sensor.InstrumentMoveRecords are the
                    // inverses of the two required links.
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

                    // Optional one-way link into SensorResults. A result used by a move record
                    // cannot be deleted, and the same holds for results used as IssueResult or
                    // ReturnResult below.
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
                    // Activity.Records is the inverse. Like every link in this block, it is
                    // optional and Restrict.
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

                    // IssueResult and ReturnResult are two separate relationships to the same
                    // table, so EF Core keeps two foreign keys and two navigations.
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

                    // User.IssueReturnRecords is the inverse, so a user with records cannot be
                    // deleted.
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
                    // The principal is BatchMoveOperationRule. As with trigger criteria, the
                    // database key only references MoveOperationRules.ID.
                    b.HasOne("QualaNor.Core.DbModels.MoveOperationRules.BatchMoveOperationRule", "MoveOperationRule")
                        .WithMany("Criteria")
                        .HasForeignKey("MoveOperationRuleId")
                        .OnDelete(DeleteBehavior.Restrict)
                        .IsRequired();

                    b.Navigation("MoveOperationRule");
                });

            modelBuilder.Entity("QualaNor.Core.DbModels.MoveOperationRules.SensorCriteria.Abstractions.SensorMoveCriterion", b =>
                {
                    // The principal is SensorMoveOperationRule, and its Criteria collection is the
                    // inverse. Only the model keeps sensor criteria off batch rules.
                    b.HasOne("QualaNor.Core.DbModels.MoveOperationRules.SensorMoveOperationRule", "MoveOperationRule")
                        .WithMany("Criteria")
                        .HasForeignKey("MoveOperationRuleId")
                        .OnDelete(DeleteBehavior.Restrict)
                        .IsRequired();

                    b.Navigation("MoveOperationRule");
                });

            modelBuilder.Entity("QualaNor.Core.DbModels.MovePrompts.Abstractions.MovePrompt", b =>
                {
                    // Cascade removes a checklist's prompts with it. The values of those prompts,
                    // though, reference MovePrompts with Restrict, so a checklist whose prompts
                    // have any recorded value cannot be deleted. Example: a checklist with two
                    // prompts and no values goes in one delete; add one BooleanMovePromptValue and
                    // the delete is refused.
                    b.HasOne("QualaNor.Core.DbModels.BatchMoveChecklist", "BatchMoveChecklist")
                        .WithMany("AllPrompts")
                        .HasForeignKey("BatchMoveChecklistId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    b.Navigation("BatchMoveChecklist");
                });

            modelBuilder.Entity("QualaNor.Core.DbModels.MovePrompts.Abstractions.MovePromptValue", b =>
                {
                    // BatchMoveRecord.PromptValues is the inverse of this optional link.
                    b.HasOne("QualaNor.Core.DbModels.BatchMoveRecord", "BatchMoveRecord")
                        .WithMany("PromptValues")
                        .HasForeignKey("BatchMoveRecordId")
                        .OnDelete(DeleteBehavior.Restrict);

                    // Required and Restrict, with no inverse collection on MovePrompt. This is the
                    // link that stops the checklist cascade above from removing prompts that have
                    // values.
                    b.HasOne("QualaNor.Core.DbModels.MovePrompts.Abstractions.MovePrompt", "MovePrompt")
                        .WithMany()
                        .HasForeignKey("MovePromptId")
                        .OnDelete(DeleteBehavior.Restrict)
                        .IsRequired();

                    // InstrumentMoveRecord.PromptValues is the inverse, listed again in the
                    // closing InstrumentMoveRecord block.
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

                    // Required link to a Module. A module in use by any scoped module row cannot
                    // be deleted.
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

                    // Required link to SensorSettings without an inverse collection. Settings
                    // referenced here cannot be deleted.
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
                    // Customer.Sensors and Facility.Sensors are the inverses of these optional
                    // links.
                    b.HasOne("QualaNor.Core.DbModels.Customer", "Customer")
                        .WithMany("Sensors")
                        .HasForeignKey("CustomerId")
                        .OnDelete(DeleteBehavior.Restrict);

                    // Passing null as the navigation name gives Sensor no property for this link.
                    // It is reached only through EventTrigger.Sensors, over the EventTriggerID
                    // column.
                    b.HasOne("QualaNor.Core.DbModels.Abstract.EventTrigger", null)
                        .WithMany("Sensors")
                        .HasForeignKey("EventTriggerID")
                        .OnDelete(DeleteBehavior.Restrict);

                    b.HasOne("QualaNor.Core.DbModels.Facility", "Facility")
                        .WithMany("Sensors")
                        .HasForeignKey("FacilityId")
                        .OnDelete(DeleteBehavior.Restrict);

                    // ScopedSensorSettings.Sensors is the inverse, so a settings scope in use by
                    // sensors cannot be deleted.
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
                    // Both the AccessToken and Zone links are required. Zone.SensorReaders is the
                    // inverse of the Zone link.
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
                    // Customer.Users and Facility.Users are the inverses. DoseLimit has no
                    // collection of users.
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
                    // Zone's customer and facility links are one-way and optional.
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
                    // Cascade deletes a user's PersonTarget rows with the user. Users are also
                    // referenced with Restrict by ViewSettings and issue-return records, so the
                    // delete still fails while any of those exist; the cascade covers notification
                    // targets only.
                    b.HasOne("QualaNor.Core.DbModels.User", "User")
                        .WithMany()
                        .HasForeignKey("UserId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    b.Navigation("User");
                });

            // This final group re-opens principal types only to register their collection
            // navigations, the inverse sides of relationships declared above. Navigation adds no
            // columns, keys or indexes.
            modelBuilder.Entity("QualaNor.Core.DbModels.Abstract.EventTrigger", b =>
                {
                    b.Navigation("Events");

                    b.Navigation("NotificationTargets");

                    b.Navigation("Sensors");
                });

            // Records and Thresholds are the inverses declared by IssueReturnRecord and
            // ActivityThreshold.
            modelBuilder.Entity("QualaNor.Core.DbModels.Activity", b =>
                {
                    b.Navigation("Records");

                    b.Navigation("Thresholds");
                });

            // AllPrompts is the collection that the checklist cascade deletes through.
            modelBuilder.Entity("QualaNor.Core.DbModels.BatchMoveChecklist", b =>
                {
                    b.Navigation("AllPrompts");
                });

            // MoveRecords and PromptValues are the two collections hanging off a batch move
            // record.
            modelBuilder.Entity("QualaNor.Core.DbModels.BatchMoveRecord", b =>
                {
                    b.Navigation("MoveRecords");

                    b.Navigation("PromptValues");
                });

            // Five collections on Customer. Every relationship behind them is Restrict, so each
            // one lists rows that block a customer delete.
            modelBuilder.Entity("QualaNor.Core.DbModels.Customer", b =>
                {
                    b.Navigation("Events");

                    b.Navigation("Facilities");

                    b.Navigation("Sensors");

                    b.Navigation("Triggers");

                    b.Navigation("Users");
                });

            // Facility lists the same collections as Customer except Facilities.
            modelBuilder.Entity("QualaNor.Core.DbModels.Facility", b =>
                {
                    b.Navigation("Events");

                    b.Navigation("Sensors");

                    b.Navigation("Triggers");

                    b.Navigation("Users");
                });

            // PromptValues here holds per-instrument answers, separate from the batch-level
            // PromptValues on BatchMoveRecord.
            modelBuilder.Entity("QualaNor.Core.DbModels.InstrumentMoveRecord", b =>
                {
                    b.Navigation("PromptValues");
                });

            // Sensors lists the sensors using this settings scope through ScopedSensorSettingsId.
            modelBuilder.Entity("QualaNor.Core.DbModels.ScopedSensorSettings", b =>
                {
                    b.Navigation("Sensors");
                });

            // Events, InstrumentMoveRecords and Tags each come from a relationship that names
            // Sensor as principal.
            modelBuilder.Entity("QualaNor.Core.DbModels.Sensor", b =>
                {
                    b.Navigation("Events");

                    b.Navigation("InstrumentMoveRecords");

                    b.Navigation("Tags");
                });

            // EntityTags is the tag side of the DbEntityTags join.
            modelBuilder.Entity("QualaNor.Core.DbModels.Tag", b =>
                {
                    b.Navigation("EntityTags");
                });

            // IssueReturnRecords is the only collection on User. The view settings and person
            // target links have no inverse.
            modelBuilder.Entity("QualaNor.Core.DbModels.User", b =>
                {
                    b.Navigation("IssueReturnRecords");
                });

            // Activities and SensorReaders are Zone's two collections. Batch move and issue-return
            // records point at zones without one.
            modelBuilder.Entity("QualaNor.Core.DbModels.Zone", b =>
                {
                    b.Navigation("Activities");

                    b.Navigation("SensorReaders");
                });

            // EventTriggerCriteria exists only on ThresholdEventTrigger, matching the criterion
            // relationship's derived principal.
            modelBuilder.Entity("QualaNor.Core.DbModels.EventTriggers.ThresholdEventTrigger", b =>
                {
                    b.Navigation("EventTriggerCriteria");
                });

            // Criteria here holds BatchMoveCriteria rows.
            modelBuilder.Entity("QualaNor.Core.DbModels.MoveOperationRules.BatchMoveOperationRule", b =>
                {
                    b.Navigation("Criteria");
                });

            // Criteria here holds SensorMoveCriteria rows, the sensor-rule counterpart of the
            // batch rule's collection.
            modelBuilder.Entity("QualaNor.Core.DbModels.MoveOperationRules.SensorMoveOperationRule", b =>
                {
                    b.Navigation("Criteria");
                });
#pragma warning restore 612, 618
        }
    }
}
