/*
 * Creates the scenario-simulation schema: eleven tables, then an index set across them.
 * SimulationSets is the root. Runs, sensor configurations, scenario points, timeline points and
 * measurement-group links all reference it. Measurement configs hang under sensor configurations,
 * and point positions tie a scenario point to a timeline point, each carrying one value per
 * measurement group. Tables are created parent-first so every foreign key's principal table
 * already exists, and all indexes come last. Every table shares the same ID, audit-date, IsDeleted
 * and sync-source columns, and every foreign key uses Restrict, so rows must be deleted
 * child-first.
 */
using System;
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace QualaNor.Core.Migrations.Sqlite.CoreDb
{
    /// <inheritdoc />
    public partial class ScenarioSimulation : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Lists measurands of a measurement group by type and property name. Like every table
            // in this migration, its key is declared through annotations on ID rather than a
            // table.PrimaryKey call, and those annotations carry the key name. The constraints
            // block is empty, so ScenarioMeasurementGroupId is required but unchecked by the
            // database: it may name a group that does not exist. DateCreated, DateModified and
            // both sync dates are NOT NULL TEXT that default to the minimum DateTimeOffset in text
            // form, while DateDeleted stays nullable alongside IsDeleted.
            migrationBuilder.CreateTable(
                name: "ScenarioMeasurementGroupMeasurands",
                columns: table => new
                {
                    ID = table.Column<byte[]>(type: "BLOB", nullable: false)
                        .Annotation("Sqlite:InlinePrimaryKey", true)
                        .Annotation("Sqlite:InlinePrimaryKeyName", "PK_ScenarioMeasurementGroupMeasurands"),
                    DateCreated = table.Column<string>(type: "TEXT", nullable: false, defaultValue: "0001-01-01 00:00:00+00:00"),
                    DateDeleted = table.Column<string>(type: "TEXT", nullable: true),
                    DateModified = table.Column<string>(type: "TEXT", nullable: false, defaultValue: "0001-01-01 00:00:00+00:00"),
                    DateSyncCreated = table.Column<string>(type: "TEXT", nullable: false, defaultValue: "0001-01-01 00:00:00+00:00"),
                    DateSyncModified = table.Column<string>(type: "TEXT", nullable: false, defaultValue: "0001-01-01 00:00:00+00:00"),
                    IsDeleted = table.Column<bool>(type: "INTEGER", nullable: false),
                    MeasurementPropertyName = table.Column<string>(type: "TEXT", nullable: true),
                    MeasurementTypeName = table.Column<string>(type: "TEXT", nullable: true),
                    ScenarioMeasurementGroupId = table.Column<byte[]>(type: "BLOB", nullable: false),
                    SyncSourceCreatedId = table.Column<byte[]>(type: "BLOB", nullable: true),
                    SyncSourceModifiedId = table.Column<byte[]>(type: "BLOB", nullable: true)
                },
                constraints: table =>
                {
                });

            // A named measurement group with a unit type name. It has no foreign keys of its own,
            // but it must exist before ScenarioSimulationSetMeasurementGroups and
            // ScenarioPointPositionMeasurmentGroupValues, which both reference it.
            migrationBuilder.CreateTable(
                name: "ScenarioMeasurementGroups",
                columns: table => new
                {
                    ID = table.Column<byte[]>(type: "BLOB", nullable: false)
                        .Annotation("Sqlite:InlinePrimaryKey", true)
                        .Annotation("Sqlite:InlinePrimaryKeyName", "PK_ScenarioMeasurementGroups"),
                    DateCreated = table.Column<string>(type: "TEXT", nullable: false, defaultValue: "0001-01-01 00:00:00+00:00"),
                    DateDeleted = table.Column<string>(type: "TEXT", nullable: true),
                    DateModified = table.Column<string>(type: "TEXT", nullable: false, defaultValue: "0001-01-01 00:00:00+00:00"),
                    DateSyncCreated = table.Column<string>(type: "TEXT", nullable: false, defaultValue: "0001-01-01 00:00:00+00:00"),
                    DateSyncModified = table.Column<string>(type: "TEXT", nullable: false, defaultValue: "0001-01-01 00:00:00+00:00"),
                    IsDeleted = table.Column<bool>(type: "INTEGER", nullable: false),
                    Name = table.Column<string>(type: "TEXT", nullable: true),
                    SyncSourceCreatedId = table.Column<byte[]>(type: "BLOB", nullable: true),
                    SyncSourceModifiedId = table.Column<byte[]>(type: "BLOB", nullable: true),
                    UnitTypeName = table.Column<string>(type: "TEXT", nullable: true)
                },
                constraints: table =>
                {
                });

            // Root table of the simulation model. Every table created after it references it,
            // directly or through another table. The Discriminator column shows that more than one
            // entity type is stored here, one per row, and its maxLength caps the stored type
            // marker at 21 characters. Duration is a TimeSpan stored as TEXT. DomainId is required
            // but has no foreign key, so the database does not check it.
            migrationBuilder.CreateTable(
                name: "SimulationSets",
                columns: table => new
                {
                    ID = table.Column<byte[]>(type: "BLOB", nullable: false)
                        .Annotation("Sqlite:InlinePrimaryKey", true)
                        .Annotation("Sqlite:InlinePrimaryKeyName", "PK_SimulationSets"),
                    CustomerId = table.Column<byte[]>(type: "BLOB", nullable: true),
                    DateCreated = table.Column<string>(type: "TEXT", nullable: false, defaultValue: "0001-01-01 00:00:00+00:00"),
                    DateDeleted = table.Column<string>(type: "TEXT", nullable: true),
                    DateModified = table.Column<string>(type: "TEXT", nullable: false, defaultValue: "0001-01-01 00:00:00+00:00"),
                    DateSyncCreated = table.Column<string>(type: "TEXT", nullable: false, defaultValue: "0001-01-01 00:00:00+00:00"),
                    DateSyncModified = table.Column<string>(type: "TEXT", nullable: false, defaultValue: "0001-01-01 00:00:00+00:00"),
                    Discriminator = table.Column<string>(type: "TEXT", maxLength: 21, nullable: false),
                    DomainId = table.Column<byte[]>(type: "BLOB", nullable: false),
                    Duration = table.Column<TimeSpan>(type: "TEXT", nullable: false),
                    FacilityId = table.Column<byte[]>(type: "BLOB", nullable: true),
                    IsDeleted = table.Column<bool>(type: "INTEGER", nullable: false),
                    Name = table.Column<string>(type: "TEXT", nullable: true),
                    SyncSourceCreatedId = table.Column<byte[]>(type: "BLOB", nullable: true),
                    SyncSourceModifiedId = table.Column<byte[]>(type: "BLOB", nullable: true)
                },
                constraints: table =>
                {
                    // CustomerId and FacilityId are optional. When one is set, Restrict prevents
                    // deleting the referenced Customers or Facilities row while this set still
                    // points to it.
                    table.ForeignKey(
                        name: "FK_SimulationSets_Customers_CustomerId",
                        column: x => x.CustomerId,
                        principalTable: "Customers",
                        principalColumn: "ID",
                        onDelete: ReferentialAction.Restrict);
                    // A NULL FacilityId skips the check entirely, so sets not tied to a facility
                    // are allowed.
                    table.ForeignKey(
                        name: "FK_SimulationSets_Facilities_FacilityId",
                        column: x => x.FacilityId,
                        principalTable: "Facilities",
                        principalColumn: "ID",
                        onDelete: ReferentialAction.Restrict);
                });

            // Named points belonging to a set. The foreign key column is called
            // ScenarioSimulationSetId rather than SimulationSetId, yet it references the same
            // SimulationSets table as the runs and sensor configurations do.
            migrationBuilder.CreateTable(
                name: "ScenarioPoints",
                columns: table => new
                {
                    ID = table.Column<byte[]>(type: "BLOB", nullable: false)
                        .Annotation("Sqlite:InlinePrimaryKey", true)
                        .Annotation("Sqlite:InlinePrimaryKeyName", "PK_ScenarioPoints"),
                    DateCreated = table.Column<string>(type: "TEXT", nullable: false, defaultValue: "0001-01-01 00:00:00+00:00"),
                    DateDeleted = table.Column<string>(type: "TEXT", nullable: true),
                    DateModified = table.Column<string>(type: "TEXT", nullable: false, defaultValue: "0001-01-01 00:00:00+00:00"),
                    DateSyncCreated = table.Column<string>(type: "TEXT", nullable: false, defaultValue: "0001-01-01 00:00:00+00:00"),
                    DateSyncModified = table.Column<string>(type: "TEXT", nullable: false, defaultValue: "0001-01-01 00:00:00+00:00"),
                    IsDeleted = table.Column<bool>(type: "INTEGER", nullable: false),
                    Name = table.Column<string>(type: "TEXT", nullable: true),
                    ScenarioSimulationSetId = table.Column<byte[]>(type: "BLOB", nullable: false),
                    SyncSourceCreatedId = table.Column<byte[]>(type: "BLOB", nullable: true),
                    SyncSourceModifiedId = table.Column<byte[]>(type: "BLOB", nullable: true)
                },
                constraints: table =>
                {
                    // Required reference: a simulation set cannot be deleted while any of its
                    // points remain.
                    table.ForeignKey(
                        name: "FK_ScenarioPoints_SimulationSets_ScenarioSimulationSetId",
                        column: x => x.ScenarioSimulationSetId,
                        principalTable: "SimulationSets",
                        principalColumn: "ID",
                        onDelete: ReferentialAction.Restrict);
                });

            // Pairs simulation sets with measurement groups, one pairing per row, with both sides
            // required. No unique index covers the pair, so the schema itself does not stop the
            // same pairing from being stored twice.
            migrationBuilder.CreateTable(
                name: "ScenarioSimulationSetMeasurementGroups",
                columns: table => new
                {
                    ID = table.Column<byte[]>(type: "BLOB", nullable: false)
                        .Annotation("Sqlite:InlinePrimaryKey", true)
                        .Annotation("Sqlite:InlinePrimaryKeyName", "PK_ScenarioSimulationSetMeasurementGroups"),
                    DateCreated = table.Column<string>(type: "TEXT", nullable: false, defaultValue: "0001-01-01 00:00:00+00:00"),
                    DateDeleted = table.Column<string>(type: "TEXT", nullable: true),
                    DateModified = table.Column<string>(type: "TEXT", nullable: false, defaultValue: "0001-01-01 00:00:00+00:00"),
                    DateSyncCreated = table.Column<string>(type: "TEXT", nullable: false, defaultValue: "0001-01-01 00:00:00+00:00"),
                    DateSyncModified = table.Column<string>(type: "TEXT", nullable: false, defaultValue: "0001-01-01 00:00:00+00:00"),
                    IsDeleted = table.Column<bool>(type: "INTEGER", nullable: false),
                    ScenarioMeasurementGroupId = table.Column<byte[]>(type: "BLOB", nullable: false),
                    ScenarioSimulationSetId = table.Column<byte[]>(type: "BLOB", nullable: false),
                    SyncSourceCreatedId = table.Column<byte[]>(type: "BLOB", nullable: true),
                    SyncSourceModifiedId = table.Column<byte[]>(type: "BLOB", nullable: true)
                },
                constraints: table =>
                {
                    // Restrict on both sides: neither the group nor the set can be deleted while a
                    // pairing row references it.
                    table.ForeignKey(
                        name: "FK_ScenarioSimulationSetMeasurementGroups_ScenarioMeasurementGroups_ScenarioMeasurementGroupId",
                        column: x => x.ScenarioMeasurementGroupId,
                        principalTable: "ScenarioMeasurementGroups",
                        principalColumn: "ID",
                        onDelete: ReferentialAction.Restrict);
                    table.ForeignKey(
                        name: "FK_ScenarioSimulationSetMeasurementGroups_SimulationSets_ScenarioSimulationSetId",
                        column: x => x.ScenarioSimulationSetId,
                        principalTable: "SimulationSets",
                        principalColumn: "ID",
                        onDelete: ReferentialAction.Restrict);
                });

            // Timeline points of a set. Timestamp is a TimeSpan stored as TEXT, so it holds an
            // elapsed time rather than a calendar date. These rows must exist before
            // ScenarioPointPositions, which references them.
            migrationBuilder.CreateTable(
                name: "ScenarioTimelinePoints",
                columns: table => new
                {
                    ID = table.Column<byte[]>(type: "BLOB", nullable: false)
                        .Annotation("Sqlite:InlinePrimaryKey", true)
                        .Annotation("Sqlite:InlinePrimaryKeyName", "PK_ScenarioTimelinePoints"),
                    DateCreated = table.Column<string>(type: "TEXT", nullable: false, defaultValue: "0001-01-01 00:00:00+00:00"),
                    DateDeleted = table.Column<string>(type: "TEXT", nullable: true),
                    DateModified = table.Column<string>(type: "TEXT", nullable: false, defaultValue: "0001-01-01 00:00:00+00:00"),
                    DateSyncCreated = table.Column<string>(type: "TEXT", nullable: false, defaultValue: "0001-01-01 00:00:00+00:00"),
                    DateSyncModified = table.Column<string>(type: "TEXT", nullable: false, defaultValue: "0001-01-01 00:00:00+00:00"),
                    IsDeleted = table.Column<bool>(type: "INTEGER", nullable: false),
                    ScenarioSimulationSetId = table.Column<byte[]>(type: "BLOB", nullable: false),
                    SyncSourceCreatedId = table.Column<byte[]>(type: "BLOB", nullable: true),
                    SyncSourceModifiedId = table.Column<byte[]>(type: "BLOB", nullable: true),
                    Timestamp = table.Column<TimeSpan>(type: "TEXT", nullable: false)
                },
                constraints: table =>
                {
                    // A set with timeline points cannot be deleted until those points are removed.
                    table.ForeignKey(
                        name: "FK_ScenarioTimelinePoints_SimulationSets_ScenarioSimulationSetId",
                        column: x => x.ScenarioSimulationSetId,
                        principalTable: "SimulationSets",
                        principalColumn: "ID",
                        onDelete: ReferentialAction.Restrict);
                });

            // Runs of a simulation set. StartTime and EndTime are required and share the audit
            // columns' minimum-date default, so a row inserted without them reads 0001-01-01
            // 00:00:00+00:00 for both. PauseStartTime is nullable, and TimeSpentPaused is a
            // required TimeSpan stored as TEXT.
            migrationBuilder.CreateTable(
                name: "SimulationRuns",
                columns: table => new
                {
                    ID = table.Column<byte[]>(type: "BLOB", nullable: false)
                        .Annotation("Sqlite:InlinePrimaryKey", true)
                        .Annotation("Sqlite:InlinePrimaryKeyName", "PK_SimulationRuns"),
                    DateCreated = table.Column<string>(type: "TEXT", nullable: false, defaultValue: "0001-01-01 00:00:00+00:00"),
                    DateDeleted = table.Column<string>(type: "TEXT", nullable: true),
                    DateModified = table.Column<string>(type: "TEXT", nullable: false, defaultValue: "0001-01-01 00:00:00+00:00"),
                    DateSyncCreated = table.Column<string>(type: "TEXT", nullable: false, defaultValue: "0001-01-01 00:00:00+00:00"),
                    DateSyncModified = table.Column<string>(type: "TEXT", nullable: false, defaultValue: "0001-01-01 00:00:00+00:00"),
                    EndTime = table.Column<string>(type: "TEXT", nullable: false, defaultValue: "0001-01-01 00:00:00+00:00"),
                    IsDeleted = table.Column<bool>(type: "INTEGER", nullable: false),
                    PauseStartTime = table.Column<string>(type: "TEXT", nullable: true),
                    SimulationSetId = table.Column<byte[]>(type: "BLOB", nullable: false),
                    StartTime = table.Column<string>(type: "TEXT", nullable: false, defaultValue: "0001-01-01 00:00:00+00:00"),
                    SyncSourceCreatedId = table.Column<byte[]>(type: "BLOB", nullable: true),
                    SyncSourceModifiedId = table.Column<byte[]>(type: "BLOB", nullable: true),
                    TimeSpentPaused = table.Column<TimeSpan>(type: "TEXT", nullable: false)
                },
                constraints: table =>
                {
                    // Each run must belong to an existing set, and that set cannot be deleted
                    // while runs reference it.
                    table.ForeignKey(
                        name: "FK_SimulationRuns_SimulationSets_SimulationSetId",
                        column: x => x.SimulationSetId,
                        principalTable: "SimulationSets",
                        principalColumn: "ID",
                        onDelete: ReferentialAction.Restrict);
                });

            // Per-sensor simulation settings. SimulationSetId is nullable, so a configuration may
            // exist without a set. SensorId is required but has no foreign key here. Interval is a
            // TimeSpan stored as TEXT. SensorConfigurationType is an integer with no CHECK
            // constraint, so the database accepts any value for it.
            migrationBuilder.CreateTable(
                name: "SimulationSensorConfigurations",
                columns: table => new
                {
                    ID = table.Column<byte[]>(type: "BLOB", nullable: false)
                        .Annotation("Sqlite:InlinePrimaryKey", true)
                        .Annotation("Sqlite:InlinePrimaryKeyName", "PK_SimulationSensorConfigurations"),
                    DateCreated = table.Column<string>(type: "TEXT", nullable: false, defaultValue: "0001-01-01 00:00:00+00:00"),
                    DateDeleted = table.Column<string>(type: "TEXT", nullable: true),
                    DateModified = table.Column<string>(type: "TEXT", nullable: false, defaultValue: "0001-01-01 00:00:00+00:00"),
                    DateSyncCreated = table.Column<string>(type: "TEXT", nullable: false, defaultValue: "0001-01-01 00:00:00+00:00"),
                    DateSyncModified = table.Column<string>(type: "TEXT", nullable: false, defaultValue: "0001-01-01 00:00:00+00:00"),
                    Interval = table.Column<TimeSpan>(type: "TEXT", nullable: false),
                    IsDeleted = table.Column<bool>(type: "INTEGER", nullable: false),
                    MeasurementTypeName = table.Column<string>(type: "TEXT", nullable: true),
                    SensorConfigurationType = table.Column<int>(type: "INTEGER", nullable: false),
                    SensorId = table.Column<byte[]>(type: "BLOB", nullable: false),
                    SimulationSetId = table.Column<byte[]>(type: "BLOB", nullable: true),
                    SyncSourceCreatedId = table.Column<byte[]>(type: "BLOB", nullable: true),
                    SyncSourceModifiedId = table.Column<byte[]>(type: "BLOB", nullable: true)
                },
                constraints: table =>
                {
                    // A NULL SimulationSetId is not checked. A non-NULL one must name an existing
                    // set, which then cannot be deleted while this configuration references it.
                    table.ForeignKey(
                        name: "FK_SimulationSensorConfigurations_SimulationSets_SimulationSetId",
                        column: x => x.SimulationSetId,
                        principalTable: "SimulationSets",
                        principalColumn: "ID",
                        onDelete: ReferentialAction.Restrict);
                });

            // Places a scenario point at a timeline point, with optional Latitude and Longitude.
            // Both parent tables are created earlier for that reason. No unique index spans
            // ScenarioPointId and TimelinePointId, so the schema allows one point to have several
            // positions at the same timeline point.
            migrationBuilder.CreateTable(
                name: "ScenarioPointPositions",
                columns: table => new
                {
                    ID = table.Column<byte[]>(type: "BLOB", nullable: false)
                        .Annotation("Sqlite:InlinePrimaryKey", true)
                        .Annotation("Sqlite:InlinePrimaryKeyName", "PK_ScenarioPointPositions"),
                    DateCreated = table.Column<string>(type: "TEXT", nullable: false, defaultValue: "0001-01-01 00:00:00+00:00"),
                    DateDeleted = table.Column<string>(type: "TEXT", nullable: true),
                    DateModified = table.Column<string>(type: "TEXT", nullable: false, defaultValue: "0001-01-01 00:00:00+00:00"),
                    DateSyncCreated = table.Column<string>(type: "TEXT", nullable: false, defaultValue: "0001-01-01 00:00:00+00:00"),
                    DateSyncModified = table.Column<string>(type: "TEXT", nullable: false, defaultValue: "0001-01-01 00:00:00+00:00"),
                    IsDeleted = table.Column<bool>(type: "INTEGER", nullable: false),
                    Latitude = table.Column<double>(type: "REAL", nullable: true),
                    Longitude = table.Column<double>(type: "REAL", nullable: true),
                    ScenarioPointId = table.Column<byte[]>(type: "BLOB", nullable: false),
                    SyncSourceCreatedId = table.Column<byte[]>(type: "BLOB", nullable: true),
                    SyncSourceModifiedId = table.Column<byte[]>(type: "BLOB", nullable: true),
                    TimelinePointId = table.Column<byte[]>(type: "BLOB", nullable: false)
                },
                constraints: table =>
                {
                    // Both references are required: a position always names an existing point and
                    // an existing timeline point.
                    table.ForeignKey(
                        name: "FK_ScenarioPointPositions_ScenarioPoints_ScenarioPointId",
                        column: x => x.ScenarioPointId,
                        principalTable: "ScenarioPoints",
                        principalColumn: "ID",
                        onDelete: ReferentialAction.Restrict);
                    // With Restrict here, a timeline point that any position uses cannot be
                    // deleted until those positions are removed.
                    table.ForeignKey(
                        name: "FK_ScenarioPointPositions_ScenarioTimelinePoints_TimelinePointId",
                        column: x => x.TimelinePointId,
                        principalTable: "ScenarioTimelinePoints",
                        principalColumn: "ID",
                        onDelete: ReferentialAction.Restrict);
                });

            // Measurement settings under a sensor configuration, with several entity types stored
            // in one table and told apart by Discriminator (at most 34 characters). Columns used
            // by only some types, such as the minimum and maximum values and steps and Value, are
            // nullable. The boolean setting is stored as BooleanSimulationMeasurementConfig_Value,
            // prefixed with its type name because this shared table already has a REAL Value
            // column. Mode and IsEnabled are required for every row.
            migrationBuilder.CreateTable(
                name: "SimulationMeasurementConfigs",
                columns: table => new
                {
                    ID = table.Column<byte[]>(type: "BLOB", nullable: false)
                        .Annotation("Sqlite:InlinePrimaryKey", true)
                        .Annotation("Sqlite:InlinePrimaryKeyName", "PK_SimulationMeasurementConfigs"),
                    BooleanSimulationMeasurementConfig_Value = table.Column<bool>(type: "INTEGER", nullable: true),
                    DateCreated = table.Column<string>(type: "TEXT", nullable: false, defaultValue: "0001-01-01 00:00:00+00:00"),
                    DateDeleted = table.Column<string>(type: "TEXT", nullable: true),
                    DateModified = table.Column<string>(type: "TEXT", nullable: false, defaultValue: "0001-01-01 00:00:00+00:00"),
                    DateSyncCreated = table.Column<string>(type: "TEXT", nullable: false, defaultValue: "0001-01-01 00:00:00+00:00"),
                    DateSyncModified = table.Column<string>(type: "TEXT", nullable: false, defaultValue: "0001-01-01 00:00:00+00:00"),
                    Discriminator = table.Column<string>(type: "TEXT", maxLength: 34, nullable: false),
                    IsDeleted = table.Column<bool>(type: "INTEGER", nullable: false),
                    IsEnabled = table.Column<bool>(type: "INTEGER", nullable: false),
                    MaximumStep = table.Column<double>(type: "REAL", nullable: true),
                    MaximumValue = table.Column<double>(type: "REAL", nullable: true),
                    MinimumStep = table.Column<double>(type: "REAL", nullable: true),
                    MinimumValue = table.Column<double>(type: "REAL", nullable: true),
                    Mode = table.Column<int>(type: "INTEGER", nullable: false),
                    PropertyName = table.Column<string>(type: "TEXT", nullable: true),
                    SimulationSensorConfigurationId = table.Column<byte[]>(type: "BLOB", nullable: false),
                    SyncSourceCreatedId = table.Column<byte[]>(type: "BLOB", nullable: true),
                    SyncSourceModifiedId = table.Column<byte[]>(type: "BLOB", nullable: true),
                    Value = table.Column<double>(type: "REAL", nullable: true)
                },
                constraints: table =>
                {
                    // Every measurement config must belong to an existing sensor configuration,
                    // and that configuration cannot be deleted while configs reference it.
                    table.ForeignKey(
                        name: "FK_SimulationMeasurementConfigs_SimulationSensorConfigurations_SimulationSensorConfigurationId",
                        column: x => x.SimulationSensorConfigurationId,
                        principalTable: "SimulationSensorConfigurations",
                        principalColumn: "ID",
                        onDelete: ReferentialAction.Restrict);
                });

            // Holds one numeric value per point position and measurement group. Value is a
            // required REAL here, unlike the nullable Value in SimulationMeasurementConfigs. This
            // table is created last because it depends on ScenarioPointPositions, which itself
            // depends on ScenarioPoints and ScenarioTimelinePoints.
            migrationBuilder.CreateTable(
                name: "ScenarioPointPositionMeasurmentGroupValues",
                columns: table => new
                {
                    ID = table.Column<byte[]>(type: "BLOB", nullable: false)
                        .Annotation("Sqlite:InlinePrimaryKey", true)
                        .Annotation("Sqlite:InlinePrimaryKeyName", "PK_ScenarioPointPositionMeasurmentGroupValues"),
                    DateCreated = table.Column<string>(type: "TEXT", nullable: false, defaultValue: "0001-01-01 00:00:00+00:00"),
                    DateDeleted = table.Column<string>(type: "TEXT", nullable: true),
                    DateModified = table.Column<string>(type: "TEXT", nullable: false, defaultValue: "0001-01-01 00:00:00+00:00"),
                    DateSyncCreated = table.Column<string>(type: "TEXT", nullable: false, defaultValue: "0001-01-01 00:00:00+00:00"),
                    DateSyncModified = table.Column<string>(type: "TEXT", nullable: false, defaultValue: "0001-01-01 00:00:00+00:00"),
                    IsDeleted = table.Column<bool>(type: "INTEGER", nullable: false),
                    ScenarioMeasurementGroupId = table.Column<byte[]>(type: "BLOB", nullable: false),
                    ScenarioPointPositionId = table.Column<byte[]>(type: "BLOB", nullable: false),
                    SyncSourceCreatedId = table.Column<byte[]>(type: "BLOB", nullable: true),
                    SyncSourceModifiedId = table.Column<byte[]>(type: "BLOB", nullable: true),
                    Value = table.Column<double>(type: "REAL", nullable: false)
                },
                constraints: table =>
                {
                    // A measurement group that still has values stored against it cannot be
                    // deleted.
                    table.ForeignKey(
                        name: "FK_ScenarioPointPositionMeasurmentGroupValues_ScenarioMeasurementGroups_ScenarioMeasurementGroupId",
                        column: x => x.ScenarioMeasurementGroupId,
                        principalTable: "ScenarioMeasurementGroups",
                        principalColumn: "ID",
                        onDelete: ReferentialAction.Restrict);
                    // Likewise, a point position cannot be deleted while values reference it, so
                    // cleanup runs values first, then positions, then points.
                    table.ForeignKey(
                        name: "FK_ScenarioPointPositionMeasurmentGroupValues_ScenarioPointPositions_ScenarioPointPositionId",
                        column: x => x.ScenarioPointPositionId,
                        principalTable: "ScenarioPointPositions",
                        principalColumn: "ID",
                        onDelete: ReferentialAction.Restrict);
                });

            // Indexes are built only after all tables exist. Every table gets a DateSyncModified
            // index, and every foreign key column gets its own index below.
            // ScenarioMeasurementGroupId in this table has no foreign key and is not indexed.
            migrationBuilder.CreateIndex(
                name: "IX_ScenarioMeasurementGroupMeasurands_DateSyncModified",
                table: "ScenarioMeasurementGroupMeasurands",
                column: "DateSyncModified");

            migrationBuilder.CreateIndex(
                name: "IX_ScenarioMeasurementGroups_DateSyncModified",
                table: "ScenarioMeasurementGroups",
                column: "DateSyncModified");

            migrationBuilder.CreateIndex(
                name: "IX_ScenarioPointPositionMeasurmentGroupValues_DateSyncModified",
                table: "ScenarioPointPositionMeasurmentGroupValues",
                column: "DateSyncModified");

            // Indexing each foreign key column lets SQLite find referencing rows without a scan,
            // including when it checks a Restrict reference before deleting a parent row.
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

            // The two single-column indexes on ScenarioPointPositions serve lookups from either
            // parent. No combined index covers both columns.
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

            // Points, timeline points and measurement-group links are each indexed on
            // ScenarioSimulationSetId, so loading everything for one set uses an index on each
            // table.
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

            // Supports loading the measurement configs of one sensor configuration.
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

            // This index on the nullable SimulationSetId also holds entries for configurations
            // with a NULL value, since SQLite indexes NULLs like any other value.
            migrationBuilder.CreateIndex(
                name: "IX_SimulationSensorConfigurations_SimulationSetId",
                table: "SimulationSensorConfigurations",
                column: "SimulationSetId");

            // CustomerId and FacilityId are indexed separately, matching the two optional foreign
            // keys declared on SimulationSets.
            migrationBuilder.CreateIndex(
                name: "IX_SimulationSets_CustomerId",
                table: "SimulationSets",
                column: "CustomerId");

            migrationBuilder.CreateIndex(
                name: "IX_SimulationSets_DateSyncModified",
                table: "SimulationSets",
                column: "DateSyncModified");

            migrationBuilder.CreateIndex(
                name: "IX_SimulationSets_FacilityId",
                table: "SimulationSets",
                column: "FacilityId");
        }
    }
}
