/*
 * Extends the CoreDbContext SQL Server schema with eight new tables for checklists, move records,
 * prompts and rule criteria, and adds dose columns to the existing SensorResults table. Up runs
 * one ordered script. Each CreateTable comes after any new table it references, so its foreign
 * keys can be added in the same step. A non-unique index is then built on every foreign key
 * column. Columns are added last, to both existing and newly created tables. The attributes bind
 * the migration to CoreDbContext and give it the id that EF Core sorts by and records in its
 * history table once applied.
 */
using System;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore.Storage.ValueConversion;

#pragma warning disable 612, 618
namespace QualaNor.Core.Migrations.SqlServer.CoreDb
{
    [DbContext(typeof(QualaNor.Core.Database.CoreDbContext))]
    [Migration("20210304123722_AddMeltaVioTables")]
    public partial class AddMeltaVioTables : Migration
    {
        /// <summary>
        /// Runs when the migration is applied, and operations execute in the order listed. Moving a
        /// CreateTable above a table it points to, such as MovePrompts above BatchMoveChecklists,
        /// would make its foreign key reference a table that does not exist yet. Under the SQL
        /// Server provider, Guid maps to uniqueidentifier, DateTimeOffset to datetimeoffset and
        /// unbounded strings to nvarchar(max).
        /// </summary>
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Checklist table. SensorTypeId is required, so each checklist must reference an
            // existing SensorTypes row. Its MoveType column is not declared here; it is added at
            // the end of Up.
            migrationBuilder.CreateTable(
                name: "BatchMoveChecklists",
                columns: table => new
                {
                    ID = table.Column<Guid>(nullable: false),
                    InsertDateTime = table.Column<DateTimeOffset>(nullable: false),
                    Active = table.Column<bool>(nullable: false),
                    UploadDateTime = table.Column<DateTimeOffset>(nullable: true),
                    Name = table.Column<string>(nullable: true),
                    Deleted = table.Column<bool>(nullable: false),
                    SensorTypeId = table.Column<Guid>(nullable: false)
                },
                constraints: table =>
                {
                    // No database default is declared for ID, so every insert must supply the
                    // Guid. EF Core generates Guid keys on the client by default.
                    table.PrimaryKey("PK_BatchMoveChecklists", x => x.ID);
                    // Restrict makes SQL Server reject deleting a SensorTypes row while any
                    // checklist still references it.
                    table.ForeignKey(
                        name: "FK_BatchMoveChecklists_SensorTypes_SensorTypeId",
                        column: x => x.SensorTypeId,
                        principalTable: "SensorTypes",
                        principalColumn: "ID",
                        onDelete: ReferentialAction.Restrict);
                });

            // Batch-level header row that MoveRecords and MovePromptValues point back to.
            // PerformedDateTime is required, while UploadDateTime may stay null.
            migrationBuilder.CreateTable(
                name: "BatchMoveRecords",
                columns: table => new
                {
                    ID = table.Column<Guid>(nullable: false),
                    InsertDateTime = table.Column<DateTimeOffset>(nullable: false),
                    Active = table.Column<bool>(nullable: false),
                    UploadDateTime = table.Column<DateTimeOffset>(nullable: true),
                    PerformedDateTime = table.Column<DateTimeOffset>(nullable: false),
                    ZoneId = table.Column<Guid>(nullable: false),
                    Deleted = table.Column<string>(nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_BatchMoveRecords", x => x.ID);
                    // References issuereturn_Zones, which is not created here and must already
                    // exist when Up runs.
                    table.ForeignKey(
                        name: "FK_BatchMoveRecords_issuereturn_Zones_ZoneId",
                        column: x => x.ZoneId,
                        principalTable: "issuereturn_Zones",
                        principalColumn: "ID",
                        onDelete: ReferentialAction.Restrict);
                });

            // SensorTypeId is nullable here, unlike on checklists, so a rule may have no sensor
            // type. The foreign key is only checked when a value is present. CreationDelay is a
            // required string column.
            migrationBuilder.CreateTable(
                name: "MoveOperationRules",
                columns: table => new
                {
                    ID = table.Column<Guid>(nullable: false),
                    InsertDateTime = table.Column<DateTimeOffset>(nullable: false),
                    Active = table.Column<bool>(nullable: false),
                    UploadDateTime = table.Column<DateTimeOffset>(nullable: true),
                    Name = table.Column<string>(nullable: true),
                    Deleted = table.Column<bool>(nullable: false),
                    SensorTypeId = table.Column<Guid>(nullable: true),
                    CreationDelay = table.Column<string>(nullable: false)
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

            // Prompt definitions owned by a checklist. PromptType is required and stored as text,
            // while UserFacing and InitialValue may be null.
            migrationBuilder.CreateTable(
                name: "MovePrompts",
                columns: table => new
                {
                    ID = table.Column<Guid>(nullable: false),
                    InsertDateTime = table.Column<DateTimeOffset>(nullable: false),
                    Active = table.Column<bool>(nullable: false),
                    UploadDateTime = table.Column<DateTimeOffset>(nullable: true),
                    Name = table.Column<string>(nullable: true),
                    UserFacing = table.Column<string>(nullable: true),
                    OverrideMoveType = table.Column<bool>(nullable: false),
                    Required = table.Column<bool>(nullable: false),
                    BatchMoveChecklistId = table.Column<Guid>(nullable: false),
                    PromptType = table.Column<string>(nullable: false),
                    InitialValue = table.Column<string>(nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_MovePrompts", x => x.ID);
                    // Cascade means deleting a checklist also deletes its prompts.
                    // MovePromptValues references MovePrompts with Restrict, so that delete still
                    // fails if any of those prompts has recorded values.
                    table.ForeignKey(
                        name: "FK_MovePrompts_BatchMoveChecklists_BatchMoveChecklistId",
                        column: x => x.BatchMoveChecklistId,
                        principalTable: "BatchMoveChecklists",
                        principalColumn: "ID",
                        onDelete: ReferentialAction.Cascade);
                });

            // One row per sensor in a batch move. BatchMoveRecordId and SensorId are required,
            // while SensorResultId may be null, so a move record can exist with no linked result.
            migrationBuilder.CreateTable(
                name: "MoveRecords",
                columns: table => new
                {
                    ID = table.Column<Guid>(nullable: false),
                    InsertDateTime = table.Column<DateTimeOffset>(nullable: false),
                    Active = table.Column<bool>(nullable: false),
                    UploadDateTime = table.Column<DateTimeOffset>(nullable: true),
                    SensorId = table.Column<Guid>(nullable: false),
                    SensorResultId = table.Column<Guid>(nullable: true),
                    BatchMoveRecordId = table.Column<Guid>(nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_MoveRecords", x => x.ID);
                    table.ForeignKey(
                        name: "FK_MoveRecords_BatchMoveRecords_BatchMoveRecordId",
                        column: x => x.BatchMoveRecordId,
                        principalTable: "BatchMoveRecords",
                        principalColumn: "ID",
                        onDelete: ReferentialAction.Restrict);
                    // All three links use Restrict, so a batch record, sensor or sensor result
                    // cannot be deleted while a move record points to it. The move records must be
                    // removed first.
                    table.ForeignKey(
                        name: "FK_MoveRecords_Sensors_SensorId",
                        column: x => x.SensorId,
                        principalTable: "Sensors",
                        principalColumn: "ID",
                        onDelete: ReferentialAction.Restrict);
                    table.ForeignKey(
                        name: "FK_MoveRecords_SensorResults_SensorResultId",
                        column: x => x.SensorResultId,
                        principalTable: "SensorResults",
                        principalColumn: "ID",
                        onDelete: ReferentialAction.Restrict);
                });

            // Discriminator is the column EF Core uses for table-per-hierarchy mapping. It holds
            // the name of the derived criterion type stored in each row, which is why it cannot be
            // null.
            migrationBuilder.CreateTable(
                name: "BatchMoveCriteria",
                columns: table => new
                {
                    ID = table.Column<Guid>(nullable: false),
                    MoveOperationRuleId = table.Column<Guid>(nullable: false),
                    Discriminator = table.Column<string>(nullable: false)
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

            // Also a table-per-hierarchy table. Deleted, Type and Duration are nullable, as EF
            // Core makes columns that only some derived types map. Duration maps to SQL Server
            // time, which holds values under 24 hours.
            migrationBuilder.CreateTable(
                name: "SensorMoveCriteria",
                columns: table => new
                {
                    ID = table.Column<Guid>(nullable: false),
                    AssetId = table.Column<string>(nullable: true),
                    MoveOperationRuleId = table.Column<Guid>(nullable: false),
                    Discriminator = table.Column<string>(nullable: false),
                    Deleted = table.Column<bool>(nullable: true),
                    Type = table.Column<int>(nullable: true),
                    Duration = table.Column<TimeSpan>(nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_SensorMoveCriteria", x => x.ID);
                    // Both criteria tables point at MoveOperationRules with Restrict, so a rule
                    // cannot be deleted while any batch or sensor criterion row still belongs to
                    // it.
                    table.ForeignKey(
                        name: "FK_SensorMoveCriteria_MoveOperationRules_MoveOperationRuleId",
                        column: x => x.MoveOperationRuleId,
                        principalTable: "MoveOperationRules",
                        principalColumn: "ID",
                        onDelete: ReferentialAction.Restrict);
                });

            // Created last because it references BatchMoveRecords, MovePrompts and MoveRecords,
            // all of which must exist first. Only MoveRecordId is a required link; MovePromptId
            // and BatchMoveRecordId may be null. Name is required, while Value and Value2 are
            // optional text.
            migrationBuilder.CreateTable(
                name: "MovePromptValues",
                columns: table => new
                {
                    ID = table.Column<Guid>(nullable: false),
                    InsertDateTime = table.Column<DateTimeOffset>(nullable: false),
                    Active = table.Column<bool>(nullable: false),
                    UploadDateTime = table.Column<DateTimeOffset>(nullable: true),
                    MovePromptId = table.Column<Guid>(nullable: true),
                    BatchMoveRecordId = table.Column<Guid>(nullable: true),
                    MoveRecordId = table.Column<Guid>(nullable: false),
                    Name = table.Column<string>(nullable: false),
                    Deleted = table.Column<bool>(nullable: true),
                    Value = table.Column<string>(nullable: true),
                    Value2 = table.Column<string>(nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_MovePromptValues", x => x.ID);
                    table.ForeignKey(
                        name: "FK_MovePromptValues_BatchMoveRecords_BatchMoveRecordId",
                        column: x => x.BatchMoveRecordId,
                        principalTable: "BatchMoveRecords",
                        principalColumn: "ID",
                        onDelete: ReferentialAction.Restrict);
                    // With Restrict, a prompt that has stored values cannot be deleted directly,
                    // and neither can it be removed through the checklist cascade.
                    table.ForeignKey(
                        name: "FK_MovePromptValues_MovePrompts_MovePromptId",
                        column: x => x.MovePromptId,
                        principalTable: "MovePrompts",
                        principalColumn: "ID",
                        onDelete: ReferentialAction.Restrict);
                    table.ForeignKey(
                        name: "FK_MovePromptValues_MoveRecords_MoveRecordId",
                        column: x => x.MoveRecordId,
                        principalTable: "MoveRecords",
                        principalColumn: "ID",
                        onDelete: ReferentialAction.Restrict);
                });

            // The twelve CreateIndex calls cover every foreign key column of the new tables, one
            // each. None is unique, so many rows may share a parent. The indexes speed joins and
            // the Restrict checks SQL Server makes when a parent row is deleted.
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

            migrationBuilder.CreateIndex(
                name: "IX_SensorMoveCriteria_MoveOperationRuleId",
                table: "SensorMoveCriteria",
                column: "MoveOperationRuleId");

            // The four dose columns are nullable doubles (SQL Server float), so existing
            // SensorResults rows simply get NULL and no default is needed.
            migrationBuilder.AddColumn<double>(
                name: "Dose1",
                table: "SensorResults",
                nullable: true);

            migrationBuilder.AddColumn<double>(
                name: "Dose2",
                table: "SensorResults",
                nullable: true);

            migrationBuilder.AddColumn<double>(
                name: "Dose3",
                table: "SensorResults",
                nullable: true);

            migrationBuilder.AddColumn<double>(
                name: "Dose4",
                table: "SensorResults",
                nullable: true);

            // MoveType is added after the tables are created rather than inside CreateTable.
            // nullable: false with defaultValue 0 creates a default constraint, so any insert that
            // omits the column stores 0. The tables are still empty at this point, so no existing
            // rows are filled.
            migrationBuilder.AddColumn<int>(
                name: "MoveType",
                table: "MoveOperationRules",
                nullable: false,
                defaultValue: 0);

            // Same non-null int column with default 0, this time on batch records.
            migrationBuilder.AddColumn<int>(
                name: "MoveType",
                table: "BatchMoveRecords",
                nullable: false,
                defaultValue: 0);

            // With this third column, rules, batch records and checklists each carry their own
            // MoveType value, and all start at 0 unless set.
            migrationBuilder.AddColumn<int>(
                name: "MoveType",
                table: "BatchMoveChecklists",
                nullable: false,
                defaultValue: 0);
        }
    }
}
