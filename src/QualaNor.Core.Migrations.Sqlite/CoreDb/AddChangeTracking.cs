/*
 * Schema migration for the SQLite core database: Up adds two delete counters to SyncOccurrences
 * and creates a ChangeHistory table, and Down undoes both so the schema returns to its earlier
 * shape.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using QualaNor.Core.Database;

#nullable disable

namespace QualaNor.Core.Migrations.Sqlite.CoreDb
{
    [DbContext(typeof(CoreDbContext))]
    [Migration("20220630184511_AddChangeTracking")]
    public partial class AddChangeTracking : Migration
    {
        /// <summary>
        /// Runs when the migration is applied; the attributes above bind it to CoreDbContext and
        /// give it the ID by which it is ordered among other migrations.
        /// </summary>
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // A non-null column added to a table that may already hold rows needs a default, so
            // every existing SyncOccurrences row starts at 0.
            migrationBuilder.AddColumn<int>(
                name: "RequestDeleteCount",
                table: "SyncOccurrences",
                type: "INTEGER",
                nullable: false,
                defaultValue: 0);

            migrationBuilder.AddColumn<int>(
                name: "ResponseDeleteCount",
                table: "SyncOccurrences",
                type: "INTEGER",
                nullable: false,
                defaultValue: 0);

            // Byte-array IDs are stored as BLOB and the bool as INTEGER 0 or 1; the text defaults
            // apply only when an insert omits those columns.
            migrationBuilder.CreateTable(
                name: "ChangeHistory",
                columns: table => new
                {
                    ID = table.Column<byte[]>(type: "BLOB", nullable: false),
                    EntityID = table.Column<byte[]>(type: "BLOB", nullable: false),
                    OccurrenceID = table.Column<int>(type: "INTEGER", nullable: false),
                    Timestamp = table.Column<string>(type: "TEXT", nullable: false, defaultValue: "0001-01-01 00:00:00+00:00"),
                    PropertyName = table.Column<string>(type: "TEXT", nullable: true),
                    RecordedOn = table.Column<string>(type: "TEXT", nullable: false, defaultValue: "0001-01-01 00:00:00+00:00"),
                    Source = table.Column<string>(type: "TEXT", nullable: false, defaultValue: "0001-01-01 00:00:00+00:00"),
                    EntityDeleted = table.Column<bool>(type: "INTEGER", nullable: false),
                    ExecutedBy = table.Column<string>(type: "TEXT", nullable: true)
                },
                constraints: table =>
                {
                    // The ID alone is the key, so duplicate IDs are rejected; no foreign key ties
                    // EntityID or OccurrenceID to other tables here.
                    table.PrimaryKey("PK_ChangeHistory", x => x.ID);
                });
        }

        /// <summary>
        /// Reverses Up in the opposite order: the table created last is dropped first, then both
        /// added columns are removed, discarding their counts.
        /// </summary>
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.DropTable(
                name: "ChangeHistory");

            migrationBuilder.DropColumn(
                name: "RequestDeleteCount",
                table: "SyncOccurrences");

            migrationBuilder.DropColumn(
                name: "ResponseDeleteCount",
                table: "SyncOccurrences");
        }
    }
}
