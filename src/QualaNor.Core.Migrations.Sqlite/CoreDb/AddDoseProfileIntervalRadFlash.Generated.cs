/*
 * Adds two nullable dose-profile interval columns to SensorSettings and creates a
 * RadResponderResponses table that records whether each response succeeded, with an optional error
 * message and record ID. It also adds DateSyncModified indexes on SensorTypes, Sensors and the new
 * table. Down reverses these steps: it drops the new table, whose index goes with it, then the two
 * indexes on the existing tables, and finally the two columns.
 */
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace QualaNor.Core.Migrations.Sqlite.CoreDb
{
    /// <inheritdoc />
    public partial class AddDoseProfileIntervalRadFlash : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The column is nullable, so existing SensorSettings rows get NULL rather than a
            // default. The uint CLR value is stored in an INTEGER column.
            migrationBuilder.AddColumn<uint>(
                name: "DoseProfileIntervalSeconds",
                table: "SensorSettings",
                type: "INTEGER",
                nullable: true);

            // This second interval column has the same type under the RadFlashSettings_ prefix, so
            // one SensorSettings row holds the two intervals independently.
            migrationBuilder.AddColumn<uint>(
                name: "RadFlashSettings_DoseProfileIntervalSeconds",
                table: "SensorSettings",
                type: "INTEGER",
                nullable: true);

            // Successful is required and has no default, so every insert must supply it. RecordId
            // and ErrorMessage may be null.
            migrationBuilder.CreateTable(
                name: "RadResponderResponses",
                columns: table => new
                {
                    ID = table.Column<byte[]>(type: "BLOB", nullable: false)
                        .Annotation("Sqlite:InlinePrimaryKey", true)
                        .Annotation("Sqlite:InlinePrimaryKeyName", "PK_RadResponderResponses"),
                    DateCreated = table.Column<string>(type: "TEXT", nullable: false, defaultValue: "0001-01-01 00:00:00+00:00"),
                    DateDeleted = table.Column<string>(type: "TEXT", nullable: true),
                    DateModified = table.Column<string>(type: "TEXT", nullable: false, defaultValue: "0001-01-01 00:00:00+00:00"),
                    DateSyncCreated = table.Column<string>(type: "TEXT", nullable: false, defaultValue: "0001-01-01 00:00:00+00:00"),
                    DateSyncModified = table.Column<string>(type: "TEXT", nullable: false, defaultValue: "0001-01-01 00:00:00+00:00"),
                    ErrorMessage = table.Column<string>(type: "TEXT", nullable: true),
                    IsDeleted = table.Column<bool>(type: "INTEGER", nullable: false),
                    RecordId = table.Column<byte[]>(type: "BLOB", nullable: true),
                    Successful = table.Column<bool>(type: "INTEGER", nullable: false),
                    SyncSourceCreatedId = table.Column<byte[]>(type: "BLOB", nullable: true),
                    SyncSourceModifiedId = table.Column<byte[]>(type: "BLOB", nullable: true)
                },
                constraints: table =>
                {
                });

            // These sync indexes are on two existing tables that this migration otherwise leaves
            // unchanged, so Down has to drop them by name.
            migrationBuilder.CreateIndex(
                name: "IX_SensorTypes_DateSyncModified",
                table: "SensorTypes",
                column: "DateSyncModified");

            migrationBuilder.CreateIndex(
                name: "IX_Sensors_DateSyncModified",
                table: "Sensors",
                column: "DateSyncModified");

            // The new table's index needs no DropIndex in Down, because dropping the table removes
            // it.
            migrationBuilder.CreateIndex(
                name: "IX_RadResponderResponses_DateSyncModified",
                table: "RadResponderResponses",
                column: "DateSyncModified");
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // The table is dropped first, which also removes
            // IX_RadResponderResponses_DateSyncModified.
            migrationBuilder.DropTable(
                name: "RadResponderResponses");

            migrationBuilder.DropIndex(
                name: "IX_SensorTypes_DateSyncModified",
                table: "SensorTypes");

            migrationBuilder.DropIndex(
                name: "IX_Sensors_DateSyncModified",
                table: "Sensors");

            // Dropping the two columns discards any interval values stored since Up ran. Applying
            // Up again brings the columns back only as NULL.
            migrationBuilder.DropColumn(
                name: "DoseProfileIntervalSeconds",
                table: "SensorSettings");

            migrationBuilder.DropColumn(
                name: "RadFlashSettings_DoseProfileIntervalSeconds",
                table: "SensorSettings");
        }
    }
}
