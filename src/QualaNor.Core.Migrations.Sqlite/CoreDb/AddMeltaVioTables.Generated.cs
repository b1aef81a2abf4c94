/*
 * Extends the SQLite core schema for batch moves. It adds four nullable dose readings to
 * SensorResults. It then creates checklists with their prompts, batch records with per-sensor move
 * records, operation rules with two kinds of criteria, and prompt answers, and it indexes every
 * foreign key column. Tables are created in dependency order so each foreign key names a table
 * that already exists: BatchMoveChecklists before MovePrompts, BatchMoveRecords before
 * MoveRecords, MoveOperationRules before both criteria tables, and MovePromptValues last because
 * it points at three of the new tables. Keys are Guids stored as TEXT, and dates are strings in
 * TEXT columns.
 */
using System;
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace QualaNor.Core.Migrations.Sqlite.CoreDb
{
    /// <inheritdoc />
    public partial class AddMeltaVioTables : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Dose1 through Dose4 are all nullable, so rows already in SensorResults simply hold
            // NULL for each dose and no default value is needed.
            migrationBuilder.AddColumn<double>(
                name: "Dose1",
                table: "SensorResults",
                type: "REAL",
                nullable: true);

            migrationBuilder.AddColumn<double>(
                name: "Dose2",
                table: "SensorResults",
                type: "REAL",
                nullable: true);

            migrationBuilder.AddColumn<double>(
                name: "Dose3",
                table: "SensorResults",
                type: "REAL",
                nullable: true);

            migrationBuilder.AddColumn<double>(
                name: "Dose4",
                table: "SensorResults",
                type: "REAL",
                nullable: true);

            // Each checklist belongs to exactly one sensor type, since SensorTypeId is required.
            // IsActive and IsDeleted are separate required flags, and DateDeleted stays NULL until
            // a deletion time is written.
            migrationBuilder.CreateTable(
                name: "BatchMoveChecklists",
                columns: table => new
                {
                    ID = table.Column<Guid>(type: "TEXT", nullable: false),
                    DateCreated = table.Column<string>(type: "TEXT", nullable: false),
                    DateDeleted = table.Column<string>(type: "TEXT", nullable: true),
                    IsActive = table.Column<bool>(type: "INTEGER", nullable: false),
                    IsDeleted = table.Column<bool>(type: "INTEGER", nullable: false),
                    MoveType = table.Column<int>(type: "INTEGER", nullable: false),
                    Name = table.Column<string>(type: "TEXT", nullable: true),
                    SensorTypeId = table.Column<Guid>(type: "TEXT", nullable: false)
                },
                constraints: table =>
                {
                    // Here the primary key is a separate constraint on ID, whereas Notifications
                    // and Nuclides declare theirs inline through Sqlite annotations.
                    table.PrimaryKey("PK_BatchMoveChecklists", x => x.ID);
                    // Restrict makes the database refuse to delete a SensorTypes row while any
                    // checklist still refers to it, instead of removing the checklists along with
                    // it.
                    table.ForeignKey(
                        name: "FK_BatchMoveChecklists_SensorTypes_SensorTypeId",
                        column: x => x.SensorTypeId,
                        principalTable: "SensorTypes",
                        principalColumn: "ID",
                        onDelete: ReferentialAction.Restrict);
                });

            // A batch record ties a move to one zone in issuereturn_Zones. IssuePeriod is a
            // required string, while BatchNo may be NULL.
            migrationBuilder.CreateTable(
                name: "BatchMoveRecords",
                columns: table => new
                {
                    ID = table.Column<Guid>(type: "TEXT", nullable: false),
                    BatchNo = table.Column<string>(type: "TEXT", nullable: true),
                    DateCreated = table.Column<string>(type: "TEXT", nullable: false),
                    DateDeleted = table.Column<string>(type: "TEXT", nullable: true),
                    IsDeleted = table.Column<bool>(type: "INTEGER", nullable: false),
                    IssuePeriod = table.Column<string>(type: "TEXT", nullable: false),
                    MoveType = table.Column<int>(type: "INTEGER", nullable: false),
                    ZoneId = table.Column<Guid>(type: "TEXT", nullable: false)
                },
                constraints: table =>
                {
                    // ZoneId is required, so every batch record must point at an existing zone
                    // row.
                    table.PrimaryKey("PK_BatchMoveRecords", x => x.ID);
                    table.ForeignKey(
                        name: "FK_BatchMoveRecords_issuereturn_Zones_ZoneId",
                        column: x => x.ZoneId,
                        principalTable: "issuereturn_Zones",
                        principalColumn: "ID",
                        onDelete: ReferentialAction.Restrict);
                });

            // Unlike on checklists, SensorTypeId is nullable here, so a rule can exist without a
            // sensor type. MoveOperationRuleType is a required TEXT value stored alongside the
            // integer MoveType.
            migrationBuilder.CreateTable(
                name: "MoveOperationRules",
                columns: table => new
                {
                    ID = table.Column<Guid>(type: "TEXT", nullable: false),
                    DateCreated = table.Column<string>(type: "TEXT", nullable: false),
                    DateDeleted = table.Column<string>(type: "TEXT", nullable: true),
                    IsCompulsory = table.Column<bool>(type: "INTEGER", nullable: false),
                    IsDeleted = table.Column<bool>(type: "INTEGER", nullable: false),
                    MoveOperationRuleType = table.Column<string>(type: "TEXT", nullable: false),
                    MoveType = table.Column<int>(type: "INTEGER", nullable: false),
                    Name = table.Column<string>(type: "TEXT", nullable: true),
                    SensorTypeId = table.Column<Guid>(type: "TEXT", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_MoveOperationRules", x => x.ID);
                    table.ForeignKey(
                        name: "FK_MoveOperationRules_SensorTypes_SensorTypeId",
                        column: x => x.SensorTypeId,
                        principalTable: "SensorTypes",
                        principalColumn: "ID",
                        onDelete: ReferentialAction.Restrict);
                });

            // Prompts belong to a checklist, and Options is free TEXT. IsPerInstrument and
            // IsRequired are NOT NULL with no column default, so every insert has to supply them.
            migrationBuilder.CreateTable(
                name: "MovePrompts",
                columns: table => new
                {
                    ID = table.Column<Guid>(type: "TEXT", nullable: false),
                    BatchMoveChecklistId = table.Column<Guid>(type: "TEXT", nullable: false),
                    DateCreated = table.Column<string>(type: "TEXT", nullable: false),
                    DateDeleted = table.Column<string>(type: "TEXT", nullable: true),
                    Description = table.Column<string>(type: "TEXT", nullable: true),
                    IsDeleted = table.Column<bool>(type: "INTEGER", nullable: false),
                    IsPerInstrument = table.Column<bool>(type: "INTEGER", nullable: false),
                    IsRequired = table.Column<bool>(type: "INTEGER", nullable: false),
                    MovePromptType = table.Column<string>(type: "TEXT", nullable: false),
                    Name = table.Column<string>(type: "TEXT", nullable: true),
                    Options = table.Column<string>(type: "TEXT", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_MovePrompts", x => x.ID);
                    // This is the only Cascade among the new tables: deleting a checklist deletes
                    // its prompts. However, Restrict on MovePromptValues.MovePromptId still blocks
                    // that whole delete while any of those prompts has recorded values.
                    table.ForeignKey(
                        name: "FK_MovePrompts_BatchMoveChecklists_BatchMoveChecklistId",
                        column: x => x.BatchMoveChecklistId,
                        principalTable: "BatchMoveChecklists",
                        principalColumn: "ID",
                        onDelete: ReferentialAction.Cascade);
                });

            // A move record links one batch record to one sensor and, optionally, to a sensor
            // result. SensorResultDateUpdated is a nullable string kept beside that result link.
            migrationBuilder.CreateTable(
                name: "MoveRecords",
                columns: table => new
                {
                    ID = table.Column<Guid>(type: "TEXT", nullable: false),
                    BatchMoveRecordId = table.Column<Guid>(type: "TEXT", nullable: false),
                    DateCreated = table.Column<string>(type: "TEXT", nullable: false),
                    DateDeleted = table.Column<string>(type: "TEXT", nullable: true),
                    IsDeleted = table.Column<bool>(type: "INTEGER", nullable: false),
                    SensorId = table.Column<Guid>(type: "TEXT", nullable: false),
                    SensorResultDateUpdated = table.Column<string>(type: "TEXT", nullable: true),
                    SensorResultId = table.Column<Guid>(type: "TEXT", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_MoveRecords", x => x.ID);
                    // All three links use Restrict, so a batch record, sensor or sensor result
                    // cannot be deleted while a move record points at it.
                    table.ForeignKey(
                        name: "FK_MoveRecords_BatchMoveRecords_BatchMoveRecordId",
                        column: x => x.BatchMoveRecordId,
                        principalTable: "BatchMoveRecords",
                        principalColumn: "ID",
                        onDelete: ReferentialAction.Restrict);
                    // SensorResultId is nullable, and a move record with NULL here passes the
                    // foreign key check.
                    table.ForeignKey(
                        name: "FK_MoveRecords_SensorResults_SensorResultId",
                        column: x => x.SensorResultId,
                        principalTable: "SensorResults",
                        principalColumn: "ID",
                        onDelete: ReferentialAction.Restrict);
                    table.ForeignKey(
                        name: "FK_MoveRecords_Sensors_SensorId",
                        column: x => x.SensorId,
                        principalTable: "Sensors",
                        principalColumn: "ID",
                        onDelete: ReferentialAction.Restrict);
                });

            // Rows here carry only a required type string and a required rule reference. Because
            // of Restrict, a rule cannot be deleted while any of these rows refer to it.
            migrationBuilder.CreateTable(
                name: "BatchMoveCriteria",
                columns: table => new
                {
                    ID = table.Column<Guid>(type: "TEXT", nullable: false),
                    BatchMoveCriterionType = table.Column<string>(type: "TEXT", nullable: false),
                    MoveOperationRuleId = table.Column<Guid>(type: "TEXT", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_BatchMoveCriteria", x => x.ID);
                    table.ForeignKey(
                        name: "FK_BatchMoveCriteria_MoveOperationRules_MoveOperationRuleId",
                        column: x => x.MoveOperationRuleId,
                        principalTable: "MoveOperationRules",
                        principalColumn: "ID",
                        onDelete: ReferentialAction.Restrict);
                });

            // Holds sensor-based rule criteria, where every column except the ID, the rule
            // reference and the type string is nullable. Offset is a TimeSpan written as TEXT.
            // There are two separate comparison-type columns, ComparisonType and
            // TagsSensorMoveCriterion_ComparisonType.
            migrationBuilder.CreateTable(
                name: "SensorMoveCriteria",
                columns: table => new
                {
                    ID = table.Column<Guid>(type: "TEXT", nullable: false),
                    ComparisonType = table.Column<int>(type: "INTEGER", nullable: true),
                    ComparisonValue = table.Column<bool>(type: "INTEGER", nullable: true),
                    MoveOperationRuleId = table.Column<Guid>(type: "TEXT", nullable: false),
                    Offset = table.Column<TimeSpan>(type: "TEXT", nullable: true),
                    PropertyName = table.Column<string>(type: "TEXT", nullable: true),
                    SensorMoveCriterionType = table.Column<string>(type: "TEXT", nullable: false),
                    TagsSensorMoveCriterion_ComparisonType = table.Column<int>(type: "INTEGER", nullable: true),
                    Value = table.Column<string>(type: "TEXT", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_SensorMoveCriteria", x => x.ID);
                    // With Restrict here and on BatchMoveCriteria, a rule can be deleted only
                    // after its criteria in both tables have been removed.
                    table.ForeignKey(
                        name: "FK_SensorMoveCriteria_MoveOperationRules_MoveOperationRuleId",
                        column: x => x.MoveOperationRuleId,
                        principalTable: "MoveOperationRules",
                        principalColumn: "ID",
                        onDelete: ReferentialAction.Restrict);
                });

            // A prompt answer must name its prompt, while BatchMoveRecordId and MoveRecordId are
            // both nullable. As far as the schema is concerned, an answer can attach to a batch
            // record, to a single move record, or to neither. BooleanValue, SelectedOption and
            // TextValue hold the answer itself.
            migrationBuilder.CreateTable(
                name: "MovePromptValues",
                columns: table => new
                {
                    ID = table.Column<Guid>(type: "TEXT", nullable: false),
                    BatchMoveRecordId = table.Column<Guid>(type: "TEXT", nullable: true),
                    BooleanValue = table.Column<bool>(type: "INTEGER", nullable: true),
                    DateCreated = table.Column<string>(type: "TEXT", nullable: false),
                    DateDeleted = table.Column<string>(type: "TEXT", nullable: true),
                    IsDeleted = table.Column<bool>(type: "INTEGER", nullable: false),
                    MovePromptId = table.Column<Guid>(type: "TEXT", nullable: false),
                    MovePromptValueType = table.Column<string>(type: "TEXT", nullable: false),
                    MoveRecordId = table.Column<Guid>(type: "TEXT", nullable: true),
                    SelectedOption = table.Column<string>(type: "TEXT", nullable: true),
                    TextValue = table.Column<string>(type: "TEXT", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_MovePromptValues", x => x.ID);
                    // As with the other links here, Restrict keeps batch records and move records
                    // from being deleted while answers still refer to them.
                    table.ForeignKey(
                        name: "FK_MovePromptValues_BatchMoveRecords_BatchMoveRecordId",
                        column: x => x.BatchMoveRecordId,
                        principalTable: "BatchMoveRecords",
                        principalColumn: "ID",
                        onDelete: ReferentialAction.Restrict);
                    table.ForeignKey(
                        name: "FK_MovePromptValues_MovePrompts_MovePromptId",
                        column: x => x.MovePromptId,
                        principalTable: "MovePrompts",
                        principalColumn: "ID",
                        onDelete: ReferentialAction.Restrict);
                    // MoveRecordId is nullable; when it is set, it must match an existing move
                    // record.
                    table.ForeignKey(
                        name: "FK_MovePromptValues_MoveRecords_MoveRecordId",
                        column: x => x.MoveRecordId,
                        principalTable: "MoveRecords",
                        principalColumn: "ID",
                        onDelete: ReferentialAction.Restrict);
                });

            // One non-unique index is created for each of the twelve foreign key columns above.
            // This lets lookups from a parent to its children, and the Restrict checks on delete,
            // avoid scanning the child table.
            migrationBuilder.CreateIndex(
                name: "IX_BatchMoveChecklists_SensorTypeId",
                table: "BatchMoveChecklists",
                column: "SensorTypeId");

            migrationBuilder.CreateIndex(
                name: "IX_BatchMoveCriteria_MoveOperationRuleId",
                table: "BatchMoveCriteria",
                column: "MoveOperationRuleId");

            migrationBuilder.CreateIndex(
                name: "IX_BatchMoveRecords_ZoneId",
                table: "BatchMoveRecords",
                column: "ZoneId");

            migrationBuilder.CreateIndex(
                name: "IX_MoveOperationRules_SensorTypeId",
                table: "MoveOperationRules",
                column: "SensorTypeId");

            migrationBuilder.CreateIndex(
                name: "IX_MovePrompts_BatchMoveChecklistId",
                table: "MovePrompts",
                column: "BatchMoveChecklistId");

            migrationBuilder.CreateIndex(
                name: "IX_MovePromptValues_BatchMoveRecordId",
                table: "MovePromptValues",
                column: "BatchMoveRecordId");

            migrationBuilder.CreateIndex(
                name: "IX_MovePromptValues_MovePromptId",
                table: "MovePromptValues",
                column: "MovePromptId");

            migrationBuilder.CreateIndex(
                name: "IX_MovePromptValues_MoveRecordId",
                table: "MovePromptValues",
                column: "MoveRecordId");

            migrationBuilder.CreateIndex(
                name: "IX_MoveRecords_BatchMoveRecordId",
                table: "MoveRecords",
                column: "BatchMoveRecordId");

            migrationBuilder.CreateIndex(
                name: "IX_MoveRecords_SensorId",
                table: "MoveRecords",
                column: "SensorId");

            migrationBuilder.CreateIndex(
                name: "IX_MoveRecords_SensorResultId",
                table: "MoveRecords",
                column: "SensorResultId");

            // Both criteria tables are indexed on MoveOperationRuleId, so a rule's criteria can be
            // found quickly in either table.
            migrationBuilder.CreateIndex(
                name: "IX_SensorMoveCriteria_MoveOperationRuleId",
                table: "SensorMoveCriteria",
                column: "MoveOperationRuleId");
        }
    }
}
