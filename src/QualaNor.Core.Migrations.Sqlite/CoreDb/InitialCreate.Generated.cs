/*
 * Builds the first SQLite schema for the core database through EF Core's MigrationBuilder: Up
 * queues one CreateTable operation per table, then one CreateIndex per indexed column, and EF Core
 * turns them into SQL when the migration is applied. Tables are queued in dependency order: the
 * tables with no foreign keys come first, and each table named as a principal is created before
 * any table that points at it. Column types map to SQLite storage classes: Guid, string, DateTime
 * and TimeSpan go to TEXT, bool and integer types to INTEGER, and double to REAL. Every foreign
 * key blocks deletion of a referenced row except the one from NotificationTargets to Users, which
 * cascades. The trailing indexes cover each foreign key column, plus two unique indexes on Sensors
 * and Tags.
 */
using System;
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace QualaNor.Core.Migrations.Sqlite.CoreDb
{
    /// <inheritdoc />
    public partial class InitialCreate : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Addresses has no foreign keys of its own and is created first because Customers and
            // Facilities both point at it through AddressId. ID is a Guid stored as TEXT, and no
            // default value is declared for it, so each insert carries its own ID. DateCreated is
            // required but typed as string rather than DateTime, so SQLite stores whatever text is
            // written and does no date parsing; ordering rows by it orders text.
            migrationBuilder.CreateTable(
                name: "Addresses",
                columns: table => new
                {
                    ID = table.Column<Guid>(type: "TEXT", nullable: false),
                    City = table.Column<string>(type: "TEXT", nullable: true),
                    DateCreated = table.Column<string>(type: "TEXT", nullable: false),
                    DateDeleted = table.Column<string>(type: "TEXT", nullable: true),
                    IsDeleted = table.Column<bool>(type: "INTEGER", nullable: false),
                    State = table.Column<string>(type: "TEXT", nullable: true),
                    Street = table.Column<string>(type: "TEXT", nullable: true),
                    ZipCode = table.Column<string>(type: "TEXT", nullable: true)
                },
                constraints: table =>
                {
                    // Every table in this migration uses the same key shape: the single ID column,
                    // under a constraint named PK_ plus the table name. Later migrations that
                    // alter or drop a key refer to it by that name, so it must match exactly.
                    table.PrimaryKey("PK_Addresses", x => x.ID);
                });

            // Hp07DoseLimit and Hp10DoseLimit are nullable REAL, so a limit row may leave either
            // value unset. IsDefault is a required flag stored as 0 or 1, and no unique index
            // covers it, so the database itself accepts several rows with IsDefault = 1. Users
            // reference this table through DoseLimitId, which is why it is created before Users.
            migrationBuilder.CreateTable(
                name: "DoseLimits",
                columns: table => new
                {
                    ID = table.Column<Guid>(type: "TEXT", nullable: false),
                    DateCreated = table.Column<string>(type: "TEXT", nullable: false),
                    DateDeleted = table.Column<string>(type: "TEXT", nullable: true),
                    Hp07DoseLimit = table.Column<double>(type: "REAL", nullable: true),
                    Hp10DoseLimit = table.Column<double>(type: "REAL", nullable: true),
                    IsDefault = table.Column<bool>(type: "INTEGER", nullable: false),
                    IsDeleted = table.Column<bool>(type: "INTEGER", nullable: false),
                    Name = table.Column<string>(type: "TEXT", nullable: true)
                },
                constraints: table =>
                {
                    // The key is the only constraint here; Name is optional text and is not
                    // unique, so two limit rows may share a name.
                    table.PrimaryKey("PK_DoseLimits", x => x.ID);
                });

            // Modules holds only an ID and two optional text columns and has no DateCreated,
            // DateDeleted or IsDeleted columns, unlike most tables here. ScopedModules points at
            // it through a required ModuleId, so a Modules row cannot be deleted while any
            // ScopedModules row still names it.
            migrationBuilder.CreateTable(
                name: "Modules",
                columns: table => new
                {
                    ID = table.Column<Guid>(type: "TEXT", nullable: false),
                    Name = table.Column<string>(type: "TEXT", nullable: true),
                    TypeName = table.Column<string>(type: "TEXT", nullable: true)
                },
                constraints: table =>
                {
                    // Neither Name nor TypeName has a unique index, so the schema allows two
                    // modules with the same TypeName.
                    table.PrimaryKey("PK_Modules", x => x.ID);
                });

            // AmendedById, NewResultsId and OldResultsId are Guid columns with no foreign key in
            // this migration, so SQLite accepts any value in them, and deleting the row a value
            // names leaves it unchanged. NewResultsId is required while OldResultsId may be null.
            // AmendmentDate is a DateTime written as TEXT, unlike the string-typed date columns
            // used by most other tables here.
            migrationBuilder.CreateTable(
                name: "SensorResultAmendments",
                columns: table => new
                {
                    ID = table.Column<Guid>(type: "TEXT", nullable: false),
                    AmendedById = table.Column<Guid>(type: "TEXT", nullable: false),
                    AmendmentDate = table.Column<DateTime>(type: "TEXT", nullable: false),
                    Description = table.Column<string>(type: "TEXT", nullable: true),
                    NewResultsId = table.Column<Guid>(type: "TEXT", nullable: false),
                    OldResultsId = table.Column<Guid>(type: "TEXT", nullable: true)
                },
                constraints: table =>
                {
                    // With no indexes on NewResultsId or OldResultsId, finding the amendments for
                    // a given result means scanning this table.
                    table.PrimaryKey("PK_SensorResultAmendments", x => x.ID);
                });

            // SensorResults is the widest table; apart from ID, SensorResultType and Timestamp
            // every column is nullable, so a row can hold any subset of the readings. Counters and
            // status fields map to INTEGER, EpdType is a short that also lands in INTEGER, dose
            // and rate values are REAL, and the two peak times are DateTime values stored as TEXT.
            // issuereturn_Records references rows here twice, as IssueResultId and ReturnResultId,
            // so a result named by either cannot be deleted while that record exists.
            migrationBuilder.CreateTable(
                name: "SensorResults",
                columns: table => new
                {
                    ID = table.Column<Guid>(type: "TEXT", nullable: false),
                    AlarmStatus = table.Column<int>(type: "INTEGER", nullable: true),
                    An1Counts = table.Column<int>(type: "INTEGER", nullable: true),
                    BcCounts = table.Column<int>(type: "INTEGER", nullable: true),
                    EepromBadsectors = table.Column<int>(type: "INTEGER", nullable: true),
                    EpdClock = table.Column<int>(type: "INTEGER", nullable: true),
                    EpdType = table.Column<short>(type: "INTEGER", nullable: true),
                    ErrorStatus = table.Column<int>(type: "INTEGER", nullable: true),
                    Fb2Counts = table.Column<int>(type: "INTEGER", nullable: true),
                    FbCounts = table.Column<int>(type: "INTEGER", nullable: true),
                    Fn2Counts = table.Column<int>(type: "INTEGER", nullable: true),
                    FnCounts = table.Column<int>(type: "INTEGER", nullable: true),
                    FuncFlags = table.Column<int>(type: "INTEGER", nullable: true),
                    Hg2Counts = table.Column<int>(type: "INTEGER", nullable: true),
                    HgCounts = table.Column<int>(type: "INTEGER", nullable: true),
                    Hp07Dose = table.Column<double>(type: "REAL", nullable: true),
                    Hp07DoseAlarm = table.Column<double>(type: "REAL", nullable: true),
                    Hp07PeakRate = table.Column<double>(type: "REAL", nullable: true),
                    Hp07PeakTime = table.Column<DateTime>(type: "TEXT", nullable: true),
                    Hp07RateOffAlarm = table.Column<double>(type: "REAL", nullable: true),
                    Hp07RateOnAlarm = table.Column<double>(type: "REAL", nullable: true),
                    Hp07TotalDose = table.Column<double>(type: "REAL", nullable: true),
                    Hp10Dose = table.Column<double>(type: "REAL", nullable: true),
                    Hp10DoseAlarm = table.Column<double>(type: "REAL", nullable: true),
                    Hp10PeakRate = table.Column<double>(type: "REAL", nullable: true),
                    Hp10PeakTime = table.Column<DateTime>(type: "TEXT", nullable: true),
                    Hp10RateOffAlarm = table.Column<double>(type: "REAL", nullable: true),
                    Hp10RateOffWarning = table.Column<double>(type: "REAL", nullable: true),
                    Hp10RateOnAlarm = table.Column<double>(type: "REAL", nullable: true),
                    Hp10RateOnWarning = table.Column<double>(type: "REAL", nullable: true),
                    Hp10TotalDose = table.Column<double>(type: "REAL", nullable: true),
                    HpGPlusHpNDoseAlarm = table.Column<double>(type: "REAL", nullable: true),
                    HwVer = table.Column<int>(type: "INTEGER", nullable: true),
                    IsTelemetryEnabled = table.Column<bool>(type: "INTEGER", nullable: true),
                    IssueCount = table.Column<int>(type: "INTEGER", nullable: true),
                    Knocks = table.Column<int>(type: "INTEGER", nullable: true),
                    OffTime = table.Column<int>(type: "INTEGER", nullable: true),
                    OperatingStatus = table.Column<int>(type: "INTEGER", nullable: true),
                    OtherAlarms = table.Column<int>(type: "INTEGER", nullable: true),
                    QualityData = table.Column<int>(type: "INTEGER", nullable: true),
                    RealTime = table.Column<int>(type: "INTEGER", nullable: true),
                    Resets = table.Column<int>(type: "INTEGER", nullable: true),
                    SensorResultType = table.Column<string>(type: "TEXT", nullable: false),
                    SerialNo = table.Column<string>(type: "TEXT", nullable: true),
                    Sg2Counts = table.Column<int>(type: "INTEGER", nullable: true),
                    Sg3Counts = table.Column<int>(type: "INTEGER", nullable: true),
                    SgCounts = table.Column<int>(type: "INTEGER", nullable: true),
                    SwVer = table.Column<int>(type: "INTEGER", nullable: true),
                    TaskId = table.Column<string>(type: "TEXT", nullable: true),
                    Timestamp = table.Column<string>(type: "TEXT", nullable: false),
                    WearerId = table.Column<string>(type: "TEXT", nullable: true),
                    WearerName = table.Column<string>(type: "TEXT", nullable: true)
                },
                constraints: table =>
                {
                    // Only the primary key is declared on SensorResults; no index covers SerialNo,
                    // WearerId or Timestamp, so queries filtering on those columns read the whole
                    // table.
                    table.PrimaryKey("PK_SensorResults", x => x.ID);
                });

            // Threshold, scalar and calibration values are nullable REAL, so a settings row can
            // leave any of them unset. The flags IsNeutronEpdOnly, IsTelemetryEnabled and
            // RhCorrect are nullable too, which gives each three states: 1, 0 or NULL, and code
            // reading them has to handle NULL apart from false. SensorSettingsType is required
            // text and must be filled on each insert. Within this schema only ScopedSensorSettings
            // references this table.
            migrationBuilder.CreateTable(
                name: "SensorSettings",
                columns: table => new
                {
                    ID = table.Column<Guid>(type: "TEXT", nullable: false),
                    AlarmLevel = table.Column<double>(type: "REAL", nullable: true),
                    AlarmType = table.Column<int>(type: "INTEGER", nullable: true),
                    CalibrationFactor = table.Column<double>(type: "REAL", nullable: true),
                    DateCreated = table.Column<string>(type: "TEXT", nullable: false),
                    DateDeleted = table.Column<string>(type: "TEXT", nullable: true),
                    GroupName = table.Column<string>(type: "TEXT", nullable: true),
                    Hp07Scalar = table.Column<double>(type: "REAL", nullable: true),
                    Hp10DoseAlarmThreshold = table.Column<double>(type: "REAL", nullable: true),
                    Hp10DoseRateAlarmThreshold = table.Column<double>(type: "REAL", nullable: true),
                    Hp10DoseRateWarningThreshold = table.Column<double>(type: "REAL", nullable: true),
                    HpGPlusHpNDoseAlarmThreshold = table.Column<double>(type: "REAL", nullable: true),
                    HpNScalar = table.Column<double>(type: "REAL", nullable: true),
                    IsDeleted = table.Column<bool>(type: "INTEGER", nullable: false),
                    IsNeutronEpdOnly = table.Column<bool>(type: "INTEGER", nullable: true),
                    IsTelemetryEnabled = table.Column<bool>(type: "INTEGER", nullable: true),
                    RhCorrect = table.Column<bool>(type: "INTEGER", nullable: true),
                    SensorSettingsType = table.Column<string>(type: "TEXT", nullable: false)
                },
                constraints: table =>
                {
                    // Deleting a SensorSettings row fails while a ScopedSensorSettings row still
                    // points at it, because that foreign key uses Restrict.
                    table.PrimaryKey("PK_SensorSettings", x => x.ID);
                });

            // SensorTypes has no audit or soft-delete columns. Four tables require a SensorTypeId
            // into it: EventTriggers, issuereturn_Activities, issuereturn_ActivityThresholds and
            // Sensors. Each of those keys uses Restrict, so a type stays undeletable as long as
            // any row in those tables names it, whatever that row's IsDeleted value.
            migrationBuilder.CreateTable(
                name: "SensorTypes",
                columns: table => new
                {
                    ID = table.Column<Guid>(type: "TEXT", nullable: false),
                    FullName = table.Column<string>(type: "TEXT", nullable: true),
                    MeasurementTypeName = table.Column<string>(type: "TEXT", nullable: true),
                    Name = table.Column<string>(type: "TEXT", nullable: true),
                    TypeName = table.Column<string>(type: "TEXT", nullable: true)
                },
                constraints: table =>
                {
                    // No unique index covers Name or FullName, so the schema allows two types with
                    // the same name; anything that looks a type up by name must cope with more
                    // than one match.
                    table.PrimaryKey("PK_SensorTypes", x => x.ID);
                });

            // Tags stores one Value text per row, and the unique index created near the end of Up
            // lets each non-null Value appear at most once. That index ignores IsDeleted, so a row
            // with IsDeleted = 1 still holds its Value and a new tag with the same text is
            // rejected. DbEntityTags links tags to sensors through a required TagId.
            migrationBuilder.CreateTable(
                name: "Tags",
                columns: table => new
                {
                    ID = table.Column<Guid>(type: "TEXT", nullable: false),
                    DateCreated = table.Column<string>(type: "TEXT", nullable: false),
                    DateDeleted = table.Column<string>(type: "TEXT", nullable: true),
                    IsDeleted = table.Column<bool>(type: "INTEGER", nullable: false),
                    Value = table.Column<string>(type: "TEXT", nullable: true)
                },
                constraints: table =>
                {
                    // Because the key is a Guid, two tags with the same text are told apart only
                    // by ID; the unique index on Value is what keeps the text distinct.
                    table.PrimaryKey("PK_Tags", x => x.ID);
                });

            // Customers is the first table with a foreign key, so it follows Addresses. AddressId
            // is nullable: a customer may have no address, and when it has one, the Addresses row
            // must already exist at insert time if foreign key enforcement is on for the SQLite
            // connection. DomainId is a required Guid with no foreign key here, so any value is
            // accepted, including one that names nothing.
            migrationBuilder.CreateTable(
                name: "Customers",
                columns: table => new
                {
                    ID = table.Column<Guid>(type: "TEXT", nullable: false),
                    AddressId = table.Column<Guid>(type: "TEXT", nullable: true),
                    ContactName = table.Column<string>(type: "TEXT", nullable: true),
                    DateCreated = table.Column<string>(type: "TEXT", nullable: false),
                    DateDeleted = table.Column<string>(type: "TEXT", nullable: true),
                    DomainId = table.Column<Guid>(type: "TEXT", nullable: false),
                    EmailAddress = table.Column<string>(type: "TEXT", nullable: true),
                    IsDeleted = table.Column<bool>(type: "INTEGER", nullable: false),
                    Name = table.Column<string>(type: "TEXT", nullable: true),
                    Telephone = table.Column<string>(type: "TEXT", nullable: true)
                },
                constraints: table =>
                {
                    // The primary key and the foreign key are emitted inside the same CREATE TABLE
                    // statement; SQLite's ALTER TABLE cannot add a foreign key to an existing
                    // table, so constraints have to be declared when the table is created.
                    table.PrimaryKey("PK_Customers", x => x.ID);
                    // Restrict makes SQLite refuse to delete an Addresses row while a customer
                    // still points at it. For example, deleting address A fails if customer C has
                    // AddressId = A, and succeeds once C's AddressId is set to NULL or to another
                    // address. SQLite checks these rules only when foreign key enforcement is on
                    // for the connection.
                    table.ForeignKey(
                        name: "FK_Customers_Addresses_AddressId",
                        column: x => x.AddressId,
                        principalTable: "Addresses",
                        principalColumn: "ID",
                        onDelete: ReferentialAction.Restrict);
                });

            // Facilities references both Addresses and Customers, so it must come after both.
            // CustomerId is nullable, so a facility can exist without a customer. Apart from
            // CustomerId the column layout matches Customers, including the required DomainId that
            // has no foreign key.
            migrationBuilder.CreateTable(
                name: "Facilities",
                columns: table => new
                {
                    ID = table.Column<Guid>(type: "TEXT", nullable: false),
                    AddressId = table.Column<Guid>(type: "TEXT", nullable: true),
                    ContactName = table.Column<string>(type: "TEXT", nullable: true),
                    CustomerId = table.Column<Guid>(type: "TEXT", nullable: true),
                    DateCreated = table.Column<string>(type: "TEXT", nullable: false),
                    DateDeleted = table.Column<string>(type: "TEXT", nullable: true),
                    DomainId = table.Column<Guid>(type: "TEXT", nullable: false),
                    EmailAddress = table.Column<string>(type: "TEXT", nullable: true),
                    IsDeleted = table.Column<bool>(type: "INTEGER", nullable: false),
                    Name = table.Column<string>(type: "TEXT", nullable: true),
                    Telephone = table.Column<string>(type: "TEXT", nullable: true)
                },
                constraints: table =>
                {
                    // The key constraint comes first and the two foreign keys follow; SQLite
                    // compares the referencing value against ID in the target table, so both sides
                    // must hold the same Guid text.
                    table.PrimaryKey("PK_Facilities", x => x.ID);
                    // AddressId is not unique here or in Customers, so one Addresses row may be
                    // referenced by several customers and facilities at once, and Restrict keeps
                    // it from being deleted while any of them remain.
                    table.ForeignKey(
                        name: "FK_Facilities_Addresses_AddressId",
                        column: x => x.AddressId,
                        principalTable: "Addresses",
                        principalColumn: "ID",
                        onDelete: ReferentialAction.Restrict);
                    // A facility pointing at a customer blocks deletion of that customer; removing
                    // a customer therefore needs its facilities deleted or detached first, along
                    // with rows in every other table that references Customers.
                    table.ForeignKey(
                        name: "FK_Facilities_Customers_CustomerId",
                        column: x => x.CustomerId,
                        principalTable: "Customers",
                        principalColumn: "ID",
                        onDelete: ReferentialAction.Restrict);
                });

            // AccessTokens may belong to a customer, a facility, both or neither, as both keys are
            // nullable and no check constraint ties them together. DateExpires and LastUsed are
            // nullable string columns; SQLite stores them as given and does not check that they
            // hold dates. DisplaySettings, SensorReaders and ViewSettings refer to this table, so
            // it is created before them.
            migrationBuilder.CreateTable(
                name: "AccessTokens",
                columns: table => new
                {
                    ID = table.Column<Guid>(type: "TEXT", nullable: false),
                    CustomerId = table.Column<Guid>(type: "TEXT", nullable: true),
                    DateCreated = table.Column<string>(type: "TEXT", nullable: false),
                    DateDeleted = table.Column<string>(type: "TEXT", nullable: true),
                    DateExpires = table.Column<string>(type: "TEXT", nullable: true),
                    DomainId = table.Column<Guid>(type: "TEXT", nullable: false),
                    FacilityId = table.Column<Guid>(type: "TEXT", nullable: true),
                    IsDeleted = table.Column<bool>(type: "INTEGER", nullable: false),
                    LastUsed = table.Column<string>(type: "TEXT", nullable: true),
                    Name = table.Column<string>(type: "TEXT", nullable: true),
                    SourceAddress = table.Column<string>(type: "TEXT", nullable: true),
                    Token = table.Column<string>(type: "TEXT", nullable: true),
                    URL = table.Column<string>(type: "TEXT", nullable: true)
                },
                constraints: table =>
                {
                    // Token and URL are plain optional text with no unique index, so the schema
                    // does not stop two rows from holding the same Token value.
                    table.PrimaryKey("PK_AccessTokens", x => x.ID);
                    // The CustomerId and FacilityId pair of foreign keys, each with Restrict,
                    // recurs in most of the tables that follow.
                    table.ForeignKey(
                        name: "FK_AccessTokens_Customers_CustomerId",
                        column: x => x.CustomerId,
                        principalTable: "Customers",
                        principalColumn: "ID",
                        onDelete: ReferentialAction.Restrict);
                    // The two keys are checked independently: nothing verifies that the facility
                    // named here belongs to the customer named in the same row.
                    table.ForeignKey(
                        name: "FK_AccessTokens_Facilities_FacilityId",
                        column: x => x.FacilityId,
                        principalTable: "Facilities",
                        principalColumn: "ID",
                        onDelete: ReferentialAction.Restrict);
                });

            // Endpoints has three required flags, IsAutoCreateSensorsEnabled, IsDeleted and
            // IsEnabled, stored as 0 or 1, and a required EndpointType text. Port is a nullable
            // INTEGER, and SQLite does not restrict it to any range. AuthenticationType and
            // EncryptionType are nullable integers with no lookup table behind them in this
            // schema. SensorType is plain text, not a foreign key to SensorTypes, so renaming or
            // deleting a type does not touch it.
            migrationBuilder.CreateTable(
                name: "Endpoints",
                columns: table => new
                {
                    ID = table.Column<Guid>(type: "TEXT", nullable: false),
                    AuthenticationType = table.Column<int>(type: "INTEGER", nullable: true),
                    CustomerId = table.Column<Guid>(type: "TEXT", nullable: true),
                    DateCreated = table.Column<string>(type: "TEXT", nullable: false),
                    DateDeleted = table.Column<string>(type: "TEXT", nullable: true),
                    DomainId = table.Column<Guid>(type: "TEXT", nullable: false),
                    EncryptionKey = table.Column<string>(type: "TEXT", nullable: true),
                    EncryptionType = table.Column<int>(type: "INTEGER", nullable: true),
                    EndpointType = table.Column<string>(type: "TEXT", nullable: false),
                    FacilityId = table.Column<Guid>(type: "TEXT", nullable: true),
                    IsAutoCreateSensorsEnabled = table.Column<bool>(type: "INTEGER", nullable: false),
                    IsDeleted = table.Column<bool>(type: "INTEGER", nullable: false),
                    IsEnabled = table.Column<bool>(type: "INTEGER", nullable: false),
                    Port = table.Column<int>(type: "INTEGER", nullable: true),
                    ProviderName = table.Column<string>(type: "TEXT", nullable: true),
                    SensorType = table.Column<string>(type: "TEXT", nullable: true),
                    SerialNo = table.Column<string>(type: "TEXT", nullable: true),
                    Template = table.Column<string>(type: "TEXT", nullable: true)
                },
                constraints: table =>
                {
                    // No index covers SerialNo or SensorType here, so matching an endpoint by
                    // those values scans the table.
                    table.PrimaryKey("PK_Endpoints", x => x.ID);
                    // Deleting a customer fails while any endpoint still names it through
                    // CustomerId.
                    table.ForeignKey(
                        name: "FK_Endpoints_Customers_CustomerId",
                        column: x => x.CustomerId,
                        principalTable: "Customers",
                        principalColumn: "ID",
                        onDelete: ReferentialAction.Restrict);
                    // The facility link follows the same Restrict rule as the customer link, and
                    // both may be NULL at once.
                    table.ForeignKey(
                        name: "FK_Endpoints_Facilities_FacilityId",
                        column: x => x.FacilityId,
                        principalTable: "Facilities",
                        principalColumn: "ID",
                        onDelete: ReferentialAction.Restrict);
                });

            // EventTriggers must exist before EventTriggerCriteria, Sensors, NotificationTargets
            // and Events, all of which point at it. AutoCloseTimeout and SensorIdleTimeout are
            // TimeSpan values kept as TEXT and may be null. Priority is a required INTEGER and
            // SensorTypeId a required reference, so each trigger is tied to exactly one sensor
            // type.
            migrationBuilder.CreateTable(
                name: "EventTriggers",
                columns: table => new
                {
                    ID = table.Column<Guid>(type: "TEXT", nullable: false),
                    AutoCloseTimeout = table.Column<TimeSpan>(type: "TEXT", nullable: true),
                    CustomerId = table.Column<Guid>(type: "TEXT", nullable: true),
                    DateCreated = table.Column<string>(type: "TEXT", nullable: false),
                    DateDeleted = table.Column<string>(type: "TEXT", nullable: true),
                    DomainId = table.Column<Guid>(type: "TEXT", nullable: false),
                    EventTriggerType = table.Column<string>(type: "TEXT", nullable: false),
                    FacilityId = table.Column<Guid>(type: "TEXT", nullable: true),
                    IsDeleted = table.Column<bool>(type: "INTEGER", nullable: false),
                    Name = table.Column<string>(type: "TEXT", nullable: true),
                    Priority = table.Column<int>(type: "INTEGER", nullable: false),
                    SensorIdleTimeout = table.Column<TimeSpan>(type: "TEXT", nullable: true),
                    SensorTypeId = table.Column<Guid>(type: "TEXT", nullable: false)
                },
                constraints: table =>
                {
                    // Name is optional and not unique, so triggers are identified only by ID.
                    table.PrimaryKey("PK_EventTriggers", x => x.ID);
                    // Like the other scoped tables, a trigger's customer and facility links are
                    // both optional and each blocks deletion of the row it names.
                    table.ForeignKey(
                        name: "FK_EventTriggers_Customers_CustomerId",
                        column: x => x.CustomerId,
                        principalTable: "Customers",
                        principalColumn: "ID",
                        onDelete: ReferentialAction.Restrict);
                    table.ForeignKey(
                        name: "FK_EventTriggers_Facilities_FacilityId",
                        column: x => x.FacilityId,
                        principalTable: "Facilities",
                        principalColumn: "ID",
                        onDelete: ReferentialAction.Restrict);
                    // Because this key is Restrict and SensorTypeId is required, a SensorTypes row
                    // cannot be deleted while any trigger names it, and a trigger cannot be moved
                    // to no type at all.
                    table.ForeignKey(
                        name: "FK_EventTriggers_SensorTypes_SensorTypeId",
                        column: x => x.SensorTypeId,
                        principalTable: "SensorTypes",
                        principalColumn: "ID",
                        onDelete: ReferentialAction.Restrict);
                });

            // Zones carry optional Latitude and Longitude as REAL; the schema does not check their
            // range, so a value such as 200 is stored as given. issuereturn_Activities,
            // SensorReaders and issuereturn_Records reference this table by ZoneId, which is why
            // it comes before all three.
            migrationBuilder.CreateTable(
                name: "issuereturn_Zones",
                columns: table => new
                {
                    ID = table.Column<Guid>(type: "TEXT", nullable: false),
                    CustomerId = table.Column<Guid>(type: "TEXT", nullable: true),
                    DateCreated = table.Column<string>(type: "TEXT", nullable: false),
                    DateDeleted = table.Column<string>(type: "TEXT", nullable: true),
                    DomainId = table.Column<Guid>(type: "TEXT", nullable: false),
                    FacilityId = table.Column<Guid>(type: "TEXT", nullable: true),
                    IsDeleted = table.Column<bool>(type: "INTEGER", nullable: false),
                    Latitude = table.Column<double>(type: "REAL", nullable: true),
                    Longitude = table.Column<double>(type: "REAL", nullable: true),
                    Name = table.Column<string>(type: "TEXT", nullable: true)
                },
                constraints: table =>
                {
                    // The table name keeps its issuereturn_ prefix, and the key, foreign key and
                    // index names all embed it, so any raw SQL against these objects must use the
                    // prefixed names.
                    table.PrimaryKey("PK_issuereturn_Zones", x => x.ID);
                    // A zone can be scoped to a customer, a facility, both or neither; deleting
                    // either principal fails while the zone still names it.
                    table.ForeignKey(
                        name: "FK_issuereturn_Zones_Customers_CustomerId",
                        column: x => x.CustomerId,
                        principalTable: "Customers",
                        principalColumn: "ID",
                        onDelete: ReferentialAction.Restrict);
                    // Deleting a facility requires clearing or removing its zones first, along
                    // with the zones' own dependents in activities, readers and records.
                    table.ForeignKey(
                        name: "FK_issuereturn_Zones_Facilities_FacilityId",
                        column: x => x.FacilityId,
                        principalTable: "Facilities",
                        principalColumn: "ID",
                        onDelete: ReferentialAction.Restrict);
                });

            // ScopedModules links a Modules row, required through ModuleId, to an optional
            // customer and facility. No unique index covers ModuleId with CustomerId and
            // FacilityId, so the same module can be linked to the same scope in more than one row.
            migrationBuilder.CreateTable(
                name: "ScopedModules",
                columns: table => new
                {
                    ID = table.Column<Guid>(type: "TEXT", nullable: false),
                    CustomerId = table.Column<Guid>(type: "TEXT", nullable: true),
                    DateCreated = table.Column<string>(type: "TEXT", nullable: false),
                    DateDeleted = table.Column<string>(type: "TEXT", nullable: true),
                    DomainId = table.Column<Guid>(type: "TEXT", nullable: false),
                    FacilityId = table.Column<Guid>(type: "TEXT", nullable: true),
                    IsDeleted = table.Column<bool>(type: "INTEGER", nullable: false),
                    ModuleId = table.Column<Guid>(type: "TEXT", nullable: false)
                },
                constraints: table =>
                {
                    // The link has its own Guid ID rather than a composite key of module and
                    // scope, which is what allows the repeated pairs described above.
                    table.PrimaryKey("PK_ScopedModules", x => x.ID);
                    table.ForeignKey(
                        name: "FK_ScopedModules_Customers_CustomerId",
                        column: x => x.CustomerId,
                        principalTable: "Customers",
                        principalColumn: "ID",
                        onDelete: ReferentialAction.Restrict);
                    table.ForeignKey(
                        name: "FK_ScopedModules_Facilities_FacilityId",
                        column: x => x.FacilityId,
                        principalTable: "Facilities",
                        principalColumn: "ID",
                        onDelete: ReferentialAction.Restrict);
                    // ModuleId is the only required foreign key in this table, so a link row
                    // cannot exist without an existing module.
                    table.ForeignKey(
                        name: "FK_ScopedModules_Modules_ModuleId",
                        column: x => x.ModuleId,
                        principalTable: "Modules",
                        principalColumn: "ID",
                        onDelete: ReferentialAction.Restrict);
                });

            // Same shape as ScopedModules, pointing at SensorSettings instead of Modules. Sensors
            // refer to this table through the nullable ScopedSensorSettingsId, so a sensor's
            // settings are reached in two steps: Sensors to ScopedSensorSettings, then
            // ScopedSensorSettings to SensorSettings.
            migrationBuilder.CreateTable(
                name: "ScopedSensorSettings",
                columns: table => new
                {
                    ID = table.Column<Guid>(type: "TEXT", nullable: false),
                    CustomerId = table.Column<Guid>(type: "TEXT", nullable: true),
                    DateCreated = table.Column<string>(type: "TEXT", nullable: false),
                    DateDeleted = table.Column<string>(type: "TEXT", nullable: true),
                    DomainId = table.Column<Guid>(type: "TEXT", nullable: false),
                    FacilityId = table.Column<Guid>(type: "TEXT", nullable: true),
                    IsDeleted = table.Column<bool>(type: "INTEGER", nullable: false),
                    SensorSettingsId = table.Column<Guid>(type: "TEXT", nullable: false)
                },
                constraints: table =>
                {
                    // As with ScopedModules, nothing prevents two rows from linking the same
                    // settings to the same customer and facility.
                    table.PrimaryKey("PK_ScopedSensorSettings", x => x.ID);
                    table.ForeignKey(
                        name: "FK_ScopedSensorSettings_Customers_CustomerId",
                        column: x => x.CustomerId,
                        principalTable: "Customers",
                        principalColumn: "ID",
                        onDelete: ReferentialAction.Restrict);
                    table.ForeignKey(
                        name: "FK_ScopedSensorSettings_Facilities_FacilityId",
                        column: x => x.FacilityId,
                        principalTable: "Facilities",
                        principalColumn: "ID",
                        onDelete: ReferentialAction.Restrict);
                    // A SensorSettings row cannot be deleted while any link here names it, and a
                    // link cannot be deleted while any sensor names the link, so removal runs from
                    // Sensors inward.
                    table.ForeignKey(
                        name: "FK_ScopedSensorSettings_SensorSettings_SensorSettingsId",
                        column: x => x.SensorSettingsId,
                        principalTable: "SensorSettings",
                        principalColumn: "ID",
                        onDelete: ReferentialAction.Restrict);
                });

            // Users references Customers, Facilities and DoseLimits, all optionally. Gender and
            // NotificationOption are required INTEGER columns with no default declared, so an
            // INSERT that omits either fails with a NOT NULL error. DoB is a DateTime stored as
            // TEXT and may be null. NotificationTargets, ViewSettings and issuereturn_Records
            // point at users, and only the first of these cascades on delete.
            migrationBuilder.CreateTable(
                name: "Users",
                columns: table => new
                {
                    ID = table.Column<Guid>(type: "TEXT", nullable: false),
                    CellPhoneNumber = table.Column<string>(type: "TEXT", nullable: true),
                    CustomerId = table.Column<Guid>(type: "TEXT", nullable: true),
                    DateCreated = table.Column<string>(type: "TEXT", nullable: false),
                    DateDeleted = table.Column<string>(type: "TEXT", nullable: true),
                    DoB = table.Column<DateTime>(type: "TEXT", nullable: true),
                    DomainId = table.Column<Guid>(type: "TEXT", nullable: false),
                    DoseLimitId = table.Column<Guid>(type: "TEXT", nullable: true),
                    EmailAddress = table.Column<string>(type: "TEXT", nullable: true),
                    FacilityId = table.Column<Guid>(type: "TEXT", nullable: true),
                    FirstName = table.Column<string>(type: "TEXT", nullable: true),
                    Gender = table.Column<int>(type: "INTEGER", nullable: false),
                    IsDeleted = table.Column<bool>(type: "INTEGER", nullable: false),
                    IsEnabled = table.Column<bool>(type: "INTEGER", nullable: false),
                    LastName = table.Column<string>(type: "TEXT", nullable: true),
                    NotificationOption = table.Column<int>(type: "INTEGER", nullable: false),
                    Pin = table.Column<string>(type: "TEXT", nullable: true),
                    UserNumber = table.Column<string>(type: "TEXT", nullable: true)
                },
                constraints: table =>
                {
                    // No unique index covers EmailAddress or UserNumber, so the schema allows two
                    // users with the same value in either.
                    table.PrimaryKey("PK_Users", x => x.ID);
                    // Customer and facility links on a user are both optional and independent of
                    // each other.
                    table.ForeignKey(
                        name: "FK_Users_Customers_CustomerId",
                        column: x => x.CustomerId,
                        principalTable: "Customers",
                        principalColumn: "ID",
                        onDelete: ReferentialAction.Restrict);
                    // A user's dose limit is optional; deleting a DoseLimits row fails while any
                    // user still references it, so those users' DoseLimitId has to be cleared or
                    // changed first.
                    table.ForeignKey(
                        name: "FK_Users_DoseLimits_DoseLimitId",
                        column: x => x.DoseLimitId,
                        principalTable: "DoseLimits",
                        principalColumn: "ID",
                        onDelete: ReferentialAction.Restrict);
                    // With the facility key in place, Users is ready to be referenced by
                    // NotificationTargets, ViewSettings and issuereturn_Records, which are all
                    // created after this table.
                    table.ForeignKey(
                        name: "FK_Users_Facilities_FacilityId",
                        column: x => x.FacilityId,
                        principalTable: "Facilities",
                        principalColumn: "ID",
                        onDelete: ReferentialAction.Restrict);
                });

            // DisplaySettings holds a long list of required flags stored as 0 or 1, with no
            // default declared, so an INSERT that leaves one out fails with a NOT NULL error. Unit
            // columns such as DoseUnit and TemperatureUnit are free text, and TelemetryTimeout is
            // a nullable TimeSpan kept as TEXT. TokenId ties a settings row to an access token,
            // which is why AccessTokens is created before this table.
            migrationBuilder.CreateTable(
                name: "DisplaySettings",
                columns: table => new
                {
                    ID = table.Column<Guid>(type: "TEXT", nullable: false),
                    CustomerId = table.Column<Guid>(type: "TEXT", nullable: true),
                    DateCreated = table.Column<string>(type: "TEXT", nullable: false),
                    DateDeleted = table.Column<string>(type: "TEXT", nullable: true),
                    DisplayProperties = table.Column<string>(type: "TEXT", nullable: true),
                    DomainId = table.Column<Guid>(type: "TEXT", nullable: false),
                    DoseRateUnit = table.Column<string>(type: "TEXT", nullable: true),
                    DoseUnit = table.Column<string>(type: "TEXT", nullable: true),
                    ExposureRateUnit = table.Column<string>(type: "TEXT", nullable: true),
                    FacilityId = table.Column<Guid>(type: "TEXT", nullable: true),
                    IsAnonymousIssueEnabled = table.Column<bool>(type: "INTEGER", nullable: false),
                    IsClientUserCreationEnabled = table.Column<bool>(type: "INTEGER", nullable: false),
                    IsDeleted = table.Column<bool>(type: "INTEGER", nullable: false),
                    IsDemoModeEnabled = table.Column<bool>(type: "INTEGER", nullable: false),
                    IsEpdBeepEnabled = table.Column<bool>(type: "INTEGER", nullable: false),
                    IsInstrumentCreationDuringIssueEnabled = table.Column<bool>(type: "INTEGER", nullable: false),
                    IsLightControlEnabled = table.Column<bool>(type: "INTEGER", nullable: false),
                    IsLogScaleEnabled = table.Column<bool>(type: "INTEGER", nullable: false),
                    IsMappingEnabled = table.Column<bool>(type: "INTEGER", nullable: false),
                    IsPinEntryEnabled = table.Column<bool>(type: "INTEGER", nullable: false),
                    IsShowUserNameEnabled = table.Column<bool>(type: "INTEGER", nullable: false),
                    IsSparklineEnabled = table.Column<bool>(type: "INTEGER", nullable: false),
                    IsTaskCreationDuringIssueEnabled = table.Column<bool>(type: "INTEGER", nullable: false),
                    IsTelemetryForwardingEnabled = table.Column<bool>(type: "INTEGER", nullable: false),
                    IsTransferTerminal = table.Column<bool>(type: "INTEGER", nullable: false),
                    PlaySoundOnAlarm = table.Column<bool>(type: "INTEGER", nullable: false),
                    SupervisorPin = table.Column<string>(type: "TEXT", nullable: true),
                    TelemetryTimeout = table.Column<TimeSpan>(type: "TEXT", nullable: true),
                    TemperatureUnit = table.Column<string>(type: "TEXT", nullable: true),
                    TokenId = table.Column<Guid>(type: "TEXT", nullable: true)
                },
                constraints: table =>
                {
                    // No unique index covers TokenId, CustomerId or FacilityId, so a token or a
                    // scope can have several display settings rows.
                    table.PrimaryKey("PK_DisplaySettings", x => x.ID);
                    // With Restrict on TokenId, an access token cannot be deleted while display
                    // settings still name it; SensorReaders and ViewSettings hold tokens the same
                    // way.
                    table.ForeignKey(
                        name: "FK_DisplaySettings_AccessTokens_TokenId",
                        column: x => x.TokenId,
                        principalTable: "AccessTokens",
                        principalColumn: "ID",
                        onDelete: ReferentialAction.Restrict);
                    // Customer, facility and token links are all nullable, so a settings row can
                    // stand with none of them set.
                    table.ForeignKey(
                        name: "FK_DisplaySettings_Customers_CustomerId",
                        column: x => x.CustomerId,
                        principalTable: "Customers",
                        principalColumn: "ID",
                        onDelete: ReferentialAction.Restrict);
                    table.ForeignKey(
                        name: "FK_DisplaySettings_Facilities_FacilityId",
                        column: x => x.FacilityId,
                        principalTable: "Facilities",
                        principalColumn: "ID",
                        onDelete: ReferentialAction.Restrict);
                });

            // Each criterion belongs to one trigger through the required EventTriggerId, and it
            // has no DomainId, customer, facility or soft-delete columns of its own.
            // ComparisonType, ThresholdValue and AlarmValue are all nullable, so a criterion can
            // carry a numeric threshold, a boolean alarm value, both or neither.
            // EventTriggerCriterionType is the only required text.
            migrationBuilder.CreateTable(
                name: "EventTriggerCriteria",
                columns: table => new
                {
                    ID = table.Column<Guid>(type: "TEXT", nullable: false),
                    AlarmValue = table.Column<bool>(type: "INTEGER", nullable: true),
                    ComparisonType = table.Column<int>(type: "INTEGER", nullable: true),
                    EventTriggerCriterionType = table.Column<string>(type: "TEXT", nullable: false),
                    EventTriggerId = table.Column<Guid>(type: "TEXT", nullable: false),
                    PropertyName = table.Column<string>(type: "TEXT", nullable: true),
                    ThresholdValue = table.Column<double>(type: "REAL", nullable: true)
                },
                constraints: table =>
                {
                    // PropertyName is free text; nothing in the schema checks it against the
                    // columns of SensorResults or any other table.
                    table.PrimaryKey("PK_EventTriggerCriteria", x => x.ID);
                    // Restrict here means a trigger with criteria cannot be deleted until its
                    // criteria rows are removed; there is no cascade from a trigger to its
                    // criteria.
                    table.ForeignKey(
                        name: "FK_EventTriggerCriteria_EventTriggers_EventTriggerId",
                        column: x => x.EventTriggerId,
                        principalTable: "EventTriggers",
                        principalColumn: "ID",
                        onDelete: ReferentialAction.Restrict);
                });

            // Activities reference a required sensor type and an optional zone, customer and
            // facility. StartDate and EndDate are nullable text, so an activity may have neither,
            // and SQLite does not check that StartDate precedes EndDate. DoseProfileConfiguration
            // is a required INTEGER. issuereturn_ActivityThresholds and issuereturn_Records both
            // point here by ActivityId.
            migrationBuilder.CreateTable(
                name: "issuereturn_Activities",
                columns: table => new
                {
                    ID = table.Column<Guid>(type: "TEXT", nullable: false),
                    ActivityCode = table.Column<string>(type: "TEXT", nullable: true),
                    CustomerId = table.Column<Guid>(type: "TEXT", nullable: true),
                    DateCreated = table.Column<string>(type: "TEXT", nullable: false),
                    DateDeleted = table.Column<string>(type: "TEXT", nullable: true),
                    DomainId = table.Column<Guid>(type: "TEXT", nullable: false),
                    DoseProfileConfiguration = table.Column<int>(type: "INTEGER", nullable: false),
                    EndDate = table.Column<string>(type: "TEXT", nullable: true),
                    FacilityId = table.Column<Guid>(type: "TEXT", nullable: true),
                    IsDeleted = table.Column<bool>(type: "INTEGER", nullable: false),
                    IsEnabled = table.Column<bool>(type: "INTEGER", nullable: false),
                    Name = table.Column<string>(type: "TEXT", nullable: true),
                    SensorTypeId = table.Column<Guid>(type: "TEXT", nullable: false),
                    StartDate = table.Column<string>(type: "TEXT", nullable: true),
                    ZoneId = table.Column<Guid>(type: "TEXT", nullable: true)
                },
                constraints: table =>
                {
                    // ActivityCode and Name are optional and not unique, so two activities may
                    // share a code.
                    table.PrimaryKey("PK_issuereturn_Activities", x => x.ID);
                    table.ForeignKey(
                        name: "FK_issuereturn_Activities_Customers_CustomerId",
                        column: x => x.CustomerId,
                        principalTable: "Customers",
                        principalColumn: "ID",
                        onDelete: ReferentialAction.Restrict);
                    table.ForeignKey(
                        name: "FK_issuereturn_Activities_Facilities_FacilityId",
                        column: x => x.FacilityId,
                        principalTable: "Facilities",
                        principalColumn: "ID",
                        onDelete: ReferentialAction.Restrict);
                    // SensorTypeId is required, so each activity names exactly one sensor type,
                    // and that type stays undeletable while the activity exists.
                    table.ForeignKey(
                        name: "FK_issuereturn_Activities_SensorTypes_SensorTypeId",
                        column: x => x.SensorTypeId,
                        principalTable: "SensorTypes",
                        principalColumn: "ID",
                        onDelete: ReferentialAction.Restrict);
                    // ZoneId is nullable here but required in SensorReaders, so an activity may
                    // exist without a zone while a reader may not.
                    table.ForeignKey(
                        name: "FK_issuereturn_Activities_issuereturn_Zones_ZoneId",
                        column: x => x.ZoneId,
                        principalTable: "issuereturn_Zones",
                        principalColumn: "ID",
                        onDelete: ReferentialAction.Restrict);
                });

            // A reader needs both an AccessTokenId and a ZoneId, so with foreign key enforcement
            // on, the referenced AccessTokens and issuereturn_Zones rows must exist before the
            // reader is inserted. SerialNo and Name are optional text with no uniqueness rule.
            migrationBuilder.CreateTable(
                name: "SensorReaders",
                columns: table => new
                {
                    ID = table.Column<Guid>(type: "TEXT", nullable: false),
                    AccessTokenId = table.Column<Guid>(type: "TEXT", nullable: false),
                    CustomerId = table.Column<Guid>(type: "TEXT", nullable: true),
                    DateCreated = table.Column<string>(type: "TEXT", nullable: false),
                    DateDeleted = table.Column<string>(type: "TEXT", nullable: true),
                    DomainId = table.Column<Guid>(type: "TEXT", nullable: false),
                    FacilityId = table.Column<Guid>(type: "TEXT", nullable: true),
                    IsDeleted = table.Column<bool>(type: "INTEGER", nullable: false),
                    Name = table.Column<string>(type: "TEXT", nullable: true),
                    SerialNo = table.Column<string>(type: "TEXT", nullable: true),
                    ZoneId = table.Column<Guid>(type: "TEXT", nullable: false)
                },
                constraints: table =>
                {
                    // Each reader is tied to one token and one zone at a time; moving a reader to
                    // another zone is an update of ZoneId to an existing zone ID.
                    table.PrimaryKey("PK_SensorReaders", x => x.ID);
                    // Deleting an access token fails while any reader still uses it, on top of the
                    // same rule from DisplaySettings and ViewSettings.
                    table.ForeignKey(
                        name: "FK_SensorReaders_AccessTokens_AccessTokenId",
                        column: x => x.AccessTokenId,
                        principalTable: "AccessTokens",
                        principalColumn: "ID",
                        onDelete: ReferentialAction.Restrict);
                    table.ForeignKey(
                        name: "FK_SensorReaders_Customers_CustomerId",
                        column: x => x.CustomerId,
                        principalTable: "Customers",
                        principalColumn: "ID",
                        onDelete: ReferentialAction.Restrict);
                    table.ForeignKey(
                        name: "FK_SensorReaders_Facilities_FacilityId",
                        column: x => x.FacilityId,
                        principalTable: "Facilities",
                        principalColumn: "ID",
                        onDelete: ReferentialAction.Restrict);
                    // Zones thus gain a third kind of dependent after activities and records, and
                    // deleting a zone fails while any of them remain.
                    table.ForeignKey(
                        name: "FK_SensorReaders_issuereturn_Zones_ZoneId",
                        column: x => x.ZoneId,
                        principalTable: "issuereturn_Zones",
                        principalColumn: "ID",
                        onDelete: ReferentialAction.Restrict);
                });

            // Sensors is referenced by DbEntityTags, Events and issuereturn_Records, and
            // references Customers, Facilities, EventTriggers, ScopedSensorSettings and
            // SensorTypes. DateDisabled is a required string, so every sensor row carries some
            // text there, and it takes part in the unique index on SensorTypeId, SerialNo and
            // DateDisabled. IdleTimeout is a required TimeSpan stored as TEXT. Color is the only
            // column in this migration given a maximum length, 9; SQLite itself stores longer text
            // in a TEXT column without error.
            migrationBuilder.CreateTable(
                name: "Sensors",
                columns: table => new
                {
                    ID = table.Column<Guid>(type: "TEXT", nullable: false),
                    CalibrationDueDate = table.Column<DateTime>(type: "TEXT", nullable: true),
                    Color = table.Column<string>(type: "TEXT", maxLength: 9, nullable: true),
                    CustomerId = table.Column<Guid>(type: "TEXT", nullable: true),
                    DateCreated = table.Column<string>(type: "TEXT", nullable: false),
                    DateDeleted = table.Column<string>(type: "TEXT", nullable: true),
                    DateDisabled = table.Column<string>(type: "TEXT", nullable: false),
                    DomainId = table.Column<Guid>(type: "TEXT", nullable: false),
                    EventTriggerID = table.Column<Guid>(type: "TEXT", nullable: true),
                    FacilityId = table.Column<Guid>(type: "TEXT", nullable: true),
                    IdleTimeout = table.Column<TimeSpan>(type: "TEXT", nullable: false),
                    IsDeleted = table.Column<bool>(type: "INTEGER", nullable: false),
                    IsEnabled = table.Column<bool>(type: "INTEGER", nullable: false),
                    IsStatic = table.Column<bool>(type: "INTEGER", nullable: false),
                    LastCalibratedDate = table.Column<DateTime>(type: "TEXT", nullable: true),
                    Latitude = table.Column<double>(type: "REAL", nullable: true),
                    Longitude = table.Column<double>(type: "REAL", nullable: true),
                    Name = table.Column<string>(type: "TEXT", nullable: true),
                    ScopedSensorSettingsId = table.Column<Guid>(type: "TEXT", nullable: true),
                    SensorTypeId = table.Column<Guid>(type: "TEXT", nullable: false),
                    SerialNo = table.Column<string>(type: "TEXT", nullable: true),
                    SettingsInSync = table.Column<bool>(type: "INTEGER", nullable: false)
                },
                constraints: table =>
                {
                    // SettingsInSync, IsStatic and IsEnabled are required flags with no default
                    // declared, so each insert must supply them.
                    table.PrimaryKey("PK_Sensors", x => x.ID);
                    table.ForeignKey(
                        name: "FK_Sensors_Customers_CustomerId",
                        column: x => x.CustomerId,
                        principalTable: "Customers",
                        principalColumn: "ID",
                        onDelete: ReferentialAction.Restrict);
                    // EventTriggerID is written with a capital ID, unlike the other foreign key
                    // columns, and its constraint and index names carry that spelling; raw SQL and
                    // later migrations must use it exactly.
                    table.ForeignKey(
                        name: "FK_Sensors_EventTriggers_EventTriggerID",
                        column: x => x.EventTriggerID,
                        principalTable: "EventTriggers",
                        principalColumn: "ID",
                        onDelete: ReferentialAction.Restrict);
                    // A sensor can be scoped to a facility and a customer independently, as in the
                    // other scoped tables.
                    table.ForeignKey(
                        name: "FK_Sensors_Facilities_FacilityId",
                        column: x => x.FacilityId,
                        principalTable: "Facilities",
                        principalColumn: "ID",
                        onDelete: ReferentialAction.Restrict);
                    // ScopedSensorSettingsId is optional, so a sensor may have no settings link;
                    // deleting a ScopedSensorSettings row fails while any sensor names it.
                    table.ForeignKey(
                        name: "FK_Sensors_ScopedSensorSettings_ScopedSensorSettingsId",
                        column: x => x.ScopedSensorSettingsId,
                        principalTable: "ScopedSensorSettings",
                        principalColumn: "ID",
                        onDelete: ReferentialAction.Restrict);
                    // SensorTypeId is required and is also the first column of the composite
                    // unique index, so a sensor's type and serial together identify it within one
                    // DateDisabled value.
                    table.ForeignKey(
                        name: "FK_Sensors_SensorTypes_SensorTypeId",
                        column: x => x.SensorTypeId,
                        principalTable: "SensorTypes",
                        principalColumn: "ID",
                        onDelete: ReferentialAction.Restrict);
                });

            // Each target needs an EventTriggerId and may name a user, an email address or an SMS
            // number, all three nullable. UserGroupID is a Guid with no foreign key, so its value
            // is not checked against any table. NotifyOnCreate and NotifyOnClose are required
            // flags, and NotificationTargetType is required text.
            migrationBuilder.CreateTable(
                name: "NotificationTargets",
                columns: table => new
                {
                    ID = table.Column<Guid>(type: "TEXT", nullable: false),
                    CustomerId = table.Column<Guid>(type: "TEXT", nullable: true),
                    DateCreated = table.Column<string>(type: "TEXT", nullable: false),
                    DateDeleted = table.Column<string>(type: "TEXT", nullable: true),
                    DomainId = table.Column<Guid>(type: "TEXT", nullable: false),
                    EmailAddress = table.Column<string>(type: "TEXT", nullable: true),
                    EventTriggerId = table.Column<Guid>(type: "TEXT", nullable: false),
                    FacilityId = table.Column<Guid>(type: "TEXT", nullable: true),
                    IsDeleted = table.Column<bool>(type: "INTEGER", nullable: false),
                    NotificationTargetType = table.Column<string>(type: "TEXT", nullable: false),
                    NotifyOnClose = table.Column<bool>(type: "INTEGER", nullable: false),
                    NotifyOnCreate = table.Column<bool>(type: "INTEGER", nullable: false),
                    SmsNumber = table.Column<string>(type: "TEXT", nullable: true),
                    UserGroupID = table.Column<Guid>(type: "TEXT", nullable: true),
                    UserId = table.Column<Guid>(type: "TEXT", nullable: true)
                },
                constraints: table =>
                {
                    // No check constraint makes any one of UserId, EmailAddress or SmsNumber
                    // required, so a target row may carry none of them.
                    table.PrimaryKey("PK_NotificationTargets", x => x.ID);
                    table.ForeignKey(
                        name: "FK_NotificationTargets_Customers_CustomerId",
                        column: x => x.CustomerId,
                        principalTable: "Customers",
                        principalColumn: "ID",
                        onDelete: ReferentialAction.Restrict);
                    // EventTriggerId is required and uses Restrict, so deleting a trigger fails
                    // while targets still point at it.
                    table.ForeignKey(
                        name: "FK_NotificationTargets_EventTriggers_EventTriggerId",
                        column: x => x.EventTriggerId,
                        principalTable: "EventTriggers",
                        principalColumn: "ID",
                        onDelete: ReferentialAction.Restrict);
                    table.ForeignKey(
                        name: "FK_NotificationTargets_Facilities_FacilityId",
                        column: x => x.FacilityId,
                        principalTable: "Facilities",
                        principalColumn: "ID",
                        onDelete: ReferentialAction.Restrict);
                    // This is the only Cascade rule in the migration: deleting a user also deletes
                    // that user's notification targets when foreign key enforcement is on. For
                    // example, a user with two targets loses both rows in the same delete. If the
                    // same user is also referenced from ViewSettings or issuereturn_Records, the
                    // Restrict rules there make the whole delete fail, and the cascaded removals
                    // are undone with it.
                    table.ForeignKey(
                        name: "FK_NotificationTargets_Users_UserId",
                        column: x => x.UserId,
                        principalTable: "Users",
                        principalColumn: "ID",
                        onDelete: ReferentialAction.Cascade);
                });

            // ViewSettings has no customer, facility or DomainId columns; it hangs off a user or
            // an access token, both optional. The display flags are nullable, so each can be 1, 0
            // or NULL. SelectedReaderId and SelectedZoneId are Guids without foreign keys, so
            // deleting the reader or zone they name leaves their values in place; SelectedMapId is
            // plain text. ViewSettingType is the only required text.
            migrationBuilder.CreateTable(
                name: "ViewSettings",
                columns: table => new
                {
                    ID = table.Column<Guid>(type: "TEXT", nullable: false),
                    DateCreated = table.Column<string>(type: "TEXT", nullable: false),
                    DateDeleted = table.Column<string>(type: "TEXT", nullable: true),
                    IsAudibleAlarmEnabled = table.Column<bool>(type: "INTEGER", nullable: true),
                    IsAutoZoomEnabled = table.Column<bool>(type: "INTEGER", nullable: true),
                    IsDataHistoryVisible = table.Column<bool>(type: "INTEGER", nullable: true),
                    IsDeleted = table.Column<bool>(type: "INTEGER", nullable: false),
                    IsFlashOnAlarmEnabled = table.Column<bool>(type: "INTEGER", nullable: true),
                    IsHideOnIdleEnabled = table.Column<bool>(type: "INTEGER", nullable: true),
                    IsLogScaleEnabled = table.Column<bool>(type: "INTEGER", nullable: true),
                    IsMaxValueMarkerVisible = table.Column<bool>(type: "INTEGER", nullable: true),
                    IsValueVisible = table.Column<bool>(type: "INTEGER", nullable: true),
                    SelectedMapId = table.Column<string>(type: "TEXT", nullable: true),
                    SelectedReaderId = table.Column<Guid>(type: "TEXT", nullable: true),
                    SelectedZoneId = table.Column<Guid>(type: "TEXT", nullable: true),
                    TokenId = table.Column<Guid>(type: "TEXT", nullable: true),
                    UserId = table.Column<Guid>(type: "TEXT", nullable: true),
                    ViewSettingType = table.Column<string>(type: "TEXT", nullable: false)
                },
                constraints: table =>
                {
                    // No unique index covers UserId or TokenId, so a user or token can own several
                    // view settings rows.
                    table.PrimaryKey("PK_ViewSettings", x => x.ID);
                    table.ForeignKey(
                        name: "FK_ViewSettings_AccessTokens_TokenId",
                        column: x => x.TokenId,
                        principalTable: "AccessTokens",
                        principalColumn: "ID",
                        onDelete: ReferentialAction.Restrict);
                    // Unlike NotificationTargets, this user link uses Restrict, so a user with
                    // view settings cannot be deleted until those rows are removed or their UserId
                    // is cleared.
                    table.ForeignKey(
                        name: "FK_ViewSettings_Users_UserId",
                        column: x => x.UserId,
                        principalTable: "Users",
                        principalColumn: "ID",
                        onDelete: ReferentialAction.Restrict);
                });

            // ThresholdValue is TEXT here, unlike EventTriggerCriteria where it is REAL, so
            // numbers are stored in their text form; comparing them in SQL compares text, where
            // '10' sorts before '9'. Each threshold needs an ActivityId and a SensorTypeId, and
            // PropertyName is free text not checked against any column.
            migrationBuilder.CreateTable(
                name: "issuereturn_ActivityThresholds",
                columns: table => new
                {
                    ID = table.Column<Guid>(type: "TEXT", nullable: false),
                    ActivityId = table.Column<Guid>(type: "TEXT", nullable: false),
                    Name = table.Column<string>(type: "TEXT", nullable: true),
                    PropertyName = table.Column<string>(type: "TEXT", nullable: true),
                    SensorTypeId = table.Column<Guid>(type: "TEXT", nullable: false),
                    ThresholdValue = table.Column<string>(type: "TEXT", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_issuereturn_ActivityThresholds", x => x.ID);
                    // SensorTypeId is required here as well as on the parent activity, and nothing
                    // checks that the two name the same type.
                    table.ForeignKey(
                        name: "FK_issuereturn_ActivityThresholds_SensorTypes_SensorTypeId",
                        column: x => x.SensorTypeId,
                        principalTable: "SensorTypes",
                        principalColumn: "ID",
                        onDelete: ReferentialAction.Restrict);
                    // Deleting an activity fails while thresholds still reference it; there is no
                    // cascade from an activity to its thresholds.
                    table.ForeignKey(
                        name: "FK_issuereturn_ActivityThresholds_issuereturn_Activities_ActivityId",
                        column: x => x.ActivityId,
                        principalTable: "issuereturn_Activities",
                        principalColumn: "ID",
                        onDelete: ReferentialAction.Restrict);
                });

            // DbEntityTags joins tags to sensors: TagId is required but SensorId is nullable, so a
            // link row can name a tag and no sensor. It has its own ID and no unique index on
            // SensorId with TagId, so the same pair can appear more than once. The table comes
            // after Sensors and Tags because it references both.
            migrationBuilder.CreateTable(
                name: "DbEntityTags",
                columns: table => new
                {
                    ID = table.Column<Guid>(type: "TEXT", nullable: false),
                    DateCreated = table.Column<string>(type: "TEXT", nullable: false),
                    DateDeleted = table.Column<string>(type: "TEXT", nullable: true),
                    IsDeleted = table.Column<bool>(type: "INTEGER", nullable: false),
                    SensorId = table.Column<Guid>(type: "TEXT", nullable: true),
                    TagId = table.Column<Guid>(type: "TEXT", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_DbEntityTags", x => x.ID);
                    // A sensor with tag links cannot be deleted until those links are removed; the
                    // soft-delete columns here do not affect the check.
                    table.ForeignKey(
                        name: "FK_DbEntityTags_Sensors_SensorId",
                        column: x => x.SensorId,
                        principalTable: "Sensors",
                        principalColumn: "ID",
                        onDelete: ReferentialAction.Restrict);
                    // Deleting a tag likewise fails while any link row still names it.
                    table.ForeignKey(
                        name: "FK_DbEntityTags_Tags_TagId",
                        column: x => x.TagId,
                        principalTable: "Tags",
                        principalColumn: "ID",
                        onDelete: ReferentialAction.Restrict);
                });

            // Events come after Sensors and EventTriggers because they can point to both through
            // the nullable SensorId and TriggerId. IsOpen, Priority and Timestamp are required,
            // and DateClosed is nullable text, so SQLite does not check that a closed event has
            // IsOpen = 0. Latitude and Longitude are optional REAL values with no range check.
            migrationBuilder.CreateTable(
                name: "Events",
                columns: table => new
                {
                    ID = table.Column<Guid>(type: "TEXT", nullable: false),
                    CustomerId = table.Column<Guid>(type: "TEXT", nullable: true),
                    DateClosed = table.Column<string>(type: "TEXT", nullable: true),
                    DateCreated = table.Column<string>(type: "TEXT", nullable: false),
                    DateDeleted = table.Column<string>(type: "TEXT", nullable: true),
                    Description = table.Column<string>(type: "TEXT", nullable: true),
                    DomainId = table.Column<Guid>(type: "TEXT", nullable: false),
                    FacilityId = table.Column<Guid>(type: "TEXT", nullable: true),
                    IsDeleted = table.Column<bool>(type: "INTEGER", nullable: false),
                    IsOpen = table.Column<bool>(type: "INTEGER", nullable: false),
                    Latitude = table.Column<double>(type: "REAL", nullable: true),
                    Longitude = table.Column<double>(type: "REAL", nullable: true),
                    Name = table.Column<string>(type: "TEXT", nullable: true),
                    Priority = table.Column<int>(type: "INTEGER", nullable: false),
                    SensorId = table.Column<Guid>(type: "TEXT", nullable: true),
                    Timestamp = table.Column<string>(type: "TEXT", nullable: false),
                    TriggerId = table.Column<Guid>(type: "TEXT", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_Events", x => x.ID);
                    table.ForeignKey(
                        name: "FK_Events_Customers_CustomerId",
                        column: x => x.CustomerId,
                        principalTable: "Customers",
                        principalColumn: "ID",
                        onDelete: ReferentialAction.Restrict);
                    // The trigger link is named TriggerId, not EventTriggerId as in
                    // NotificationTargets and EventTriggerCriteria; the constraint and index names
                    // follow that column name.
                    table.ForeignKey(
                        name: "FK_Events_EventTriggers_TriggerId",
                        column: x => x.TriggerId,
                        principalTable: "EventTriggers",
                        principalColumn: "ID",
                        onDelete: ReferentialAction.Restrict);
                    table.ForeignKey(
                        name: "FK_Events_Facilities_FacilityId",
                        column: x => x.FacilityId,
                        principalTable: "Facilities",
                        principalColumn: "ID",
                        onDelete: ReferentialAction.Restrict);
                    // A sensor with events cannot be deleted until they are removed or their
                    // SensorId is cleared.
                    table.ForeignKey(
                        name: "FK_Events_Sensors_SensorId",
                        column: x => x.SensorId,
                        principalTable: "Sensors",
                        principalColumn: "ID",
                        onDelete: ReferentialAction.Restrict);
                });

            // Records are created last because they reference the most tables: customers,
            // facilities, sensor results twice, sensors, users, activities and zones. SensorId and
            // DateIssued are required, while DateReturned, IssueResultId and ReturnResultId may be
            // null, so a row can be stored before any return data exists. ApprovalBatchNo and
            // ApprovalStatus are required INTEGER columns, and IsManual and IsTransfer are
            // required flags.
            migrationBuilder.CreateTable(
                name: "issuereturn_Records",
                columns: table => new
                {
                    ID = table.Column<Guid>(type: "TEXT", nullable: false),
                    ActivityId = table.Column<Guid>(type: "TEXT", nullable: true),
                    ApprovalBatchNo = table.Column<int>(type: "INTEGER", nullable: false),
                    ApprovalStatus = table.Column<int>(type: "INTEGER", nullable: false),
                    CustomerId = table.Column<Guid>(type: "TEXT", nullable: true),
                    DateCreated = table.Column<string>(type: "TEXT", nullable: false),
                    DateDeleted = table.Column<string>(type: "TEXT", nullable: true),
                    DateIssued = table.Column<string>(type: "TEXT", nullable: false),
                    DateReturned = table.Column<string>(type: "TEXT", nullable: true),
                    DomainId = table.Column<Guid>(type: "TEXT", nullable: false),
                    FacilityId = table.Column<Guid>(type: "TEXT", nullable: true),
                    IsDeleted = table.Column<bool>(type: "INTEGER", nullable: false),
                    IsManual = table.Column<bool>(type: "INTEGER", nullable: false),
                    IsTransfer = table.Column<bool>(type: "INTEGER", nullable: false),
                    IssueResultId = table.Column<Guid>(type: "TEXT", nullable: true),
                    ReturnResultId = table.Column<Guid>(type: "TEXT", nullable: true),
                    SensorId = table.Column<Guid>(type: "TEXT", nullable: false),
                    UserId = table.Column<Guid>(type: "TEXT", nullable: true),
                    ZoneId = table.Column<Guid>(type: "TEXT", nullable: true)
                },
                constraints: table =>
                {
                    // With eight foreign keys, an insert here is checked against up to eight
                    // tables, and every one of those principals becomes undeletable while the
                    // record names it.
                    table.PrimaryKey("PK_issuereturn_Records", x => x.ID);
                    table.ForeignKey(
                        name: "FK_issuereturn_Records_Customers_CustomerId",
                        column: x => x.CustomerId,
                        principalTable: "Customers",
                        principalColumn: "ID",
                        onDelete: ReferentialAction.Restrict);
                    table.ForeignKey(
                        name: "FK_issuereturn_Records_Facilities_FacilityId",
                        column: x => x.FacilityId,
                        principalTable: "Facilities",
                        principalColumn: "ID",
                        onDelete: ReferentialAction.Restrict);
                    // IssueResultId and ReturnResultId both point at SensorResults, each with its
                    // own constraint and index; nothing stops both from naming the same
                    // SensorResults row.
                    table.ForeignKey(
                        name: "FK_issuereturn_Records_SensorResults_IssueResultId",
                        column: x => x.IssueResultId,
                        principalTable: "SensorResults",
                        principalColumn: "ID",
                        onDelete: ReferentialAction.Restrict);
                    table.ForeignKey(
                        name: "FK_issuereturn_Records_SensorResults_ReturnResultId",
                        column: x => x.ReturnResultId,
                        principalTable: "SensorResults",
                        principalColumn: "ID",
                        onDelete: ReferentialAction.Restrict);
                    // SensorId is required, so a record cannot be inserted without an existing
                    // sensor, and that sensor cannot later be deleted while the record remains.
                    table.ForeignKey(
                        name: "FK_issuereturn_Records_Sensors_SensorId",
                        column: x => x.SensorId,
                        principalTable: "Sensors",
                        principalColumn: "ID",
                        onDelete: ReferentialAction.Restrict);
                    // UserId is nullable, so a record can exist without a user; when set, it keeps
                    // the user from being deleted, and that failure also rolls back the cascade to
                    // NotificationTargets.
                    table.ForeignKey(
                        name: "FK_issuereturn_Records_Users_UserId",
                        column: x => x.UserId,
                        principalTable: "Users",
                        principalColumn: "ID",
                        onDelete: ReferentialAction.Restrict);
                    table.ForeignKey(
                        name: "FK_issuereturn_Records_issuereturn_Activities_ActivityId",
                        column: x => x.ActivityId,
                        principalTable: "issuereturn_Activities",
                        principalColumn: "ID",
                        onDelete: ReferentialAction.Restrict);
                    // ZoneId is optional here, and nothing checks it against the zone of the
                    // activity named in the same row.
                    table.ForeignKey(
                        name: "FK_issuereturn_Records_issuereturn_Zones_ZoneId",
                        column: x => x.ZoneId,
                        principalTable: "issuereturn_Zones",
                        principalColumn: "ID",
                        onDelete: ReferentialAction.Restrict);
                });

            // From here on, Up adds indexes. Each foreign key column declared above gets a
            // non-unique single-column index named IX_ plus the table and column names, which lets
            // SQLite find dependent rows without a scan when it checks a Restrict or Cascade rule
            // on delete and when queries filter on that column. Each index needs only its own
            // table to exist, and all tables are already queued.
            migrationBuilder.CreateIndex(
                name: "IX_AccessTokens_CustomerId",
                table: "AccessTokens",
                column: "CustomerId");

            // AccessTokens gets two indexes, one for each of its foreign keys, CustomerId and
            // FacilityId.
            migrationBuilder.CreateIndex(
                name: "IX_AccessTokens_FacilityId",
                table: "AccessTokens",
                column: "FacilityId");

            // Customers has a single index, on AddressId, its only foreign key.
            migrationBuilder.CreateIndex(
                name: "IX_Customers_AddressId",
                table: "Customers",
                column: "AddressId");

            // Both link columns of DbEntityTags are indexed separately, so looking up tags by
            // sensor and sensors by tag each has its own index.
            migrationBuilder.CreateIndex(
                name: "IX_DbEntityTags_SensorId",
                table: "DbEntityTags",
                column: "SensorId");

            migrationBuilder.CreateIndex(
                name: "IX_DbEntityTags_TagId",
                table: "DbEntityTags",
                column: "TagId");

            // DisplaySettings gets three indexes, matching its customer, facility and token keys.
            migrationBuilder.CreateIndex(
                name: "IX_DisplaySettings_CustomerId",
                table: "DisplaySettings",
                column: "CustomerId");

            migrationBuilder.CreateIndex(
                name: "IX_DisplaySettings_FacilityId",
                table: "DisplaySettings",
                column: "FacilityId");

            migrationBuilder.CreateIndex(
                name: "IX_DisplaySettings_TokenId",
                table: "DisplaySettings",
                column: "TokenId");

            // Endpoints is indexed only on its two foreign keys; SerialNo and EndpointType get no
            // index.
            migrationBuilder.CreateIndex(
                name: "IX_Endpoints_CustomerId",
                table: "Endpoints",
                column: "CustomerId");

            migrationBuilder.CreateIndex(
                name: "IX_Endpoints_FacilityId",
                table: "Endpoints",
                column: "FacilityId");

            // Events gets four indexes, one per foreign key; none covers Timestamp or IsOpen.
            migrationBuilder.CreateIndex(
                name: "IX_Events_CustomerId",
                table: "Events",
                column: "CustomerId");

            migrationBuilder.CreateIndex(
                name: "IX_Events_FacilityId",
                table: "Events",
                column: "FacilityId");

            migrationBuilder.CreateIndex(
                name: "IX_Events_SensorId",
                table: "Events",
                column: "SensorId");

            migrationBuilder.CreateIndex(
                name: "IX_Events_TriggerId",
                table: "Events",
                column: "TriggerId");

            // This index serves the Restrict check when a trigger is deleted and lookups of the
            // criteria belonging to one trigger.
            migrationBuilder.CreateIndex(
                name: "IX_EventTriggerCriteria_EventTriggerId",
                table: "EventTriggerCriteria",
                column: "EventTriggerId");

            // EventTriggers is indexed on its customer, facility and sensor type keys.
            migrationBuilder.CreateIndex(
                name: "IX_EventTriggers_CustomerId",
                table: "EventTriggers",
                column: "CustomerId");

            migrationBuilder.CreateIndex(
                name: "IX_EventTriggers_FacilityId",
                table: "EventTriggers",
                column: "FacilityId");

            migrationBuilder.CreateIndex(
                name: "IX_EventTriggers_SensorTypeId",
                table: "EventTriggers",
                column: "SensorTypeId");

            // Facilities gets indexes on AddressId and CustomerId; together with
            // IX_Customers_AddressId they cover both tables that reference Addresses.
            migrationBuilder.CreateIndex(
                name: "IX_Facilities_AddressId",
                table: "Facilities",
                column: "AddressId");

            migrationBuilder.CreateIndex(
                name: "IX_Facilities_CustomerId",
                table: "Facilities",
                column: "CustomerId");

            // issuereturn_Activities gets four indexes, one for each of its foreign keys.
            migrationBuilder.CreateIndex(
                name: "IX_issuereturn_Activities_CustomerId",
                table: "issuereturn_Activities",
                column: "CustomerId");

            migrationBuilder.CreateIndex(
                name: "IX_issuereturn_Activities_FacilityId",
                table: "issuereturn_Activities",
                column: "FacilityId");

            migrationBuilder.CreateIndex(
                name: "IX_issuereturn_Activities_SensorTypeId",
                table: "issuereturn_Activities",
                column: "SensorTypeId");

            migrationBuilder.CreateIndex(
                name: "IX_issuereturn_Activities_ZoneId",
                table: "issuereturn_Activities",
                column: "ZoneId");

            // Both foreign keys of issuereturn_ActivityThresholds are indexed, so deleting an
            // activity or a sensor type can check this table without a scan.
            migrationBuilder.CreateIndex(
                name: "IX_issuereturn_ActivityThresholds_ActivityId",
                table: "issuereturn_ActivityThresholds",
                column: "ActivityId");

            migrationBuilder.CreateIndex(
                name: "IX_issuereturn_ActivityThresholds_SensorTypeId",
                table: "issuereturn_ActivityThresholds",
                column: "SensorTypeId");

            // issuereturn_Records has the most indexes, eight, matching its eight foreign keys.
            migrationBuilder.CreateIndex(
                name: "IX_issuereturn_Records_ActivityId",
                table: "issuereturn_Records",
                column: "ActivityId");

            migrationBuilder.CreateIndex(
                name: "IX_issuereturn_Records_CustomerId",
                table: "issuereturn_Records",
                column: "CustomerId");

            migrationBuilder.CreateIndex(
                name: "IX_issuereturn_Records_FacilityId",
                table: "issuereturn_Records",
                column: "FacilityId");

            // IssueResultId and ReturnResultId are indexed separately, so the Restrict check when
            // deleting a SensorResults row can search both columns by index.
            migrationBuilder.CreateIndex(
                name: "IX_issuereturn_Records_IssueResultId",
                table: "issuereturn_Records",
                column: "IssueResultId");

            migrationBuilder.CreateIndex(
                name: "IX_issuereturn_Records_ReturnResultId",
                table: "issuereturn_Records",
                column: "ReturnResultId");

            migrationBuilder.CreateIndex(
                name: "IX_issuereturn_Records_SensorId",
                table: "issuereturn_Records",
                column: "SensorId");

            migrationBuilder.CreateIndex(
                name: "IX_issuereturn_Records_UserId",
                table: "issuereturn_Records",
                column: "UserId");

            migrationBuilder.CreateIndex(
                name: "IX_issuereturn_Records_ZoneId",
                table: "issuereturn_Records",
                column: "ZoneId");

            // Zones are indexed on their two scope keys, CustomerId and FacilityId.
            migrationBuilder.CreateIndex(
                name: "IX_issuereturn_Zones_CustomerId",
                table: "issuereturn_Zones",
                column: "CustomerId");

            migrationBuilder.CreateIndex(
                name: "IX_issuereturn_Zones_FacilityId",
                table: "issuereturn_Zones",
                column: "FacilityId");

            // NotificationTargets gets four indexes; UserGroupID, which has no foreign key, gets
            // none.
            migrationBuilder.CreateIndex(
                name: "IX_NotificationTargets_CustomerId",
                table: "NotificationTargets",
                column: "CustomerId");

            migrationBuilder.CreateIndex(
                name: "IX_NotificationTargets_EventTriggerId",
                table: "NotificationTargets",
                column: "EventTriggerId");

            migrationBuilder.CreateIndex(
                name: "IX_NotificationTargets_FacilityId",
                table: "NotificationTargets",
                column: "FacilityId");

            // This index also serves the Cascade rule: when a user is deleted, SQLite can use it
            // to find the NotificationTargets rows to remove.
            migrationBuilder.CreateIndex(
                name: "IX_NotificationTargets_UserId",
                table: "NotificationTargets",
                column: "UserId");

            // ScopedModules and ScopedSensorSettings each get three indexes, on their customer,
            // facility and target keys.
            migrationBuilder.CreateIndex(
                name: "IX_ScopedModules_CustomerId",
                table: "ScopedModules",
                column: "CustomerId");

            migrationBuilder.CreateIndex(
                name: "IX_ScopedModules_FacilityId",
                table: "ScopedModules",
                column: "FacilityId");

            migrationBuilder.CreateIndex(
                name: "IX_ScopedModules_ModuleId",
                table: "ScopedModules",
                column: "ModuleId");

            migrationBuilder.CreateIndex(
                name: "IX_ScopedSensorSettings_CustomerId",
                table: "ScopedSensorSettings",
                column: "CustomerId");

            migrationBuilder.CreateIndex(
                name: "IX_ScopedSensorSettings_FacilityId",
                table: "ScopedSensorSettings",
                column: "FacilityId");

            migrationBuilder.CreateIndex(
                name: "IX_ScopedSensorSettings_SensorSettingsId",
                table: "ScopedSensorSettings",
                column: "SensorSettingsId");

            // SensorReaders gets four indexes, covering its token, customer, facility and zone
            // keys.
            migrationBuilder.CreateIndex(
                name: "IX_SensorReaders_AccessTokenId",
                table: "SensorReaders",
                column: "AccessTokenId");

            migrationBuilder.CreateIndex(
                name: "IX_SensorReaders_CustomerId",
                table: "SensorReaders",
                column: "CustomerId");

            migrationBuilder.CreateIndex(
                name: "IX_SensorReaders_FacilityId",
                table: "SensorReaders",
                column: "FacilityId");

            migrationBuilder.CreateIndex(
                name: "IX_SensorReaders_ZoneId",
                table: "SensorReaders",
                column: "ZoneId");

            // Sensors gets five single-column indexes for its foreign keys, then a composite
            // unique index.
            migrationBuilder.CreateIndex(
                name: "IX_Sensors_CustomerId",
                table: "Sensors",
                column: "CustomerId");

            migrationBuilder.CreateIndex(
                name: "IX_Sensors_EventTriggerID",
                table: "Sensors",
                column: "EventTriggerID");

            migrationBuilder.CreateIndex(
                name: "IX_Sensors_FacilityId",
                table: "Sensors",
                column: "FacilityId");

            migrationBuilder.CreateIndex(
                name: "IX_Sensors_ScopedSensorSettingsId",
                table: "Sensors",
                column: "ScopedSensorSettingsId");

            migrationBuilder.CreateIndex(
                name: "IX_Sensors_SensorTypeId",
                table: "Sensors",
                column: "SensorTypeId");

            // The unique index keeps the triple of SensorTypeId, SerialNo and DateDisabled
            // distinct across rows. For example, two rows with the same type, SerialNo '1234' and
            // the same DateDisabled text conflict, and the second insert fails, while the same
            // type and serial with a different DateDisabled is accepted. SQLite treats NULLs as
            // distinct in unique indexes, so rows whose SerialNo is NULL do not collide with each
            // other. IsDeleted is not part of the index, so a row with IsDeleted = 1 still blocks
            // a duplicate.
            migrationBuilder.CreateIndex(
                name: "IX_Sensors_SensorTypeId_SerialNo_DateDisabled",
                table: "Sensors",
                columns: new[] { "SensorTypeId", "SerialNo", "DateDisabled" },
                unique: true);

            // Value must be unique among tags, so inserting a second tag with Value 'red' fails.
            // NULL values are exempt, since SQLite lets any number of rows share NULL in a unique
            // column.
            migrationBuilder.CreateIndex(
                name: "IX_Tags_Value",
                table: "Tags",
                column: "Value",
                unique: true);

            // Users gets three indexes, matching its customer, dose limit and facility keys.
            migrationBuilder.CreateIndex(
                name: "IX_Users_CustomerId",
                table: "Users",
                column: "CustomerId");

            migrationBuilder.CreateIndex(
                name: "IX_Users_DoseLimitId",
                table: "Users",
                column: "DoseLimitId");

            migrationBuilder.CreateIndex(
                name: "IX_Users_FacilityId",
                table: "Users",
                column: "FacilityId");

            // The last two indexes cover TokenId and UserId on ViewSettings; SelectedReaderId and
            // SelectedZoneId, which have no foreign keys, get no index.
            migrationBuilder.CreateIndex(
                name: "IX_ViewSettings_TokenId",
                table: "ViewSettings",
                column: "TokenId");

            migrationBuilder.CreateIndex(
                name: "IX_ViewSettings_UserId",
                table: "ViewSettings",
                column: "UserId");
        }
    }
}
