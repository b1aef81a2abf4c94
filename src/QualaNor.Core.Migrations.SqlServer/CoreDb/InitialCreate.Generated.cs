/*
 * Builds the initial SQL Server schema as an Entity Framework Core migration. Up queues
 * CreateTable operations, which run in the order listed. It then queues a non-unique index on each
 * foreign-key column, plus one on EventTriggerCriteria.EventTriggerId. Tables that reference
 * nothing come first, then Customers and Facilities, then tables that point at those, and last the
 * tables whose keys point at tables created just before them, such as Events and
 * issuereturn_Records; a table must exist before another table's foreign key can name it. Most
 * scoped tables share one column set: a Guid ID, DomainId, nullable CustomerId and FacilityId,
 * DateCreated, nullable DateDeleted and an IsDeleted bit. Every foreign key uses NO ACTION on
 * delete except PersonTarget's key to Users, which cascades.
 */
using System;
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace QualaNor.Core.Migrations.SqlServer.CoreDb
{
    /// <inheritdoc />
    public partial class InitialCreate : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Addresses is created before Customers and Facilities because their foreign keys name
            // it; if it came later, SQL Server would reject those constraints as pointing at a
            // table that doesn't exist yet. Street, City, State and ZipCode are all nullable, so a
            // row holding only ID, DateCreated and IsDeleted is accepted. DateCreated and
            // IsDeleted are NOT NULL with no default declared, so each insert must supply them.
            migrationBuilder.CreateTable(
                name: "Addresses",
                columns: table => new
                {
                    ID = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    City = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    DateCreated = table.Column<DateTime>(type: "datetime2", nullable: false),
                    DateDeleted = table.Column<DateTime>(type: "datetime2", nullable: true),
                    IsDeleted = table.Column<bool>(type: "bit", nullable: false),
                    State = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    Street = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    ZipCode = table.Column<string>(type: "nvarchar(max)", nullable: true)
                },
                constraints: table =>
                {
                    // The primary key gives ID a unique index, so a second row with the same Guid
                    // is rejected. The foreign keys from Customers and Facilities are checked
                    // against this key.
                    table.PrimaryKey("PK_Addresses", x => x.ID);
                });

            // Every column except ID is nullable. AlarmLevel and CalibrationFactor are float,
            // which holds a C# double exactly, AlarmType is a 32-bit int and RhCorrect is a
            // nullable bit, so a row may carry nothing but its ID.
            migrationBuilder.CreateTable(
                name: "Adr1500Settings",
                columns: table => new
                {
                    AlarmLevel = table.Column<double>(type: "float", nullable: true),
                    AlarmType = table.Column<int>(type: "int", nullable: true),
                    CalibrationFactor = table.Column<double>(type: "float", nullable: true),
                    ID = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    RhCorrect = table.Column<bool>(type: "bit", nullable: true)
                },
                constraints: table =>
                {
                });

            // AlarmValue is a nullable bit, so storage has three states, 1, 0 and NULL, which read
            // back in C# as true, false and null. Code that tests it must handle null as well as
            // false.
            migrationBuilder.CreateTable(
                name: "AlarmFlagEventTriggerCriterion",
                columns: table => new
                {
                    AlarmValue = table.Column<bool>(type: "bit", nullable: true),
                    ID = table.Column<Guid>(type: "uniqueidentifier", nullable: false)
                },
                constraints: table =>
                {
                });

            // SelectedZoneId is a nullable uniqueidentifier, and no foreign key is declared on it.
            // The database therefore accepts any Guid or NULL here and checks it against no other
            // table.
            migrationBuilder.CreateTable(
                name: "DashboardViewSettings",
                columns: table => new
                {
                    ID = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    SelectedZoneId = table.Column<Guid>(type: "uniqueidentifier", nullable: true)
                },
                constraints: table =>
                {
                });

            // EmailAddress is nullable nvarchar(max), and the database checks neither its length
            // nor its format. SQL Server cannot use an nvarchar(max) column as an index key, so a
            // search by address scans the table.
            migrationBuilder.CreateTable(
                name: "EmailTarget",
                columns: table => new
                {
                    EmailAddress = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    ID = table.Column<Guid>(type: "uniqueidentifier", nullable: false)
                },
                constraints: table =>
                {
                });

            // Apart from ID, every column here is nullable: the counters and status fields are
            // 32-bit int, the dose and rate fields are float, and the three peak times are
            // datetime2. A result with only some fields filled stores NULL in the others rather
            // than 0, so a reader must tell a missing value from a zero reading.
            migrationBuilder.CreateTable(
                name: "EpdResult",
                columns: table => new
                {
                    AlarmStatus = table.Column<int>(type: "int", nullable: true),
                    BcCounts = table.Column<int>(type: "int", nullable: true),
                    EepromBadsectors = table.Column<int>(type: "int", nullable: true),
                    EpdClock = table.Column<int>(type: "int", nullable: true),
                    ErrorStatus = table.Column<int>(type: "int", nullable: true),
                    FbCounts = table.Column<int>(type: "int", nullable: true),
                    FuncFlags = table.Column<int>(type: "int", nullable: true),
                    HgCounts = table.Column<int>(type: "int", nullable: true),
                    Hp07Dose = table.Column<double>(type: "float", nullable: true),
                    Hp07DoseAlarm = table.Column<double>(type: "float", nullable: true),
                    Hp07PeakRate = table.Column<double>(type: "float", nullable: true),
                    Hp07PeakTime = table.Column<DateTime>(type: "datetime2", nullable: true),
                    Hp07RateOffAlarm = table.Column<double>(type: "float", nullable: true),
                    Hp07RateOnAlarm = table.Column<double>(type: "float", nullable: true),
                    Hp07TotalDose = table.Column<double>(type: "float", nullable: true),
                    Hp10Dose = table.Column<double>(type: "float", nullable: true),
                    Hp10DoseAlarm = table.Column<double>(type: "float", nullable: true),
                    Hp10PeakRate = table.Column<double>(type: "float", nullable: true),
                    Hp10PeakTime = table.Column<DateTime>(type: "datetime2", nullable: true),
                    Hp10RateOffAlarm = table.Column<double>(type: "float", nullable: true),
                    Hp10RateOnAlarm = table.Column<double>(type: "float", nullable: true),
                    Hp10TotalDose = table.Column<double>(type: "float", nullable: true),
                    HwVer = table.Column<int>(type: "int", nullable: true),
                    ID = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    IssueCount = table.Column<int>(type: "int", nullable: true),
                    Knocks = table.Column<int>(type: "int", nullable: true),
                    NeutronDose = table.Column<double>(type: "float", nullable: true),
                    NeutronDoseAlarm = table.Column<double>(type: "float", nullable: true),
                    NeutronPeakRate = table.Column<double>(type: "float", nullable: true),
                    NeutronPeakTime = table.Column<DateTime>(type: "datetime2", nullable: true),
                    NeutronRateOffAlarm = table.Column<double>(type: "float", nullable: true),
                    NeutronRateOnAlarm = table.Column<double>(type: "float", nullable: true),
                    NeutronTotalDose = table.Column<double>(type: "float", nullable: true),
                    OffTime = table.Column<int>(type: "int", nullable: true),
                    OperatingStatus = table.Column<int>(type: "int", nullable: true),
                    OtherAlarms = table.Column<int>(type: "int", nullable: true),
                    QualityData = table.Column<int>(type: "int", nullable: true),
                    RealTime = table.Column<int>(type: "int", nullable: true),
                    Resets = table.Column<int>(type: "int", nullable: true),
                    SgCounts = table.Column<int>(type: "int", nullable: true),
                    SwVer = table.Column<int>(type: "int", nullable: true)
                },
                constraints: table =>
                {
                });

            // The four float settings are nullable, so 0.0 and NULL stay distinct. A threshold of
            // 0.0 is stored as a real value, while NULL means no value was written for it.
            migrationBuilder.CreateTable(
                name: "EpdSettings",
                columns: table => new
                {
                    Hp07Scalar = table.Column<double>(type: "float", nullable: true),
                    Hp10DoseAlarmThreshold = table.Column<double>(type: "float", nullable: true),
                    Hp10DoseRateAlarmThreshold = table.Column<double>(type: "float", nullable: true),
                    Hp10DoseRateWarningThreshold = table.Column<double>(type: "float", nullable: true),
                    ID = table.Column<Guid>(type: "uniqueidentifier", nullable: false)
                },
                constraints: table =>
                {
                });

            // EventTriggerCriterionType is NOT NULL, so every insert must supply it; PropertyName
            // may be NULL. EventTriggerId is NOT NULL and gets an index further down, but no
            // foreign key covers it. That is why this table can be created before EventTriggers,
            // and why deleting a trigger isn't blocked by criteria rows that still carry its ID.
            migrationBuilder.CreateTable(
                name: "EventTriggerCriteria",
                columns: table => new
                {
                    ID = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    EventTriggerCriterionType = table.Column<string>(type: "nvarchar(max)", nullable: false),
                    EventTriggerId = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    PropertyName = table.Column<string>(type: "nvarchar(max)", nullable: true)
                },
                constraints: table =>
                {
                    // ID is the key that identifies each criterion row; other tables in this
                    // migration hold no foreign key to it.
                    table.PrimaryKey("PK_EventTriggerCriteria", x => x.ID);
                });

            // UserGroupID is a nullable uniqueidentifier without a foreign key, so any Guid or
            // NULL is stored as given and compared with no other table.
            migrationBuilder.CreateTable(
                name: "GroupTarget",
                columns: table => new
                {
                    ID = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    UserGroupID = table.Column<Guid>(type: "uniqueidentifier", nullable: true)
                },
                constraints: table =>
                {
                });

            // Template is nullable nvarchar(max), so it has no length limit, and an endpoint row
            // may leave it empty.
            migrationBuilder.CreateTable(
                name: "HttpEndpoint",
                columns: table => new
                {
                    ID = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    Template = table.Column<string>(type: "nvarchar(max)", nullable: true)
                },
                constraints: table =>
                {
                });

            // The six flags are nullable bits, so each can be true, false or unset; a reader that
            // treats NULL as false loses that third state. SelectedZoneId has no foreign key, so
            // any Guid is accepted.
            migrationBuilder.CreateTable(
                name: "IssueReturnTeamViewSettings",
                columns: table => new
                {
                    ID = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    IsAudibleAlarmEnabled = table.Column<bool>(type: "bit", nullable: true),
                    IsFlashOnAlarmEnabled = table.Column<bool>(type: "bit", nullable: true),
                    IsHideOnIdleEnabled = table.Column<bool>(type: "bit", nullable: true),
                    IsLogScaleEnabled = table.Column<bool>(type: "bit", nullable: true),
                    IsMaxValueMarkerVisible = table.Column<bool>(type: "bit", nullable: true),
                    IsValueVisible = table.Column<bool>(type: "bit", nullable: true),
                    SelectedZoneId = table.Column<Guid>(type: "uniqueidentifier", nullable: true)
                },
                constraints: table =>
                {
                });

            // SelectedReaderId is a nullable uniqueidentifier without a foreign key, so the stored
            // Guid isn't checked against SensorReaders or any other table.
            migrationBuilder.CreateTable(
                name: "IssueReturnWizardViewSettings",
                columns: table => new
                {
                    ID = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    SelectedReaderId = table.Column<Guid>(type: "uniqueidentifier", nullable: true)
                },
                constraints: table =>
                {
                });

            // SelectedMapId is stored as nvarchar(max) text rather than uniqueidentifier, unlike
            // the Selected…Id columns of the other view-setting tables. Comparing it with a Guid
            // needs a conversion, and it can hold strings that aren't Guids at all. The two flags
            // are nullable bits.
            migrationBuilder.CreateTable(
                name: "MapHomeViewSettings",
                columns: table => new
                {
                    ID = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    IsAutoZoomEnabled = table.Column<bool>(type: "bit", nullable: true),
                    IsDataHistoryVisible = table.Column<bool>(type: "bit", nullable: true),
                    SelectedMapId = table.Column<string>(type: "nvarchar(max)", nullable: true)
                },
                constraints: table =>
                {
                });

            // Modules has to exist before ScopedModules, whose NOT NULL ModuleId carries a foreign
            // key to it. Name and TypeName are nullable and not unique, so two module rows may
            // share both values.
            migrationBuilder.CreateTable(
                name: "Modules",
                columns: table => new
                {
                    ID = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    Name = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    TypeName = table.Column<string>(type: "nvarchar(max)", nullable: true)
                },
                constraints: table =>
                {
                    // Because the key from ScopedModules uses NO ACTION, deleting a module fails
                    // while any ScopedModules row points at it. This includes rows whose IsDeleted
                    // bit is set, since that bit plays no part in the constraint.
                    table.PrimaryKey("PK_Modules", x => x.ID);
                });

            // SensorIdleTimeout maps TimeSpan to SQL Server time, which only holds 00:00:00 up to
            // 23:59:59.9999999. A value such as TimeSpan.FromHours(25), or any negative span,
            // can't be stored here.
            migrationBuilder.CreateTable(
                name: "SensorIdleEventTrigger",
                columns: table => new
                {
                    ID = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    SensorIdleTimeout = table.Column<TimeSpan>(type: "time", nullable: true)
                },
                constraints: table =>
                {
                });

            // AmendedById and NewResultsId are NOT NULL and OldResultsId is nullable, but none of
            // the three has a foreign key, so any Guid is accepted. AmendmentDate is a NOT NULL
            // datetime2, and Description may be NULL.
            migrationBuilder.CreateTable(
                name: "SensorResultAmendments",
                columns: table => new
                {
                    ID = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    AmendedById = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    AmendmentDate = table.Column<DateTime>(type: "datetime2", nullable: false),
                    Description = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    NewResultsId = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    OldResultsId = table.Column<Guid>(type: "uniqueidentifier", nullable: true)
                },
                constraints: table =>
                {
                    // The key on ID keeps each amendment row unique. Nothing else in this
                    // migration references it.
                    table.PrimaryKey("PK_SensorResultAmendments", x => x.ID);
                });

            // SensorResultType is NOT NULL text, so every insert supplies it, while SerialNo may
            // be NULL. Because SerialNo is nvarchar(max), it can't be an index key column, and a
            // lookup by serial number scans the table.
            migrationBuilder.CreateTable(
                name: "SensorResults",
                columns: table => new
                {
                    ID = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    SensorResultType = table.Column<string>(type: "nvarchar(max)", nullable: false),
                    SerialNo = table.Column<string>(type: "nvarchar(max)", nullable: true)
                },
                constraints: table =>
                {
                    // issuereturn_Records.SensorResultId points here with NO ACTION. Deleting a
                    // result therefore fails while any record names it; setting that record's
                    // SensorResultId to NULL first lets the delete go through.
                    table.PrimaryKey("PK_SensorResults", x => x.ID);
                });

            // SensorSettingsType is NOT NULL text, and GroupName is nullable. DateCreated and
            // IsDeleted are NOT NULL with no default, so the inserting code must set both.
            migrationBuilder.CreateTable(
                name: "SensorSettings",
                columns: table => new
                {
                    ID = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    DateCreated = table.Column<DateTime>(type: "datetime2", nullable: false),
                    DateDeleted = table.Column<DateTime>(type: "datetime2", nullable: true),
                    GroupName = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    IsDeleted = table.Column<bool>(type: "bit", nullable: false),
                    SensorSettingsType = table.Column<string>(type: "nvarchar(max)", nullable: false)
                },
                constraints: table =>
                {
                    // ScopedSensorSettings.SensorSettingsId is NOT NULL and points here, so a
                    // settings row must exist before a scoped link can be inserted, and it can't
                    // be deleted while a link still names it.
                    table.PrimaryKey("PK_SensorSettings", x => x.ID);
                });

            // SensorTypes is created before EventTriggers, issuereturn_Activities, Sensors and
            // issuereturn_ActivityThresholds, each of which has a NOT NULL SensorTypeId pointing
            // here. A sensor type row must exist before any of those rows can be inserted. All
            // four text columns are nullable.
            migrationBuilder.CreateTable(
                name: "SensorTypes",
                columns: table => new
                {
                    ID = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    FullName = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    MeasurementTypeName = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    Name = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    TypeName = table.Column<string>(type: "nvarchar(max)", nullable: true)
                },
                constraints: table =>
                {
                    // Because all four referencing keys use NO ACTION, deleting a sensor type
                    // fails while any trigger, activity, sensor or activity threshold still names
                    // it.
                    table.PrimaryKey("PK_SensorTypes", x => x.ID);
                });

            // SmsNumber is stored as text, so characters such as a leading zero or a plus sign are
            // kept as written, which a numeric column would drop. The column is nullable and has
            // no length limit.
            migrationBuilder.CreateTable(
                name: "SmsTarget",
                columns: table => new
                {
                    ID = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    SmsNumber = table.Column<string>(type: "nvarchar(max)", nullable: true)
                },
                constraints: table =>
                {
                });

            // Port is a nullable int with no CHECK constraint, so the database accepts any 32-bit
            // value or NULL.
            migrationBuilder.CreateTable(
                name: "TcpEndpoint",
                columns: table => new
                {
                    ID = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    Port = table.Column<int>(type: "int", nullable: true)
                },
                constraints: table =>
                {
                });

            // The table holds only an ID column, so a row carries no data beyond its Guid.
            migrationBuilder.CreateTable(
                name: "ThresholdEventTrigger",
                columns: table => new
                {
                    ID = table.Column<Guid>(type: "uniqueidentifier", nullable: false)
                },
                constraints: table =>
                {
                });

            // ComparisonType is a nullable int and ThresholdValue a nullable float. A criterion
            // row can therefore be stored with either value or both left unset, and a reader has
            // to handle NULL in each.
            migrationBuilder.CreateTable(
                name: "ThresholdEventTriggerCriterion",
                columns: table => new
                {
                    ComparisonType = table.Column<int>(type: "int", nullable: true),
                    ID = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    ThresholdValue = table.Column<double>(type: "float", nullable: true)
                },
                constraints: table =>
                {
                });

            // Customers comes after Addresses because of its AddressId key. DomainId is a NOT NULL
            // uniqueidentifier with no foreign key, so it must be supplied but isn't checked.
            // Name, ContactName, EmailAddress and Telephone are all nullable and not unique.
            migrationBuilder.CreateTable(
                name: "Customers",
                columns: table => new
                {
                    ID = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    AddressId = table.Column<Guid>(type: "uniqueidentifier", nullable: true),
                    ContactName = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    DateCreated = table.Column<DateTime>(type: "datetime2", nullable: false),
                    DateDeleted = table.Column<DateTime>(type: "datetime2", nullable: true),
                    DomainId = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    EmailAddress = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    IsDeleted = table.Column<bool>(type: "bit", nullable: false),
                    Name = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    Telephone = table.Column<string>(type: "nvarchar(max)", nullable: true)
                },
                constraints: table =>
                {
                    // Facilities, AccessTokens, Endpoints, EventTriggers, issuereturn_Zones,
                    // ScopedModules, ScopedSensorSettings, Users, DisplaySettings,
                    // NotificationTargets, issuereturn_Activities, SensorReaders, Sensors, Events
                    // and issuereturn_Records all reference this key with NO ACTION. Deleting a
                    // customer therefore fails while any of those rows still names it.
                    table.PrimaryKey("PK_Customers", x => x.ID);
                    // AddressId is nullable, so a customer with NULL skips the check. Under NO
                    // ACTION, deleting an address fails while a customer still points at it, so
                    // the address has to be detached first.
                    table.ForeignKey(
                        name: "FK_Customers_Addresses_AddressId",
                        column: x => x.AddressId,
                        principalTable: "Addresses",
                        principalColumn: "ID");
                });

            // Facilities needs both Addresses and Customers to exist first, because it carries
            // keys to each. Its column set matches Customers apart from the extra nullable
            // CustomerId.
            migrationBuilder.CreateTable(
                name: "Facilities",
                columns: table => new
                {
                    ID = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    AddressId = table.Column<Guid>(type: "uniqueidentifier", nullable: true),
                    ContactName = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    CustomerId = table.Column<Guid>(type: "uniqueidentifier", nullable: true),
                    DateCreated = table.Column<DateTime>(type: "datetime2", nullable: false),
                    DateDeleted = table.Column<DateTime>(type: "datetime2", nullable: true),
                    DomainId = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    EmailAddress = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    IsDeleted = table.Column<bool>(type: "bit", nullable: false),
                    Name = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    Telephone = table.Column<string>(type: "nvarchar(max)", nullable: true)
                },
                constraints: table =>
                {
                    // Much of the schema references this key in the same way as the Customers key,
                    // so deleting a facility is blocked while any dependent row still holds its
                    // ID.
                    table.PrimaryKey("PK_Facilities", x => x.ID);
                    // AddressId has only a non-unique index, so one address row may be shared by
                    // several facilities and customers at once. Deleting that address fails until
                    // all of them let go of it.
                    table.ForeignKey(
                        name: "FK_Facilities_Addresses_AddressId",
                        column: x => x.AddressId,
                        principalTable: "Addresses",
                        principalColumn: "ID");
                    // CustomerId is nullable, so a facility can exist without any customer. Once
                    // it is set, it has to match an existing Customers row.
                    table.ForeignKey(
                        name: "FK_Facilities_Customers_CustomerId",
                        column: x => x.CustomerId,
                        principalTable: "Customers",
                        principalColumn: "ID");
                });

            // AccessTokens references both Customers and Facilities, so it is created after them.
            // DateExpires and LastUsed are nullable datetime2 columns. Token and the other text
            // columns are nvarchar(max), which can't be index keys, so finding a row by Token
            // scans the table.
            migrationBuilder.CreateTable(
                name: "AccessTokens",
                columns: table => new
                {
                    ID = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    CustomerId = table.Column<Guid>(type: "uniqueidentifier", nullable: true),
                    DateCreated = table.Column<DateTime>(type: "datetime2", nullable: false),
                    DateDeleted = table.Column<DateTime>(type: "datetime2", nullable: true),
                    DateExpires = table.Column<DateTime>(type: "datetime2", nullable: true),
                    DomainId = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    FacilityId = table.Column<Guid>(type: "uniqueidentifier", nullable: true),
                    IsDeleted = table.Column<bool>(type: "bit", nullable: false),
                    LastUsed = table.Column<DateTime>(type: "datetime2", nullable: true),
                    Name = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    SourceAddress = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    Token = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    URL = table.Column<string>(type: "nvarchar(max)", nullable: true)
                },
                constraints: table =>
                {
                    // DisplaySettings.TokenId, ViewSettings.TokenId and
                    // SensorReaders.AccessTokenId point at this key. The last of these is NOT
                    // NULL, so every sensor reader needs an existing access token.
                    table.PrimaryKey("PK_AccessTokens", x => x.ID);
                    // Together with Facilities→Customers and the FacilityId key that follows, this
                    // key gives two routes from a customer to an access token. SQL Server refuses
                    // cascading deletes that form multiple cascade paths, so making all three keys
                    // cascade would make this CreateTable fail.
                    table.ForeignKey(
                        name: "FK_AccessTokens_Customers_CustomerId",
                        column: x => x.CustomerId,
                        principalTable: "Customers",
                        principalColumn: "ID");
                    // Nothing in the schema ties FacilityId to CustomerId. A token may name a
                    // facility whose own CustomerId differs from the token's CustomerId, or it may
                    // set only one of the two.
                    table.ForeignKey(
                        name: "FK_AccessTokens_Facilities_FacilityId",
                        column: x => x.FacilityId,
                        principalTable: "Facilities",
                        principalColumn: "ID");
                });

            // EndpointType is NOT NULL text, and IsAutoCreateSensorsEnabled and IsDeleted are NOT
            // NULL bits with no default, so each insert supplies all three. SensorType is free
            // text rather than a key into SensorTypes, so its value isn't checked.
            migrationBuilder.CreateTable(
                name: "Endpoints",
                columns: table => new
                {
                    ID = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    CustomerId = table.Column<Guid>(type: "uniqueidentifier", nullable: true),
                    DateCreated = table.Column<DateTime>(type: "datetime2", nullable: false),
                    DateDeleted = table.Column<DateTime>(type: "datetime2", nullable: true),
                    DomainId = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    EndpointType = table.Column<string>(type: "nvarchar(max)", nullable: false),
                    FacilityId = table.Column<Guid>(type: "uniqueidentifier", nullable: true),
                    IsAutoCreateSensorsEnabled = table.Column<bool>(type: "bit", nullable: false),
                    IsDeleted = table.Column<bool>(type: "bit", nullable: false),
                    ProviderName = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    SensorType = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    SerialNo = table.Column<string>(type: "nvarchar(max)", nullable: true)
                },
                constraints: table =>
                {
                    // No other table in this migration references Endpoints, so its rows can be
                    // deleted without any foreign-key check.
                    table.PrimaryKey("PK_Endpoints", x => x.ID);
                    // CustomerId is nullable, and when it is set it must match a Customers row.
                    // With NO ACTION, the customer can't be deleted while this endpoint names it.
                    table.ForeignKey(
                        name: "FK_Endpoints_Customers_CustomerId",
                        column: x => x.CustomerId,
                        principalTable: "Customers",
                        principalColumn: "ID");
                    // FacilityId follows the same rule as CustomerId: it is optional, but when set
                    // it blocks deletion of the referenced facility.
                    table.ForeignKey(
                        name: "FK_Endpoints_Facilities_FacilityId",
                        column: x => x.FacilityId,
                        principalTable: "Facilities",
                        principalColumn: "ID");
                });

            // EventTriggers must follow SensorTypes, Customers and Facilities. AutoCloseTimeout
            // maps TimeSpan to time, so only spans from zero up to just under 24 hours can be
            // stored. Priority is a NOT NULL int with no default, and EventTriggerType is NOT NULL
            // text.
            migrationBuilder.CreateTable(
                name: "EventTriggers",
                columns: table => new
                {
                    ID = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    AutoCloseTimeout = table.Column<TimeSpan>(type: "time", nullable: true),
                    CustomerId = table.Column<Guid>(type: "uniqueidentifier", nullable: true),
                    DateCreated = table.Column<DateTime>(type: "datetime2", nullable: false),
                    DateDeleted = table.Column<DateTime>(type: "datetime2", nullable: true),
                    DomainId = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    EventTriggerType = table.Column<string>(type: "nvarchar(max)", nullable: false),
                    FacilityId = table.Column<Guid>(type: "uniqueidentifier", nullable: true),
                    IsDeleted = table.Column<bool>(type: "bit", nullable: false),
                    Name = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    Priority = table.Column<int>(type: "int", nullable: false),
                    SensorTypeId = table.Column<Guid>(type: "uniqueidentifier", nullable: false)
                },
                constraints: table =>
                {
                    // NotificationTargets.EventTriggerId (NOT NULL), Sensors.EventTriggerID and
                    // Events.TriggerId all reference this key with NO ACTION. Deleting a trigger
                    // fails until those rows are removed or their nullable references are set to
                    // NULL.
                    table.PrimaryKey("PK_EventTriggers", x => x.ID);
                    // CustomerId is an optional scope reference, and it blocks customer deletion
                    // while set.
                    table.ForeignKey(
                        name: "FK_EventTriggers_Customers_CustomerId",
                        column: x => x.CustomerId,
                        principalTable: "Customers",
                        principalColumn: "ID");
                    // FacilityId is optional as well, with the same NO ACTION rule on delete.
                    table.ForeignKey(
                        name: "FK_EventTriggers_Facilities_FacilityId",
                        column: x => x.FacilityId,
                        principalTable: "Facilities",
                        principalColumn: "ID");
                    // SensorTypeId is NOT NULL, so each trigger is bound to exactly one existing
                    // sensor type. The type row has to be inserted before the trigger.
                    table.ForeignKey(
                        name: "FK_EventTriggers_SensorTypes_SensorTypeId",
                        column: x => x.SensorTypeId,
                        principalTable: "SensorTypes",
                        principalColumn: "ID");
                });

            // issuereturn_Zones is created before issuereturn_Activities, SensorReaders and
            // issuereturn_Records, which reference it. Latitude and Longitude are nullable floats
            // with no CHECK constraint, so the database accepts any double, including values
            // outside the usual coordinate bounds.
            migrationBuilder.CreateTable(
                name: "issuereturn_Zones",
                columns: table => new
                {
                    ID = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    CustomerId = table.Column<Guid>(type: "uniqueidentifier", nullable: true),
                    DateCreated = table.Column<DateTime>(type: "datetime2", nullable: false),
                    DateDeleted = table.Column<DateTime>(type: "datetime2", nullable: true),
                    DomainId = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    FacilityId = table.Column<Guid>(type: "uniqueidentifier", nullable: true),
                    IsDeleted = table.Column<bool>(type: "bit", nullable: false),
                    Latitude = table.Column<double>(type: "float", nullable: true),
                    Longitude = table.Column<double>(type: "float", nullable: true),
                    Name = table.Column<string>(type: "nvarchar(max)", nullable: true)
                },
                constraints: table =>
                {
                    // SensorReaders.ZoneId is NOT NULL and points here, so a zone must exist
                    // before a reader can be added. Deleting the zone fails while a reader, an
                    // activity or a record still names it.
                    table.PrimaryKey("PK_issuereturn_Zones", x => x.ID);
                    // CustomerId is optional. When set, it must match an existing customer, and
                    // that customer then can't be deleted.
                    table.ForeignKey(
                        name: "FK_issuereturn_Zones_Customers_CustomerId",
                        column: x => x.CustomerId,
                        principalTable: "Customers",
                        principalColumn: "ID");
                    // FacilityId is optional in the same way, and it is checked independently of
                    // CustomerId.
                    table.ForeignKey(
                        name: "FK_issuereturn_Zones_Facilities_FacilityId",
                        column: x => x.FacilityId,
                        principalTable: "Facilities",
                        principalColumn: "ID");
                });

            // ScopedModules links a row of Modules to a customer or facility scope. ModuleId is
            // NOT NULL, and its index is non-unique, so one module may appear in many scope rows,
            // and even twice in the same scope.
            migrationBuilder.CreateTable(
                name: "ScopedModules",
                columns: table => new
                {
                    ID = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    CustomerId = table.Column<Guid>(type: "uniqueidentifier", nullable: true),
                    DateCreated = table.Column<DateTime>(type: "datetime2", nullable: false),
                    DateDeleted = table.Column<DateTime>(type: "datetime2", nullable: true),
                    DomainId = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    FacilityId = table.Column<Guid>(type: "uniqueidentifier", nullable: true),
                    IsDeleted = table.Column<bool>(type: "bit", nullable: false),
                    ModuleId = table.Column<Guid>(type: "uniqueidentifier", nullable: false)
                },
                constraints: table =>
                {
                    // No table in this migration references ScopedModules, so deleting its rows
                    // triggers no further key checks.
                    table.PrimaryKey("PK_ScopedModules", x => x.ID);
                    // CustomerId is nullable, so a row may have a customer scope, a facility
                    // scope, both or neither, as far as the database is concerned.
                    table.ForeignKey(
                        name: "FK_ScopedModules_Customers_CustomerId",
                        column: x => x.CustomerId,
                        principalTable: "Customers",
                        principalColumn: "ID");
                    // FacilityId is an optional reference to Facilities, using NO ACTION on
                    // delete.
                    table.ForeignKey(
                        name: "FK_ScopedModules_Facilities_FacilityId",
                        column: x => x.FacilityId,
                        principalTable: "Facilities",
                        principalColumn: "ID");
                    // Because ModuleId is NOT NULL, every scope row must name an existing module,
                    // and that module can't be deleted while the row remains.
                    table.ForeignKey(
                        name: "FK_ScopedModules_Modules_ModuleId",
                        column: x => x.ModuleId,
                        principalTable: "Modules",
                        principalColumn: "ID");
                });

            // ScopedSensorSettings links a SensorSettings row to a scope in the same way
            // ScopedModules does for modules. SensorSettingsId is NOT NULL and its index isn't
            // unique.
            migrationBuilder.CreateTable(
                name: "ScopedSensorSettings",
                columns: table => new
                {
                    ID = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    CustomerId = table.Column<Guid>(type: "uniqueidentifier", nullable: true),
                    DateCreated = table.Column<DateTime>(type: "datetime2", nullable: false),
                    DateDeleted = table.Column<DateTime>(type: "datetime2", nullable: true),
                    DomainId = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    FacilityId = table.Column<Guid>(type: "uniqueidentifier", nullable: true),
                    IsDeleted = table.Column<bool>(type: "bit", nullable: false),
                    SensorSettingsId = table.Column<Guid>(type: "uniqueidentifier", nullable: false)
                },
                constraints: table =>
                {
                    // Sensors.ScopedSensorSettingsId points here. That column is nullable, so a
                    // sensor may have no scoped settings, but a scoped settings row can't be
                    // deleted while a sensor references it.
                    table.PrimaryKey("PK_ScopedSensorSettings", x => x.ID);
                    // CustomerId is optional, with NO ACTION on delete.
                    table.ForeignKey(
                        name: "FK_ScopedSensorSettings_Customers_CustomerId",
                        column: x => x.CustomerId,
                        principalTable: "Customers",
                        principalColumn: "ID");
                    // FacilityId is optional, with NO ACTION on delete.
                    table.ForeignKey(
                        name: "FK_ScopedSensorSettings_Facilities_FacilityId",
                        column: x => x.FacilityId,
                        principalTable: "Facilities",
                        principalColumn: "ID");
                    // SensorSettingsId is required, so the settings row has to be inserted before
                    // this link, and deleting it is blocked while the link exists.
                    table.ForeignKey(
                        name: "FK_ScopedSensorSettings_SensorSettings_SensorSettingsId",
                        column: x => x.SensorSettingsId,
                        principalTable: "SensorSettings",
                        principalColumn: "ID");
                });

            // Gender is a NOT NULL int, and IsEnabled and IsDeleted are NOT NULL bits, all without
            // defaults, so each insert supplies them. DoB is a nullable datetime2. EmailAddress,
            // UserNumber and the other text columns are nullable and not unique, so two users may
            // share them.
            migrationBuilder.CreateTable(
                name: "Users",
                columns: table => new
                {
                    ID = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    CellPhoneNumber = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    CustomerId = table.Column<Guid>(type: "uniqueidentifier", nullable: true),
                    DateCreated = table.Column<DateTime>(type: "datetime2", nullable: false),
                    DateDeleted = table.Column<DateTime>(type: "datetime2", nullable: true),
                    DoB = table.Column<DateTime>(type: "datetime2", nullable: true),
                    DomainId = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    EmailAddress = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    FacilityId = table.Column<Guid>(type: "uniqueidentifier", nullable: true),
                    FirstName = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    Gender = table.Column<int>(type: "int", nullable: false),
                    IsDeleted = table.Column<bool>(type: "bit", nullable: false),
                    IsEnabled = table.Column<bool>(type: "bit", nullable: false),
                    LastName = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    Pin = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    UserNumber = table.Column<string>(type: "nvarchar(max)", nullable: true)
                },
                constraints: table =>
                {
                    // PersonTarget (cascade), ViewSettings and issuereturn_Records reference this
                    // key. When a user is deleted, SQL Server removes the user's PersonTarget
                    // rows, but if any ViewSettings or issuereturn_Records row still names the
                    // user, the whole DELETE fails and those PersonTarget rows stay.
                    table.PrimaryKey("PK_Users", x => x.ID);
                    // CustomerId is optional. A user row holding it stops the customer from being
                    // deleted.
                    table.ForeignKey(
                        name: "FK_Users_Customers_CustomerId",
                        column: x => x.CustomerId,
                        principalTable: "Customers",
                        principalColumn: "ID");
                    // FacilityId is optional, and it blocks deletion of the facility in the same
                    // way.
                    table.ForeignKey(
                        name: "FK_Users_Facilities_FacilityId",
                        column: x => x.FacilityId,
                        principalTable: "Facilities",
                        principalColumn: "ID");
                });

            // DisplaySettings follows AccessTokens because of TokenId. IsMappingEnabled and
            // IsPinEntryEnabled are NOT NULL bits with no default. The unit columns are nullable
            // free text, so the database doesn't check which unit names are used.
            migrationBuilder.CreateTable(
                name: "DisplaySettings",
                columns: table => new
                {
                    ID = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    CustomerId = table.Column<Guid>(type: "uniqueidentifier", nullable: true),
                    DateCreated = table.Column<DateTime>(type: "datetime2", nullable: false),
                    DateDeleted = table.Column<DateTime>(type: "datetime2", nullable: true),
                    DomainId = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    DoseRateUnit = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    DoseUnit = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    FacilityId = table.Column<Guid>(type: "uniqueidentifier", nullable: true),
                    IsDeleted = table.Column<bool>(type: "bit", nullable: false),
                    IsMappingEnabled = table.Column<bool>(type: "bit", nullable: false),
                    IsPinEntryEnabled = table.Column<bool>(type: "bit", nullable: false),
                    TemperatureUnit = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    TokenId = table.Column<Guid>(type: "uniqueidentifier", nullable: true)
                },
                constraints: table =>
                {
                    // No foreign key in this migration points at DisplaySettings, so its rows can
                    // be removed freely.
                    table.PrimaryKey("PK_DisplaySettings", x => x.ID);
                    // TokenId is nullable, so settings can exist without a token. A token that is
                    // still named here can't be deleted.
                    table.ForeignKey(
                        name: "FK_DisplaySettings_AccessTokens_TokenId",
                        column: x => x.TokenId,
                        principalTable: "AccessTokens",
                        principalColumn: "ID");
                    // CustomerId is an optional scope reference, using NO ACTION on delete.
                    table.ForeignKey(
                        name: "FK_DisplaySettings_Customers_CustomerId",
                        column: x => x.CustomerId,
                        principalTable: "Customers",
                        principalColumn: "ID");
                    // FacilityId is an optional scope reference, using NO ACTION on delete.
                    table.ForeignKey(
                        name: "FK_DisplaySettings_Facilities_FacilityId",
                        column: x => x.FacilityId,
                        principalTable: "Facilities",
                        principalColumn: "ID");
                });

            // NotificationTargets must follow EventTriggers. EventTriggerId is NOT NULL, and
            // NotifyOnCreate, NotifyOnClose and NotificationTargetType are NOT NULL without
            // defaults, so each insert supplies all of them.
            migrationBuilder.CreateTable(
                name: "NotificationTargets",
                columns: table => new
                {
                    ID = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    CustomerId = table.Column<Guid>(type: "uniqueidentifier", nullable: true),
                    DateCreated = table.Column<DateTime>(type: "datetime2", nullable: false),
                    DateDeleted = table.Column<DateTime>(type: "datetime2", nullable: true),
                    DomainId = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    EventTriggerId = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    FacilityId = table.Column<Guid>(type: "uniqueidentifier", nullable: true),
                    IsDeleted = table.Column<bool>(type: "bit", nullable: false),
                    NotificationTargetType = table.Column<string>(type: "nvarchar(max)", nullable: false),
                    NotifyOnClose = table.Column<bool>(type: "bit", nullable: false),
                    NotifyOnCreate = table.Column<bool>(type: "bit", nullable: false)
                },
                constraints: table =>
                {
                    // Nothing in this migration references NotificationTargets by foreign key.
                    // Keyed by ID alone.
                    table.PrimaryKey("PK_NotificationTargets", x => x.ID);
                    // CustomerId is optional, and it blocks customer deletion while set.
                    table.ForeignKey(
                        name: "FK_NotificationTargets_Customers_CustomerId",
                        column: x => x.CustomerId,
                        principalTable: "Customers",
                        principalColumn: "ID");
                    // Because EventTriggerId is required, each target belongs to exactly one
                    // existing trigger. Under NO ACTION, deleting that trigger fails until its
                    // targets are removed first.
                    table.ForeignKey(
                        name: "FK_NotificationTargets_EventTriggers_EventTriggerId",
                        column: x => x.EventTriggerId,
                        principalTable: "EventTriggers",
                        principalColumn: "ID");
                    // FacilityId is optional, and it blocks facility deletion while set.
                    table.ForeignKey(
                        name: "FK_NotificationTargets_Facilities_FacilityId",
                        column: x => x.FacilityId,
                        principalTable: "Facilities",
                        principalColumn: "ID");
                });

            // issuereturn_Activities comes after issuereturn_Zones and SensorTypes. StartDate and
            // EndDate are both nullable, and no CHECK relates them, so an EndDate earlier than
            // StartDate is stored as given. IsEnabled is a NOT NULL bit, and SensorTypeId is
            // required.
            migrationBuilder.CreateTable(
                name: "issuereturn_Activities",
                columns: table => new
                {
                    ID = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    ActivityCode = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    CustomerId = table.Column<Guid>(type: "uniqueidentifier", nullable: true),
                    DateCreated = table.Column<DateTime>(type: "datetime2", nullable: false),
                    DateDeleted = table.Column<DateTime>(type: "datetime2", nullable: true),
                    DomainId = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    EndDate = table.Column<DateTime>(type: "datetime2", nullable: true),
                    FacilityId = table.Column<Guid>(type: "uniqueidentifier", nullable: true),
                    IsDeleted = table.Column<bool>(type: "bit", nullable: false),
                    IsEnabled = table.Column<bool>(type: "bit", nullable: false),
                    Name = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    SensorTypeId = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    StartDate = table.Column<DateTime>(type: "datetime2", nullable: true),
                    ZoneId = table.Column<Guid>(type: "uniqueidentifier", nullable: true)
                },
                constraints: table =>
                {
                    // issuereturn_ActivityThresholds.ActivityId (required) and
                    // issuereturn_Records.ActivityId (optional) reference this key. An activity
                    // can't be deleted while either kind of row names it.
                    table.PrimaryKey("PK_issuereturn_Activities", x => x.ID);
                    // CustomerId is optional, using NO ACTION on delete.
                    table.ForeignKey(
                        name: "FK_issuereturn_Activities_Customers_CustomerId",
                        column: x => x.CustomerId,
                        principalTable: "Customers",
                        principalColumn: "ID");
                    // FacilityId is optional, using NO ACTION on delete.
                    table.ForeignKey(
                        name: "FK_issuereturn_Activities_Facilities_FacilityId",
                        column: x => x.FacilityId,
                        principalTable: "Facilities",
                        principalColumn: "ID");
                    // SensorTypeId is NOT NULL, so every activity names an existing sensor type,
                    // and that type stays undeletable while the activity exists.
                    table.ForeignKey(
                        name: "FK_issuereturn_Activities_SensorTypes_SensorTypeId",
                        column: x => x.SensorTypeId,
                        principalTable: "SensorTypes",
                        principalColumn: "ID");
                    // ZoneId is nullable, so an activity need not belong to a zone. When set, it
                    // keeps that zone from being deleted.
                    table.ForeignKey(
                        name: "FK_issuereturn_Activities_issuereturn_Zones_ZoneId",
                        column: x => x.ZoneId,
                        principalTable: "issuereturn_Zones",
                        principalColumn: "ID");
                });

            // A sensor reader can only be inserted once both its access token and its zone exist,
            // because AccessTokenId and ZoneId are NOT NULL. SerialNo and Name are nullable
            // nvarchar(max).
            migrationBuilder.CreateTable(
                name: "SensorReaders",
                columns: table => new
                {
                    ID = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    AccessTokenId = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    CustomerId = table.Column<Guid>(type: "uniqueidentifier", nullable: true),
                    DateCreated = table.Column<DateTime>(type: "datetime2", nullable: false),
                    DateDeleted = table.Column<DateTime>(type: "datetime2", nullable: true),
                    DomainId = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    FacilityId = table.Column<Guid>(type: "uniqueidentifier", nullable: true),
                    IsDeleted = table.Column<bool>(type: "bit", nullable: false),
                    Name = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    SerialNo = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    ZoneId = table.Column<Guid>(type: "uniqueidentifier", nullable: false)
                },
                constraints: table =>
                {
                    // Nothing in this migration references SensorReaders by foreign key, so rows
                    // can be deleted without checks.
                    table.PrimaryKey("PK_SensorReaders", x => x.ID);
                    // AccessTokenId is required. Deleting a token fails while any reader still
                    // uses it.
                    table.ForeignKey(
                        name: "FK_SensorReaders_AccessTokens_AccessTokenId",
                        column: x => x.AccessTokenId,
                        principalTable: "AccessTokens",
                        principalColumn: "ID");
                    // CustomerId is optional, using NO ACTION on delete.
                    table.ForeignKey(
                        name: "FK_SensorReaders_Customers_CustomerId",
                        column: x => x.CustomerId,
                        principalTable: "Customers",
                        principalColumn: "ID");
                    // FacilityId is optional, using NO ACTION on delete.
                    table.ForeignKey(
                        name: "FK_SensorReaders_Facilities_FacilityId",
                        column: x => x.FacilityId,
                        principalTable: "Facilities",
                        principalColumn: "ID");
                    // ZoneId is required. Here a zone is mandatory, unlike the optional ZoneId on
                    // activities and records.
                    table.ForeignKey(
                        name: "FK_SensorReaders_issuereturn_Zones_ZoneId",
                        column: x => x.ZoneId,
                        principalTable: "issuereturn_Zones",
                        principalColumn: "ID");
                });

            // Sensors follows EventTriggers, ScopedSensorSettings and SensorTypes. IdleTimeout is
            // a NOT NULL time, so each sensor needs a span from zero up to just under 24 hours;
            // longer or negative TimeSpans can't be stored. IsEnabled, IsStatic and SettingsInSync
            // are NOT NULL bits with no default. The foreign-key column is spelled EventTriggerID,
            // and the key and index names below repeat that exact casing.
            migrationBuilder.CreateTable(
                name: "Sensors",
                columns: table => new
                {
                    ID = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    CalibrationDueDate = table.Column<DateTime>(type: "datetime2", nullable: true),
                    CustomerId = table.Column<Guid>(type: "uniqueidentifier", nullable: true),
                    DateCreated = table.Column<DateTime>(type: "datetime2", nullable: false),
                    DateDeleted = table.Column<DateTime>(type: "datetime2", nullable: true),
                    DomainId = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    EventTriggerID = table.Column<Guid>(type: "uniqueidentifier", nullable: true),
                    FacilityId = table.Column<Guid>(type: "uniqueidentifier", nullable: true),
                    IdleTimeout = table.Column<TimeSpan>(type: "time", nullable: false),
                    IsDeleted = table.Column<bool>(type: "bit", nullable: false),
                    IsEnabled = table.Column<bool>(type: "bit", nullable: false),
                    IsStatic = table.Column<bool>(type: "bit", nullable: false),
                    LastCalibratedDate = table.Column<DateTime>(type: "datetime2", nullable: true),
                    Latitude = table.Column<double>(type: "float", nullable: true),
                    Longitude = table.Column<double>(type: "float", nullable: true),
                    Name = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    ScopedSensorSettingsId = table.Column<Guid>(type: "uniqueidentifier", nullable: true),
                    SensorTypeId = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    SerialNo = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    SettingsInSync = table.Column<bool>(type: "bit", nullable: false)
                },
                constraints: table =>
                {
                    // Events.SensorId (optional) and issuereturn_Records.SensorId (required)
                    // reference this key. A sensor can't be deleted while either still names it.
                    table.PrimaryKey("PK_Sensors", x => x.ID);
                    // CustomerId is optional, using NO ACTION on delete.
                    table.ForeignKey(
                        name: "FK_Sensors_Customers_CustomerId",
                        column: x => x.CustomerId,
                        principalTable: "Customers",
                        principalColumn: "ID");
                    // EventTriggerID is nullable, so a sensor may have no trigger. Deleting a
                    // trigger still fails while any sensor points at it.
                    table.ForeignKey(
                        name: "FK_Sensors_EventTriggers_EventTriggerID",
                        column: x => x.EventTriggerID,
                        principalTable: "EventTriggers",
                        principalColumn: "ID");
                    // FacilityId is optional, using NO ACTION on delete.
                    table.ForeignKey(
                        name: "FK_Sensors_Facilities_FacilityId",
                        column: x => x.FacilityId,
                        principalTable: "Facilities",
                        principalColumn: "ID");
                    // ScopedSensorSettingsId is nullable. Setting it to NULL detaches the sensor,
                    // and then the scoped settings row can be deleted.
                    table.ForeignKey(
                        name: "FK_Sensors_ScopedSensorSettings_ScopedSensorSettingsId",
                        column: x => x.ScopedSensorSettingsId,
                        principalTable: "ScopedSensorSettings",
                        principalColumn: "ID");
                    // SensorTypeId is required, so a sensor can't be stored before its sensor type
                    // exists.
                    table.ForeignKey(
                        name: "FK_Sensors_SensorTypes_SensorTypeId",
                        column: x => x.SensorTypeId,
                        principalTable: "SensorTypes",
                        principalColumn: "ID");
                });

            // PersonTarget follows Users because of its UserId key. The table holds just an ID and
            // the nullable UserId.
            migrationBuilder.CreateTable(
                name: "PersonTarget",
                columns: table => new
                {
                    ID = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    UserId = table.Column<Guid>(type: "uniqueidentifier", nullable: true)
                },
                constraints: table =>
                {
                    // This is the only cascading key in this migration. Deleting a Users row
                    // deletes every PersonTarget row with that UserId, while rows whose UserId is
                    // NULL are untouched. Cascading is accepted here because no other cascade path
                    // leads from Users to PersonTarget.
                    table.ForeignKey(
                        name: "FK_PersonTarget_Users_UserId",
                        column: x => x.UserId,
                        principalTable: "Users",
                        principalColumn: "ID",
                        onDelete: ReferentialAction.Cascade);
                });

            // ViewSettingType is NOT NULL text. TokenId and UserId are both nullable, and no CHECK
            // relates them, so a row may name a token, a user, both or neither.
            migrationBuilder.CreateTable(
                name: "ViewSettings",
                columns: table => new
                {
                    ID = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    DateCreated = table.Column<DateTime>(type: "datetime2", nullable: false),
                    DateDeleted = table.Column<DateTime>(type: "datetime2", nullable: true),
                    IsDeleted = table.Column<bool>(type: "bit", nullable: false),
                    TokenId = table.Column<Guid>(type: "uniqueidentifier", nullable: true),
                    UserId = table.Column<Guid>(type: "uniqueidentifier", nullable: true),
                    ViewSettingType = table.Column<string>(type: "nvarchar(max)", nullable: false)
                },
                constraints: table =>
                {
                    // No foreign key in this migration points at ViewSettings.
                    table.PrimaryKey("PK_ViewSettings", x => x.ID);
                    // TokenId is optional. While a view setting names a token, that token can't be
                    // deleted.
                    table.ForeignKey(
                        name: "FK_ViewSettings_AccessTokens_TokenId",
                        column: x => x.TokenId,
                        principalTable: "AccessTokens",
                        principalColumn: "ID");
                    // UserId is optional, but a view setting that names a user stops that user
                    // from being deleted, and also stops the PersonTarget cascade from completing.
                    table.ForeignKey(
                        name: "FK_ViewSettings_Users_UserId",
                        column: x => x.UserId,
                        principalTable: "Users",
                        principalColumn: "ID");
                });

            // issuereturn_ActivityThresholds follows issuereturn_Activities and SensorTypes.
            // ActivityId, SensorTypeId and ThresholdValue are NOT NULL, so every threshold has a
            // numeric value. The table has no DateCreated, IsDeleted or DomainId columns, so
            // removing a threshold means deleting its row.
            migrationBuilder.CreateTable(
                name: "issuereturn_ActivityThresholds",
                columns: table => new
                {
                    ID = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    ActivityId = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    Name = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    PropertyName = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    SensorTypeId = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    ThresholdValue = table.Column<double>(type: "float", nullable: false)
                },
                constraints: table =>
                {
                    // Nothing in this migration references issuereturn_ActivityThresholds by
                    // foreign key.
                    table.PrimaryKey("PK_issuereturn_ActivityThresholds", x => x.ID);
                    // SensorTypeId is required and checked here as well as on the parent activity.
                    // Nothing forces it to equal the activity's own SensorTypeId.
                    table.ForeignKey(
                        name: "FK_issuereturn_ActivityThresholds_SensorTypes_SensorTypeId",
                        column: x => x.SensorTypeId,
                        principalTable: "SensorTypes",
                        principalColumn: "ID");
                    // ActivityId is required, and deleting an activity fails while its thresholds
                    // remain, so they have to be removed first.
                    table.ForeignKey(
                        name: "FK_issuereturn_ActivityThresholds_issuereturn_Activities_ActivityId",
                        column: x => x.ActivityId,
                        principalTable: "issuereturn_Activities",
                        principalColumn: "ID");
                });

            // Events must follow Sensors and EventTriggers. Timestamp is datetime2(7), whose
            // 100-nanosecond step matches one DateTime tick, so a value such as 12:00:00.1234567
            // round-trips exactly, and its range covers the full DateTime range. IsOpen and
            // Priority are NOT NULL, while DateClosed, SensorId and TriggerId are nullable.
            migrationBuilder.CreateTable(
                name: "Events",
                columns: table => new
                {
                    ID = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    CustomerId = table.Column<Guid>(type: "uniqueidentifier", nullable: true),
                    DateClosed = table.Column<DateTime>(type: "datetime2", nullable: true),
                    DateCreated = table.Column<DateTime>(type: "datetime2", nullable: false),
                    DateDeleted = table.Column<DateTime>(type: "datetime2", nullable: true),
                    Description = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    DomainId = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    FacilityId = table.Column<Guid>(type: "uniqueidentifier", nullable: true),
                    IsDeleted = table.Column<bool>(type: "bit", nullable: false),
                    IsOpen = table.Column<bool>(type: "bit", nullable: false),
                    Latitude = table.Column<double>(type: "float", nullable: true),
                    Longitude = table.Column<double>(type: "float", nullable: true),
                    Name = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    Priority = table.Column<int>(type: "int", nullable: false),
                    SensorId = table.Column<Guid>(type: "uniqueidentifier", nullable: true),
                    Timestamp = table.Column<DateTime>(type: "datetime2(7)", nullable: false),
                    TriggerId = table.Column<Guid>(type: "uniqueidentifier", nullable: true)
                },
                constraints: table =>
                {
                    // No table in this migration references Events, so an event row can be deleted
                    // without further checks.
                    table.PrimaryKey("PK_Events", x => x.ID);
                    // CustomerId is optional, using NO ACTION on delete.
                    table.ForeignKey(
                        name: "FK_Events_Customers_CustomerId",
                        column: x => x.CustomerId,
                        principalTable: "Customers",
                        principalColumn: "ID");
                    // TriggerId is nullable, so an event may exist without a trigger. When set, it
                    // keeps that trigger from being deleted.
                    table.ForeignKey(
                        name: "FK_Events_EventTriggers_TriggerId",
                        column: x => x.TriggerId,
                        principalTable: "EventTriggers",
                        principalColumn: "ID");
                    // FacilityId is optional, using NO ACTION on delete.
                    table.ForeignKey(
                        name: "FK_Events_Facilities_FacilityId",
                        column: x => x.FacilityId,
                        principalTable: "Facilities",
                        principalColumn: "ID");
                    // SensorId is nullable. An event naming a sensor blocks that sensor's deletion
                    // until the reference is cleared.
                    table.ForeignKey(
                        name: "FK_Events_Sensors_SensorId",
                        column: x => x.SensorId,
                        principalTable: "Sensors",
                        principalColumn: "ID");
                });

            // issuereturn_Records is created last because it references SensorResults, Sensors,
            // Users, issuereturn_Activities and issuereturn_Zones, all created earlier. SensorId,
            // UserId, DateIssued, ApprovalStatus, ApprovalBatchNo and IsManual are NOT NULL, while
            // DateReturned and ActivityId may be NULL.
            migrationBuilder.CreateTable(
                name: "issuereturn_Records",
                columns: table => new
                {
                    ID = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    ActivityId = table.Column<Guid>(type: "uniqueidentifier", nullable: true),
                    ApprovalBatchNo = table.Column<int>(type: "int", nullable: false),
                    ApprovalStatus = table.Column<int>(type: "int", nullable: false),
                    CustomerId = table.Column<Guid>(type: "uniqueidentifier", nullable: true),
                    DateCreated = table.Column<DateTime>(type: "datetime2", nullable: false),
                    DateDeleted = table.Column<DateTime>(type: "datetime2", nullable: true),
                    DateIssued = table.Column<DateTime>(type: "datetime2", nullable: false),
                    DateReturned = table.Column<DateTime>(type: "datetime2", nullable: true),
                    DomainId = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    FacilityId = table.Column<Guid>(type: "uniqueidentifier", nullable: true),
                    IsDeleted = table.Column<bool>(type: "bit", nullable: false),
                    IsManual = table.Column<bool>(type: "bit", nullable: false),
                    SensorId = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    SensorResultId = table.Column<Guid>(type: "uniqueidentifier", nullable: true),
                    UserId = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    ZoneId = table.Column<Guid>(type: "uniqueidentifier", nullable: true)
                },
                constraints: table =>
                {
                    // Nothing in this migration references issuereturn_Records, so records can be
                    // deleted without key checks. A record's own references, however, block
                    // deletion of the rows it names.
                    table.PrimaryKey("PK_issuereturn_Records", x => x.ID);
                    // CustomerId is optional, using NO ACTION on delete.
                    table.ForeignKey(
                        name: "FK_issuereturn_Records_Customers_CustomerId",
                        column: x => x.CustomerId,
                        principalTable: "Customers",
                        principalColumn: "ID");
                    // FacilityId is optional, using NO ACTION on delete.
                    table.ForeignKey(
                        name: "FK_issuereturn_Records_Facilities_FacilityId",
                        column: x => x.FacilityId,
                        principalTable: "Facilities",
                        principalColumn: "ID");
                    // SensorResultId is nullable, so a record can be stored before any result
                    // exists and linked to one later.
                    table.ForeignKey(
                        name: "FK_issuereturn_Records_SensorResults_SensorResultId",
                        column: x => x.SensorResultId,
                        principalTable: "SensorResults",
                        principalColumn: "ID");
                    // SensorId is required, so every record names an existing sensor, and that
                    // sensor can't be deleted while the record remains.
                    table.ForeignKey(
                        name: "FK_issuereturn_Records_Sensors_SensorId",
                        column: x => x.SensorId,
                        principalTable: "Sensors",
                        principalColumn: "ID");
                    // UserId is required. A user who appears on any record can't be deleted.
                    table.ForeignKey(
                        name: "FK_issuereturn_Records_Users_UserId",
                        column: x => x.UserId,
                        principalTable: "Users",
                        principalColumn: "ID");
                    // ActivityId is nullable. A record may have no activity, and if it names one,
                    // the activity can't be deleted.
                    table.ForeignKey(
                        name: "FK_issuereturn_Records_issuereturn_Activities_ActivityId",
                        column: x => x.ActivityId,
                        principalTable: "issuereturn_Activities",
                        principalColumn: "ID");
                    // ZoneId is nullable here, unlike the required ZoneId on SensorReaders.
                    table.ForeignKey(
                        name: "FK_issuereturn_Records_issuereturn_Zones_ZoneId",
                        column: x => x.ZoneId,
                        principalTable: "issuereturn_Zones",
                        principalColumn: "ID");
                });

            // SQL Server doesn't index foreign-key columns on its own. This index lets the check
            // run when a customer is deleted, and joins from customers to tokens, seek instead of
            // scanning AccessTokens.
            migrationBuilder.CreateIndex(
                name: "IX_AccessTokens_CustomerId",
                table: "AccessTokens",
                column: "CustomerId");

            // This index serves facility deletes and facility-filtered token lookups. It is
            // non-unique because the unique flag isn't set.
            migrationBuilder.CreateIndex(
                name: "IX_AccessTokens_FacilityId",
                table: "AccessTokens",
                column: "FacilityId");

            // When an address is deleted, NO ACTION must look for customers that reference it, and
            // this index turns that lookup into a seek.
            migrationBuilder.CreateIndex(
                name: "IX_Customers_AddressId",
                table: "Customers",
                column: "AddressId");

            // This index supports looking up display settings by customer and the reference check
            // on customer delete.
            migrationBuilder.CreateIndex(
                name: "IX_DisplaySettings_CustomerId",
                table: "DisplaySettings",
                column: "CustomerId");

            // This index supports the same two uses for facilities.
            migrationBuilder.CreateIndex(
                name: "IX_DisplaySettings_FacilityId",
                table: "DisplaySettings",
                column: "FacilityId");

            // This non-unique index allows several display-settings rows per token, and it speeds
            // the check when a token is deleted.
            migrationBuilder.CreateIndex(
                name: "IX_DisplaySettings_TokenId",
                table: "DisplaySettings",
                column: "TokenId");

            // This index supports endpoint lookups by customer and the NO ACTION check on customer
            // delete.
            migrationBuilder.CreateIndex(
                name: "IX_Endpoints_CustomerId",
                table: "Endpoints",
                column: "CustomerId");

            // This index supports endpoint lookups by facility and the NO ACTION check on facility
            // delete.
            migrationBuilder.CreateIndex(
                name: "IX_Endpoints_FacilityId",
                table: "Endpoints",
                column: "FacilityId");

            // This index helps customer-scoped event queries and the check on customer delete.
            migrationBuilder.CreateIndex(
                name: "IX_Events_CustomerId",
                table: "Events",
                column: "CustomerId");

            // This index helps facility-scoped event queries and the check on facility delete.
            migrationBuilder.CreateIndex(
                name: "IX_Events_FacilityId",
                table: "Events",
                column: "FacilityId");

            // SensorId is nullable, and rows holding NULL are still included in this index. A
            // sensor delete seeks here for events that name it.
            migrationBuilder.CreateIndex(
                name: "IX_Events_SensorId",
                table: "Events",
                column: "SensorId");

            // Deleting a trigger checks Events through this index, and a trigger's events can be
            // listed without a scan.
            migrationBuilder.CreateIndex(
                name: "IX_Events_TriggerId",
                table: "Events",
                column: "TriggerId");

            // No foreign key covers EventTriggerId, so this index enforces nothing. It only lets
            // criteria be found by trigger with a seek.
            migrationBuilder.CreateIndex(
                name: "IX_EventTriggerCriteria_EventTriggerId",
                table: "EventTriggerCriteria",
                column: "EventTriggerId");

            // This index supports the NO ACTION check when a customer that owns triggers is
            // deleted.
            migrationBuilder.CreateIndex(
                name: "IX_EventTriggers_CustomerId",
                table: "EventTriggers",
                column: "CustomerId");

            // This index supports the NO ACTION check when a facility that owns triggers is
            // deleted.
            migrationBuilder.CreateIndex(
                name: "IX_EventTriggers_FacilityId",
                table: "EventTriggers",
                column: "FacilityId");

            // This index serves trigger lookups by sensor type and the check on sensor type
            // delete.
            migrationBuilder.CreateIndex(
                name: "IX_EventTriggers_SensorTypeId",
                table: "EventTriggers",
                column: "SensorTypeId");

            // Together with IX_Customers_AddressId, this index lets an address delete check both
            // referencing tables quickly.
            migrationBuilder.CreateIndex(
                name: "IX_Facilities_AddressId",
                table: "Facilities",
                column: "AddressId");

            // This index lists a customer's facilities and backs the check when that customer is
            // deleted.
            migrationBuilder.CreateIndex(
                name: "IX_Facilities_CustomerId",
                table: "Facilities",
                column: "CustomerId");

            // This index supports customer-scoped activity lookups and the check on customer
            // delete.
            migrationBuilder.CreateIndex(
                name: "IX_issuereturn_Activities_CustomerId",
                table: "issuereturn_Activities",
                column: "CustomerId");

            // This index supports facility-scoped activity lookups and the check on facility
            // delete.
            migrationBuilder.CreateIndex(
                name: "IX_issuereturn_Activities_FacilityId",
                table: "issuereturn_Activities",
                column: "FacilityId");

            // This index helps the NO ACTION check when a sensor type is deleted.
            migrationBuilder.CreateIndex(
                name: "IX_issuereturn_Activities_SensorTypeId",
                table: "issuereturn_Activities",
                column: "SensorTypeId");

            // Activities with a NULL ZoneId are indexed too. A zone delete seeks here for
            // activities that reference it.
            migrationBuilder.CreateIndex(
                name: "IX_issuereturn_Activities_ZoneId",
                table: "issuereturn_Activities",
                column: "ZoneId");

            // This index lets an activity's thresholds be read by seek and speeds the check that
            // blocks activity deletion.
            migrationBuilder.CreateIndex(
                name: "IX_issuereturn_ActivityThresholds_ActivityId",
                table: "issuereturn_ActivityThresholds",
                column: "ActivityId");

            // This index backs the sensor type delete check for thresholds.
            migrationBuilder.CreateIndex(
                name: "IX_issuereturn_ActivityThresholds_SensorTypeId",
                table: "issuereturn_ActivityThresholds",
                column: "SensorTypeId");

            // This index finds records that belong to an activity, including during the check on
            // activity delete.
            migrationBuilder.CreateIndex(
                name: "IX_issuereturn_Records_ActivityId",
                table: "issuereturn_Records",
                column: "ActivityId");

            // This index supports customer-scoped record queries and the check on customer delete.
            migrationBuilder.CreateIndex(
                name: "IX_issuereturn_Records_CustomerId",
                table: "issuereturn_Records",
                column: "CustomerId");

            // This index supports facility-scoped record queries and the check on facility delete.
            migrationBuilder.CreateIndex(
                name: "IX_issuereturn_Records_FacilityId",
                table: "issuereturn_Records",
                column: "FacilityId");

            // This index lets a sensor's records be read without scanning, and it backs the sensor
            // delete check.
            migrationBuilder.CreateIndex(
                name: "IX_issuereturn_Records_SensorId",
                table: "issuereturn_Records",
                column: "SensorId");

            // This index backs the check when a SensorResults row is deleted and lookups of the
            // record that owns a result.
            migrationBuilder.CreateIndex(
                name: "IX_issuereturn_Records_SensorResultId",
                table: "issuereturn_Records",
                column: "SensorResultId");

            // This index lists a user's records and speeds the NO ACTION check that can block user
            // deletion.
            migrationBuilder.CreateIndex(
                name: "IX_issuereturn_Records_UserId",
                table: "issuereturn_Records",
                column: "UserId");

            // This index finds records by zone and backs the zone delete check.
            migrationBuilder.CreateIndex(
                name: "IX_issuereturn_Records_ZoneId",
                table: "issuereturn_Records",
                column: "ZoneId");

            // This index lists a customer's zones and backs the check on customer delete.
            migrationBuilder.CreateIndex(
                name: "IX_issuereturn_Zones_CustomerId",
                table: "issuereturn_Zones",
                column: "CustomerId");

            // This index lists a facility's zones and backs the check on facility delete.
            migrationBuilder.CreateIndex(
                name: "IX_issuereturn_Zones_FacilityId",
                table: "issuereturn_Zones",
                column: "FacilityId");

            // This index supports the customer delete check for notification targets.
            migrationBuilder.CreateIndex(
                name: "IX_NotificationTargets_CustomerId",
                table: "NotificationTargets",
                column: "CustomerId");

            // This index lets a trigger's notification targets be fetched by seek and backs the
            // check that blocks trigger deletion.
            migrationBuilder.CreateIndex(
                name: "IX_NotificationTargets_EventTriggerId",
                table: "NotificationTargets",
                column: "EventTriggerId");

            // This index supports the facility delete check for notification targets.
            migrationBuilder.CreateIndex(
                name: "IX_NotificationTargets_FacilityId",
                table: "NotificationTargets",
                column: "FacilityId");

            // When a user is deleted, the cascade has to find matching PersonTarget rows, and this
            // index lets it seek rather than scan.
            migrationBuilder.CreateIndex(
                name: "IX_PersonTarget_UserId",
                table: "PersonTarget",
                column: "UserId");

            // This index supports customer-scoped module lookups and the customer delete check.
            migrationBuilder.CreateIndex(
                name: "IX_ScopedModules_CustomerId",
                table: "ScopedModules",
                column: "CustomerId");

            // This index supports facility-scoped module lookups and the facility delete check.
            migrationBuilder.CreateIndex(
                name: "IX_ScopedModules_FacilityId",
                table: "ScopedModules",
                column: "FacilityId");

            // This index is non-unique, so it doesn't stop the same module being scoped twice. It
            // speeds module deletes and lookups.
            migrationBuilder.CreateIndex(
                name: "IX_ScopedModules_ModuleId",
                table: "ScopedModules",
                column: "ModuleId");

            // This index supports customer-scoped settings lookups and the customer delete check.
            migrationBuilder.CreateIndex(
                name: "IX_ScopedSensorSettings_CustomerId",
                table: "ScopedSensorSettings",
                column: "CustomerId");

            // This index supports facility-scoped settings lookups and the facility delete check.
            migrationBuilder.CreateIndex(
                name: "IX_ScopedSensorSettings_FacilityId",
                table: "ScopedSensorSettings",
                column: "FacilityId");

            // This index backs the check that blocks deleting a SensorSettings row that is still
            // scoped.
            migrationBuilder.CreateIndex(
                name: "IX_ScopedSensorSettings_SensorSettingsId",
                table: "ScopedSensorSettings",
                column: "SensorSettingsId");

            // This index lets a token delete find readers that still use the token.
            migrationBuilder.CreateIndex(
                name: "IX_SensorReaders_AccessTokenId",
                table: "SensorReaders",
                column: "AccessTokenId");

            // This index supports the customer delete check for sensor readers.
            migrationBuilder.CreateIndex(
                name: "IX_SensorReaders_CustomerId",
                table: "SensorReaders",
                column: "CustomerId");

            // This index supports the facility delete check for sensor readers.
            migrationBuilder.CreateIndex(
                name: "IX_SensorReaders_FacilityId",
                table: "SensorReaders",
                column: "FacilityId");

            // This index lists the readers in a zone and speeds the zone delete check.
            migrationBuilder.CreateIndex(
                name: "IX_SensorReaders_ZoneId",
                table: "SensorReaders",
                column: "ZoneId");

            // This index supports customer-scoped sensor queries and the check on customer delete.
            migrationBuilder.CreateIndex(
                name: "IX_Sensors_CustomerId",
                table: "Sensors",
                column: "CustomerId");

            // The index name keeps the EventTriggerID casing of its column. It backs the trigger
            // delete check for sensors.
            migrationBuilder.CreateIndex(
                name: "IX_Sensors_EventTriggerID",
                table: "Sensors",
                column: "EventTriggerID");

            // This index supports facility-scoped sensor queries and the check on facility delete.
            migrationBuilder.CreateIndex(
                name: "IX_Sensors_FacilityId",
                table: "Sensors",
                column: "FacilityId");

            // This index finds the sensors that use a scoped settings row, including for the
            // delete check.
            migrationBuilder.CreateIndex(
                name: "IX_Sensors_ScopedSensorSettingsId",
                table: "Sensors",
                column: "ScopedSensorSettingsId");

            // This index lists sensors by type and backs the sensor type delete check.
            migrationBuilder.CreateIndex(
                name: "IX_Sensors_SensorTypeId",
                table: "Sensors",
                column: "SensorTypeId");

            // This index supports customer-scoped user lookups and the customer delete check.
            migrationBuilder.CreateIndex(
                name: "IX_Users_CustomerId",
                table: "Users",
                column: "CustomerId");

            // This index supports facility-scoped user lookups and the facility delete check.
            migrationBuilder.CreateIndex(
                name: "IX_Users_FacilityId",
                table: "Users",
                column: "FacilityId");

            // This index backs the token delete check for view settings and lookups by token.
            migrationBuilder.CreateIndex(
                name: "IX_ViewSettings_TokenId",
                table: "ViewSettings",
                column: "TokenId");

            // This is the last index Up creates. It serves view-settings lookups by user and the
            // NO ACTION check when a user is deleted.
            migrationBuilder.CreateIndex(
                name: "IX_ViewSettings_UserId",
                table: "ViewSettings",
                column: "UserId");
        }
    }
}
