/*
 * Creates the SQL Server tables for scenario simulation data: measurement groups with their
 * measurands and sensor references, and simulation sets with their scenario points, timeline
 * points, point positions and per-position values. It also creates simulation runs, sensor
 * configurations and their measurement configs. Up creates each principal table before any table
 * whose foreign key points at it, then adds all indexes once every table exists. The tables share
 * the same bookkeeping columns: a Guid ID key, four date columns defaulting to
 * DateTimeOffset.MinValue, soft-delete columns IsDeleted and DateDeleted, and two SyncSource ids.
 * Every foreign key here uses Restrict, so rows must be deleted from the dependents upward before
 * their principals can go.
 */
using System;
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace QualaNor.Core.Migrations.SqlServer.CoreDb
{
    /// <inheritdoc />
    public partial class ScenarioSimulation : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Measurands have a required ScenarioMeasurementGroupId and an optional SensorTypeId,
            // but only a primary key is declared. The database therefore checks neither id against
            // another table, and this table can be created before ScenarioMeasurementGroups.
            // MeasurementPropertyName is free text with no length cap.
            migrationBuilder.CreateTable(
                name: "ScenarioMeasurementGroupMeasurands",
                columns: table => new
                {
                    ID = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    DateCreated = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: false, defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0))),
                    DateDeleted = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: true),
                    DateModified = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: false, defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0))),
                    DateSyncCreated = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: false, defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0))),
                    DateSyncModified = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: false, defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0))),
                    IsDeleted = table.Column<bool>(type: "bit", nullable: false),
                    MeasurementPropertyName = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    ScenarioMeasurementGroupId = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    SensorTypeId = table.Column<Guid>(type: "uniqueidentifier", nullable: true),
                    SyncSourceCreatedId = table.Column<Guid>(type: "uniqueidentifier", nullable: true),
                    SyncSourceModifiedId = table.Column<Guid>(type: "uniqueidentifier", nullable: true)
                },
                constraints: table =>
                {
                    // The key covers ID alone, so nothing at the database level makes a group and
                    // property pair unique.
                    table.PrimaryKey("PK_ScenarioMeasurementGroupMeasurands", x => x.ID);
                });

            // ScenarioMeasurementGroups is the principal table for
            // ScenarioSimulationSetMeasurementGroups and
            // ScenarioPointPositionMeasurmentGroupValues, so it must be created before both.
            // SensorMode is a required int with default 0, so an insert that omits it stores 0.
            // Name and UnitTypeName are optional text.
            migrationBuilder.CreateTable(
                name: "ScenarioMeasurementGroups",
                columns: table => new
                {
                    ID = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    DateCreated = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: false, defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0))),
                    DateDeleted = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: true),
                    DateModified = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: false, defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0))),
                    DateSyncCreated = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: false, defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0))),
                    DateSyncModified = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: false, defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0))),
                    IsDeleted = table.Column<bool>(type: "bit", nullable: false),
                    Name = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    SensorMode = table.Column<int>(type: "int", nullable: false, defaultValue: 0),
                    SyncSourceCreatedId = table.Column<Guid>(type: "uniqueidentifier", nullable: true),
                    SyncSourceModifiedId = table.Column<Guid>(type: "uniqueidentifier", nullable: true),
                    UnitTypeName = table.Column<string>(type: "nvarchar(max)", nullable: true)
                },
                constraints: table =>
                {
                    // Groups are identified only by ID, and Name is neither required nor unique.
                    table.PrimaryKey("PK_ScenarioMeasurementGroups", x => x.ID);
                });

            // Sensor references pair a group with a SensorId, and both are required. No foreign
            // key is declared, so the database does not require either id to match a row
            // elsewhere. Neither id column gets an index in this migration; only DateSyncModified
            // does.
            migrationBuilder.CreateTable(
                name: "ScenarioMeasurementGroupSensorReferences",
                columns: table => new
                {
                    ID = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    DateCreated = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: false, defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0))),
                    DateDeleted = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: true),
                    DateModified = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: false, defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0))),
                    DateSyncCreated = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: false, defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0))),
                    DateSyncModified = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: false, defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0))),
                    IsDeleted = table.Column<bool>(type: "bit", nullable: false),
                    ScenarioMeasurementGroupId = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    SensorId = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    SyncSourceCreatedId = table.Column<Guid>(type: "uniqueidentifier", nullable: true),
                    SyncSourceModifiedId = table.Column<Guid>(type: "uniqueidentifier", nullable: true)
                },
                constraints: table =>
                {
                    // Only ID is keyed, so the same group and sensor pair can be stored in more
                    // than one row.
                    table.PrimaryKey("PK_ScenarioMeasurementGroupSensorReferences", x => x.ID);
                });

            // SimulationSets is the principal table for ScenarioPoints, ScenarioTimelinePoints,
            // ScenarioSimulationSetMeasurementGroups, SimulationRuns and
            // SimulationSensorConfigurations, so it is created before all five. The required
            // Discriminator, at most 21 characters, tells which kind of set each row is, so
            // several set kinds share this one table. Duration is stored as SQL Server time, which
            // holds only 00:00:00 through 23:59:59.9999999, so a duration of 25 hours, or a
            // negative one, cannot be stored. DomainId is required but has no foreign key here.
            migrationBuilder.CreateTable(
                name: "SimulationSets",
                columns: table => new
                {
                    ID = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    CustomerId = table.Column<Guid>(type: "uniqueidentifier", nullable: true),
                    DateCreated = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: false, defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0))),
                    DateDeleted = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: true),
                    DateModified = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: false, defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0))),
                    DateSyncCreated = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: false, defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0))),
                    DateSyncModified = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: false, defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0))),
                    Discriminator = table.Column<string>(type: "nvarchar(21)", maxLength: 21, nullable: false),
                    DomainId = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    Duration = table.Column<TimeSpan>(type: "time", nullable: false),
                    FacilityId = table.Column<Guid>(type: "uniqueidentifier", nullable: true),
                    IsDeleted = table.Column<bool>(type: "bit", nullable: false),
                    Name = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    SyncSourceCreatedId = table.Column<Guid>(type: "uniqueidentifier", nullable: true),
                    SyncSourceModifiedId = table.Column<Guid>(type: "uniqueidentifier", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_SimulationSets", x => x.ID);
                    // CustomerId and FacilityId are both nullable, so a set can exist with
                    // neither. When one is filled in, it must match an existing row, and Restrict
                    // blocks deleting a customer that still has sets.
                    table.ForeignKey(
                        name: "FK_SimulationSets_Customers_CustomerId",
                        column: x => x.CustomerId,
                        principalTable: "Customers",
                        principalColumn: "ID",
                        onDelete: ReferentialAction.Restrict);
                    // The same rule applies to facilities: a facility referenced by any set cannot
                    // be deleted until those sets clear the reference or are removed.
                    table.ForeignKey(
                        name: "FK_SimulationSets_Facilities_FacilityId",
                        column: x => x.FacilityId,
                        principalTable: "Facilities",
                        principalColumn: "ID",
                        onDelete: ReferentialAction.Restrict);
                });

            // Each scenario point belongs to one set through the required ScenarioSimulationSetId.
            // HotZoneRadiusKm is required with a default of 1.0, so an insert that omits it stores
            // 1.0 rather than failing. This table must exist before ScenarioPointPositions, which
            // references it.
            migrationBuilder.CreateTable(
                name: "ScenarioPoints",
                columns: table => new
                {
                    ID = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    DateCreated = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: false, defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0))),
                    DateDeleted = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: true),
                    DateModified = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: false, defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0))),
                    DateSyncCreated = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: false, defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0))),
                    DateSyncModified = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: false, defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0))),
                    HotZoneRadiusKm = table.Column<double>(type: "float", nullable: false, defaultValue: 1.0),
                    IsDeleted = table.Column<bool>(type: "bit", nullable: false),
                    Name = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    ScenarioSimulationSetId = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    SyncSourceCreatedId = table.Column<Guid>(type: "uniqueidentifier", nullable: true),
                    SyncSourceModifiedId = table.Column<Guid>(type: "uniqueidentifier", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_ScenarioPoints", x => x.ID);
                    // Restrict keeps a set from being deleted while any scenario point belongs to
                    // it.
                    table.ForeignKey(
                        name: "FK_ScenarioPoints_SimulationSets_ScenarioSimulationSetId",
                        column: x => x.ScenarioSimulationSetId,
                        principalTable: "SimulationSets",
                        principalColumn: "ID",
                        onDelete: ReferentialAction.Restrict);
                });

            // This join table links sets and measurement groups. Each row pairs one required
            // ScenarioSimulationSetId with one required ScenarioMeasurementGroupId. The key is ID
            // alone and no unique index covers the pair, so the same set and group can be linked
            // by more than one row. It comes after both SimulationSets and
            // ScenarioMeasurementGroups because it references both.
            migrationBuilder.CreateTable(
                name: "ScenarioSimulationSetMeasurementGroups",
                columns: table => new
                {
                    ID = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    DateCreated = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: false, defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0))),
                    DateDeleted = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: true),
                    DateModified = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: false, defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0))),
                    DateSyncCreated = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: false, defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0))),
                    DateSyncModified = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: false, defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0))),
                    IsDeleted = table.Column<bool>(type: "bit", nullable: false),
                    ScenarioMeasurementGroupId = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    ScenarioSimulationSetId = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    SyncSourceCreatedId = table.Column<Guid>(type: "uniqueidentifier", nullable: true),
                    SyncSourceModifiedId = table.Column<Guid>(type: "uniqueidentifier", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_ScenarioSimulationSetMeasurementGroups", x => x.ID);
                    // Restrict means a measurement group still linked to any set cannot be
                    // deleted. For example, a group linked to two sets needs both link rows
                    // removed first.
                    table.ForeignKey(
                        name: "FK_ScenarioSimulationSetMeasurementGroups_ScenarioMeasurementGroups_ScenarioMeasurementGroupId",
                        column: x => x.ScenarioMeasurementGroupId,
                        principalTable: "ScenarioMeasurementGroups",
                        principalColumn: "ID",
                        onDelete: ReferentialAction.Restrict);
                    // Likewise, a set cannot be deleted while any link row names it.
                    table.ForeignKey(
                        name: "FK_ScenarioSimulationSetMeasurementGroups_SimulationSets_ScenarioSimulationSetId",
                        column: x => x.ScenarioSimulationSetId,
                        principalTable: "SimulationSets",
                        principalColumn: "ID",
                        onDelete: ReferentialAction.Restrict);
                });

            // Each timeline point belongs to one set and carries a required Timestamp, a TimeSpan
            // stored as SQL Server time. Values must fall within a single day, so 1 hour 30
            // minutes is stored as 01:30:00, but 24 hours does not fit. ScenarioPointPositions
            // references this table, so it must be created first.
            migrationBuilder.CreateTable(
                name: "ScenarioTimelinePoints",
                columns: table => new
                {
                    ID = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    DateCreated = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: false, defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0))),
                    DateDeleted = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: true),
                    DateModified = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: false, defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0))),
                    DateSyncCreated = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: false, defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0))),
                    DateSyncModified = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: false, defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0))),
                    IsDeleted = table.Column<bool>(type: "bit", nullable: false),
                    ScenarioSimulationSetId = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    SyncSourceCreatedId = table.Column<Guid>(type: "uniqueidentifier", nullable: true),
                    SyncSourceModifiedId = table.Column<Guid>(type: "uniqueidentifier", nullable: true),
                    Timestamp = table.Column<TimeSpan>(type: "time", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_ScenarioTimelinePoints", x => x.ID);
                    // A set with timeline points cannot be deleted until those points are removed.
                    table.ForeignKey(
                        name: "FK_ScenarioTimelinePoints_SimulationSets_ScenarioSimulationSetId",
                        column: x => x.ScenarioSimulationSetId,
                        principalTable: "SimulationSets",
                        principalColumn: "ID",
                        onDelete: ReferentialAction.Restrict);
                });

            // Each run belongs to one set through SimulationSetId. StartTime and EndTime are
            // required and default to DateTimeOffset.MinValue, and PauseStartTime is nullable.
            // TimeSpentPaused is a required time value and is therefore limited to under 24 hours.
            // For example, 2 hours of total pause stores as 02:00:00, while 30 hours would not
            // fit.
            migrationBuilder.CreateTable(
                name: "SimulationRuns",
                columns: table => new
                {
                    ID = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    DateCreated = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: false, defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0))),
                    DateDeleted = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: true),
                    DateModified = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: false, defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0))),
                    DateSyncCreated = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: false, defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0))),
                    DateSyncModified = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: false, defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0))),
                    EndTime = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: false, defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0))),
                    IsDeleted = table.Column<bool>(type: "bit", nullable: false),
                    PauseStartTime = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: true),
                    SimulationSetId = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    StartTime = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: false, defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0))),
                    SyncSourceCreatedId = table.Column<Guid>(type: "uniqueidentifier", nullable: true),
                    SyncSourceModifiedId = table.Column<Guid>(type: "uniqueidentifier", nullable: true),
                    TimeSpentPaused = table.Column<TimeSpan>(type: "time", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_SimulationRuns", x => x.ID);
                    // Restrict keeps a set from being deleted while any run refers to it.
                    table.ForeignKey(
                        name: "FK_SimulationRuns_SimulationSets_SimulationSetId",
                        column: x => x.SimulationSetId,
                        principalTable: "SimulationSets",
                        principalColumn: "ID",
                        onDelete: ReferentialAction.Restrict);
                });

            // Sensor configurations hold a required SensorId, an int SensorConfigurationType and
            // an Interval stored as time, so an interval of a day or more cannot be stored.
            // SimulationSetId is nullable, so a configuration may exist outside any set. SensorId
            // has no foreign key here. The table must exist before SimulationMeasurementConfigs,
            // which points at it.
            migrationBuilder.CreateTable(
                name: "SimulationSensorConfigurations",
                columns: table => new
                {
                    ID = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    DateCreated = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: false, defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0))),
                    DateDeleted = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: true),
                    DateModified = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: false, defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0))),
                    DateSyncCreated = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: false, defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0))),
                    DateSyncModified = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: false, defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0))),
                    Interval = table.Column<TimeSpan>(type: "time", nullable: false),
                    IsDeleted = table.Column<bool>(type: "bit", nullable: false),
                    MeasurementTypeName = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    SensorConfigurationType = table.Column<int>(type: "int", nullable: false),
                    SensorId = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    SimulationSetId = table.Column<Guid>(type: "uniqueidentifier", nullable: true),
                    SyncSourceCreatedId = table.Column<Guid>(type: "uniqueidentifier", nullable: true),
                    SyncSourceModifiedId = table.Column<Guid>(type: "uniqueidentifier", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_SimulationSensorConfigurations", x => x.ID);
                    // The foreign key is checked only for rows whose SimulationSetId is not null.
                    // A row that names a set blocks deleting that set.
                    table.ForeignKey(
                        name: "FK_SimulationSensorConfigurations_SimulationSets_SimulationSetId",
                        column: x => x.SimulationSetId,
                        principalTable: "SimulationSets",
                        principalColumn: "ID",
                        onDelete: ReferentialAction.Restrict);
                });

            // Each position ties a scenario point to a timeline point, both required, with
            // Latitude and Longitude as nullable floats. It is created after ScenarioPoints and
            // ScenarioTimelinePoints because it references both. It comes before
            // ScenarioPointPositionMeasurmentGroupValues, which references it.
            migrationBuilder.CreateTable(
                name: "ScenarioPointPositions",
                columns: table => new
                {
                    ID = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    DateCreated = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: false, defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0))),
                    DateDeleted = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: true),
                    DateModified = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: false, defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0))),
                    DateSyncCreated = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: false, defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0))),
                    DateSyncModified = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: false, defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0))),
                    IsDeleted = table.Column<bool>(type: "bit", nullable: false),
                    Latitude = table.Column<double>(type: "float", nullable: true),
                    Longitude = table.Column<double>(type: "float", nullable: true),
                    ScenarioPointId = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    SyncSourceCreatedId = table.Column<Guid>(type: "uniqueidentifier", nullable: true),
                    SyncSourceModifiedId = table.Column<Guid>(type: "uniqueidentifier", nullable: true),
                    TimelinePointId = table.Column<Guid>(type: "uniqueidentifier", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_ScenarioPointPositions", x => x.ID);
                    // Deleting a scenario point that still has positions fails under Restrict, so
                    // its positions must go first.
                    table.ForeignKey(
                        name: "FK_ScenarioPointPositions_ScenarioPoints_ScenarioPointId",
                        column: x => x.ScenarioPointId,
                        principalTable: "ScenarioPoints",
                        principalColumn: "ID",
                        onDelete: ReferentialAction.Restrict);
                    // The same applies to timeline points: one with positions cannot be deleted
                    // until they are removed.
                    table.ForeignKey(
                        name: "FK_ScenarioPointPositions_ScenarioTimelinePoints_TimelinePointId",
                        column: x => x.TimelinePointId,
                        principalTable: "ScenarioTimelinePoints",
                        principalColumn: "ID",
                        onDelete: ReferentialAction.Restrict);
                });

            // One table stores several kinds of measurement config, told apart by the required
            // Discriminator of at most 34 characters. The kind-specific columns are nullable, so a
            // row leaves unused ones empty. Value is a float and
            // BooleanSimulationMeasurementConfig_Value is a bit, giving numeric and boolean values
            // separate columns. Mode, IsEnabled and SimulationSensorConfigurationId are required
            // on every row.
            migrationBuilder.CreateTable(
                name: "SimulationMeasurementConfigs",
                columns: table => new
                {
                    ID = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    BooleanSimulationMeasurementConfig_Value = table.Column<bool>(type: "bit", nullable: true),
                    DateCreated = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: false, defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0))),
                    DateDeleted = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: true),
                    DateModified = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: false, defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0))),
                    DateSyncCreated = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: false, defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0))),
                    DateSyncModified = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: false, defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0))),
                    Discriminator = table.Column<string>(type: "nvarchar(34)", maxLength: 34, nullable: false),
                    IsDeleted = table.Column<bool>(type: "bit", nullable: false),
                    IsEnabled = table.Column<bool>(type: "bit", nullable: false),
                    MaximumStep = table.Column<double>(type: "float", nullable: true),
                    MaximumValue = table.Column<double>(type: "float", nullable: true),
                    MinimumStep = table.Column<double>(type: "float", nullable: true),
                    MinimumValue = table.Column<double>(type: "float", nullable: true),
                    Mode = table.Column<int>(type: "int", nullable: false),
                    PropertyName = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    SimulationSensorConfigurationId = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    SyncSourceCreatedId = table.Column<Guid>(type: "uniqueidentifier", nullable: true),
                    SyncSourceModifiedId = table.Column<Guid>(type: "uniqueidentifier", nullable: true),
                    Value = table.Column<double>(type: "float", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_SimulationMeasurementConfigs", x => x.ID);
                    // Restrict blocks deleting a sensor configuration that still has measurement
                    // configs, so the configs must be removed before their sensor configuration.
                    table.ForeignKey(
                        name: "FK_SimulationMeasurementConfigs_SimulationSensorConfigurations_SimulationSensorConfigurationId",
                        column: x => x.SimulationSensorConfigurationId,
                        principalTable: "SimulationSensorConfigurations",
                        principalColumn: "ID",
                        onDelete: ReferentialAction.Restrict);
                });

            // Each row records one required float Value for a pair of point position and
            // measurement group. It is created last because it references ScenarioPointPositions,
            // which is created just before it, and ScenarioMeasurementGroups. No unique index
            // covers the pair, so two rows can hold values for the same position and group.
            migrationBuilder.CreateTable(
                name: "ScenarioPointPositionMeasurmentGroupValues",
                columns: table => new
                {
                    ID = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    DateCreated = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: false, defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0))),
                    DateDeleted = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: true),
                    DateModified = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: false, defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0))),
                    DateSyncCreated = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: false, defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0))),
                    DateSyncModified = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: false, defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0))),
                    IsDeleted = table.Column<bool>(type: "bit", nullable: false),
                    ScenarioMeasurementGroupId = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    ScenarioPointPositionId = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    SyncSourceCreatedId = table.Column<Guid>(type: "uniqueidentifier", nullable: true),
                    SyncSourceModifiedId = table.Column<Guid>(type: "uniqueidentifier", nullable: true),
                    Value = table.Column<double>(type: "float", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_ScenarioPointPositionMeasurmentGroupValues", x => x.ID);
                    // A measurement group with values recorded at any position cannot be deleted
                    // while those values exist.
                    table.ForeignKey(
                        name: "FK_ScenarioPointPositionMeasurmentGroupValues_ScenarioMeasurementGroups_ScenarioMeasurementGroupId",
                        column: x => x.ScenarioMeasurementGroupId,
                        principalTable: "ScenarioMeasurementGroups",
                        principalColumn: "ID",
                        onDelete: ReferentialAction.Restrict);
                    // Likewise, a position cannot be deleted while it still has values.
                    table.ForeignKey(
                        name: "FK_ScenarioPointPositionMeasurmentGroupValues_ScenarioPointPositions_ScenarioPointPositionId",
                        column: x => x.ScenarioPointPositionId,
                        principalTable: "ScenarioPointPositions",
                        principalColumn: "ID",
                        onDelete: ReferentialAction.Restrict);
                });

            // The indexes come after every CreateTable because each index needs its table to
            // exist. Each of the twelve tables gets a DateSyncModified index, so lookups of rows
            // changed after a given instant can seek instead of scanning.
            migrationBuilder.CreateIndex(
                name: "IX_ScenarioMeasurementGroupMeasurands_DateSyncModified",
                table: "ScenarioMeasurementGroupMeasurands",
                column: "DateSyncModified");

            // SensorTypeId is indexed even though it has no foreign key, so looking up measurands
            // by sensor type can use a seek.
            migrationBuilder.CreateIndex(
                name: "IX_ScenarioMeasurementGroupMeasurands_SensorTypeId",
                table: "ScenarioMeasurementGroupMeasurands",
                column: "SensorTypeId");

            migrationBuilder.CreateIndex(
                name: "IX_ScenarioMeasurementGroups_DateSyncModified",
                table: "ScenarioMeasurementGroups",
                column: "DateSyncModified");

            migrationBuilder.CreateIndex(
                name: "IX_ScenarioMeasurementGroupSensorReferences_DateSyncModified",
                table: "ScenarioMeasurementGroupSensorReferences",
                column: "DateSyncModified");

            migrationBuilder.CreateIndex(
                name: "IX_ScenarioPointPositionMeasurmentGroupValues_DateSyncModified",
                table: "ScenarioPointPositionMeasurmentGroupValues",
                column: "DateSyncModified");

            // SQL Server does not create indexes for foreign key columns on its own. These two
            // indexes let joins from a group or a position to its values, and the Restrict check
            // when either parent is deleted, find dependent rows without a scan.
            migrationBuilder.CreateIndex(
                name: "IX_ScenarioPointPositionMeasurmentGroupValues_ScenarioMeasurementGroupId",
                table: "ScenarioPointPositionMeasurmentGroupValues",
                column: "ScenarioMeasurementGroupId");

            migrationBuilder.CreateIndex(
                name: "IX_ScenarioPointPositionMeasurmentGroupValues_ScenarioPointPositionId",
                table: "ScenarioPointPositionMeasurmentGroupValues",
                column: "ScenarioPointPositionId");

            migrationBuilder.CreateIndex(
                name: "IX_ScenarioPointPositions_DateSyncModified",
                table: "ScenarioPointPositions",
                column: "DateSyncModified");

            // The ScenarioPointId and TimelinePointId indexes serve the two foreign keys on
            // ScenarioPointPositions, for example when loading all positions of one point or all
            // positions at one timeline point.
            migrationBuilder.CreateIndex(
                name: "IX_ScenarioPointPositions_ScenarioPointId",
                table: "ScenarioPointPositions",
                column: "ScenarioPointId");

            migrationBuilder.CreateIndex(
                name: "IX_ScenarioPointPositions_TimelinePointId",
                table: "ScenarioPointPositions",
                column: "TimelinePointId");

            migrationBuilder.CreateIndex(
                name: "IX_ScenarioPoints_DateSyncModified",
                table: "ScenarioPoints",
                column: "DateSyncModified");

            // This ScenarioSimulationSetId index, and the set-id indexes on the tables below,
            // speed up finding all rows that belong to one set, including the Restrict check when
            // that set is deleted.
            migrationBuilder.CreateIndex(
                name: "IX_ScenarioPoints_ScenarioSimulationSetId",
                table: "ScenarioPoints",
                column: "ScenarioSimulationSetId");

            migrationBuilder.CreateIndex(
                name: "IX_ScenarioSimulationSetMeasurementGroups_DateSyncModified",
                table: "ScenarioSimulationSetMeasurementGroups",
                column: "DateSyncModified");

            migrationBuilder.CreateIndex(
                name: "IX_ScenarioSimulationSetMeasurementGroups_ScenarioMeasurementGroupId",
                table: "ScenarioSimulationSetMeasurementGroups",
                column: "ScenarioMeasurementGroupId");

            migrationBuilder.CreateIndex(
                name: "IX_ScenarioSimulationSetMeasurementGroups_ScenarioSimulationSetId",
                table: "ScenarioSimulationSetMeasurementGroups",
                column: "ScenarioSimulationSetId");

            migrationBuilder.CreateIndex(
                name: "IX_ScenarioTimelinePoints_DateSyncModified",
                table: "ScenarioTimelinePoints",
                column: "DateSyncModified");

            migrationBuilder.CreateIndex(
                name: "IX_ScenarioTimelinePoints_ScenarioSimulationSetId",
                table: "ScenarioTimelinePoints",
                column: "ScenarioSimulationSetId");

            migrationBuilder.CreateIndex(
                name: "IX_SimulationMeasurementConfigs_DateSyncModified",
                table: "SimulationMeasurementConfigs",
                column: "DateSyncModified");

            // This index supports loading all measurement configs of one sensor configuration and
            // checking for them before that configuration is deleted.
            migrationBuilder.CreateIndex(
                name: "IX_SimulationMeasurementConfigs_SimulationSensorConfigurationId",
                table: "SimulationMeasurementConfigs",
                column: "SimulationSensorConfigurationId");

            migrationBuilder.CreateIndex(
                name: "IX_SimulationRuns_DateSyncModified",
                table: "SimulationRuns",
                column: "DateSyncModified");

            migrationBuilder.CreateIndex(
                name: "IX_SimulationRuns_SimulationSetId",
                table: "SimulationRuns",
                column: "SimulationSetId");

            migrationBuilder.CreateIndex(
                name: "IX_SimulationSensorConfigurations_DateSyncModified",
                table: "SimulationSensorConfigurations",
                column: "DateSyncModified");

            // The index is not filtered, so rows whose SimulationSetId is null are included in it
            // too.
            migrationBuilder.CreateIndex(
                name: "IX_SimulationSensorConfigurations_SimulationSetId",
                table: "SimulationSensorConfigurations",
                column: "SimulationSetId");

            // The CustomerId and FacilityId indexes serve the two nullable Restrict foreign keys
            // on SimulationSets, so deleting a customer or a facility can check for referencing
            // sets quickly.
            migrationBuilder.CreateIndex(
                name: "IX_SimulationSets_CustomerId",
                table: "SimulationSets",
                column: "CustomerId");

            migrationBuilder.CreateIndex(
                name: "IX_SimulationSets_DateSyncModified",
                table: "SimulationSets",
                column: "DateSyncModified");

            // This is the last step of Up. When it completes, every table created above has its
            // primary key, its foreign keys and a DateSyncModified index.
            migrationBuilder.CreateIndex(
                name: "IX_SimulationSets_FacilityId",
                table: "SimulationSets",
                column: "FacilityId");
        }
    }
}
