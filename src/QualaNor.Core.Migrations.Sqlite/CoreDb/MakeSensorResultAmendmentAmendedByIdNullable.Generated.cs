/*
 * Extends the sensor-result schema and adds a RadResponderResults table. Up adds six nullable
 * DmcResult_ columns to SensorResults (three REAL, three TEXT) and a required
 * SensorResultCheckCriterionType column. It makes SensorResultAmendments.AmendedById optional,
 * creates RadResponderResults with a restricted foreign key to RadResponderResponses, and adds
 * DateSyncModified indexes on three tables plus an index on the new foreign key. Down drops the
 * new table first, then the two indexes on surviving tables and the added columns, and finally
 * makes AmendedById required again.
 */
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace QualaNor.Core.Migrations.Sqlite.CoreDb
{
    /// <inheritdoc />
    public partial class MakeSensorResultAmendmentAmendedByIdNullable : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // All six DmcResult_ columns are nullable, so rows already in SensorResults read NULL
            // for them and no default is needed.
            migrationBuilder.AddColumn<double>(
                name: "DmcResult_Hp10DoseAlarmThreshold",
                table: "SensorResults",
                type: "REAL",
                nullable: true);

            migrationBuilder.AddColumn<double>(
                name: "DmcResult_Hp10DoseRateAlarmThreshold",
                table: "SensorResults",
                type: "REAL",
                nullable: true);

            migrationBuilder.AddColumn<double>(
                name: "DmcResult_Hp10DoseRateWarningThreshold",
                table: "SensorResults",
                type: "REAL",
                nullable: true);

            migrationBuilder.AddColumn<string>(
                name: "DmcResult_TaskId",
                table: "SensorResults",
                type: "TEXT",
                nullable: true);

            migrationBuilder.AddColumn<string>(
                name: "DmcResult_WearerId",
                table: "SensorResults",
                type: "TEXT",
                nullable: true);

            migrationBuilder.AddColumn<string>(
                name: "DmcResult_WearerName",
                table: "SensorResults",
                type: "TEXT",
                nullable: true);

            // This column is NOT NULL on a table that may already hold rows, so a default is
            // supplied for those rows. maxLength 55 is recorded in the model; SQLite's TEXT type
            // does not enforce a length itself.
            migrationBuilder.AddColumn<string>(
                name: "SensorResultCheckCriterionType",
                table: "SensorResultCheckCriteria",
                type: "TEXT",
                maxLength: 55,
                nullable: false,
                defaultValue: "");

            // Makes AmendedById optional so an amendment row can exist without a value in it.
            // oldClrType and oldType describe the previous definition so the change can be
            // reversed. SQLite has no statement that changes a column's nullability, so the
            // provider applies this by rebuilding the table.
            migrationBuilder.AlterColumn<byte[]>(
                name: "AmendedById",
                table: "SensorResultAmendments",
                type: "BLOB",
                nullable: true,
                oldClrType: typeof(byte[]),
                oldType: "BLOB");

            // Each row must reference a RadResponderResponses row through ResponseId, while
            // RecordId, ErrorMessage and ElapsedMilliseconds may be NULL. Because the table starts
            // empty, required columns such as NewId and Successful need no defaults.
            migrationBuilder.CreateTable(
                name: "RadResponderResults",
                columns: table => new
                {
                    ID = table.Column<byte[]>(type: "BLOB", nullable: false),
                    DateCreated = table.Column<string>(type: "TEXT", nullable: false, defaultValue: "0001-01-01 00:00:00+00:00"),
                    DateDeleted = table.Column<string>(type: "TEXT", nullable: true),
                    DateModified = table.Column<string>(type: "TEXT", nullable: false, defaultValue: "0001-01-01 00:00:00+00:00"),
                    DateSyncCreated = table.Column<string>(type: "TEXT", nullable: false, defaultValue: "0001-01-01 00:00:00+00:00"),
                    DateSyncModified = table.Column<string>(type: "TEXT", nullable: false, defaultValue: "0001-01-01 00:00:00+00:00"),
                    ElapsedMilliseconds = table.Column<int>(type: "INTEGER", nullable: true),
                    ErrorMessage = table.Column<string>(type: "TEXT", nullable: true),
                    IsDeleted = table.Column<bool>(type: "INTEGER", nullable: false),
                    NewId = table.Column<int>(type: "INTEGER", nullable: false),
                    RecordId = table.Column<byte[]>(type: "BLOB", nullable: true),
                    ResponseId = table.Column<byte[]>(type: "BLOB", nullable: false),
                    Successful = table.Column<bool>(type: "INTEGER", nullable: false),
                    SyncSourceCreatedId = table.Column<byte[]>(type: "BLOB", nullable: true),
                    SyncSourceModifiedId = table.Column<byte[]>(type: "BLOB", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_RadResponderResults", x => x.ID);
                    // Restrict blocks deleting a RadResponderResponses row while any result still
                    // references it, instead of cascading the delete.
                    table.ForeignKey(
                        name: "FK_RadResponderResults_RadResponderResponses_ResponseId",
                        column: x => x.ResponseId,
                        principalTable: "RadResponderResponses",
                        principalColumn: "ID",
                        onDelete: ReferentialAction.Restrict);
                });

            // DateSyncModified is indexed on each table touched here, so filtering or sorting by
            // that timestamp can use the index rather than scan the table.
            migrationBuilder.CreateIndex(
                name: "IX_SensorResults_DateSyncModified",
                table: "SensorResults",
                column: "DateSyncModified");

            migrationBuilder.CreateIndex(
                name: "IX_SensorResultAmendments_DateSyncModified",
                table: "SensorResultAmendments",
                column: "DateSyncModified");

            migrationBuilder.CreateIndex(
                name: "IX_RadResponderResults_DateSyncModified",
                table: "RadResponderResults",
                column: "DateSyncModified");

            // Indexing the foreign key column speeds up finding the results for a response,
            // including the referential check made when a response is deleted.
            migrationBuilder.CreateIndex(
                name: "IX_RadResponderResults_ResponseId",
                table: "RadResponderResults",
                column: "ResponseId");
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Dropping the table also removes its two indexes and its foreign key, so those
            // indexes are not dropped separately below.
            migrationBuilder.DropTable(
                name: "RadResponderResults");

            // Only indexes on tables that survive the rollback need explicit drops.
            migrationBuilder.DropIndex(
                name: "IX_SensorResults_DateSyncModified",
                table: "SensorResults");

            migrationBuilder.DropIndex(
                name: "IX_SensorResultAmendments_DateSyncModified",
                table: "SensorResultAmendments");

            // Any data held in the added columns is lost once they are dropped.
            migrationBuilder.DropColumn(
                name: "DmcResult_Hp10DoseAlarmThreshold",
                table: "SensorResults");

            migrationBuilder.DropColumn(
                name: "DmcResult_Hp10DoseRateAlarmThreshold",
                table: "SensorResults");

            migrationBuilder.DropColumn(
                name: "DmcResult_Hp10DoseRateWarningThreshold",
                table: "SensorResults");

            migrationBuilder.DropColumn(
                name: "DmcResult_TaskId",
                table: "SensorResults");

            migrationBuilder.DropColumn(
                name: "DmcResult_WearerId",
                table: "SensorResults");

            migrationBuilder.DropColumn(
                name: "DmcResult_WearerName",
                table: "SensorResults");

            migrationBuilder.DropColumn(
                name: "SensorResultCheckCriterionType",
                table: "SensorResultCheckCriteria");

            // Returns AmendedById to NOT NULL. A default is given because the column becomes
            // required again, and oldNullable records that it was optional before this step.
            migrationBuilder.AlterColumn<byte[]>(
                name: "AmendedById",
                table: "SensorResultAmendments",
                type: "BLOB",
                nullable: false,
                defaultValue: new byte[0],
                oldClrType: typeof(byte[]),
                oldType: "BLOB",
                oldNullable: true);
        }
    }
}
