/*
 * Adds two nullable double columns, Hp10RateOffWarning and Hp10RateOnWarning, to the SensorResults
 * table, and removes them again when rolled back. Up and Down are exact inverses, so applying and
 * then reverting returns the schema to its earlier shape. Reverting discards any values stored in
 * the two columns. BuildTargetModel describes the whole entity model as it stands once this step
 * is applied. Entity Framework Core compares that description with the next migration's model to
 * work out later schema changes. It first declares each entity's properties, keys, indexes, tables
 * and discriminators, then in a second pass declares the relationships between them.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Migrations;

namespace QualaNor.Core.Migrations.SqlServer.CoreDb
{
    /// <summary>
    /// The DbContext attribute binds this migration to CoreDbContext, so tooling only applies it to
    /// that context's database. The Migration id string sets its place in the ordered chain of
    /// migrations. It is also the key written to the migrations history table once Up has run, so
    /// changing it would make an already migrated database try to apply this step again.
    /// </summary>
    [DbContext(typeof(Database.CoreDbContext))]
    [Migration("20200211234532_Hp10RateWarningOnEpdResult")]
    public class Hp10RateWarningOnEpdResult : Migration
    {
        /// <summary>
        /// Both columns are created nullable because SensorResults stores rows of every result
        /// type, told apart by SensorResultType, and rows of other types never carry these values.
        /// No default is given, so every row that already exists, EpdResult rows included, starts
        /// with NULL in both columns.
        /// </summary>
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Holds the HP10 rate-off warning value of an EpdResult row; double maps to a SQL
            // Server float column.
            migrationBuilder.AddColumn<double>(
                name: "Hp10RateOffWarning",
                table: "SensorResults",
                nullable: true);

            // Companion column to the one above, for the rate-on warning; it is added
            // independently, so the order of the two calls does not matter.
            migrationBuilder.AddColumn<double>(
                name: "Hp10RateOnWarning",
                table: "SensorResults",
                nullable: true);
        }

        /// <summary>
        /// Drops exactly the two columns Up added. No index, key or constraint refers to them, so
        /// they can be dropped directly in any order. Their stored values are lost and are not
        /// restored if Up runs again.
        /// </summary>
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.DropColumn(
                name: "Hp10RateOffWarning",
                table: "SensorResults");

            migrationBuilder.DropColumn(
                name: "Hp10RateOnWarning",
                table: "SensorResults");
        }

        /// <summary>
        /// Describes the model after this migration using entity names as strings rather than CLR
        /// types, so the description stays valid even if the entity classes later change. The
        /// EpdResult block below lists the two new warning properties; keeping this description in
        /// step with Up is what prevents the next migration from adding the same columns a second
        /// time.
        /// </summary>
        protected override void BuildTargetModel(ModelBuilder modelBuilder)
        {
#pragma warning disable 612, 618
            modelBuilder
                .HasAnnotation("ProductVersion", "2.0.3-rtm-10026");

            // Endpoint is the root of a table-per-hierarchy mapping. HttpEndpoint and TcpEndpoint
            // declare it as their base further down, and rows of all three types are told apart by
            // the EndpointType discriminator column.
            modelBuilder.Entity("QualaNor.Core.DbModels.Abstract.Endpoint", b =>
                {
                    // ValueGeneratedOnAdd means that when a new entity is added without a key,
                    // Entity Framework supplies the Guid itself, so callers do not have to set ID
                    // before saving. The same setting appears on the key of every root entity
                    // below.
                    b.Property<System.Guid>("ID")
                        .ValueGeneratedOnAdd();

                    // Nullable, so an endpoint may belong to no customer. The relationship pass
                    // below makes deleting a referenced customer fail instead of clearing this
                    // value.
                    b.Property<System.Guid?>("CustomerId");

                    b.Property<System.DateTimeOffset>("DateCreated");

                    b.Property<System.DateTimeOffset?>("DateDeleted");

                    b.Property<System.Guid>("DomainId");

                    // Required, because Entity Framework reads this column to decide which CLR
                    // type to build for each row; a row with no value could not be loaded.
                    b.Property<string>("EndpointType")
                        .IsRequired();

                    b.Property<System.Guid?>("FacilityId");

                    b.Property<bool>("IsAutoCreateSensorsEnabled");

                    b.Property<bool>("IsDeleted");

                    b.Property<bool>("IsEnabled");

                    b.Property<string>("ProviderName");

                    b.Property<string>("SensorType");

                    b.Property<string>("SerialNo");

                    // A single Guid primary key. Derived types such as HttpEndpoint inherit it and
                    // declare no key of their own.
                    b.HasKey("ID");

                    // Indexes on CustomerId and FacilityId back the foreign keys declared in the
                    // second pass, so lookups and restricted-delete checks by customer or facility
                    // do not need a full table scan.
                    b.HasIndex("CustomerId");

                    b.HasIndex("FacilityId");

                    b.ToTable("Endpoints");

                    // Rows saved as the base Endpoint type itself get the discriminator value
                    // "Endpoint"; each derived type sets its own value further down.
                    b.HasDiscriminator<string>("EndpointType").HasValue("Endpoint");
                });

            // Root of the trigger hierarchy, discriminated by EventTriggerType.
            // SensorIdleEventTrigger and ThresholdEventTrigger derive from it.
            modelBuilder.Entity("QualaNor.Core.DbModels.Abstract.EventTrigger", b =>
                {
                    b.Property<System.Guid>("ID")
                        .ValueGeneratedOnAdd();

                    // A TimeSpan maps to a SQL Server time column, which only holds values from
                    // zero up to just under 24 hours. A longer timeout cannot be stored; a null
                    // value means no timeout is set.
                    b.Property<System.TimeSpan?>("AutoCloseTimeout");

                    b.Property<System.Guid?>("CustomerId");

                    b.Property<System.DateTimeOffset>("DateCreated");

                    b.Property<System.DateTimeOffset?>("DateDeleted");

                    b.Property<System.Guid>("DomainId");

                    b.Property<string>("EventTriggerType")
                        .IsRequired();

                    b.Property<System.Guid?>("FacilityId");

                    b.Property<bool>("IsDeleted");

                    b.Property<string>("Name");

                    b.Property<int>("Priority");

                    // A non-nullable Guid, so every trigger must refer to a sensor type. The index
                    // below supports the restricted relationship to SensorTypes.
                    b.Property<System.Guid>("SensorTypeId");

                    b.HasKey("ID");

                    b.HasIndex("CustomerId");

                    b.HasIndex("FacilityId");

                    b.HasIndex("SensorTypeId");

                    b.ToTable("EventTriggers");

                    b.HasDiscriminator<string>("EventTriggerType").HasValue("EventTrigger");
                });

            // Root of the notification-target hierarchy, discriminated by NotificationTargetType.
            // EmailTarget, GroupTarget, PersonTarget and SmsTarget derive from it.
            modelBuilder.Entity("QualaNor.Core.DbModels.Abstract.NotificationTarget", b =>
                {
                    b.Property<System.Guid>("ID")
                        .ValueGeneratedOnAdd();

                    b.Property<System.Guid?>("CustomerId");

                    b.Property<System.DateTimeOffset>("DateCreated");

                    b.Property<System.DateTimeOffset?>("DateDeleted");

                    b.Property<System.Guid>("DomainId");

                    // Required: every target hangs off exactly one event trigger, and the
                    // relationship pass exposes these targets on the trigger through its
                    // NotificationTargets collection.
                    b.Property<System.Guid>("EventTriggerId");

                    b.Property<System.Guid?>("FacilityId");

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

            // View settings carry no DomainId, CustomerId or FacilityId. They are linked only
            // through the optional TokenId and UserId declared here, and both of those may be
            // null.
            modelBuilder.Entity("QualaNor.Core.DbModels.Abstract.ViewSetting", b =>
                {
                    b.Property<System.Guid>("ID")
                        .ValueGeneratedOnAdd();

                    b.Property<System.DateTimeOffset>("DateCreated");

                    b.Property<System.DateTimeOffset?>("DateDeleted");

                    b.Property<bool>("IsDeleted");

                    b.Property<System.Guid?>("TokenId");

                    b.Property<System.Guid?>("UserId");

                    b.Property<string>("ViewSettingType")
                        .IsRequired();

                    b.HasKey("ID");

                    b.HasIndex("TokenId");

                    b.HasIndex("UserId");

                    b.ToTable("ViewSettings");

                    b.HasDiscriminator<string>("ViewSettingType").HasValue("ViewSetting");
                });

            // Access tokens are scoped by optional customer and facility like most entities here.
            // DateExpires and LastUsed are nullable, so a token may have no expiry and may never
            // have been used.
            modelBuilder.Entity("QualaNor.Core.DbModels.AccessToken", b =>
                {
                    b.Property<System.Guid>("ID")
                        .ValueGeneratedOnAdd();

                    b.Property<System.Guid?>("CustomerId");

                    b.Property<System.DateTimeOffset>("DateCreated");

                    b.Property<System.DateTimeOffset?>("DateDeleted");

                    b.Property<System.DateTimeOffset?>("DateExpires");

                    b.Property<System.Guid>("DomainId");

                    b.Property<System.Guid?>("FacilityId");

                    b.Property<bool>("IsDeleted");

                    b.Property<System.DateTimeOffset?>("LastUsed");

                    b.Property<string>("Name");

                    b.Property<string>("SourceAddress");

                    b.Property<string>("Token");

                    b.Property<string>("URL");

                    b.HasKey("ID");

                    b.HasIndex("CustomerId");

                    b.HasIndex("FacilityId");

                    b.ToTable("AccessTokens");
                });

            // Stored in a table whose name carries the issuereturn_ prefix, as do
            // ActivityThreshold, IssueReturnRecord and Zone, while the entity names themselves
            // have no prefix. ZoneId is optional, but SensorTypeId is required.
            modelBuilder.Entity("QualaNor.Core.DbModels.Activity", b =>
                {
                    b.Property<System.Guid>("ID")
                        .ValueGeneratedOnAdd();

                    b.Property<string>("ActivityCode");

                    b.Property<System.Guid?>("CustomerId");

                    b.Property<System.DateTimeOffset>("DateCreated");

                    b.Property<System.DateTimeOffset?>("DateDeleted");

                    b.Property<System.Guid>("DomainId");

                    b.Property<System.DateTimeOffset?>("EndDate");

                    b.Property<System.Guid?>("FacilityId");

                    b.Property<bool>("IsDeleted");

                    b.Property<bool>("IsEnabled");

                    b.Property<string>("Name");

                    b.Property<System.Guid>("SensorTypeId");

                    b.Property<System.DateTimeOffset?>("StartDate");

                    b.Property<System.Guid?>("ZoneId");

                    b.HasKey("ID");

                    b.HasIndex("CustomerId");

                    b.HasIndex("FacilityId");

                    b.HasIndex("SensorTypeId");

                    b.HasIndex("ZoneId");

                    b.ToTable("issuereturn_Activities");
                });

            // ActivityThreshold has no soft-delete or scoping columns. Each row belongs to one
            // activity and one sensor type, and both foreign keys are required.
            modelBuilder.Entity("QualaNor.Core.DbModels.ActivityThreshold", b =>
                {
                    b.Property<System.Guid>("ID")
                        .ValueGeneratedOnAdd();

                    b.Property<System.Guid>("ActivityId");

                    b.Property<string>("Name");

                    b.Property<string>("PropertyName");

                    b.Property<System.Guid>("SensorTypeId");

                    // The backing member thresholdValueJson is stored in a column named
                    // ThresholdValue. It is a string with no maximum length, so SQL Server stores
                    // it as nvarchar(max), and the contents are not checked by the database.
                    b.Property<string>("thresholdValueJson")
                        .HasColumnName("ThresholdValue");

                    b.HasKey("ID");

                    b.HasIndex("ActivityId");

                    b.HasIndex("SensorTypeId");

                    b.ToTable("issuereturn_ActivityThresholds");
                });

            // Addresses are referenced from Customer and Facility through their optional
            // AddressId. Neither side holds a collection of the other.
            modelBuilder.Entity("QualaNor.Core.DbModels.Address", b =>
                {
                    b.Property<System.Guid>("ID")
                        .ValueGeneratedOnAdd();

                    b.Property<string>("City");

                    b.Property<System.DateTimeOffset>("DateCreated");

                    b.Property<System.DateTimeOffset?>("DateDeleted");

                    b.Property<bool>("IsDeleted");

                    b.Property<string>("State");

                    b.Property<string>("ZipCode");

                    // The lower-case member street is mapped to the column Street, so the database
                    // column name differs from the member name in case only.
                    b.Property<string>("street")
                        .HasColumnName("Street");

                    b.HasKey("ID");

                    b.ToTable("Addresses");
                });

            // Customers are principals of most scoped entities. The relationship pass gives them
            // inverse collections Triggers, Events, Facilities, Sensors and Users.
            modelBuilder.Entity("QualaNor.Core.DbModels.Customer", b =>
                {
                    b.Property<System.Guid>("ID")
                        .ValueGeneratedOnAdd();

                    b.Property<System.Guid?>("AddressId");

                    b.Property<string>("ContactName");

                    b.Property<System.DateTimeOffset>("DateCreated");

                    b.Property<System.DateTimeOffset?>("DateDeleted");

                    b.Property<System.Guid>("DomainId");

                    b.Property<string>("EmailAddress");

                    b.Property<bool>("IsDeleted");

                    b.Property<string>("Name");

                    b.Property<string>("Telephone");

                    b.HasKey("ID");

                    b.HasIndex("AddressId");

                    b.ToTable("Customers");
                });

            // The dose, dose-rate and temperature units are stored as free strings with no length
            // limit. A display-settings row may be scoped by customer, facility or access token,
            // and all three are optional.
            modelBuilder.Entity("QualaNor.Core.DbModels.DisplaySettings", b =>
                {
                    b.Property<System.Guid>("ID")
                        .ValueGeneratedOnAdd();

                    b.Property<System.Guid?>("CustomerId");

                    b.Property<System.DateTimeOffset>("DateCreated");

                    b.Property<System.DateTimeOffset?>("DateDeleted");

                    b.Property<System.Guid>("DomainId");

                    b.Property<string>("DoseRateUnit");

                    b.Property<string>("DoseUnit");

                    b.Property<System.Guid?>("FacilityId");

                    b.Property<bool>("IsDeleted");

                    b.Property<bool>("IsMappingEnabled");

                    b.Property<bool>("IsPinEntryEnabled");

                    b.Property<string>("TemperatureUnit");

                    b.Property<System.Guid?>("TokenId");

                    b.HasKey("ID");

                    b.HasIndex("CustomerId");

                    b.HasIndex("FacilityId");

                    b.HasIndex("TokenId");

                    b.ToTable("DisplaySettings");
                });

            // An event records an optional sensor and an optional trigger. DateClosed is nullable
            // while IsOpen is a separate required flag, so the database does not force the two to
            // agree.
            modelBuilder.Entity("QualaNor.Core.DbModels.Event", b =>
                {
                    b.Property<System.Guid>("ID")
                        .ValueGeneratedOnAdd();

                    b.Property<System.Guid?>("CustomerId");

                    b.Property<System.DateTimeOffset?>("DateClosed");

                    b.Property<System.DateTimeOffset>("DateCreated");

                    b.Property<System.DateTimeOffset?>("DateDeleted");

                    b.Property<string>("Description");

                    b.Property<System.Guid>("DomainId");

                    b.Property<System.Guid?>("FacilityId");

                    b.Property<bool>("IsDeleted");

                    b.Property<bool>("IsOpen");

                    // The lower-case members latitude and longitude map to capitalised columns.
                    // Both are nullable, so an event can be stored without a position.
                    b.Property<System.Double?>("latitude")
                        .HasColumnName("Latitude");

                    b.Property<System.Double?>("longitude")
                        .HasColumnName("Longitude");

                    b.Property<string>("Name");

                    b.Property<int>("Priority");

                    b.Property<System.Guid?>("SensorId");

                    b.Property<System.DateTimeOffset>("Timestamp");

                    b.Property<System.Guid?>("TriggerId");

                    b.HasKey("ID");

                    b.HasIndex("CustomerId");

                    b.HasIndex("FacilityId");

                    b.HasIndex("SensorId");

                    b.HasIndex("TriggerId");

                    b.ToTable("Events");
                });

            // Criteria use their own table-per-hierarchy mapping, discriminated by
            // EventTriggerCriterionType. AlarmFlagEventTriggerCriterion and
            // ThresholdEventTriggerCriterion derive from it.
            modelBuilder.Entity("QualaNor.Core.DbModels.EventTriggers.EventTriggerCriterion", b =>
                {
                    b.Property<System.Guid>("ID")
                        .ValueGeneratedOnAdd();

                    b.Property<string>("EventTriggerCriterionType")
                        .IsRequired();

                    // Required. The relationship pass points this key at ThresholdEventTrigger
                    // specifically, not at the abstract EventTrigger root.
                    b.Property<System.Guid>("EventTriggerId");

                    b.Property<string>("PropertyName");

                    b.HasKey("ID");

                    b.HasIndex("EventTriggerId");

                    b.ToTable("EventTriggerCriteria");

                    b.HasDiscriminator<string>("EventTriggerCriterionType").HasValue("EventTriggerCriterion");
                });

            // A facility may belong to a customer, giving Customer.Facilities, and may have an
            // address; both links are optional.
            modelBuilder.Entity("QualaNor.Core.DbModels.Facility", b =>
                {
                    b.Property<System.Guid>("ID")
                        .ValueGeneratedOnAdd();

                    b.Property<System.Guid?>("AddressId");

                    b.Property<string>("ContactName");

                    b.Property<System.Guid?>("CustomerId");

                    b.Property<System.DateTimeOffset>("DateCreated");

                    b.Property<System.DateTimeOffset?>("DateDeleted");

                    b.Property<System.Guid>("DomainId");

                    b.Property<string>("EmailAddress");

                    b.Property<bool>("IsDeleted");

                    b.Property<string>("Name");

                    b.Property<string>("Telephone");

                    b.HasKey("ID");

                    b.HasIndex("AddressId");

                    b.HasIndex("CustomerId");

                    b.ToTable("Facilities");
                });

            // One row per issue of a sensor. SensorId and DateIssued are required, while
            // DateReturned and ReturnResultId stay null until a return is recorded. Every foreign
            // key listed here has its own index.
            modelBuilder.Entity("QualaNor.Core.DbModels.IssueReturnRecord", b =>
                {
                    b.Property<System.Guid>("ID")
                        .ValueGeneratedOnAdd();

                    b.Property<System.Guid?>("ActivityId");

                    b.Property<int>("ApprovalBatchNo");

                    b.Property<int>("ApprovalStatus");

                    b.Property<System.Guid?>("CustomerId");

                    b.Property<System.DateTimeOffset>("DateCreated");

                    b.Property<System.DateTimeOffset?>("DateDeleted");

                    b.Property<System.DateTimeOffset>("DateIssued");

                    b.Property<System.DateTimeOffset?>("DateReturned");

                    b.Property<System.Guid>("DomainId");

                    b.Property<System.Guid?>("FacilityId");

                    b.Property<bool>("IsDeleted");

                    b.Property<bool>("IsManual");

                    b.Property<bool>("IsTransfer");

                    // IssueResultId and ReturnResultId both point at SensorResults, so an issue
                    // reading and a return reading of any result type can be linked to the same
                    // record.
                    b.Property<System.Guid?>("IssueResultId");

                    b.Property<System.Guid?>("ReturnResultId");

                    b.Property<System.Guid>("SensorId");

                    b.Property<System.Guid?>("UserId");

                    b.Property<System.Guid?>("ZoneId");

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

            // Links a module to an optional customer and facility. ModuleId is required, and
            // deleting a module that is still linked here fails.
            modelBuilder.Entity("QualaNor.Core.DbModels.ScopedModule", b =>
                {
                    b.Property<System.Guid>("ID")
                        .ValueGeneratedOnAdd();

                    b.Property<System.Guid?>("CustomerId");

                    b.Property<System.DateTimeOffset>("DateCreated");

                    b.Property<System.DateTimeOffset?>("DateDeleted");

                    b.Property<System.Guid>("DomainId");

                    b.Property<System.Guid?>("FacilityId");

                    b.Property<bool>("IsDeleted");

                    b.Property<System.Guid>("ModuleId");

                    b.HasKey("ID");

                    b.HasIndex("CustomerId");

                    b.HasIndex("FacilityId");

                    b.HasIndex("ModuleId");

                    b.ToTable("ScopedModules");
                });

            // Links one SensorSettings row to an optional customer and facility. Sensors in turn
            // point at these rows through ScopedSensorSettingsId.
            modelBuilder.Entity("QualaNor.Core.DbModels.ScopedSensorSettings", b =>
                {
                    b.Property<System.Guid>("ID")
                        .ValueGeneratedOnAdd();

                    b.Property<System.Guid?>("CustomerId");

                    b.Property<System.DateTimeOffset>("DateCreated");

                    b.Property<System.DateTimeOffset?>("DateDeleted");

                    b.Property<System.Guid>("DomainId");

                    b.Property<System.Guid?>("FacilityId");

                    b.Property<bool>("IsDeleted");

                    b.Property<System.Guid>("SensorSettingsId");

                    b.HasKey("ID");

                    b.HasIndex("CustomerId");

                    b.HasIndex("FacilityId");

                    b.HasIndex("SensorSettingsId");

                    b.ToTable("ScopedSensorSettings");
                });

            modelBuilder.Entity("QualaNor.Core.DbModels.Sensor", b =>
                {
                    b.Property<System.Guid>("ID")
                        .ValueGeneratedOnAdd();

                    // Calibration dates use DateTime without an offset, unlike the DateTimeOffset
                    // audit columns, so they store no time-zone information.
                    b.Property<System.DateTime?>("CalibrationDueDate");

                    b.Property<System.Guid?>("CustomerId");

                    b.Property<System.DateTimeOffset>("DateCreated");

                    b.Property<System.DateTimeOffset?>("DateDeleted");

                    // Non-nullable and part of the unique index below, so every sensor row must
                    // carry a value here, even one that is still enabled.
                    b.Property<System.DateTimeOffset>("DateDisabled");

                    b.Property<System.Guid>("DomainId");

                    b.Property<System.Guid?>("EventTriggerID");

                    b.Property<System.Guid?>("FacilityId");

                    // Like AutoCloseTimeout, this is stored as a SQL Server time column and so
                    // must stay below 24 hours. It is not nullable, so every sensor needs a value.
                    b.Property<System.TimeSpan>("IdleTimeout");

                    b.Property<bool>("IsDeleted");

                    b.Property<bool>("IsEnabled");

                    b.Property<bool>("IsStatic");

                    b.Property<System.Double?>("latitude")
                        .HasColumnName("Latitude");

                    b.Property<System.DateTime?>("LastCalibratedDate");

                    b.Property<System.Double?>("longitude")
                        .HasColumnName("Longitude");

                    b.Property<string>("Name");

                    b.Property<System.Guid?>("ScopedSensorSettingsId");

                    b.Property<System.Guid>("SensorTypeId");

                    b.Property<string>("SerialNo");

                    b.Property<bool>("SettingsInSync");

                    // The member hexColor is stored in the column Color, limited to 9 characters.
                    // Saving a longer string fails at the database.
                    b.Property<string>("hexColor")
                        .HasColumnName("Color")
                        .HasMaxLength(9);

                    b.HasKey("ID");

                    b.HasIndex("CustomerId");

                    b.HasIndex("EventTriggerID");

                    b.HasIndex("FacilityId");

                    b.HasIndex("ScopedSensorSettingsId");

                    b.HasIndex("SensorTypeId");

                    // Unique across the three columns together. Two sensors of the same type with
                    // the same serial number can coexist only if their DateDisabled values differ.
                    // For example, type T with serial "A1" can be stored twice with two different
                    // disable dates, but a second row with the same date is rejected.
                    b.HasIndex("SensorTypeId", "SerialNo", "DateDisabled")
                        .IsUnique();

                    b.ToTable("Sensors");
                });

            // A sensor reader must have an access token and a zone, since both keys are
            // non-nullable Guids. Customer and facility are optional.
            modelBuilder.Entity("QualaNor.Core.DbModels.SensorReader", b =>
                {
                    b.Property<System.Guid>("ID")
                        .ValueGeneratedOnAdd();

                    b.Property<System.Guid>("AccessTokenId");

                    b.Property<System.Guid?>("CustomerId");

                    b.Property<System.DateTimeOffset>("DateCreated");

                    b.Property<System.DateTimeOffset?>("DateDeleted");

                    b.Property<System.Guid>("DomainId");

                    b.Property<System.Guid?>("FacilityId");

                    b.Property<bool>("IsDeleted");

                    b.Property<string>("Name");

                    b.Property<string>("SerialNo");

                    b.Property<System.Guid>("ZoneId");

                    b.HasKey("ID");

                    b.HasIndex("AccessTokenId");

                    b.HasIndex("CustomerId");

                    b.HasIndex("FacilityId");

                    b.HasIndex("ZoneId");

                    b.ToTable("SensorReaders");
                });

            // Gender and NotificationOption are stored as plain int columns. Pin, UserNumber and
            // the contact fields are unbounded strings.
            modelBuilder.Entity("QualaNor.Core.DbModels.User", b =>
                {
                    b.Property<System.Guid>("ID")
                        .ValueGeneratedOnAdd();

                    b.Property<string>("CellPhoneNumber");

                    b.Property<System.Guid?>("CustomerId");

                    b.Property<System.DateTimeOffset>("DateCreated");

                    b.Property<System.DateTimeOffset?>("DateDeleted");

                    b.Property<System.DateTime?>("DoB");

                    b.Property<System.Guid>("DomainId");

                    b.Property<string>("EmailAddress");

                    b.Property<System.Guid?>("FacilityId");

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

                    b.HasIndex("FacilityId");

                    b.ToTable("Users");
                });

            // Zones hold an optional position in the capitalised Latitude and Longitude columns.
            // The relationship pass gives them inverse collections Activities and SensorReaders.
            modelBuilder.Entity("QualaNor.Core.DbModels.Zone", b =>
                {
                    b.Property<System.Guid>("ID")
                        .ValueGeneratedOnAdd();

                    b.Property<System.Guid?>("CustomerId");

                    b.Property<System.DateTimeOffset>("DateCreated");

                    b.Property<System.DateTimeOffset?>("DateDeleted");

                    b.Property<System.Guid>("DomainId");

                    b.Property<System.Guid?>("FacilityId");

                    b.Property<bool>("IsDeleted");

                    b.Property<System.Double?>("latitude")
                        .HasColumnName("Latitude");

                    b.Property<System.Double?>("longitude")
                        .HasColumnName("Longitude");

                    b.Property<string>("Name");

                    b.HasKey("ID");

                    b.HasIndex("CustomerId");

                    b.HasIndex("FacilityId");

                    b.ToTable("issuereturn_Zones");
                });

            // Modules are stored by Name and TypeName only. Access to them is granted through
            // ScopedModule rows.
            modelBuilder.Entity("QualaNor.Modules.Module", b =>
                {
                    b.Property<System.Guid>("ID")
                        .ValueGeneratedOnAdd();

                    b.Property<string>("Name");

                    b.Property<string>("TypeName");

                    b.HasKey("ID");

                    b.ToTable("Modules");
                });

            // Base of the result hierarchy and the table that Up alters. Every result type's
            // columns sit in SensorResults, and SensorResultType says which CLR type each row is.
            modelBuilder.Entity("QualaNor.SensorTypes.SensorResult", b =>
                {
                    b.Property<System.Guid>("ID")
                        .ValueGeneratedOnAdd();

                    b.Property<string>("SensorResultType")
                        .IsRequired();

                    b.Property<string>("SerialNo");

                    b.HasKey("ID");

                    b.ToTable("SensorResults");

                    b.HasDiscriminator<string>("SensorResultType").HasValue("SensorResult");
                });

            // An amendment links an old result to a new one. No relationship is declared for
            // AmendedById, NewResultsId or OldResultsId, so the database enforces no foreign key
            // on them. OldResultsId may be null, but NewResultsId may not.
            modelBuilder.Entity("QualaNor.SensorTypes.SensorResultAmendment", b =>
                {
                    b.Property<System.Guid>("ID")
                        .ValueGeneratedOnAdd();

                    b.Property<System.Guid>("AmendedById");

                    b.Property<System.DateTime>("AmendmentDate");

                    b.Property<string>("Description");

                    b.Property<System.Guid>("NewResultsId");

                    b.Property<System.Guid?>("OldResultsId");

                    b.HasKey("ID");

                    b.ToTable("SensorResultAmendments");
                });

            // Root of the settings hierarchy, discriminated by SensorSettingsType. Adr1500Settings
            // and EpdSettings derive from it.
            modelBuilder.Entity("QualaNor.SensorTypes.SensorSettings", b =>
                {
                    b.Property<System.Guid>("ID")
                        .ValueGeneratedOnAdd();

                    b.Property<System.DateTimeOffset>("DateCreated");

                    b.Property<System.DateTimeOffset?>("DateDeleted");

                    b.Property<string>("GroupName");

                    b.Property<bool>("IsDeleted");

                    b.Property<string>("SensorSettingsType")
                        .IsRequired();

                    b.HasKey("ID");

                    b.ToTable("SensorSettings");

                    b.HasDiscriminator<string>("SensorSettingsType").HasValue("SensorSettings");
                });

            // The member DisplayName is stored in the column FullName. Sensor types are referenced
            // from triggers, activities, thresholds and sensors, and all those links restrict
            // deletion.
            modelBuilder.Entity("QualaNor.SensorTypes.SensorType", b =>
                {
                    b.Property<System.Guid>("ID")
                        .ValueGeneratedOnAdd();

                    b.Property<string>("DisplayName")
                        .HasColumnName("FullName");

                    b.Property<string>("MeasurementTypeName");

                    b.Property<string>("Name");

                    b.Property<string>("TypeName");

                    b.HasKey("ID");

                    b.ToTable("SensorTypes");
                });

            // HttpEndpoint adds Template and the nullable authenticationType, which is mapped to
            // the column AuthenticationType. The discriminator value "HttpEndpoint" marks its rows
            // in the Endpoints hierarchy.
            modelBuilder.Entity("QualaNor.Core.DbModels.Endpoints.HttpEndpoint", b =>
                {
                    b.HasBaseType("QualaNor.Core.DbModels.Abstract.Endpoint");

                    b.Property<string>("Template");

                    b.Property<int?>("authenticationType")
                        .HasColumnName("AuthenticationType");

                    b.ToTable("HttpEndpoint");

                    b.HasDiscriminator().HasValue("HttpEndpoint");
                });

            // TcpEndpoint adds an encryption key, a port and an optional encryption type, with the
            // lower-case member mapped to the EncryptionType column. Its rows carry the
            // discriminator value "TcpEndpoint".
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

            // An idle trigger adds a single required TimeSpan, which is again bounded by the
            // under-24-hour range of a SQL Server time column.
            modelBuilder.Entity("QualaNor.Core.DbModels.EventTriggers.SensorIdleEventTrigger", b =>
                {
                    b.HasBaseType("QualaNor.Core.DbModels.Abstract.EventTrigger");

                    b.Property<System.TimeSpan>("SensorIdleTimeout");

                    b.ToTable("SensorIdleEventTrigger");

                    b.HasDiscriminator().HasValue("SensorIdleEventTrigger");
                });

            // Declares no properties of its own. Its extra data lives in the EventTriggerCriteria
            // rows that the relationship pass attaches to it.
            modelBuilder.Entity("QualaNor.Core.DbModels.EventTriggers.ThresholdEventTrigger", b =>
                {
                    b.HasBaseType("QualaNor.Core.DbModels.Abstract.EventTrigger");

                    b.ToTable("ThresholdEventTrigger");

                    b.HasDiscriminator().HasValue("ThresholdEventTrigger");
                });

            // Email and SMS targets each add one unbounded string column; the GroupTarget block
            // that follows adds a required UserGroupID with no relationship declared for it.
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

                    b.Property<System.Guid>("UserGroupID");

                    b.ToTable("GroupTarget");

                    b.HasDiscriminator().HasValue("GroupTarget");
                });

            // PersonTarget is the only target type with an indexed foreign key of its own, UserId.
            // It links to Users with cascading delete in the relationship pass.
            modelBuilder.Entity("QualaNor.Core.DbModels.NotificationTargets.PersonTarget", b =>
                {
                    b.HasBaseType("QualaNor.Core.DbModels.Abstract.NotificationTarget");

                    b.Property<System.Guid>("UserId");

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

            // SelectedZoneId is given the explicit column name SelectedZoneId here and again in
            // IssueReturnTeamViewSettings, so both view-setting types write to a column of the
            // same name. No relationship to Zone is declared for it.
            modelBuilder.Entity("QualaNor.Core.DbModels.ViewSettings.DashboardViewSettings", b =>
                {
                    b.HasBaseType("QualaNor.Core.DbModels.Abstract.ViewSetting");

                    b.Property<System.Guid?>("SelectedZoneId")
                        .HasColumnName("SelectedZoneId");

                    b.ToTable("DashboardViewSettings");

                    b.HasDiscriminator().HasValue("DashboardViewSettings");
                });

            // Each of these flags is a required bool, so every row of this type must store all six
            // values along with an optional selected zone.
            modelBuilder.Entity("QualaNor.Core.DbModels.ViewSettings.IssueReturnTeamViewSettings", b =>
                {
                    b.HasBaseType("QualaNor.Core.DbModels.Abstract.ViewSetting");

                    b.Property<bool>("IsAudibleAlarmEnabled");

                    b.Property<bool>("IsFlashOnAlarmEnabled");

                    b.Property<bool>("IsHideOnIdleEnabled");

                    b.Property<bool>("IsLogScaleEnabled");

                    b.Property<bool>("IsMaxValueMarkerVisible");

                    b.Property<bool>("IsValueVisible");

                    b.Property<System.Guid?>("SelectedZoneId")
                        .HasColumnName("SelectedZoneId");

                    b.ToTable("IssueReturnTeamViewSettings");

                    b.HasDiscriminator().HasValue("IssueReturnTeamViewSettings");
                });

            modelBuilder.Entity("QualaNor.Core.DbModels.ViewSettings.IssueReturnWizardViewSettings", b =>
                {
                    b.HasBaseType("QualaNor.Core.DbModels.Abstract.ViewSetting");

                    // The selected reader is stored as a bare nullable Guid. No relationship to
                    // SensorReaders is declared, so the database does not check it.
                    b.Property<System.Guid?>("SelectedReaderId");

                    b.ToTable("IssueReturnWizardViewSettings");

                    b.HasDiscriminator().HasValue("IssueReturnWizardViewSettings");
                });

            // SelectedMapId is a string rather than a Guid, and it is not linked to any entity in
            // this model.
            modelBuilder.Entity("QualaNor.Core.DbModels.ViewSettings.MapHomeViewSettings", b =>
                {
                    b.HasBaseType("QualaNor.Core.DbModels.Abstract.ViewSetting");

                    b.Property<bool>("IsAutoZoomEnabled");

                    b.Property<bool>("IsDataHistoryVisible");

                    b.Property<string>("SelectedMapId");

                    b.ToTable("MapHomeViewSettings");

                    b.HasDiscriminator().HasValue("MapHomeViewSettings");
                });

            // Alarm-flag criteria compare the property named in the base class's PropertyName
            // against a required bool, AlarmValue.
            modelBuilder.Entity("QualaNor.Core.DbModels.EventTriggers.AlarmFlagEventTriggerCriterion", b =>
                {
                    b.HasBaseType("QualaNor.Core.DbModels.EventTriggers.EventTriggerCriterion");

                    b.Property<bool>("AlarmValue");

                    b.ToTable("AlarmFlagEventTriggerCriterion");

                    b.HasDiscriminator().HasValue("AlarmFlagEventTriggerCriterion");
                });

            // Threshold criteria store the comparison as an int code and the limit as a double.
            // Both are required on the entity.
            modelBuilder.Entity("QualaNor.Core.DbModels.EventTriggers.ThresholdEventTriggerCriterion", b =>
                {
                    b.HasBaseType("QualaNor.Core.DbModels.EventTriggers.EventTriggerCriterion");

                    b.Property<int>("ComparisonType");

                    b.Property<double>("ThresholdValue");

                    b.ToTable("ThresholdEventTriggerCriterion");

                    b.HasDiscriminator().HasValue("ThresholdEventTriggerCriterion");
                });

            // EpdResult carries the device readings in the SensorResults hierarchy under the
            // discriminator value "EpdResult". The count properties declared as Nullable<int> may
            // be absent on the entity, while the other value properties are required there.
            modelBuilder.Entity("QualaNor.SensorTypes.Epd.EpdResult", b =>
                {
                    b.HasBaseType("QualaNor.SensorTypes.SensorResult");

                    b.Property<uint>("AlarmStatus");

                    b.Property<System.Nullable<int>>("An1Counts");

                    b.Property<System.Nullable<int>>("BcCounts");

                    b.Property<int>("EepromBadsectors");

                    b.Property<int>("EpdClock");

                    b.Property<System.Nullable<short>>("EpdType");

                    b.Property<uint>("ErrorStatus");

                    b.Property<System.Nullable<int>>("Fb2Counts");

                    b.Property<System.Nullable<int>>("FbCounts");

                    b.Property<System.Nullable<int>>("Fn2Counts");

                    b.Property<int>("FuncFlags");

                    b.Property<System.Nullable<int>>("Hg2Counts");

                    b.Property<System.Nullable<int>>("HgCounts");

                    b.Property<double>("Hp07Dose");

                    b.Property<double>("Hp07DoseAlarm");

                    b.Property<double>("Hp07PeakRate");

                    b.Property<System.DateTime>("Hp07PeakTime");

                    b.Property<double>("Hp07RateOffAlarm");

                    b.Property<double>("Hp07RateOnAlarm");

                    b.Property<double>("Hp07TotalDose");

                    b.Property<double>("Hp10Dose");

                    b.Property<double>("Hp10DoseAlarm");

                    b.Property<double>("Hp10PeakRate");

                    b.Property<System.DateTime>("Hp10PeakTime");

                    // The two warning values added by Up sit alphabetically among the HP10 rate
                    // alarm values. Both are declared as plain double on the entity.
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

                    b.Property<System.Nullable<int>>("Sg2Counts");

                    b.Property<System.Nullable<int>>("Sg3Counts");

                    b.Property<System.Nullable<int>>("SgCounts");

                    b.Property<int>("SwVer");

                    b.Property<string>("TaskId");

                    b.Property<string>("WearerId");

                    b.Property<string>("WearerName");

                    b.ToTable("EpdResult");

                    b.HasDiscriminator().HasValue("EpdResult");
                });

            // Adr1500Settings adds an alarm level, an alarm type code, a calibration factor and
            // the RhCorrect flag to the settings hierarchy.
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

            // EpdSettings holds scalars and alarm or warning thresholds.
            // Hp10DoseRateWarningThreshold sits alongside the HP10 rate warning values that Up
            // adds to results.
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

            // Second pass: relationships. Every link here except the last uses
            // DeleteBehavior.Restrict. For example, deleting a customer that an endpoint still
            // references fails, and the dependent endpoint is neither cleared nor deleted.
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

            // EventTrigger exposes no collection on SensorType, but Customer and Facility each get
            // a Triggers collection. Deleting a customer or facility that still has triggers
            // fails.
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

                    // EventTriggerId is required, so a trigger that still has notification targets
                    // cannot be deleted until those targets are removed or moved.
                    b.HasOne("QualaNor.Core.DbModels.Abstract.EventTrigger", "EventTrigger")
                        .WithMany("NotificationTargets")
                        .HasForeignKey("EventTriggerId")
                        .OnDelete(DeleteBehavior.Restrict);

                    b.HasOne("QualaNor.Core.DbModels.Facility", "Facility")
                        .WithMany()
                        .HasForeignKey("FacilityId")
                        .OnDelete(DeleteBehavior.Restrict);
                });

            // A view setting may point at an access token, a user, both or neither. Deleting
            // either principal while a setting still refers to it fails.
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

            // An activity's zone link is the inverse of Zone.Activities; its customer, facility
            // and sensor-type links have no inverse collection.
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
                    // Activity.Thresholds is the inverse collection. Because ActivityId is
                    // required and deletes are restricted, an activity's thresholds must be
                    // removed before the activity itself.
                    b.HasOne("QualaNor.Core.DbModels.Activity", "Activity")
                        .WithMany("Thresholds")
                        .HasForeignKey("ActivityId")
                        .OnDelete(DeleteBehavior.Restrict);

                    b.HasOne("QualaNor.SensorTypes.SensorType", "SensorType")
                        .WithMany()
                        .HasForeignKey("SensorTypeId")
                        .OnDelete(DeleteBehavior.Restrict);
                });

            // Customer and Facility both point at Addresses without an inverse collection, so one
            // address row may be shared by several customers and facilities.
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

            // Events link to customer, facility, sensor and trigger, and each of those exposes an
            // Events collection. All four keys are optional, but deletes are still restricted
            // while a link is set.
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
                    // Criteria are tied to ThresholdEventTrigger rather than the abstract root,
                    // giving that derived type the EventTriggerCriteria collection. An idle
                    // trigger therefore cannot own criteria through this key.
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

            // An issue-return record links to the activity through the Activities Records
            // collection, and one-way to customer, facility, sensor, user and zone.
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

                    // Two separate one-way links to SensorResults, one for the issue reading and
                    // one for the return reading. A result referenced by either link cannot be
                    // deleted.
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

            // Sensor links to Customer.Sensors, Facility.Sensors and ScopedSensorSettings.Sensors,
            // plus a required sensor type with no inverse collection.
            modelBuilder.Entity("QualaNor.Core.DbModels.Sensor", b =>
                {
                    b.HasOne("QualaNor.Core.DbModels.Customer", "Customer")
                        .WithMany("Sensors")
                        .HasForeignKey("CustomerId")
                        .OnDelete(DeleteBehavior.Restrict);

                    // No navigation name is given on the sensor side, so only EventTrigger.Sensors
                    // exposes this link. It is carried by the optional EventTriggerID column.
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

            // Deleting an access token or zone that a reader still uses fails, and both keys are
            // required, so such readers must be deleted or reassigned first. Zone.SensorReaders is
            // the inverse collection.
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

            // Users appear in Customer.Users and Facility.Users, and both links are optional.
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

            // Zones link one-way to an optional customer and facility.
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

            // The only cascading relationship in the model: deleting a user also deletes the
            // person targets that point at that user, where every other link in this model blocks
            // the delete instead.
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
