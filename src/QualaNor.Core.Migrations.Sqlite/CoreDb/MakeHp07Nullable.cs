/*
 * Changes the Hp07Dose column of the SensorResults table in a SQLite database from a required REAL
 * to a nullable REAL. It then sets Hp07Dose to NULL on every TldResult row where the value is
 * exactly -1. EF Core's migrator calls Up when applying the migration and Down when reverting it.
 * Down restores the NOT NULL constraint with a default of 0.0 but writes no values back.
 * BuildTargetModel describes the whole entity model as it stands after Up, and the migrator hands
 * that model to the SQL generator together with Up's operations. Up's order matters: the
 * constraint must be lifted before the UPDATE can store NULL.
 */
using System;

using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

using QualaNor.Core.Database;

namespace QualaNor.Core.Migrations.Sqlite.CoreDb;

/// <summary>
/// DbContext ties this migration to CoreDbContext, so migration tooling applies it only to that
/// context's database. Migration supplies the identifier the migrator sorts by and writes into the
/// EF Core history table once Up succeeds. Migrations are applied in ascending order of that
/// identifier's numeric prefix. If the identifier changes after the migration has been applied, the
/// history row no longer matches, and the migrator treats the migration as pending again.
/// </summary>
[DbContext(typeof(CoreDbContext))]
[Migration("20220225170647_MakeHp07Nullable")]
public class MakeHp07Nullable : Migration
{
  /// <summary>
  /// Runs two steps in a fixed order. AlterColumn must come first: while Hp07Dose is still NOT
  /// NULL, the UPDATE that writes NULL would violate the constraint and fail. SQLite has no ALTER
  /// COLUMN statement, so EF Core's SQLite provider carries out AlterColumn by rebuilding the
  /// table. It creates a new SensorResults table with the changed column, copies the rows across,
  /// drops the old table and renames the new one.
  /// </summary>
  protected override void Up(MigrationBuilder migrationBuilder)
  {
    // Only nullability changes here. The type and oldType are both REAL and the CLR type stays
    // double, so the stored numbers pass through the rebuild unchanged. oldNullable is left at its
    // default of false, which describes the column before this step. Once this runs, the double?
    // mapping of Hp07Dose in the target model can hold NULL for any result row.
    migrationBuilder.AlterColumn<double>(name: "Hp07Dose",
                                         table: "SensorResults",
                                         type: "REAL",
                                         nullable: true,
                                         oldClrType: typeof(double),
                                         oldType: "REAL");
    // Sets Hp07Dose to NULL only where it equals -1 and the discriminator is 'TldResult', the
    // value the model gives TldResult. SensorResults holds every result type in one table, so the
    // second condition leaves EpdResult, RadEyeResult, RadFlashResult and base rows untouched.
    // Examples: a TldResult row with -1 becomes NULL; a TldResult row with 0 or -0.5 keeps its
    // value; an EpdResult row with -1 keeps -1. SQLite compares the stored REAL -1.0 as equal to
    // the integer literal -1, and it accepts square brackets as identifier quotes.
    migrationBuilder.Sql("UPDATE [SensorResults] SET [Hp07Dose] = NULL WHERE [Hp07Dose] = -1 and [SensorResultType] = 'TldResult'", suppressTransaction: false);
  }

  /// <summary>
  /// Reverses only the schema change. No UPDATE runs here, so TldResult rows that Up set to NULL
  /// are not turned back into -1. The defaultValue of 0.0 becomes the column default, which SQLite
  /// applies to any insert that leaves Hp07Dose out.
  /// </summary>
  protected override void Down(MigrationBuilder migrationBuilder)
  {
    // As in Up, the SQLite provider carries this out by rebuilding the table. oldNullable: true
    // describes the column as Up left it, and nullable: false is the target. The type and oldType
    // both stay REAL, so only the constraint and the default change.
    migrationBuilder.AlterColumn<double>(name: "Hp07Dose",
                                         table: "SensorResults",
                                         type: "REAL",
                                         nullable: false,
                                         defaultValue: 0.0,
                                         oldClrType: typeof(double),
                                         oldType: "REAL",
                                         oldNullable: true);
  }

  /// <summary>
  /// Builds the full model as it stands after this migration. Entities are named by strings instead
  /// of typeof references, so this description does not depend on the later shape of the CLR
  /// classes. Entity calls for the same name add to one entity type, which allows a layered order:
  /// properties, keys and indexes first, then relationships, then inverse navigations. The SQLite
  /// generator reads this model to learn the complete column list of SensorResults when it rebuilds
  /// that table for Up.
  /// </summary>
  protected override void BuildTargetModel(ModelBuilder modelBuilder)
  {
    // Records the EF Core version that produced this model; it is metadata only and changes
    // nothing in the schema.
    modelBuilder.HasAnnotation("ProductVersion", "6.0.0");

    // A join entity with no CLR class of its own, named only by a string. It pairs activities with
    // issue/return prompts in a many-to-many link. Both columns hold byte[] values stored as BLOB,
    // so a pair matches only when every byte of both identifiers matches.
    modelBuilder.Entity("ActivityIssueReturnPrompt", b =>
              {
                b.Property<byte[]>("ActivitiesID")
                    .HasColumnType("BLOB");

                b.Property<byte[]>("IssueReturnPromptsID")
                    .HasColumnType("BLOB");

                // The composite key lets each activity–prompt pair appear at most once; inserting
                // the same pair twice fails with a uniqueness error. Its index starts with
                // ActivitiesID, so it already serves lookups that start from an activity.
                b.HasKey("ActivitiesID", "IssueReturnPromptsID");

                // A separate index is needed only for the second key column, because the primary
                // key index cannot serve lookups that start from IssueReturnPromptsID, such as
                // finding every activity that shows a given prompt.
                b.HasIndex("IssueReturnPromptsID");

                b.ToTable("ActivityIssueReturnPrompt");
              });

    // Same shape as the prompt join table, pairing activities with the qualification types they
    // require. The composite key forbids duplicate pairs, and the extra index on
    // RequiredQualificationTypesID serves lookups that start from a qualification type.
    modelBuilder.Entity("ActivityQualificationType", b =>
              {
                b.Property<byte[]>("ActivitiesID")
                    .HasColumnType("BLOB");

                b.Property<byte[]>("RequiredQualificationTypesID")
                    .HasColumnType("BLOB");

                b.HasKey("ActivitiesID", "RequiredQualificationTypesID");

                b.HasIndex("RequiredQualificationTypesID");

                b.ToTable("ActivityQualificationType");
              });

    // Root of a table-per-hierarchy mapping: HttpEndpoint and TcpEndpoint rows are stored in the
    // same Endpoints table and told apart by the EndpointType column. Columns that only a derived
    // type declares are filled just for rows of that type and stay NULL for the others.
    modelBuilder.Entity("QualaNor.Core.DbModels.Abstract.Endpoint", b =>
              {
                // Every primary key in this model is a byte[] stored as BLOB. SQLite compares
                // BLOBs byte by byte, so identifier equality in SQL is exact binary equality.
                b.Property<byte[]>("ID")
                    .HasColumnType("BLOB");

                b.Property<byte[]>("CustomerId")
                    .HasColumnType("BLOB");

                // DateCreated is a required string stored as TEXT, so any ordering or range filter
                // on it in SQL compares text, not dates. DateDeleted is optional and may be NULL.
                // This pair, together with the IsDeleted flag, recurs on most entities below.
                b.Property<string>("DateCreated")
                    .IsRequired()
                    .HasColumnType("TEXT");

                b.Property<string>("DateDeleted")
                    .HasColumnType("TEXT");

                // DomainId is required, while CustomerId and FacilityId are optional. The same
                // split recurs on many entities below: every row carries a DomainId, and the
                // customer and facility references may be NULL.
                b.Property<byte[]>("DomainId")
                    .IsRequired()
                    .HasColumnType("BLOB");

                b.Property<string>("EndpointType")
                    .IsRequired()
                    .HasColumnType("TEXT");

                b.Property<byte[]>("FacilityId")
                    .HasColumnType("BLOB");

                // SQLite has no boolean type, so every bool property in this model is stored in an
                // INTEGER column, which EF Core fills with 0 or 1.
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

                b.HasKey("ID");

                // These indexes cover the CustomerId and FacilityId foreign keys configured later
                // in the relationship section; EF Core creates an index for each foreign key
                // column by default.
                b.HasIndex("CustomerId");

                b.HasIndex("FacilityId");

                // Passing a null schema leaves the table name unqualified in the generated SQL.
                b.ToTable("Endpoints", (string)null);

                // Rows of the base type itself get the discriminator value "Endpoint";
                // HttpEndpoint and TcpEndpoint set their own values further down. EF Core
                // materializes a row by matching this column against the configured values, so a
                // row whose EndpointType matches none of them cannot be loaded as an entity.
                b.HasDiscriminator<string>("EndpointType").HasValue("Endpoint");
              });

    // Another table-per-hierarchy root: SensorIdleEventTrigger and ThresholdEventTrigger rows
    // share the EventTriggers table. Its relationships tie each trigger to one sensor type, an
    // optional customer and facility, and collections of events, notification targets and sensors.
    modelBuilder.Entity("QualaNor.Core.DbModels.Abstract.EventTrigger", b =>
              {
                b.Property<byte[]>("ID")
                    .HasColumnType("BLOB");

                // The SQLite provider stores TimeSpan values as TEXT. Because this property is
                // nullable, a row may hold NULL in place of a timeout.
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

                // SensorTypeId is required, and the relationship configured later is also
                // required, so every event trigger row must point at an existing sensor type.
                b.Property<byte[]>("SensorTypeId")
                    .IsRequired()
                    .HasColumnType("BLOB");

                b.HasKey("ID");

                b.HasIndex("CustomerId");

                b.HasIndex("FacilityId");

                b.HasIndex("SensorTypeId");

                b.ToTable("EventTriggers", (string)null);

                // Base rows use "EventTrigger" as their discriminator. Derived types add
                // SensorIdleTimeout or a collection of criteria, both configured further down.
                b.HasDiscriminator<string>("EventTriggerType").HasValue("EventTrigger");
              });

    // Root of the move-rule hierarchy. BatchMoveOperationRule and SensorMoveOperationRule rows
    // share the MoveOperationRules table, each with its own criteria table keyed by
    // MoveOperationRuleId. MoveType is stored as a plain INTEGER.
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

                // Unlike on event triggers, SensorTypeId is optional here, and its relationship
                // further down is not required, so a move rule row may have no sensor type.
                b.Property<byte[]>("SensorTypeId")
                    .HasColumnType("BLOB");

                b.HasKey("ID");

                b.HasIndex("SensorTypeId");

                b.ToTable("MoveOperationRules", (string)null);

                b.HasDiscriminator<string>("MoveOperationRuleType").HasValue("MoveOperationRule");
              });

    // Root of the notification-target hierarchy. EmailTarget, GroupTarget, PersonTarget and
    // SmsTarget rows share the NotificationTargets table, and each adds one column for its
    // destination.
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

                // EventTriggerId is required, so every target belongs to exactly one trigger. The
                // trigger lists its targets through its NotificationTargets collection.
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

                // NotifyOnClose and NotifyOnCreate are independent INTEGER flags, so a target can
                // have either one, both or neither set.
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

    // Root of the view-setting hierarchy, with four derived types further down. TokenId and UserId
    // are both optional and point at AccessToken and User rows. The model does not require either
    // of them to be set.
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

    // Not part of any hierarchy: this entity has no discriminator. Its relationships further down
    // are optional links to a customer and a facility. Other entities refer to access tokens
    // through AccessTokenId or TokenId columns.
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

    // Activities carry optional StartDate and EndDate text columns and an optional ZoneId. Through
    // the two join tables above, they link to any number of prompts and required qualification
    // types.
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

                // DoseProfileConfiguration is stored as a plain INTEGER; this model gives no
                // meaning to its values.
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

                // SensorTypeId is required for activities, and their relationship to SensorType is
                // required as well.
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

                // The table name carries an issuereturn_ prefix that the class name lacks. Raw SQL
                // must use the table name given here.
                b.ToTable("issuereturn_Activities", (string)null);
              });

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

                // The model property is the lower-case thresholdValueJson, while the column is
                // named ThresholdValue. LINQ queries use the property name and raw SQL uses the
                // column name. The column is plain TEXT, so SQLite checks nothing about its
                // content.
                b.Property<string>("thresholdValueJson")
                    .HasColumnType("TEXT")
                    .HasColumnName("ThresholdValue");

                b.HasKey("ID");

                b.HasIndex("ActivityId");

                b.HasIndex("SensorTypeId");

                b.ToTable("issuereturn_ActivityThresholds", (string)null);
              });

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

                // The lower-case model property street is stored in a column named Street. This is
                // the same split between property name and column name used by the other
                // lower-case properties in this model.
                b.Property<string>("street")
                    .HasColumnType("TEXT")
                    .HasColumnName("Street");

                b.HasKey("ID");

                b.ToTable("Addresses");
              });

    // Owns a set of move prompts. Deleting a checklist through EF Core also deletes its prompts,
    // because that relationship is configured with Cascade further down.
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

    // IssuePeriod is a required string and ZoneId a required reference. Each batch record owns the
    // per-instrument move records and prompt values that point back to it.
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

    // AddressId is optional, so a customer can exist without an address row. Through inverse
    // collections configured at the end, a customer reaches its events, facilities, sensors,
    // triggers and users.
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

    // Links one Tag to an optional Sensor. TagId is required and SensorId optional, so a tag link
    // row can exist with no sensor attached. Both sides expose collections: Sensor.Tags and
    // Tag.EntityTags.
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

    // Scoped like several other entities by a required DomainId and optional customer, facility
    // and access token references. Most columns are independent boolean switches or free-text unit
    // names.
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

                // TelemetryTimeout is a nullable TimeSpan stored as TEXT by the SQLite provider;
                // NULL means the property has no value.
                b.Property<TimeSpan?>("TelemetryTimeout")
                    .HasColumnType("TEXT");

                b.Property<string>("TemperatureUnit")
                    .HasColumnType("TEXT");

                b.Property<byte[]>("TokenId")
                    .HasColumnType("BLOB");

                // The lower-case displayPropertiesJson property maps to the DisplayProperties
                // column, stored as plain TEXT with no format check by SQLite.
                b.Property<string>("displayPropertiesJson")
                    .HasColumnType("TEXT")
                    .HasColumnName("DisplayProperties");

                b.HasKey("ID");

                b.HasIndex("CustomerId");

                b.HasIndex("FacilityId");

                b.HasIndex("TokenId");

                b.ToTable("DisplaySettings");
              });

    // Both dose-limit columns are nullable, so a limit may set Hp07, Hp10, both or neither. User
    // refers to this table four times, through DayDoseLimitId, MonthDoseLimitId,
    // QuarterDoseLimitId and YearDoseLimitId. Each of those relationships is Restrict, so a limit
    // that any of them references cannot be deleted.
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

                b.Property<int>("Period")
                    .HasColumnType("INTEGER");

                b.Property<string>("PeriodStartTime")
                    .HasColumnType("TEXT");

                b.HasKey("ID");

                b.ToTable("DoseLimits");
              });

    // Timestamp is required, while DateClosed stays NULL until a value is written. The sensor and
    // trigger references are optional, so an event may be linked to neither.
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

                // Latitude and longitude are optional REAL columns behind lower-case properties.
                // The same pair and naming appear on Sensor and Zone.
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

    // Root of the criterion hierarchy stored in EventTriggerCriteria, with
    // AlarmFlagEventTriggerCriterion and ThresholdEventTriggerCriterion as subtypes. Its required
    // EventTriggerId is bound further down to ThresholdEventTrigger, not to the base trigger type.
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

    // Shares the optional address link and contact columns with Customer. Its own CustomerId is
    // optional and links back through Customer.Facilities.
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

    // The class is InstrumentMoveRecord but the table is MoveRecords. Each row requires a batch
    // record and a sensor, and may point at a SensorResult through SensorResultId.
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

    modelBuilder.Entity("QualaNor.Core.DbModels.IssueReturnPrompt", b =>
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

                b.Property<bool>("IsShownToAllElectronicIssue")
                    .HasColumnType("INTEGER");

                b.Property<string>("Name")
                    .HasColumnType("TEXT");

                b.Property<string>("Text")
                    .HasColumnType("TEXT");

                b.HasKey("ID");

                b.ToTable("IssueReturnPrompts");
              });

    // Records one issue or return. Several references here are optional: activity, customer,
    // facility, sensor, user and zone may all be NULL. Type, ApprovalStatus and ApprovalBatchNo
    // are plain INTEGER columns.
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

                // DateIssued is required while DateReturned is optional, so a row can exist before
                // any return is recorded.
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

                // IssueResultId and ReturnResultId both point into SensorResults, through two
                // separate optional relationships configured further down.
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

    // Root of the batch-criterion hierarchy in BatchMoveCriteria. Its required MoveOperationRuleId
    // is bound further down to BatchMoveOperationRule, not to the base move-rule type.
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

                b.ToTable("BatchMoveCriteria", (string)null);

                b.HasDiscriminator<string>("BatchMoveCriterionType").HasValue("BatchMoveCriterion");
              });

    // Root of the sensor-criterion hierarchy in SensorMoveCriteria. Its required
    // MoveOperationRuleId is bound further down to SensorMoveOperationRule. PropertyName is an
    // optional text column.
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

    // Root of the prompt hierarchy: BooleanMovePrompt, OptionMovePrompt and TextMovePrompt rows
    // share the MovePrompts table. Every prompt requires a checklist, and deleting the checklist
    // cascades to its prompts.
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

                b.ToTable("MovePrompts", (string)null);

                b.HasDiscriminator<string>("MovePromptType").HasValue("MovePrompt");
              });

    // Root of the prompt-value hierarchy. Each value requires the MovePrompt it answers. It may
    // also hang off a batch record, an instrument move record, or both, since BatchMoveRecordId
    // and MoveRecordId are both optional and the model imposes no rule between them.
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

    modelBuilder.Entity("QualaNor.Core.DbModels.QualificationType", b =>
              {
                b.Property<byte[]>("ID")
                    .HasColumnType("BLOB");

                b.Property<string>("Code")
                    .HasColumnType("TEXT");

                b.Property<string>("DateCreated")
                    .IsRequired()
                    .HasColumnType("TEXT");

                b.Property<string>("DateDeleted")
                    .HasColumnType("TEXT");

                // ExpirationPeriodInMonths is a nullable INTEGER, so a qualification type may have
                // no expiry period recorded.
                b.Property<int?>("ExpirationPeriodInMonths")
                    .HasColumnType("INTEGER");

                b.Property<bool>("IsDeleted")
                    .HasColumnType("INTEGER");

                b.Property<bool>("IsRequiredForAllElectronicIssue")
                    .HasColumnType("INTEGER");

                b.Property<string>("Name")
                    .HasColumnType("TEXT");

                b.HasKey("ID");

                b.ToTable("QualificationTypes");
              });

    // Links a Module to a scope made of a required DomainId and optional customer and facility
    // references. ModuleId is required.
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

    // Same scoping shape as ScopedModule, pointing at a required SensorSettings row. Sensors refer
    // to it through their optional ScopedSensorSettingsId.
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

    // Central device entity. Events, instrument move records and tag links point at it, and it
    // points at a customer, facility, scoped settings, sensor type and optionally an event
    // trigger.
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

                // DateDisabled is a required string, and it takes part in the unique index below,
                // so its text value decides which rows count as duplicates.
                b.Property<string>("DateDisabled")
                    .IsRequired()
                    .HasColumnType("TEXT");

                b.Property<byte[]>("DomainId")
                    .IsRequired()
                    .HasColumnType("BLOB");

                b.Property<byte[]>("EventTriggerID")
                    .HasColumnType("BLOB");

                b.Property<byte[]>("FacilityId")
                    .HasColumnType("BLOB");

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

                // The lower-case hexColor property is stored in a Color column with a declared
                // maximum length of 9. The column type is plain TEXT, so SQLite itself does not
                // reject longer strings; the limit is model metadata.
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

                // No two rows may share the same SensorTypeId, SerialNo and DateDisabled. Example:
                // two sensors of one type with serial A1 may coexist only if their DateDisabled
                // text differs. SerialNo is nullable, and SQLite treats NULLs in a unique index as
                // distinct, so rows with a NULL SerialNo never conflict with each other. The plain
                // SensorTypeId index above sits alongside this one.
                b.HasIndex("SensorTypeId", "SerialNo", "DateDisabled")
                    .IsUnique();

                b.ToTable("Sensors");
              });

    // A reader requires an access token and a zone, and has optional customer and facility
    // references. Zone exposes its readers through Zone.SensorReaders.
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

                // Tag values are unique, so inserting a second tag with the same text fails. Value
                // is nullable, and SQLite lets any number of rows hold NULL in a unique index.
                b.HasIndex("Value")
                    .IsUnique();

                b.ToTable("Tags");
              });

    // Besides customer and facility, a user points at up to four DoseLimit rows, one each through
    // the day, month, quarter and year columns. All four are optional.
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

                b.Property<byte[]>("DayDoseLimitId")
                    .HasColumnType("BLOB");

                // DoB is a nullable DateTime stored as TEXT by the SQLite provider.
                b.Property<DateTime?>("DoB")
                    .HasColumnType("TEXT");

                b.Property<byte[]>("DomainId")
                    .IsRequired()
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

                b.Property<byte[]>("MonthDoseLimitId")
                    .HasColumnType("BLOB");

                b.Property<int>("NotificationOption")
                    .HasColumnType("INTEGER");

                b.Property<string>("Pin")
                    .HasColumnType("TEXT");

                b.Property<byte[]>("QuarterDoseLimitId")
                    .HasColumnType("BLOB");

                b.Property<string>("UserNumber")
                    .HasColumnType("TEXT");

                b.Property<byte[]>("YearDoseLimitId")
                    .HasColumnType("BLOB");

                b.HasKey("ID");

                b.HasIndex("CustomerId");

                b.HasIndex("DayDoseLimitId");

                b.HasIndex("FacilityId");

                b.HasIndex("MonthDoseLimitId");

                b.HasIndex("QuarterDoseLimitId");

                b.HasIndex("YearDoseLimitId");

                b.ToTable("Users");
              });

    // Each qualification requires both a user and a QualificationType, and DateQualified is
    // required. User exposes these rows through User.Qualifications.
    modelBuilder.Entity("QualaNor.Core.DbModels.UserQualification", b =>
              {
                b.Property<byte[]>("ID")
                    .HasColumnType("BLOB");

                b.Property<string>("DateCreated")
                    .IsRequired()
                    .HasColumnType("TEXT");

                b.Property<string>("DateDeleted")
                    .HasColumnType("TEXT");

                b.Property<string>("DateQualified")
                    .IsRequired()
                    .HasColumnType("TEXT");

                b.Property<bool>("IsDeleted")
                    .HasColumnType("INTEGER");

                b.Property<byte[]>("TypeId")
                    .IsRequired()
                    .HasColumnType("BLOB");

                b.Property<byte[]>("UserId")
                    .IsRequired()
                    .HasColumnType("BLOB");

                b.HasKey("ID");

                b.HasIndex("TypeId");

                b.HasIndex("UserId");

                b.ToTable("UserQualifications");
              });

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

                // Zones are stored in issuereturn_Zones. Activities, batch move records,
                // issue/return records and sensor readers all point at zones.
                b.ToTable("issuereturn_Zones", (string)null);
              });

    // Module is declared in a namespace outside Core.DbModels but is part of the same context. It
    // is referenced by ScopedModule through a required ModuleId.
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

    // Root of the result hierarchy in SensorResults. EpdResult, RadEyeResult, RadFlashResult and
    // TldResult rows all live in this one table, which is why Up has to filter on
    // SensorResultType.
    modelBuilder.Entity("QualaNor.SensorTypes.SensorResult", b =>
              {
                b.Property<byte[]>("ID")
                    .HasColumnType("BLOB");

                // Declared as double?, matching the nullable column Up produces. Code reading this
                // property must handle null, for example on TldResult rows where Up replaced -1.
                b.Property<double?>("Hp07Dose")
                    .HasColumnType("REAL");

                // Hp10Dose stays a non-nullable double; this migration leaves it untouched.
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

                b.ToTable("SensorResults", (string)null);

                b.HasDiscriminator<string>("SensorResultType").HasValue("SensorResult");
              });

    // AmendedById and NewResultsId are required and OldResultsId is optional. This model
    // configures no relationship or index for any of these columns, so they are plain BLOB values.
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

    // Root of the settings hierarchy in SensorSettings. Adr1500Settings, EpdSettings,
    // RadEyeSettings and RadFlashSettings rows share the table, and GroupName is an optional text
    // column.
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

                // The DisplayName property is stored in a column named FullName, so raw SQL must
                // use FullName.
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

    // Adds Template and AuthenticationType to the shared Endpoints table. These columns hold
    // values only on rows whose EndpointType is "HttpEndpoint".
    modelBuilder.Entity("QualaNor.Core.DbModels.Endpoints.HttpEndpoint", b =>
              {
                b.HasBaseType("QualaNor.Core.DbModels.Abstract.Endpoint");

                b.Property<string>("Template")
                    .HasColumnType("TEXT");

                // The lower-case authenticationType property maps to the AuthenticationType column
                // as a nullable INTEGER.
                b.Property<int?>("authenticationType")
                    .HasColumnType("INTEGER")
                    .HasColumnName("AuthenticationType");

                b.HasDiscriminator().HasValue("HttpEndpoint");
              });

    modelBuilder.Entity("QualaNor.Core.DbModels.Endpoints.TcpEndpoint", b =>
              {
                b.HasBaseType("QualaNor.Core.DbModels.Abstract.Endpoint");

                b.Property<string>("EncryptionKey")
                    .HasColumnType("TEXT");

                // Port is a non-nullable int on TcpEndpoint. In a shared hierarchy table, EF Core
                // still creates such a column as nullable, because HttpEndpoint and base rows have
                // no port.
                b.Property<int>("Port")
                    .HasColumnType("INTEGER");

                // The lower-case encryptionType property maps to EncryptionType as a nullable
                // INTEGER, next to the EncryptionKey text column.
                b.Property<int?>("encryptionType")
                    .HasColumnType("INTEGER")
                    .HasColumnName("EncryptionType");

                b.HasDiscriminator().HasValue("TcpEndpoint");
              });

    modelBuilder.Entity("QualaNor.Core.DbModels.EventTriggers.AlarmFlagEventTriggerCriterion", b =>
              {
                b.HasBaseType("QualaNor.Core.DbModels.EventTriggers.EventTriggerCriterion");

                // AlarmValue is the only column this criterion adds to EventTriggerCriteria.
                b.Property<bool>("AlarmValue")
                    .HasColumnType("INTEGER");

                b.HasDiscriminator().HasValue("AlarmFlagEventTriggerCriterion");
              });

    modelBuilder.Entity("QualaNor.Core.DbModels.EventTriggers.SensorIdleEventTrigger", b =>
              {
                b.HasBaseType("QualaNor.Core.DbModels.Abstract.EventTrigger");

                // SensorIdleTimeout is a TimeSpan stored as TEXT, filled only on rows whose
                // discriminator is "SensorIdleEventTrigger".
                b.Property<TimeSpan>("SensorIdleTimeout")
                    .HasColumnType("TEXT");

                b.HasDiscriminator().HasValue("SensorIdleEventTrigger");
              });

    // Adds no columns; rows differ from the base only by their discriminator value. This is the
    // type that owns EventTriggerCriteria through the relationship configured further down.
    modelBuilder.Entity("QualaNor.Core.DbModels.EventTriggers.ThresholdEventTrigger", b =>
              {
                b.HasBaseType("QualaNor.Core.DbModels.Abstract.EventTrigger");

                b.HasDiscriminator().HasValue("ThresholdEventTrigger");
              });

    modelBuilder.Entity("QualaNor.Core.DbModels.EventTriggers.ThresholdEventTriggerCriterion", b =>
              {
                b.HasBaseType("QualaNor.Core.DbModels.EventTriggers.EventTriggerCriterion");

                // ComparisonType is a plain INTEGER and ThresholdValue a REAL. Both sit in
                // EventTriggerCriteria, so they never clash with same-named columns in the
                // move-criterion tables.
                b.Property<int>("ComparisonType")
                    .HasColumnType("INTEGER");

                b.Property<double>("ThresholdValue")
                    .HasColumnType("REAL");

                b.HasDiscriminator().HasValue("ThresholdEventTriggerCriterion");
              });

    // Adds no columns of its own; only the discriminator marks these batch criteria.
    modelBuilder.Entity("QualaNor.Core.DbModels.MoveOperationRules.BatchCriteria.SingleSensorTypeBatchMoveCriterion", b =>
              {
                b.HasBaseType("QualaNor.Core.DbModels.MoveOperationRules.BatchCriteria.Abstractions.BatchMoveCriterion");

                b.HasDiscriminator().HasValue("SingleSensorTypeBatchMoveCriterion");
              });

    // Also adds no columns. Batch criteria bind to this type through their MoveOperationRuleId.
    modelBuilder.Entity("QualaNor.Core.DbModels.MoveOperationRules.BatchMoveOperationRule", b =>
              {
                b.HasBaseType("QualaNor.Core.DbModels.Abstract.MoveOperationRule");

                b.HasDiscriminator().HasValue("BatchMoveOperationRule");
              });

    modelBuilder.Entity("QualaNor.Core.DbModels.MoveOperationRules.SensorCriteria.BooleanSensorMoveCriterion", b =>
              {
                b.HasBaseType("QualaNor.Core.DbModels.MoveOperationRules.SensorCriteria.Abstractions.SensorMoveCriterion");

                // ComparisonValue is a boolean stored as INTEGER in SensorMoveCriteria.
                b.Property<bool>("ComparisonValue")
                    .HasColumnType("INTEGER");

                b.HasDiscriminator().HasValue("BooleanSensorMoveCriterion");
              });

    modelBuilder.Entity("QualaNor.Core.DbModels.MoveOperationRules.SensorCriteria.RelativeDateTimeSensorMoveCriterion", b =>
              {
                b.HasBaseType("QualaNor.Core.DbModels.MoveOperationRules.SensorCriteria.Abstractions.SensorMoveCriterion");

                // This ComparisonType uses the plain ComparisonType column of SensorMoveCriteria.
                // Offset is a TimeSpan stored as TEXT.
                b.Property<int>("ComparisonType")
                    .HasColumnType("INTEGER");

                b.Property<TimeSpan>("Offset")
                    .HasColumnType("TEXT");

                b.HasDiscriminator().HasValue("RelativeDateTimeSensorMoveCriterion");
              });

    modelBuilder.Entity("QualaNor.Core.DbModels.MoveOperationRules.SensorCriteria.TagsSensorMoveCriterion", b =>
              {
                b.HasBaseType("QualaNor.Core.DbModels.MoveOperationRules.SensorCriteria.Abstractions.SensorMoveCriterion");

                // TagsSensorMoveCriterion's ComparisonType goes to its own
                // TagsSensorMoveCriterion_ComparisonType column, separate from the
                // RelativeDateTime criterion's ComparisonType column. A value written through one
                // type is never seen through the other, and raw SQL must use the prefixed name for
                // tag criteria.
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

    modelBuilder.Entity("QualaNor.Core.DbModels.MovePrompts.BooleanMovePrompt", b =>
              {
                // Adds no columns; boolean prompts differ from the base only by discriminator.
                b.HasBaseType("QualaNor.Core.DbModels.MovePrompts.Abstractions.MovePrompt");

                b.HasDiscriminator().HasValue("BooleanMovePrompt");
              });

    modelBuilder.Entity("QualaNor.Core.DbModels.MovePrompts.BooleanMovePromptValue", b =>
              {
                b.HasBaseType("QualaNor.Core.DbModels.MovePrompts.Abstractions.MovePromptValue");

                // Both BooleanMovePromptValue and TextMovePromptValue have a property named value,
                // but they map to separate BooleanValue and TextValue columns. The two types
                // therefore store their answers in different columns of MovePromptValues.
                b.Property<bool>("value")
                    .HasColumnType("INTEGER")
                    .HasColumnName("BooleanValue");

                b.HasDiscriminator().HasValue("BooleanMovePromptValue");
              });

    modelBuilder.Entity("QualaNor.Core.DbModels.MovePrompts.OptionMovePrompt", b =>
              {
                b.HasBaseType("QualaNor.Core.DbModels.MovePrompts.Abstractions.MovePrompt");

                // The lower-case optionsJson property is stored in an Options TEXT column, which
                // SQLite does not validate.
                b.Property<string>("optionsJson")
                    .HasColumnType("TEXT")
                    .HasColumnName("Options");

                b.HasDiscriminator().HasValue("OptionMovePrompt");
              });

    modelBuilder.Entity("QualaNor.Core.DbModels.MovePrompts.OptionMovePromptValue", b =>
              {
                b.HasBaseType("QualaNor.Core.DbModels.MovePrompts.Abstractions.MovePromptValue");

                // SelectedOption is plain TEXT on OptionMovePromptValue rows; the model imposes no
                // link to the prompt's Options column.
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

                // EmailAddress here lives in NotificationTargets and is unrelated to the
                // EmailAddress columns of Customer, Facility and User.
                b.Property<string>("EmailAddress")
                    .HasColumnType("TEXT");

                b.HasDiscriminator().HasValue("EmailTarget");
              });

    modelBuilder.Entity("QualaNor.Core.DbModels.NotificationTargets.GroupTarget", b =>
              {
                b.HasBaseType("QualaNor.Core.DbModels.Abstract.NotificationTarget");

                // UserGroupID is required, and its name is spelled with an upper-case ID. This
                // model configures no relationship or index for it, so it is a plain BLOB column.
                b.Property<byte[]>("UserGroupID")
                    .IsRequired()
                    .HasColumnType("BLOB");

                b.HasDiscriminator().HasValue("GroupTarget");
              });

    modelBuilder.Entity("QualaNor.Core.DbModels.NotificationTargets.PersonTarget", b =>
              {
                b.HasBaseType("QualaNor.Core.DbModels.Abstract.NotificationTarget");

                // UserId is required and indexed for PersonTarget rows. Its relationship to User,
                // configured further down, cascades on delete.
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

                // DashboardViewSettings and IssueReturnTeamViewSettings both map their
                // SelectedZoneId property to the one SelectedZoneId column, so the two types share
                // that storage. Both carry ValueGeneratedOnUpdateSometimes.
                b.Property<byte[]>("SelectedZoneId")
                    .ValueGeneratedOnUpdateSometimes()
                    .HasColumnType("BLOB")
                    .HasColumnName("SelectedZoneId");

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

                // Same shared SelectedZoneId column as on DashboardViewSettings, next to this
                // type's own display flags.
                b.Property<byte[]>("SelectedZoneId")
                    .ValueGeneratedOnUpdateSometimes()
                    .HasColumnType("BLOB")
                    .HasColumnName("SelectedZoneId");

                b.HasDiscriminator().HasValue("IssueReturnTeamViewSettings");
              });

    modelBuilder.Entity("QualaNor.Core.DbModels.ViewSettings.IssueReturnWizardViewSettings", b =>
              {
                b.HasBaseType("QualaNor.Core.DbModels.Abstract.ViewSetting");

                // SelectedReaderId is a plain optional BLOB column with no relationship configured
                // in this model.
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

                // SelectedMapId is stored as TEXT, unlike the BLOB identifiers used elsewhere.
                b.Property<string>("SelectedMapId")
                    .HasColumnType("TEXT");

                b.HasDiscriminator().HasValue("MapHomeViewSettings");
              });

    modelBuilder.Entity("QualaNor.SensorTypes.Adr1500.Adr1500Settings", b =>
              {
                b.HasBaseType("QualaNor.SensorTypes.SensorSettings");

                // Adds alarm level, alarm type, calibration factor and an RhCorrect flag to
                // SensorSettings; AlarmType is a plain INTEGER.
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

    // Adds device counters, dose totals, alarm thresholds and status fields to SensorResults. Most
    // count columns are nullable ints, while the status and version fields are non-nullable in the
    // model. The shared table still stores them as nullable columns because other result types
    // have no such values.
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

                // Hp07DoseAlarm and Hp07TotalDose are separate columns from the base Hp07Dose that
                // Up changes. This migration leaves them non-nullable in the model and untouched
                // in the data.
                b.Property<double>("Hp07DoseAlarm")
                    .HasColumnType("REAL");

                b.Property<double>("Hp07PeakRate")
                    .HasColumnType("REAL");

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

                // EpdResult's WearerId and WearerName go to EpdResult_WearerId and
                // EpdResult_WearerName. RadEyeResult uses the plain WearerId and WearerName
                // columns, so wearer data for the two device types sits in different columns.
                b.Property<string>("WearerId")
                    .HasColumnType("TEXT")
                    .HasColumnName("EpdResult_WearerId");

                b.Property<string>("WearerName")
                    .HasColumnType("TEXT")
                    .HasColumnName("EpdResult_WearerName");

                // alarmStatus, errorStatus and operatingStatus are lower-case properties mapped to
                // AlarmStatus, ErrorStatus and OperatingStatus INTEGER columns.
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

    modelBuilder.Entity("QualaNor.SensorTypes.Epd.EpdSettings", b =>
              {
                b.HasBaseType("QualaNor.SensorTypes.SensorSettings");

                b.Property<double>("Hp07Scalar")
                    .HasColumnType("REAL");

                // EpdSettings' Hp10 thresholds use EpdSettings_-prefixed columns, RadEyeSettings
                // uses RadEyeSettings_-prefixed ones, and RadFlashSettings uses the plain names.
                // The three settings types therefore never share a threshold column.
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

    modelBuilder.Entity("QualaNor.SensorTypes.RadEye.RadEyeResult", b =>
              {
                b.HasBaseType("QualaNor.SensorTypes.SensorResult");

                // Most RadEyeResult columns carry a RadEyeResult_ prefix, while RadFlashResult's
                // same-named properties use the plain column names. A query for, say,
                // BatteryLowAlarm across both types must read two columns.
                b.Property<bool>("BatteryLowAlarm")
                    .HasColumnType("INTEGER")
                    .HasColumnName("RadEyeResult_BatteryLowAlarm");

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

                b.Property<double>("Hp10DoseAlarmThreshold")
                    .HasColumnType("REAL")
                    .HasColumnName("RadEyeResult_Hp10DoseAlarmThreshold");

                b.Property<bool>("Hp10DoseRateAlarm1")
                    .HasColumnType("INTEGER")
                    .HasColumnName("RadEyeResult_Hp10DoseRateAlarm1");

                b.Property<bool>("Hp10DoseRateAlarm2")
                    .HasColumnType("INTEGER")
                    .HasColumnName("RadEyeResult_Hp10DoseRateAlarm2");

                b.Property<double>("Hp10DoseRateAlarmThreshold")
                    .HasColumnType("REAL")
                    .HasColumnName("RadEyeResult_Hp10DoseRateAlarmThreshold");

                b.Property<double>("Hp10DoseRateWarningThreshold")
                    .HasColumnType("REAL")
                    .HasColumnName("RadEyeResult_Hp10DoseRateWarningThreshold");

                b.Property<bool>("OverrangeAlarm")
                    .HasColumnType("INTEGER")
                    .HasColumnName("RadEyeResult_OverrangeAlarm");

                b.Property<bool>("UnitFaultAlarm")
                    .HasColumnType("INTEGER")
                    .HasColumnName("RadEyeResult_UnitFaultAlarm");

                // WearerId and WearerName use the unprefixed columns here; EpdResult's equivalents
                // are prefixed.
                b.Property<string>("WearerId")
                    .HasColumnType("TEXT");

                b.Property<string>("WearerName")
                    .HasColumnType("TEXT");

                b.HasDiscriminator().HasValue("RadEyeResult");
              });

    modelBuilder.Entity("QualaNor.SensorTypes.RadEye.RadEyeSettings", b =>
              {
                b.HasBaseType("QualaNor.SensorTypes.SensorSettings");

                // Prefixed with RadEyeSettings_ so these thresholds do not share columns with the
                // EpdSettings or RadFlashSettings thresholds.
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

    modelBuilder.Entity("QualaNor.SensorTypes.RadFlash.RadFlashResult", b =>
              {
                b.HasBaseType("QualaNor.SensorTypes.SensorResult");

                b.Property<int>("BatteryLevel")
                    .HasColumnType("INTEGER");

                b.Property<bool>("BatteryLowAlarm")
                    .HasColumnType("INTEGER");

                b.Property<string>("BluetoothVersion")
                    .HasColumnType("TEXT");

                // DaylightSaving is a byte and TimeZone an sbyte, both stored as INTEGER, so their
                // ranges are 0 to 255 and -128 to 127 in the model.
                b.Property<byte>("DaylightSaving")
                    .HasColumnType("INTEGER");

                // DeviceTime is a required string on RadFlashResult rows. Because the table is
                // shared, the column itself is nullable for rows of other result types.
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

                b.Property<double>("Hp10DoseAlarmThreshold")
                    .HasColumnType("REAL");

                b.Property<bool>("Hp10DoseRateAlarm1")
                    .HasColumnType("INTEGER");

                b.Property<bool>("Hp10DoseRateAlarm2")
                    .HasColumnType("INTEGER");

                b.Property<double>("Hp10DoseRateAlarmThreshold")
                    .HasColumnType("REAL");

                b.Property<double>("Hp10DoseRateWarningThreshold")
                    .HasColumnType("REAL");

                b.Property<bool>("OverrangeAlarm")
                    .HasColumnType("INTEGER");

                b.Property<sbyte>("TimeZone")
                    .HasColumnType("INTEGER");

                b.Property<bool>("UnitFaultAlarm")
                    .HasColumnType("INTEGER");

                b.HasDiscriminator().HasValue("RadFlashResult");
              });

    modelBuilder.Entity("QualaNor.SensorTypes.RadFlash.RadFlashSettings", b =>
              {
                b.HasBaseType("QualaNor.SensorTypes.SensorSettings");

                // These three thresholds use the plain column names, distinct from the prefixed
                // Epd and RadEye settings columns.
                b.Property<double>("Hp10DoseAlarmThreshold")
                    .HasColumnType("REAL");

                b.Property<double>("Hp10DoseRateAlarmThreshold")
                    .HasColumnType("REAL");

                b.Property<double>("Hp10DoseRateWarningThreshold")
                    .HasColumnType("REAL");

                b.HasDiscriminator().HasValue("RadFlashSettings");
              });

    // These are the rows the UPDATE in Up selects by the "TldResult" discriminator. They add four
    // nullable dose columns on top of the base Hp07Dose and Hp10Dose.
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

    // Relationship configuration starts here. Both join-table foreign keys are required and
    // Restrict, so an activity, prompt or qualification type that still appears in a join row
    // cannot be deleted until its pairs are removed.
    modelBuilder.Entity("ActivityIssueReturnPrompt", b =>
              {
                b.HasOne("QualaNor.Core.DbModels.Activity", null)
                    .WithMany()
                    .HasForeignKey("ActivitiesID")
                    .OnDelete(DeleteBehavior.Restrict)
                    .IsRequired();

                b.HasOne("QualaNor.Core.DbModels.IssueReturnPrompt", null)
                    .WithMany()
                    .HasForeignKey("IssueReturnPromptsID")
                    .OnDelete(DeleteBehavior.Restrict)
                    .IsRequired();
              });

    modelBuilder.Entity("ActivityQualificationType", b =>
              {
                b.HasOne("QualaNor.Core.DbModels.Activity", null)
                    .WithMany()
                    .HasForeignKey("ActivitiesID")
                    .OnDelete(DeleteBehavior.Restrict)
                    .IsRequired();

                b.HasOne("QualaNor.Core.DbModels.QualificationType", null)
                    .WithMany()
                    .HasForeignKey("RequiredQualificationTypesID")
                    .OnDelete(DeleteBehavior.Restrict)
                    .IsRequired();
              });

    // Restrict is used on almost every relationship in this model. Deleting a principal that
    // dependents still reference fails, instead of removing or nulling those dependents. The two
    // Cascade exceptions are MovePrompt to BatchMoveChecklist and PersonTarget to User.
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

                // Navigation marks Customer and Facility as navigations on Endpoint for the
                // relationships just defined. No inverse collection is named, since WithMany is
                // called without an argument.
                b.Navigation("Customer");

                b.Navigation("Facility");
              });

    modelBuilder.Entity("QualaNor.Core.DbModels.Abstract.EventTrigger", b =>
              {
                // Unlike Endpoint, these customer and facility relationships name inverse
                // collections, so a Customer or Facility can list its triggers through its
                // Triggers collection.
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

    modelBuilder.Entity("QualaNor.Core.DbModels.Abstract.NotificationTarget", b =>
              {
                b.HasOne("QualaNor.Core.DbModels.Customer", "Customer")
                    .WithMany()
                    .HasForeignKey("CustomerId")
                    .OnDelete(DeleteBehavior.Restrict);

                // A notification target must point at an existing trigger. The trigger lists its
                // targets through NotificationTargets, which is declared again in the navigation
                // pass at the end.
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

                b.HasOne("QualaNor.SensorTypes.SensorType", "SensorType")
                    .WithMany()
                    .HasForeignKey("SensorTypeId")
                    .OnDelete(DeleteBehavior.Restrict)
                    .IsRequired();

                // The zone link is optional, and Zone.Activities lists the activities that point
                // at a zone.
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
                // Thresholds require both an activity and a sensor type. Activity.Thresholds is
                // declared again in the final navigation pass.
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
                // Links tags to sensors from the join entity's side; Sensor.Tags and
                // Tag.EntityTags are the two inverse collections.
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
                // The principal is ThresholdEventTrigger, not the base EventTrigger. The foreign
                // key still references the shared EventTriggers table, so the database accepts any
                // trigger's ID. Only the EF Core model limits criteria to threshold triggers; rows
                // inserted by raw SQL are not held to that rule.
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
                // Move records require both their batch record and their sensor, and appear in
                // BatchMoveRecord.MoveRecords and Sensor.InstrumentMoveRecords.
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

                // The link to SensorResult is optional and has no inverse collection, so a result
                // cannot list the move records that cite it.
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

                // Two independent optional relationships to SensorResult, IssueResult and
                // ReturnResult, with no inverse collections. A result referenced by either column
                // cannot be deleted under Restrict.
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

    modelBuilder.Entity("QualaNor.Core.DbModels.MoveOperationRules.BatchCriteria.Abstractions.BatchMoveCriterion", b =>
              {
                // Batch criteria bind to BatchMoveOperationRule. As with event-trigger criteria,
                // the database foreign key covers the whole MoveOperationRules table, and only the
                // model ties the criteria to the batch rule type.
                b.HasOne("QualaNor.Core.DbModels.MoveOperationRules.BatchMoveOperationRule", "MoveOperationRule")
                    .WithMany("Criteria")
                    .HasForeignKey("MoveOperationRuleId")
                    .OnDelete(DeleteBehavior.Restrict)
                    .IsRequired();

                b.Navigation("MoveOperationRule");
              });

    modelBuilder.Entity("QualaNor.Core.DbModels.MoveOperationRules.SensorCriteria.Abstractions.SensorMoveCriterion", b =>
              {
                // Sensor criteria bind to SensorMoveOperationRule in the same way, and both rule
                // types name their collection Criteria.
                b.HasOne("QualaNor.Core.DbModels.MoveOperationRules.SensorMoveOperationRule", "MoveOperationRule")
                    .WithMany("Criteria")
                    .HasForeignKey("MoveOperationRuleId")
                    .OnDelete(DeleteBehavior.Restrict)
                    .IsRequired();

                b.Navigation("MoveOperationRule");
              });

    modelBuilder.Entity("QualaNor.Core.DbModels.MovePrompts.Abstractions.MovePrompt", b =>
              {
                // One of the two Cascade relationships in this model. Deleting a
                // BatchMoveChecklist through EF Core also deletes its prompts. Prompt values still
                // reference those prompts under Restrict, so such a delete fails while any value
                // points at one of the prompts.
                b.HasOne("QualaNor.Core.DbModels.BatchMoveChecklist", "BatchMoveChecklist")
                    .WithMany("AllPrompts")
                    .HasForeignKey("BatchMoveChecklistId")
                    .OnDelete(DeleteBehavior.Cascade)
                    .IsRequired();

                b.Navigation("BatchMoveChecklist");
              });

    modelBuilder.Entity("QualaNor.Core.DbModels.MovePrompts.Abstractions.MovePromptValue", b =>
              {
                // A prompt value can point at a batch record, an instrument move record, or both.
                // Both links are optional and expose PromptValues collections on their principals;
                // the link to the prompt itself is required.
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

                // ModuleId is required, so a scoped module row always names an existing Module.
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

    modelBuilder.Entity("QualaNor.Core.DbModels.Sensor", b =>
              {
                b.HasOne("QualaNor.Core.DbModels.Customer", "Customer")
                    .WithMany("Sensors")
                    .HasForeignKey("CustomerId")
                    .OnDelete(DeleteBehavior.Restrict);

                // The Sensor side of this relationship has no navigation, hence the null name.
                // Only EventTrigger.Sensors exposes it, through the EventTriggerID column with its
                // upper-case suffix.
                b.HasOne("QualaNor.Core.DbModels.Abstract.EventTrigger", null)
                    .WithMany("Sensors")
                    .HasForeignKey("EventTriggerID")
                    .OnDelete(DeleteBehavior.Restrict);

                b.HasOne("QualaNor.Core.DbModels.Facility", "Facility")
                    .WithMany("Sensors")
                    .HasForeignKey("FacilityId")
                    .OnDelete(DeleteBehavior.Restrict);

                // ScopedSensorSettings.Sensors lists the sensors that use a given scoped settings
                // row; the link is optional.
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
                // Both the access token and the zone are required for a reader; customer and
                // facility are optional.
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

                // Four separate optional relationships from User to DoseLimit, with no inverse
                // collections. Each has its own index column, and because each is Restrict, a
                // DoseLimit used by any user in any of the four roles cannot be deleted.
                b.HasOne("QualaNor.Core.DbModels.DoseLimit", "DayDoseLimit")
                    .WithMany()
                    .HasForeignKey("DayDoseLimitId")
                    .OnDelete(DeleteBehavior.Restrict);

                b.HasOne("QualaNor.Core.DbModels.Facility", "Facility")
                    .WithMany("Users")
                    .HasForeignKey("FacilityId")
                    .OnDelete(DeleteBehavior.Restrict);

                b.HasOne("QualaNor.Core.DbModels.DoseLimit", "MonthDoseLimit")
                    .WithMany()
                    .HasForeignKey("MonthDoseLimitId")
                    .OnDelete(DeleteBehavior.Restrict);

                b.HasOne("QualaNor.Core.DbModels.DoseLimit", "QuarterDoseLimit")
                    .WithMany()
                    .HasForeignKey("QuarterDoseLimitId")
                    .OnDelete(DeleteBehavior.Restrict);

                b.HasOne("QualaNor.Core.DbModels.DoseLimit", "YearDoseLimit")
                    .WithMany()
                    .HasForeignKey("YearDoseLimitId")
                    .OnDelete(DeleteBehavior.Restrict);

                b.Navigation("Customer");

                b.Navigation("DayDoseLimit");

                b.Navigation("Facility");

                b.Navigation("MonthDoseLimit");

                b.Navigation("QuarterDoseLimit");

                b.Navigation("YearDoseLimit");
              });

    modelBuilder.Entity("QualaNor.Core.DbModels.UserQualification", b =>
              {
                b.HasOne("QualaNor.Core.DbModels.QualificationType", "Type")
                    .WithMany()
                    .HasForeignKey("TypeId")
                    .OnDelete(DeleteBehavior.Restrict)
                    .IsRequired();

                // Qualifications require both a type and a user, and User.Qualifications lists
                // them.
                b.HasOne("QualaNor.Core.DbModels.User", "User")
                    .WithMany("Qualifications")
                    .HasForeignKey("UserId")
                    .OnDelete(DeleteBehavior.Restrict)
                    .IsRequired();

                b.Navigation("Type");

                b.Navigation("User");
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
                // The second Cascade relationship in this model. Deleting a User through EF Core
                // also deletes PersonTarget rows that point at it, whereas the other user
                // references above stay Restrict.
                b.HasOne("QualaNor.Core.DbModels.User", "User")
                    .WithMany()
                    .HasForeignKey("UserId")
                    .OnDelete(DeleteBehavior.Cascade)
                    .IsRequired();

                b.Navigation("User");
              });

    // The remaining blocks reopen entities only to declare collection navigations. Each collection
    // belongs to a relationship already configured earlier from the dependent side, and the
    // builder needs that relationship to exist before Navigation can find it. That is why these
    // blocks come last.
    modelBuilder.Entity("QualaNor.Core.DbModels.Abstract.EventTrigger", b =>
              {
                b.Navigation("Events");

                b.Navigation("NotificationTargets");

                b.Navigation("Sensors");
              });

    // Records and Thresholds are the collections filled by IssueReturnRecord.ActivityId and
    // ActivityThreshold.ActivityId.
    modelBuilder.Entity("QualaNor.Core.DbModels.Activity", b =>
              {
                b.Navigation("Records");

                b.Navigation("Thresholds");
              });

    modelBuilder.Entity("QualaNor.Core.DbModels.BatchMoveChecklist", b =>
              {
                b.Navigation("AllPrompts");
              });

    // MoveRecords and PromptValues correspond to the BatchMoveRecordId columns on
    // InstrumentMoveRecord and MovePromptValue.
    modelBuilder.Entity("QualaNor.Core.DbModels.BatchMoveRecord", b =>
              {
                b.Navigation("MoveRecords");

                b.Navigation("PromptValues");
              });

    // A customer reaches five collections here. Its Endpoints, AccessTokens and other
    // customer-scoped rows have no inverse collection.
    modelBuilder.Entity("QualaNor.Core.DbModels.Customer", b =>
              {
                b.Navigation("Events");

                b.Navigation("Facilities");

                b.Navigation("Sensors");

                b.Navigation("Triggers");

                b.Navigation("Users");
              });

    // The same four collections as on Customer, excluding Facilities, reached through each
    // dependent's FacilityId.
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

    // Events, InstrumentMoveRecords and Tags match the SensorId columns on Event,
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

                b.Navigation("Qualifications");
              });

    modelBuilder.Entity("QualaNor.Core.DbModels.Zone", b =>
              {
                // Activities and SensorReaders are the zone collections. Batch move records and
                // issue/return records point at zones without an inverse collection.
                b.Navigation("Activities");

                b.Navigation("SensorReaders");
              });

    // EventTriggerCriteria is declared on the derived ThresholdEventTrigger, matching the
    // relationship bound to that type.
    modelBuilder.Entity("QualaNor.Core.DbModels.EventTriggers.ThresholdEventTrigger", b =>
              {
                b.Navigation("EventTriggerCriteria");
              });

    modelBuilder.Entity("QualaNor.Core.DbModels.MoveOperationRules.BatchMoveOperationRule", b =>
              {
                // Criteria on BatchMoveOperationRule holds rows from BatchMoveCriteria.
                b.Navigation("Criteria");
              });

    modelBuilder.Entity("QualaNor.Core.DbModels.MoveOperationRules.SensorMoveOperationRule", b =>
              {
                // Criteria on SensorMoveOperationRule holds rows from SensorMoveCriteria, separate
                // from the batch rule's collection of the same name.
                b.Navigation("Criteria");
              });
#pragma warning restore 612, 618
  }
}
