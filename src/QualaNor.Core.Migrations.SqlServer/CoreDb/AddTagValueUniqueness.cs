/*
 * Adds a unique index on the Value column of the Tags table, and carries the model that matches
 * the schema once that index exists. Up first retypes Tags.Value on every provider except SQLite,
 * then creates IX_Tags_Value, so the index is built on the column in its final type. Down runs the
 * same two steps in reverse order. BuildTargetModel describes every entity, column, index,
 * discriminator and relationship of CoreDbContext as of this migration. It first declares each
 * entity's shape, then wires the foreign keys between them in a second pass that starts with the
 * Endpoint relationships.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore.Infrastructure;
using System;
using QualaNor.Core.Database;

namespace QualaNor.Core.Migrations.SqlServer.CoreDb
{
    /// <summary>
    /// Binds the migration to CoreDbContext, so EF Core tooling only lists and applies it for that
    /// context. The identifier in the Migration attribute below is the name written to the
    /// migrations history table when Up completes. EF Core orders migrations by sorting these
    /// identifiers, so the identifier must stay unchanged once the migration has run against any
    /// database.
    /// </summary>
    [DbContext(typeof(CoreDbContext))]
    [Migration("20210504104032_AddTagValueUniqueness")]
    public class AddTagValueUniqueness : Migration
    {
        /// <summary>
        /// Runs when the database moves forward to this migration. The two steps must stay in this
        /// order. On SQL Server an nvarchar(max) column cannot be an index key, and a column's type
        /// generally cannot be altered while an index depends on it, so the column is retyped first
        /// and indexed afterwards. If Tags already holds two rows with the same non-null Value,
        /// CreateIndex fails until the duplicates are removed.
        /// </summary>
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Change db type to nvarchar since SQLite doesn't support setting type without specifying length
            // No need to set lengths, leave as infer
            if (migrationBuilder.ActiveProvider != "Microsoft.EntityFrameworkCore.Sqlite")
            {
                // Neither a column type nor a maximum length is passed, so the provider chooses
                // the store type from the model, in which Value is now indexed. Nullability is
                // true before and after, so only the type can change. The test above is an exact,
                // case-sensitive string comparison: only the SQLite provider name skips this step,
                // and any other name runs it.
                migrationBuilder.AlterColumn<string>(
                    name: "Value",
                    table: "Tags",
                    nullable: true,
                    oldClrType: typeof(string),
                    oldNullable: true);
            }

            // Creates the unique index that the model below declares as
            // HasIndex("Value").IsUnique(). After this step the database rejects any insert or
            // update that gives a tag a Value another row already holds. This applies even when
            // that other row has IsDeleted set, since the index carries no filter on it. On SQLite
            // several rows may still hold NULL, because SQLite treats NULLs as distinct in unique
            // indexes.
            migrationBuilder.CreateIndex(
                name: "IX_Tags_Value",
                table: "Tags",
                column: "Value",
                unique: true);
        }

        /// <summary>
        /// Reverses Up when the database is rolled back past this migration. The index is dropped
        /// first because SQL Server generally refuses to alter a column that an index still depends
        /// on. Swapping the two steps would make AlterColumn fail while IX_Tags_Value exists.
        /// </summary>
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Dropping the index lifts the uniqueness rule, so after a rollback duplicate tag
            // values can be stored again.
            migrationBuilder.DropIndex(
                name: "IX_Tags_Value",
                table: "Tags");

            // Change db type to nvarchar since SQLite doesn't support setting type without specifying length
            // No need to set lengths, leave as infer
            if (migrationBuilder.ActiveProvider != "Microsoft.EntityFrameworkCore.Sqlite")
            {
                // The arguments match the AlterColumn call in Up exactly, again with no type or
                // length, so the provider again infers the store type. SQLite skips the call here
                // under the same exact-name test.
                migrationBuilder.AlterColumn<string>(
                    name: "Value",
                    table: "Tags",
                    nullable: true,
                    oldClrType: typeof(string),
                    oldNullable: true);
            }
        }

        /// <summary>
        /// Describes the whole CoreDbContext model as it stands once this migration has been
        /// applied; EF Core builds the migration's TargetModel from it. Entities are named by
        /// string rather than by CLR type. Changing a call here only changes what EF Core believes
        /// the schema to be at this point, not the database itself.
        /// </summary>
        protected override void BuildTargetModel(ModelBuilder modelBuilder)
        {
            // Records, as a model annotation, the EF Core product version this model description
            // was written with.
            modelBuilder
                .HasAnnotation("ProductVersion", "2.2.6-servicing-10079");

            // Endpoint is the root of a table-per-hierarchy mapping: HttpEndpoint and TcpEndpoint,
            // declared further down with HasBaseType, store their rows in the same Endpoints
            // table. The EndpointType column is required because every row needs a discriminator
            // value that tells EF Core which type to materialize.
            modelBuilder.Entity("QualaNor.Core.DbModels.Abstract.Endpoint", b =>
                {
                    // ValueGeneratedOnAdd marks the Guid key as generated when a row is inserted.
                    // Every root entity in this model declares its ID key the same way, and
                    // subtypes inherit it.
                    b.Property<Guid>("ID")
                        .ValueGeneratedOnAdd();

                    // CustomerId and FacilityId are nullable while DomainId is a required Guid, a
                    // pairing that recurs across most scoped entities here. The Customer and
                    // Facility relationships are wired in the second pass. DomainId has no
                    // relationship anywhere in this model, so it is a plain column without a
                    // foreign key.
                    b.Property<Guid?>("CustomerId");

                    // The required DateCreated, the nullable DateDeleted and the IsDeleted flag
                    // form a trio that appears on most entities in this model.
                    b.Property<DateTimeOffset>("DateCreated");

                    b.Property<DateTimeOffset?>("DateDeleted");

                    b.Property<Guid>("DomainId");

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

                    // These indexes back the foreign keys added for CustomerId and FacilityId
                    // further down. In this model every foreign key column used by a relationship
                    // carries such an index.
                    b.HasIndex("CustomerId");

                    b.HasIndex("FacilityId");

                    b.ToTable("Endpoints");

                    // Rows of the base type itself get the discriminator value Endpoint, and each
                    // subtype registers its own value with HasDiscriminator().HasValue(...).
                    // Renaming any of these values leaves existing rows holding the old string,
                    // which EF Core then no longer maps to a type.
                    b.HasDiscriminator<string>("EndpointType").HasValue("Endpoint");
                });

            // EventTrigger is another table-per-hierarchy root: SensorIdleEventTrigger and
            // ThresholdEventTrigger share the EventTriggers table and are told apart by
            // EventTriggerType. SensorTypeId is a required Guid, so every trigger belongs to
            // exactly one sensor type through the relationship declared later.
            modelBuilder.Entity("QualaNor.Core.DbModels.Abstract.EventTrigger", b =>
                {
                    b.Property<Guid>("ID")
                        .ValueGeneratedOnAdd();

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

                    b.Property<Guid>("SensorTypeId");

                    b.HasKey("ID");

                    b.HasIndex("CustomerId");

                    b.HasIndex("FacilityId");

                    b.HasIndex("SensorTypeId");

                    b.ToTable("EventTriggers");

                    b.HasDiscriminator<string>("EventTriggerType").HasValue("EventTrigger");
                });

            // Root of the move-rule hierarchy: BatchMoveOperationRule and SensorMoveOperationRule
            // share the MoveOperationRules table, split by MoveOperationRuleType. Unlike most
            // roots here, it has no Domain, Customer or Facility columns. Its SensorTypeId is
            // nullable, so a rule row may exist without a sensor type.
            modelBuilder.Entity("QualaNor.Core.DbModels.Abstract.MoveOperationRule", b =>
                {
                    b.Property<Guid>("ID")
                        .ValueGeneratedOnAdd();

                    b.Property<DateTimeOffset>("DateCreated");

                    b.Property<DateTimeOffset?>("DateDeleted");

                    b.Property<bool>("IsCompulsory");

                    b.Property<bool>("IsDeleted");

                    b.Property<string>("MoveOperationRuleType")
                        .IsRequired();

                    b.Property<int>("MoveType");

                    b.Property<string>("Name");

                    b.Property<Guid?>("SensorTypeId");

                    b.HasKey("ID");

                    b.HasIndex("SensorTypeId");

                    b.ToTable("MoveOperationRules");

                    b.HasDiscriminator<string>("MoveOperationRuleType").HasValue("MoveOperationRule");
                });

            // NotificationTargets holds four subtypes, EmailTarget, GroupTarget, PersonTarget and
            // SmsTarget, in one table keyed by NotificationTargetType. EventTriggerId is required,
            // so every target row must point at an existing trigger, which lists its targets in
            // its NotificationTargets collection.
            modelBuilder.Entity("QualaNor.Core.DbModels.Abstract.NotificationTarget", b =>
                {
                    b.Property<Guid>("ID")
                        .ValueGeneratedOnAdd();

                    b.Property<Guid?>("CustomerId");

                    b.Property<DateTimeOffset>("DateCreated");

                    b.Property<DateTimeOffset?>("DateDeleted");

                    b.Property<Guid>("DomainId");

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

            // ViewSetting is the root for four view-setting subtypes stored in ViewSettings.
            // TokenId and UserId are both nullable, so the schema allows a row tied to an access
            // token, to a user, to both or to neither.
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

            // Only CustomerId and FacilityId are indexed on AccessTokens; Token, URL and the other
            // string columns have no index or uniqueness rule in this model. Several other
            // entities point at this table, so it acts as a principal as well as a scoped
            // dependent.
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

            // Activity maps to issuereturn_Activities, so the table name does not follow the class
            // name, and ToTable must keep that string for the mapping to find existing data.
            // SensorTypeId is required and ZoneId optional; the zone relationship later lists
            // activities through Zone.Activities.
            modelBuilder.Entity("QualaNor.Core.DbModels.Activity", b =>
                {
                    b.Property<Guid>("ID")
                        .ValueGeneratedOnAdd();

                    b.Property<string>("ActivityCode");

                    b.Property<Guid?>("CustomerId");

                    b.Property<DateTimeOffset>("DateCreated");

                    b.Property<DateTimeOffset?>("DateDeleted");

                    b.Property<Guid>("DomainId");

                    b.Property<int>("DoseProfileConfiguration");

                    // StartDate and EndDate are both nullable, and the model places no rule on how
                    // the two relate.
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

            // A threshold belongs to an activity through the required ActivityId and to a sensor
            // type through the required SensorTypeId. Like the criterion tables further down, it
            // has no DateCreated, DateDeleted or IsDeleted columns.
            modelBuilder.Entity("QualaNor.Core.DbModels.ActivityThreshold", b =>
                {
                    b.Property<Guid>("ID")
                        .ValueGeneratedOnAdd();

                    b.Property<Guid>("ActivityId");

                    b.Property<string>("Name");

                    b.Property<string>("PropertyName");

                    b.Property<Guid>("SensorTypeId");

                    // The property is named thresholdValueJson but stored in a column called
                    // ThresholdValue. HasColumnName keeps the two apart, so renaming the property
                    // without keeping this call would make EF Core expect a different column.
                    b.Property<string>("thresholdValueJson")
                        .HasColumnName("ThresholdValue");

                    b.HasKey("ID");

                    b.HasIndex("ActivityId");

                    b.HasIndex("SensorTypeId");

                    b.ToTable("issuereturn_ActivityThresholds");
                });

            // Addresses has no foreign keys of its own. Customer and Facility each point at it
            // through a nullable AddressId with WithMany, so one address row may be shared by
            // several customers or facilities.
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

                    // The lower-case property street is stored in the Street column, the same
                    // property-versus-column split the other HasColumnName calls in this model
                    // use.
                    b.Property<string>("street")
                        .HasColumnName("Street");

                    b.HasKey("ID");

                    b.ToTable("Addresses");
                });

            // A checklist belongs to one required sensor type and owns its prompts. The MovePrompt
            // relationship near the end is one of only two cascades in this model, so deleting a
            // checklist tries to remove its MovePrompts rows too. IsActive has no uniqueness rule,
            // so the schema allows several active checklists for the same sensor type and
            // MoveType.
            modelBuilder.Entity("QualaNor.Core.DbModels.BatchMoveChecklist", b =>
                {
                    b.Property<Guid>("ID")
                        .ValueGeneratedOnAdd();

                    b.Property<DateTimeOffset>("DateCreated");

                    b.Property<DateTimeOffset?>("DateDeleted");

                    b.Property<bool>("IsActive");

                    b.Property<bool>("IsDeleted");

                    b.Property<int>("MoveType");

                    b.Property<string>("Name");

                    b.Property<Guid>("SensorTypeId");

                    b.HasKey("ID");

                    b.HasIndex("SensorTypeId");

                    b.ToTable("BatchMoveChecklists");
                });

            // A batch move record ties a BatchNo and a Timestamp to a required zone. Its
            // per-instrument rows live in MoveRecords and its prompt answers in MovePromptValues.
            // The relationships wired later link both back through the MoveRecords and
            // PromptValues collections.
            modelBuilder.Entity("QualaNor.Core.DbModels.BatchMoveRecord", b =>
                {
                    b.Property<Guid>("ID")
                        .ValueGeneratedOnAdd();

                    b.Property<string>("BatchNo");

                    b.Property<DateTimeOffset>("DateCreated");

                    b.Property<DateTimeOffset?>("DateDeleted");

                    b.Property<bool>("IsDeleted");

                    b.Property<int>("MoveType");

                    b.Property<DateTimeOffset>("Timestamp");

                    b.Property<Guid>("ZoneId");

                    b.HasKey("ID");

                    b.HasIndex("ZoneId");

                    b.ToTable("BatchMoveRecords");
                });

            // Customer is the principal for many scoped entities. Its Triggers, Events,
            // Facilities, Sensors and Users collections are named in the relationship pass, while
            // most other entities point at it without an inverse collection. Every relationship to
            // Customer uses Restrict, so a customer cannot be deleted while any row still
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

            // Link table between tags and tagged rows. TagId is required and SensorId optional;
            // the relationships later expose the links as Tag.EntityTags and Sensor.Tags. No
            // uniqueness is declared on the pair, so the schema allows the same tag to be linked
            // to the same sensor more than once.
            modelBuilder.Entity("QualaNor.Core.DbModels.DbEntityTag", b =>
                {
                    b.Property<Guid>("ID")
                        .ValueGeneratedOnAdd();

                    b.Property<DateTimeOffset>("DateCreated");

                    b.Property<DateTimeOffset?>("DateDeleted");

                    b.Property<bool>("IsDeleted");

                    b.Property<Guid?>("SensorId");

                    b.Property<Guid>("TagId");

                    b.HasKey("ID");

                    b.HasIndex("SensorId");

                    b.HasIndex("TagId");

                    b.ToTable("DbEntityTags");
                });

            // DisplaySettings can be scoped by customer, by facility or by access token, each
            // through a nullable foreign key with Restrict delete behavior. The many bool columns
            // are non-nullable, so every row stores an explicit true or false for each option.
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

                    b.Property<string>("ExposureRateUnit");

                    b.Property<Guid?>("FacilityId");

                    b.Property<bool>("IsAnonymousIssueEnabled");

                    b.Property<bool>("IsClientUserCreationEnabled");

                    b.Property<bool>("IsDeleted");

                    b.Property<bool>("IsDemoModeEnabled");

                    b.Property<bool>("IsEpdBeepEnabled");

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

                    b.Property<string>("SupervisorPin");

                    b.Property<TimeSpan?>("TelemetryTimeout");

                    b.Property<string>("TemperatureUnit");

                    b.Property<Guid?>("TokenId");

                    // displayPropertiesJson is stored in the DisplayProperties column, and no
                    // maximum length is set for it.
                    b.Property<string>("displayPropertiesJson")
                        .HasColumnName("DisplayProperties");

                    b.HasKey("ID");

                    b.HasIndex("CustomerId");

                    b.HasIndex("FacilityId");

                    b.HasIndex("TokenId");

                    b.ToTable("DisplaySettings");
                });

            // DoseLimits has no foreign keys of its own; users reference a limit through the
            // optional User.DoseLimitId. Both limit values are nullable doubles, so a row may
            // leave either dose unset. IsDefault carries no uniqueness rule, so the schema allows
            // more than one default row.
            modelBuilder.Entity("QualaNor.Core.DbModels.DoseLimit", b =>
                {
                    b.Property<Guid>("ID")
                        .ValueGeneratedOnAdd();

                    b.Property<DateTimeOffset>("DateCreated");

                    b.Property<DateTimeOffset?>("DateDeleted");

                    b.Property<double?>("Hp07DoseLimit");

                    b.Property<double?>("Hp10DoseLimit");

                    b.Property<bool>("IsDefault");

                    b.Property<bool>("IsDeleted");

                    b.Property<string>("Name");

                    b.HasKey("ID");

                    b.ToTable("DoseLimits");
                });

            // An event can point at a customer, a facility, a sensor and a trigger, all optional,
            // and each of those principals lists the event in its Events collection. Timestamp and
            // DateCreated are separate required columns, and DateClosed is nullable alongside the
            // IsOpen flag.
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

                    b.Property<bool>("IsOpen");

                    b.Property<string>("Name");

                    b.Property<int>("Priority");

                    b.Property<Guid?>("SensorId");

                    b.Property<DateTimeOffset>("Timestamp");

                    b.Property<Guid?>("TriggerId");

                    // latitude and longitude are lower-case nullable double properties mapped to
                    // the Latitude and Longitude columns; Sensor and Zone repeat the same pair.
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

            // Criteria form their own hierarchy in EventTriggerCriteria, split by
            // EventTriggerCriterionType into AlarmFlagEventTriggerCriterion and
            // ThresholdEventTriggerCriterion. The required EventTriggerId is related later to
            // ThresholdEventTrigger rather than to the EventTrigger root, so in this model only
            // threshold triggers own criteria.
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

            // A facility optionally belongs to a customer and appears in Customer.Facilities. It
            // is itself the principal for the Triggers, Events, Sensors and Users collections
            // wired in the relationship pass.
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

            // InstrumentMoveRecord is stored in the MoveRecords table, so the class and table
            // names differ. Each row needs a batch record and a sensor. SensorResultId and
            // SensorResultDateUpdated are both nullable, and the schema does not require them to
            // be set together.
            modelBuilder.Entity("QualaNor.Core.DbModels.InstrumentMoveRecord", b =>
                {
                    b.Property<Guid>("ID")
                        .ValueGeneratedOnAdd();

                    b.Property<Guid>("BatchMoveRecordId");

                    b.Property<DateTimeOffset>("DateCreated");

                    b.Property<DateTimeOffset?>("DateDeleted");

                    b.Property<bool>("IsDeleted");

                    b.Property<Guid>("SensorId");

                    b.Property<DateTimeOffset?>("SensorResultDateUpdated");

                    b.Property<Guid?>("SensorResultId");

                    b.HasKey("ID");

                    b.HasIndex("BatchMoveRecordId");

                    b.HasIndex("SensorId");

                    b.HasIndex("SensorResultId");

                    b.ToTable("MoveRecords");
                });

            // Issue and return records live in issuereturn_Records. SensorId is the only required
            // foreign key; the activity, customer, facility, user, zone and both result links are
            // nullable. DateIssued is required while DateReturned may be null.
            modelBuilder.Entity("QualaNor.Core.DbModels.IssueReturnRecord", b =>
                {
                    b.Property<Guid>("ID")
                        .ValueGeneratedOnAdd();

                    b.Property<Guid?>("ActivityId");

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

            // Root of the batch-criterion hierarchy in BatchMoveCriteria, and
            // SingleSensorTypeBatchMoveCriterion is its only subtype in this model.
            // MoveOperationRuleId is required and is related later to BatchMoveOperationRule, so
            // batch criteria hang off batch rules only.
            modelBuilder.Entity("QualaNor.Core.DbModels.MoveOperationRules.BatchCriteria.Abstractions.BatchMoveCriterion", b =>
                {
                    b.Property<Guid>("ID")
                        .ValueGeneratedOnAdd();

                    b.Property<string>("BatchMoveCriterionType")
                        .IsRequired();

                    b.Property<Guid>("MoveOperationRuleId");

                    b.HasKey("ID");

                    b.HasIndex("MoveOperationRuleId");

                    b.ToTable("BatchMoveCriteria");

                    b.HasDiscriminator<string>("BatchMoveCriterionType").HasValue("BatchMoveCriterion");
                });

            // Root of the sensor-criterion hierarchy in SensorMoveCriteria, with
            // BooleanSensorMoveCriterion and RelativeDateTimeSensorMoveCriterion as subtypes.
            // PropertyName is stored on the root, and MoveOperationRuleId is related to
            // SensorMoveOperationRule, mirroring the batch side.
            modelBuilder.Entity("QualaNor.Core.DbModels.MoveOperationRules.SensorCriteria.Abstractions.SensorMoveCriterion", b =>
                {
                    b.Property<Guid>("ID")
                        .ValueGeneratedOnAdd();

                    b.Property<Guid>("MoveOperationRuleId");

                    b.Property<string>("PropertyName");

                    b.Property<string>("SensorMoveCriterionType")
                        .IsRequired();

                    b.HasKey("ID");

                    b.HasIndex("MoveOperationRuleId");

                    b.ToTable("SensorMoveCriteria");

                    b.HasDiscriminator<string>("SensorMoveCriterionType").HasValue("SensorMoveCriterion");
                });

            // Prompts form a hierarchy in MovePrompts with Boolean, Option and Text subtypes, and
            // every prompt needs a checklist. IsRequired and IsPerInstrument are plain flags; the
            // schema does not tie them to which record an answer is linked to.
            modelBuilder.Entity("QualaNor.Core.DbModels.MovePrompts.Abstractions.MovePrompt", b =>
                {
                    b.Property<Guid>("ID")
                        .ValueGeneratedOnAdd();

                    b.Property<Guid>("BatchMoveChecklistId");

                    b.Property<DateTimeOffset>("DateCreated");

                    b.Property<DateTimeOffset?>("DateDeleted");

                    b.Property<string>("Description");

                    b.Property<bool>("IsDeleted");

                    b.Property<bool>("IsPerInstrument");

                    b.Property<bool>("IsRequired");

                    b.Property<string>("MovePromptType")
                        .IsRequired();

                    b.Property<string>("Name");

                    b.HasKey("ID");

                    b.HasIndex("BatchMoveChecklistId");

                    b.ToTable("MovePrompts");

                    b.HasDiscriminator<string>("MovePromptType").HasValue("MovePrompt");
                });

            // Answers to prompts are stored in MovePromptValues, with one subtype per prompt kind.
            // MovePromptId is required, while BatchMoveRecordId and MoveRecordId are both
            // nullable. The schema therefore allows an answer tied to a batch record, to an
            // instrument move record, to both or to neither.
            modelBuilder.Entity("QualaNor.Core.DbModels.MovePrompts.Abstractions.MovePromptValue", b =>
                {
                    b.Property<Guid>("ID")
                        .ValueGeneratedOnAdd();

                    b.Property<Guid?>("BatchMoveRecordId");

                    b.Property<DateTimeOffset>("DateCreated");

                    b.Property<DateTimeOffset?>("DateDeleted");

                    b.Property<bool>("IsDeleted");

                    b.Property<Guid>("MovePromptId");

                    b.Property<string>("MovePromptValueType")
                        .IsRequired();

                    b.Property<Guid?>("MoveRecordId");

                    b.HasKey("ID");

                    b.HasIndex("BatchMoveRecordId");

                    b.HasIndex("MovePromptId");

                    b.HasIndex("MoveRecordId");

                    b.ToTable("MovePromptValues");

                    b.HasDiscriminator<string>("MovePromptValueType").HasValue("MovePromptValue");
                });

            // Connects a required Module to a domain and, optionally, to a customer or facility.
            // ScopedSensorSettings below follows the same pattern for a SensorSettings row.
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

            // Sensors point at a scoped settings row through the nullable
            // Sensor.ScopedSensorSettingsId, which appears here as the Sensors collection.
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

            // Sensor references a required sensor type and an optional customer, facility, scoped
            // settings row and event trigger. CalibrationDueDate and LastCalibratedDate use
            // DateTime rather than the DateTimeOffset used by the audit columns.
            modelBuilder.Entity("QualaNor.Core.DbModels.Sensor", b =>
                {
                    b.Property<Guid>("ID")
                        .ValueGeneratedOnAdd();

                    b.Property<DateTime?>("CalibrationDueDate");

                    b.Property<Guid?>("CustomerId");

                    b.Property<DateTimeOffset>("DateCreated");

                    b.Property<DateTimeOffset?>("DateDeleted");

                    // DateDisabled is a non-nullable DateTimeOffset, and it is part of the unique
                    // index below, so its value takes part in deciding whether two sensors
                    // collide.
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

                    // hexColor is stored in the Color column and is the only property in this
                    // model with a maximum length, nine characters.
                    b.Property<string>("hexColor")
                        .HasColumnName("Color")
                        .HasMaxLength(9);

                    b.Property<double?>("latitude")
                        .HasColumnName("Latitude");

                    b.Property<double?>("longitude")
                        .HasColumnName("Longitude");

                    b.HasKey("ID");

                    b.HasIndex("CustomerId");

                    // The column keeps its EventTriggerID spelling. It is indexed, but the
                    // relationship that uses it later has no navigation on the Sensor side.
                    b.HasIndex("EventTriggerID");

                    b.HasIndex("FacilityId");

                    b.HasIndex("ScopedSensorSettingsId");

                    b.HasIndex("SensorTypeId");

                    // Sensors must be unique per combination of sensor type, serial number and
                    // disable date. Two rows of the same type with SerialNo A1 and the same
                    // DateDisabled are rejected. A second A1 row of that type with a different
                    // DateDisabled is accepted. Because DateDisabled is never null, every row
                    // takes part in this check.
                    b.HasIndex("SensorTypeId", "SerialNo", "DateDisabled")
                        .IsUnique();

                    b.ToTable("Sensors");
                });

            // A reader requires an access token and a zone, and Zone.SensorReaders lists readers
            // per zone. The token relationship has no inverse collection, and no uniqueness is
            // declared on AccessTokenId, so the schema lets several readers share one token.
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

            // Value is a nullable string with no declared maximum length.
            modelBuilder.Entity("QualaNor.Core.DbModels.Tag", b =>
                {
                    b.Property<Guid>("ID")
                        .ValueGeneratedOnAdd();

                    b.Property<DateTimeOffset>("DateCreated");

                    b.Property<DateTimeOffset?>("DateDeleted");

                    b.Property<bool>("IsDeleted");

                    b.Property<string>("Value");

                    b.HasKey("ID");

                    // Mirrors the index that Up creates, so the model EF Core holds for this
                    // migration agrees with the schema the migration produces.
                    b.HasIndex("Value")
                        .IsUnique();

                    b.ToTable("Tags");
                });

            // A user can be scoped by customer and facility, both of which list it in their Users
            // collections, and optionally points at a DoseLimit. Deleting a user cascades to
            // PersonTarget rows, while view settings and issue-return records that still reference
            // the user block the delete through Restrict.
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

                    b.Property<Guid?>("DoseLimitId");

                    b.Property<string>("EmailAddress");

                    b.Property<Guid?>("FacilityId");

                    b.Property<string>("FirstName");

                    b.Property<int>("Gender");

                    b.Property<bool>("IsDeleted");

                    b.Property<bool>("IsEnabled");

                    b.Property<string>("LastName");

                    b.Property<int>("NotificationOption");

                    b.Property<string>("Pin");

                    b.Property<string>("UserNumber");

                    b.HasKey("ID");

                    b.HasIndex("CustomerId");

                    b.HasIndex("DoseLimitId");

                    b.HasIndex("FacilityId");

                    b.ToTable("Users");
                });

            // Zones live in issuereturn_Zones. They are the principal for activities, batch move
            // records, sensor readers and issue-return records, but only Activities and
            // SensorReaders are exposed as collections on the zone.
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

            // A module holds only a name and a type name, and ScopedModule rows are its only
            // references in this model.
            modelBuilder.Entity("QualaNor.Modules.Module", b =>
                {
                    b.Property<Guid>("ID")
                        .ValueGeneratedOnAdd();

                    b.Property<string>("Name");

                    b.Property<string>("TypeName");

                    b.HasKey("ID");

                    b.ToTable("Modules");
                });

            // SensorResult is the root of the result hierarchy in SensorResults, with EpdResult
            // and TldResult as subtypes chosen by SensorResultType. The root holds only ID and
            // SerialNo, so nearly every measurement column belongs to a subtype.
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

            // AmendedById, NewResultsId and OldResultsId have no relationship or index declared in
            // this model, so the database holds no foreign key on them. Only OldResultsId may be
            // null.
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

            // Settings root in SensorSettings, with Adr1500Settings and EpdSettings as subtypes
            // chosen by SensorSettingsType. ScopedSensorSettings links a settings row to a scope.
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

            // SensorType is referenced by triggers, move rules, activities, thresholds, checklists
            // and sensors, each through a Restrict relationship without an inverse collection. A
            // sensor type therefore cannot be deleted while any of those rows refers to it.
            // DisplayName is stored in the FullName column.
            modelBuilder.Entity("QualaNor.SensorTypes.SensorType", b =>
                {
                    b.Property<Guid>("ID")
                        .ValueGeneratedOnAdd();

                    b.Property<string>("DisplayName")
                        .HasColumnName("FullName");

                    b.Property<string>("MeasurementTypeName");

                    b.Property<string>("Name");

                    b.Property<string>("TypeName");

                    b.HasKey("ID");

                    b.ToTable("SensorTypes");
                });

            // HttpEndpoint adds its columns to the shared Endpoints table, so rows of other
            // endpoint types leave Template and AuthenticationType unset. authenticationType is a
            // lower-case nullable int property mapped to the AuthenticationType column.
            modelBuilder.Entity("QualaNor.Core.DbModels.Endpoints.HttpEndpoint", b =>
                {
                    b.HasBaseType("QualaNor.Core.DbModels.Abstract.Endpoint");

                    b.Property<string>("Template");

                    b.Property<int?>("authenticationType")
                        .HasColumnName("AuthenticationType");

                    b.HasDiscriminator().HasValue("HttpEndpoint");
                });

            // TcpEndpoint adds EncryptionKey, a non-nullable Port and the lower-case
            // encryptionType, mapped to EncryptionType, to the same Endpoints table.
            modelBuilder.Entity("QualaNor.Core.DbModels.Endpoints.TcpEndpoint", b =>
                {
                    b.HasBaseType("QualaNor.Core.DbModels.Abstract.Endpoint");

                    b.Property<string>("EncryptionKey");

                    b.Property<int>("Port");

                    b.Property<int?>("encryptionType")
                        .HasColumnName("EncryptionType");

                    b.HasDiscriminator().HasValue("TcpEndpoint");
                });

            // Adds a required SensorIdleTimeout to the shared EventTriggers table under the
            // SensorIdleEventTrigger discriminator value.
            modelBuilder.Entity("QualaNor.Core.DbModels.EventTriggers.SensorIdleEventTrigger", b =>
                {
                    b.HasBaseType("QualaNor.Core.DbModels.Abstract.EventTrigger");

                    b.Property<TimeSpan>("SensorIdleTimeout");

                    b.HasDiscriminator().HasValue("SensorIdleEventTrigger");
                });

            // Declares no columns of its own, so its rows differ from other triggers only by
            // discriminator value. It is still the principal that owns EventTriggerCriteria in the
            // relationship pass.
            modelBuilder.Entity("QualaNor.Core.DbModels.EventTriggers.ThresholdEventTrigger", b =>
                {
                    b.HasBaseType("QualaNor.Core.DbModels.Abstract.EventTrigger");

                    b.HasDiscriminator().HasValue("ThresholdEventTrigger");
                });

            // Neither rule subtype adds columns; in the table they differ only by
            // MoveOperationRuleType. Each owns a different criterion table through its Criteria
            // collection.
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

            // Each of the four notification-target subtypes adds one column to
            // NotificationTargets: EmailAddress, UserGroupID, UserId or SmsNumber.
            modelBuilder.Entity("QualaNor.Core.DbModels.NotificationTargets.EmailTarget", b =>
                {
                    b.HasBaseType("QualaNor.Core.DbModels.Abstract.NotificationTarget");

                    b.Property<string>("EmailAddress");

                    b.HasDiscriminator().HasValue("EmailTarget");
                });

            modelBuilder.Entity("QualaNor.Core.DbModels.NotificationTargets.GroupTarget", b =>
                {
                    b.HasBaseType("QualaNor.Core.DbModels.Abstract.NotificationTarget");

                    // UserGroupID has no relationship declared, unlike PersonTarget's UserId, so
                    // it is stored as a plain required Guid without a foreign key.
                    b.Property<Guid>("UserGroupID");

                    b.HasDiscriminator().HasValue("GroupTarget");
                });

            modelBuilder.Entity("QualaNor.Core.DbModels.NotificationTargets.PersonTarget", b =>
                {
                    b.HasBaseType("QualaNor.Core.DbModels.Abstract.NotificationTarget");

                    // UserId is indexed and related to User in the last relationship block, the
                    // one that cascades on delete.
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

            // DashboardViewSettings and IssueReturnTeamViewSettings both name SelectedZoneId as
            // their column explicitly, so the two subtypes share one SelectedZoneId column in
            // ViewSettings instead of getting two.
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

            // SelectedReaderId is a nullable Guid with no relationship or index, so the database
            // does not check it against SensorReaders.
            modelBuilder.Entity("QualaNor.Core.DbModels.ViewSettings.IssueReturnWizardViewSettings", b =>
                {
                    b.HasBaseType("QualaNor.Core.DbModels.Abstract.ViewSetting");

                    b.Property<Guid?>("SelectedReaderId");

                    b.HasDiscriminator().HasValue("IssueReturnWizardViewSettings");
                });

            // SelectedMapId is a string rather than a Guid, and it has no relationship in this
            // model.
            modelBuilder.Entity("QualaNor.Core.DbModels.ViewSettings.MapHomeViewSettings", b =>
                {
                    b.HasBaseType("QualaNor.Core.DbModels.Abstract.ViewSetting");

                    b.Property<bool>("IsAutoZoomEnabled");

                    b.Property<bool>("IsDataHistoryVisible");

                    b.Property<string>("SelectedMapId");

                    b.HasDiscriminator().HasValue("MapHomeViewSettings");
                });

            // The two criterion subtypes add their own columns to EventTriggerCriteria: AlarmValue
            // for the alarm-flag kind, and ComparisonType with ThresholdValue for the threshold
            // kind.
            modelBuilder.Entity("QualaNor.Core.DbModels.EventTriggers.AlarmFlagEventTriggerCriterion", b =>
                {
                    b.HasBaseType("QualaNor.Core.DbModels.EventTriggers.EventTriggerCriterion");

                    b.Property<bool>("AlarmValue");

                    b.HasDiscriminator().HasValue("AlarmFlagEventTriggerCriterion");
                });

            modelBuilder.Entity("QualaNor.Core.DbModels.EventTriggers.ThresholdEventTriggerCriterion", b =>
                {
                    b.HasBaseType("QualaNor.Core.DbModels.EventTriggers.EventTriggerCriterion");

                    b.Property<int>("ComparisonType");

                    // This ThresholdValue column lives in EventTriggerCriteria. It is separate
                    // from the ThresholdValue column that ActivityThreshold maps from
                    // thresholdValueJson in issuereturn_ActivityThresholds.
                    b.Property<double>("ThresholdValue");

                    b.HasDiscriminator().HasValue("ThresholdEventTriggerCriterion");
                });

            // Adds no columns; rows of this type are told apart only by their
            // BatchMoveCriterionType value.
            modelBuilder.Entity("QualaNor.Core.DbModels.MoveOperationRules.BatchCriteria.SingleSensorTypeBatchMoveCriterion", b =>
                {
                    b.HasBaseType("QualaNor.Core.DbModels.MoveOperationRules.BatchCriteria.Abstractions.BatchMoveCriterion");

                    b.HasDiscriminator().HasValue("SingleSensorTypeBatchMoveCriterion");
                });

            modelBuilder.Entity("QualaNor.Core.DbModels.MoveOperationRules.SensorCriteria.BooleanSensorMoveCriterion", b =>
                {
                    b.HasBaseType("QualaNor.Core.DbModels.MoveOperationRules.SensorCriteria.Abstractions.SensorMoveCriterion");

                    b.Property<bool>("ComparisonValue");

                    b.HasDiscriminator().HasValue("BooleanSensorMoveCriterion");
                });

            // Stores a ComparisonType int and a required Offset TimeSpan next to the PropertyName
            // held on the root row; BooleanSensorMoveCriterion above adds only ComparisonValue.
            modelBuilder.Entity("QualaNor.Core.DbModels.MoveOperationRules.SensorCriteria.RelativeDateTimeSensorMoveCriterion", b =>
                {
                    b.HasBaseType("QualaNor.Core.DbModels.MoveOperationRules.SensorCriteria.Abstractions.SensorMoveCriterion");

                    b.Property<int>("ComparisonType");

                    b.Property<TimeSpan>("Offset");

                    b.HasDiscriminator().HasValue("RelativeDateTimeSensorMoveCriterion");
                });

            // Boolean and text prompts add no columns. Only OptionMovePrompt stores extra data,
            // its options string in the Options column.
            modelBuilder.Entity("QualaNor.Core.DbModels.MovePrompts.BooleanMovePrompt", b =>
                {
                    b.HasBaseType("QualaNor.Core.DbModels.MovePrompts.Abstractions.MovePrompt");

                    b.HasDiscriminator().HasValue("BooleanMovePrompt");
                });

            modelBuilder.Entity("QualaNor.Core.DbModels.MovePrompts.OptionMovePrompt", b =>
                {
                    b.HasBaseType("QualaNor.Core.DbModels.MovePrompts.Abstractions.MovePrompt");

                    // optionsJson is stored in the Options column, following the same renaming
                    // pattern as the other Json-suffixed properties.
                    b.Property<string>("optionsJson")
                        .HasColumnName("Options");

                    b.HasDiscriminator().HasValue("OptionMovePrompt");
                });

            modelBuilder.Entity("QualaNor.Core.DbModels.MovePrompts.TextMovePrompt", b =>
                {
                    b.HasBaseType("QualaNor.Core.DbModels.MovePrompts.Abstractions.MovePrompt");

                    b.HasDiscriminator().HasValue("TextMovePrompt");
                });

            // BooleanMovePromptValue and TextMovePromptValue both have a property called value,
            // but each maps it to its own column, BooleanValue and TextValue. The bool and string
            // answers therefore never share a column in MovePromptValues.
            modelBuilder.Entity("QualaNor.Core.DbModels.MovePrompts.BooleanMovePromptValue", b =>
                {
                    b.HasBaseType("QualaNor.Core.DbModels.MovePrompts.Abstractions.MovePromptValue");

                    b.Property<bool>("value")
                        .HasColumnName("BooleanValue");

                    b.HasDiscriminator().HasValue("BooleanMovePromptValue");
                });

            modelBuilder.Entity("QualaNor.Core.DbModels.MovePrompts.OptionMovePromptValue", b =>
                {
                    b.HasBaseType("QualaNor.Core.DbModels.MovePrompts.Abstractions.MovePromptValue");

                    // The option answer is a plain string in SelectedOption, with no constraint
                    // tying it to the prompt's Options column.
                    b.Property<string>("SelectedOption");

                    b.HasDiscriminator().HasValue("OptionMovePromptValue");
                });

            modelBuilder.Entity("QualaNor.Core.DbModels.MovePrompts.TextMovePromptValue", b =>
                {
                    b.HasBaseType("QualaNor.Core.DbModels.MovePrompts.Abstractions.MovePromptValue");

                    b.Property<string>("value")
                        .HasColumnName("TextValue");

                    b.HasDiscriminator().HasValue("TextMovePromptValue");
                });

            // EpdResult adds most of the SensorResults columns. The counts are nullable ints while
            // the dose, alarm and rate values are non-nullable doubles, so the model treats every
            // dose value as required and each count as optional.
            modelBuilder.Entity("QualaNor.SensorTypes.Epd.EpdResult", b =>
                {
                    b.HasBaseType("QualaNor.SensorTypes.SensorResult");

                    b.Property<int?>("An1Counts");

                    b.Property<int?>("BcCounts");

                    b.Property<int>("EepromBadsectors");

                    b.Property<int>("EpdClock");

                    // EpdType is the only short property in this model, and it is nullable.
                    b.Property<short?>("EpdType");

                    b.Property<int?>("Fb2Counts");

                    b.Property<int?>("FbCounts");

                    b.Property<int?>("Fn2Counts");

                    b.Property<int?>("FnCounts");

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

                    // alarmStatus, errorStatus and operatingStatus are lower-case int properties
                    // mapped to capitalized column names.
                    b.Property<int>("alarmStatus")
                        .HasColumnName("AlarmStatus");

                    b.Property<int>("errorStatus")
                        .HasColumnName("ErrorStatus");

                    b.Property<int>("operatingStatus")
                        .HasColumnName("OperatingStatus");

                    b.HasDiscriminator().HasValue("EpdResult");
                });

            // TldResult adds four required double columns, Dose1 to Dose4, to SensorResults.
            modelBuilder.Entity("QualaNor.SensorTypes.Tld.TldResult", b =>
                {
                    b.HasBaseType("QualaNor.SensorTypes.SensorResult");

                    b.Property<double>("Dose1");

                    b.Property<double>("Dose2");

                    b.Property<double>("Dose3");

                    b.Property<double>("Dose4");

                    b.HasDiscriminator().HasValue("TldResult");
                });

            // Adr1500Settings and EpdSettings add their own scalar columns to SensorSettings under
            // their discriminator values. Neither declares any relationship.
            modelBuilder.Entity("QualaNor.SensorTypes.Adr1500.Adr1500Settings", b =>
                {
                    b.HasBaseType("QualaNor.SensorTypes.SensorSettings");

                    b.Property<double>("AlarmLevel");

                    b.Property<int>("AlarmType");

                    b.Property<double>("CalibrationFactor");

                    b.Property<bool>("RhCorrect");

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

                    // This IsTelemetryEnabled column lives in SensorSettings. EpdResult's column
                    // of the same name lives in SensorResults, so the two are unrelated columns.
                    b.Property<bool>("IsTelemetryEnabled");

                    b.HasDiscriminator().HasValue("EpdSettings");
                });

            // From here on, each Entity call names an entity already declared above and adds
            // relationships to it rather than creating a new type. Every relationship names a
            // navigation on the dependent side except the Sensor-to-EventTrigger one. All use
            // Restrict except MovePrompt to BatchMoveChecklist and PersonTarget to User, which
            // cascade.
            modelBuilder.Entity("QualaNor.Core.DbModels.Abstract.Endpoint", b =>
                {
                    // Restrict leaves dependents untouched when the principal is deleted, so
                    // removing a customer that an endpoint still references fails instead of
                    // clearing CustomerId. WithMany() without a name means Customer has no
                    // collection of endpoints.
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
                    // Customer.Triggers and Facility.Triggers are the inverse collections for a
                    // trigger's scope.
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

            modelBuilder.Entity("QualaNor.Core.DbModels.Abstract.MoveOperationRule", b =>
                {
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

                    // EventTriggerId points at the root EventTrigger type, so targets may belong
                    // to any kind of trigger. Criteria differ here, since only threshold triggers
                    // own them.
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
                    // Both optional links use Restrict, so an access token or user that still has
                    // view settings cannot be deleted.
                    b.HasOne("QualaNor.Core.DbModels.AccessToken", "Token")
                        .WithMany()
                        .HasForeignKey("TokenId")
                        .OnDelete(DeleteBehavior.Restrict);

                    b.HasOne("QualaNor.Core.DbModels.User", "User")
                        .WithMany()
                        .HasForeignKey("UserId")
                        .OnDelete(DeleteBehavior.Restrict);
                });

            // AccessToken is itself the principal for view settings, display settings and sensor
            // readers, so deleting a token fails while any of those rows still points at it.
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

                    // Activities and SensorReaders are the only collections on Zone named in this
                    // model.
                    b.HasOne("QualaNor.Core.DbModels.Zone", "Zone")
                        .WithMany("Activities")
                        .HasForeignKey("ZoneId")
                        .OnDelete(DeleteBehavior.Restrict);
                });

            modelBuilder.Entity("QualaNor.Core.DbModels.ActivityThreshold", b =>
                {
                    // ActivityId is required and Thresholds is the inverse collection. Thresholds
                    // cannot exist without their activity, and an activity that still has
                    // thresholds cannot be deleted.
                    b.HasOne("QualaNor.Core.DbModels.Activity", "Activity")
                        .WithMany("Thresholds")
                        .HasForeignKey("ActivityId")
                        .OnDelete(DeleteBehavior.Restrict);

                    b.HasOne("QualaNor.SensorTypes.SensorType", "SensorType")
                        .WithMany()
                        .HasForeignKey("SensorTypeId")
                        .OnDelete(DeleteBehavior.Restrict);
                });

            modelBuilder.Entity("QualaNor.Core.DbModels.BatchMoveChecklist", b =>
                {
                    b.HasOne("QualaNor.SensorTypes.SensorType", "SensorType")
                        .WithMany()
                        .HasForeignKey("SensorTypeId")
                        .OnDelete(DeleteBehavior.Restrict);
                });

            modelBuilder.Entity("QualaNor.Core.DbModels.BatchMoveRecord", b =>
                {
                    // No collection is exposed on Zone for batch records, and the zone must exist
                    // because ZoneId is required.
                    b.HasOne("QualaNor.Core.DbModels.Zone", "Zone")
                        .WithMany()
                        .HasForeignKey("ZoneId")
                        .OnDelete(DeleteBehavior.Restrict);
                });

            modelBuilder.Entity("QualaNor.Core.DbModels.Customer", b =>
                {
                    // The customer's address is optional, and Restrict keeps an address in use
                    // from being deleted.
                    b.HasOne("QualaNor.Core.DbModels.Address", "Address")
                        .WithMany()
                        .HasForeignKey("AddressId")
                        .OnDelete(DeleteBehavior.Restrict);
                });

            modelBuilder.Entity("QualaNor.Core.DbModels.DbEntityTag", b =>
                {
                    // Sensor.Tags holds link rows rather than Tag rows, so reaching a sensor's
                    // tags goes through each link's Tag navigation.
                    b.HasOne("QualaNor.Core.DbModels.Sensor", "Sensor")
                        .WithMany("Tags")
                        .HasForeignKey("SensorId")
                        .OnDelete(DeleteBehavior.Restrict);

                    // Tag.EntityTags is the inverse collection, and because the relationship is
                    // Restrict, a tag still linked to any sensor cannot be deleted.
                    b.HasOne("QualaNor.Core.DbModels.Tag", "Tag")
                        .WithMany("EntityTags")
                        .HasForeignKey("TagId")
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

                    // The optional token scope has no inverse collection on AccessToken.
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

                    // Events reference their sensor optionally and Sensor.Events lists them, so a
                    // sensor with events cannot be deleted.
                    b.HasOne("QualaNor.Core.DbModels.Sensor", "Sensor")
                        .WithMany("Events")
                        .HasForeignKey("SensorId")
                        .OnDelete(DeleteBehavior.Restrict);

                    // The navigation is named Trigger while the foreign key column is TriggerId,
                    // and EventTrigger.Events is its inverse collection.
                    b.HasOne("QualaNor.Core.DbModels.Abstract.EventTrigger", "Trigger")
                        .WithMany("Events")
                        .HasForeignKey("TriggerId")
                        .OnDelete(DeleteBehavior.Restrict);
                });

            modelBuilder.Entity("QualaNor.Core.DbModels.EventTriggers.EventTriggerCriterion", b =>
                {
                    // The principal is the ThresholdEventTrigger subtype, not the EventTrigger
                    // root, even though both live in the EventTriggers table.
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

                    // Customer.Facilities is the inverse collection, and a customer with
                    // facilities cannot be deleted.
                    b.HasOne("QualaNor.Core.DbModels.Customer", "Customer")
                        .WithMany("Facilities")
                        .HasForeignKey("CustomerId")
                        .OnDelete(DeleteBehavior.Restrict);
                });

            modelBuilder.Entity("QualaNor.Core.DbModels.InstrumentMoveRecord", b =>
                {
                    // An instrument move row is reached through two collections, MoveRecords on
                    // BatchMoveRecord and InstrumentMoveRecords on Sensor.
                    b.HasOne("QualaNor.Core.DbModels.BatchMoveRecord", "BatchMoveRecord")
                        .WithMany("MoveRecords")
                        .HasForeignKey("BatchMoveRecordId")
                        .OnDelete(DeleteBehavior.Restrict);

                    b.HasOne("QualaNor.Core.DbModels.Sensor", "Sensor")
                        .WithMany("InstrumentMoveRecords")
                        .HasForeignKey("SensorId")
                        .OnDelete(DeleteBehavior.Restrict);

                    b.HasOne("QualaNor.SensorTypes.SensorResult", "SensorResult")
                        .WithMany()
                        .HasForeignKey("SensorResultId")
                        .OnDelete(DeleteBehavior.Restrict);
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

                    // These are two relationships to SensorResult, neither with an inverse
                    // collection. EF Core tells them apart by their foreign key columns
                    // IssueResultId and ReturnResultId, so one record can reference one result for
                    // the issue and another for the return.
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

                    // User.IssueReturnRecords is the only collection on User named in this model.
                    b.HasOne("QualaNor.Core.DbModels.User", "User")
                        .WithMany("IssueReturnRecords")
                        .HasForeignKey("UserId")
                        .OnDelete(DeleteBehavior.Restrict);

                    b.HasOne("QualaNor.Core.DbModels.Zone", "Zone")
                        .WithMany()
                        .HasForeignKey("ZoneId")
                        .OnDelete(DeleteBehavior.Restrict);
                });

            modelBuilder.Entity("QualaNor.Core.DbModels.MoveOperationRules.BatchCriteria.Abstractions.BatchMoveCriterion", b =>
                {
                    // Criteria is the collection name on both BatchMoveOperationRule and
                    // SensorMoveOperationRule. Each points into a different table through a column
                    // with the same name, MoveOperationRuleId.
                    b.HasOne("QualaNor.Core.DbModels.MoveOperationRules.BatchMoveOperationRule", "MoveOperationRule")
                        .WithMany("Criteria")
                        .HasForeignKey("MoveOperationRuleId")
                        .OnDelete(DeleteBehavior.Restrict);
                });

            modelBuilder.Entity("QualaNor.Core.DbModels.MoveOperationRules.SensorCriteria.Abstractions.SensorMoveCriterion", b =>
                {
                    b.HasOne("QualaNor.Core.DbModels.MoveOperationRules.SensorMoveOperationRule", "MoveOperationRule")
                        .WithMany("Criteria")
                        .HasForeignKey("MoveOperationRuleId")
                        .OnDelete(DeleteBehavior.Restrict);
                });

            modelBuilder.Entity("QualaNor.Core.DbModels.MovePrompts.Abstractions.MovePrompt", b =>
                {
                    // Deleting a BatchMoveChecklist deletes its MovePrompts rows. Answers in
                    // MovePromptValues reference prompts with Restrict, so a checklist whose
                    // prompts already have answers still cannot be deleted: the cascade reaches
                    // prompts whose answers block their removal.
                    b.HasOne("QualaNor.Core.DbModels.BatchMoveChecklist", "BatchMoveChecklist")
                        .WithMany("AllPrompts")
                        .HasForeignKey("BatchMoveChecklistId")
                        .OnDelete(DeleteBehavior.Cascade);
                });

            modelBuilder.Entity("QualaNor.Core.DbModels.MovePrompts.Abstractions.MovePromptValue", b =>
                {
                    // BatchMoveRecord.PromptValues and InstrumentMoveRecord.PromptValues share a
                    // collection name but are separate relationships over BatchMoveRecordId and
                    // MoveRecordId.
                    b.HasOne("QualaNor.Core.DbModels.BatchMoveRecord", "BatchMoveRecord")
                        .WithMany("PromptValues")
                        .HasForeignKey("BatchMoveRecordId")
                        .OnDelete(DeleteBehavior.Restrict);

                    // MovePrompt has no collection of its answers, and a prompt with answers
                    // cannot be deleted.
                    b.HasOne("QualaNor.Core.DbModels.MovePrompts.Abstractions.MovePrompt", "MovePrompt")
                        .WithMany()
                        .HasForeignKey("MovePromptId")
                        .OnDelete(DeleteBehavior.Restrict);

                    b.HasOne("QualaNor.Core.DbModels.InstrumentMoveRecord", "MoveRecord")
                        .WithMany("PromptValues")
                        .HasForeignKey("MoveRecordId")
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

                    // This relationship has no navigation on the dependent side.
                    // EventTrigger.Sensors lists sensors through the EventTriggerID column, but
                    // Sensor has no reference back to the trigger.
                    b.HasOne("QualaNor.Core.DbModels.Abstract.EventTrigger")
                        .WithMany("Sensors")
                        .HasForeignKey("EventTriggerID")
                        .OnDelete(DeleteBehavior.Restrict);

                    b.HasOne("QualaNor.Core.DbModels.Facility", "Facility")
                        .WithMany("Sensors")
                        .HasForeignKey("FacilityId")
                        .OnDelete(DeleteBehavior.Restrict);

                    // ScopedSensorSettings.Sensors lists the sensors that use a scoped settings
                    // row.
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
                    // AccessTokenId is required, so a reader cannot exist without its token, and
                    // the token cannot be deleted while a reader uses it.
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

            modelBuilder.Entity("QualaNor.Core.DbModels.User", b =>
                {
                    b.HasOne("QualaNor.Core.DbModels.Customer", "Customer")
                        .WithMany("Users")
                        .HasForeignKey("CustomerId")
                        .OnDelete(DeleteBehavior.Restrict);

                    // DoseLimit has no collection of users, and a limit still assigned to a user
                    // cannot be deleted.
                    b.HasOne("QualaNor.Core.DbModels.DoseLimit", "DoseLimit")
                        .WithMany()
                        .HasForeignKey("DoseLimitId")
                        .OnDelete(DeleteBehavior.Restrict);

                    b.HasOne("QualaNor.Core.DbModels.Facility", "Facility")
                        .WithMany("Users")
                        .HasForeignKey("FacilityId")
                        .OnDelete(DeleteBehavior.Restrict);
                });

            // Zone's scope links add no collections to Customer or Facility.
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
                    // Cascade means deleting a user also deletes that user's PersonTarget rows in
                    // NotificationTargets. Other target subtypes in that table are unaffected,
                    // because they do not use UserId as a foreign key.
                    b.HasOne("QualaNor.Core.DbModels.User", "User")
                        .WithMany()
                        .HasForeignKey("UserId")
                        .OnDelete(DeleteBehavior.Cascade);
                });
#pragma warning restore 612, 618
        }
    }
}
