/*
 * Builds the SQLite schema for label printers and their print templates when this migration is
 * applied. Up creates the printer table first, then the template table whose foreign key points
 * back at it, and only then adds indexes on both tables. Both tables carry the same trailing set
 * of columns: four date columns, two optional owner references and sync status fields.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using QualaNor.Core.Database;

#nullable disable

namespace QualaNor.Core.Migrations.Sqlite.CoreDb
{
    [DbContext(typeof(CoreDbContext))]
    [Migration("20230328115906_AddLabelPrinters")]
    public partial class AddLabelPrinters : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Date columns are stored as TEXT with a default of the earliest representable date at
            // zero offset, which applies whenever an insert leaves them out. Booleans are stored
            // as INTEGER, and identifiers as BLOB.
            migrationBuilder.CreateTable(
                name: "LabelPrinters",
                columns: table => new
                {
                    ID = table.Column<byte[]>(type: "BLOB", nullable: false),
                    UniqueId = table.Column<string>(type: "TEXT", nullable: true),
                    Name = table.Column<string>(type: "TEXT", nullable: true),
                    SupportsColor = table.Column<bool>(type: "INTEGER", nullable: false),
                    Brand = table.Column<string>(type: "TEXT", nullable: true),
                    Model = table.Column<string>(type: "TEXT", nullable: true),
                    SerialPort = table.Column<string>(type: "TEXT", nullable: true),
                    BaudRate = table.Column<string>(type: "TEXT", nullable: true),
                    DateCreated = table.Column<string>(type: "TEXT", nullable: false, defaultValue: "0001-01-01 00:00:00+00:00"),
                    DateModified = table.Column<string>(type: "TEXT", nullable: false, defaultValue: "0001-01-01 00:00:00+00:00"),
                    DateSyncModified = table.Column<string>(type: "TEXT", nullable: false, defaultValue: "0001-01-01 00:00:00+00:00"),
                    DateDeleted = table.Column<string>(type: "TEXT", nullable: false, defaultValue: "0001-01-01 00:00:00+00:00"),
                    UserCredentialID = table.Column<byte[]>(type: "BLOB", nullable: true),
                    PersonID = table.Column<byte[]>(type: "BLOB", nullable: true),
                    IsSyncSuccessful = table.Column<bool>(type: "INTEGER", nullable: false),
                    SyncBatchID = table.Column<string>(type: "TEXT", nullable: true)
                },
                constraints: table =>
                {
                    // The key is the ID blob alone; UniqueId is nullable and gets no uniqueness
                    // rule here.
                    table.PrimaryKey("PK_LabelPrinters", x => x.ID);
                });

            // This table must be created after LabelPrinters, because its foreign key constraint
            // names that table as the principal.
            migrationBuilder.CreateTable(
                name: "LabelPrinterTemplates",
                columns: table => new
                {
                    ID = table.Column<byte[]>(type: "BLOB", nullable: false),
                    Name = table.Column<string>(type: "TEXT", nullable: true),
                    Template = table.Column<string>(type: "TEXT", nullable: true),
                    LabelPrinterId = table.Column<byte[]>(type: "BLOB", nullable: false),
                    DateCreated = table.Column<string>(type: "TEXT", nullable: false, defaultValue: "0001-01-01 00:00:00+00:00"),
                    DateModified = table.Column<string>(type: "TEXT", nullable: false, defaultValue: "0001-01-01 00:00:00+00:00"),
                    DateSyncModified = table.Column<string>(type: "TEXT", nullable: false, defaultValue: "0001-01-01 00:00:00+00:00"),
                    DateDeleted = table.Column<string>(type: "TEXT", nullable: false, defaultValue: "0001-01-01 00:00:00+00:00"),
                    UserCredentialID = table.Column<byte[]>(type: "BLOB", nullable: true),
                    PersonID = table.Column<byte[]>(type: "BLOB", nullable: true),
                    IsSyncSuccessful = table.Column<bool>(type: "INTEGER", nullable: false),
                    SyncBatchID = table.Column<string>(type: "TEXT", nullable: true)
                },
                constraints: table =>
                {
                    // LabelPrinterId is non-nullable, so every template row must reference a
                    // printer.
                    table.PrimaryKey("PK_LabelPrinterTemplates", x => x.ID);
                    // Restrict makes deleting a printer fail while any template still references
                    // it, so its templates must be removed or moved first.
                    table.ForeignKey(
                        name: "FK_LabelPrinterTemplates_LabelPrinters_LabelPrinterId",
                        column: x => x.LabelPrinterId,
                        principalTable: "LabelPrinters",
                        principalColumn: "ID",
                        onDelete: ReferentialAction.Restrict);
                });
            // Text dates compare lexically in this index, which matches chronological order only
            // when all stored values use the same format and offset.
            migrationBuilder.CreateIndex(
                name: "IX_LabelPrinters_DateSyncModified",
                table: "LabelPrinters",
                column: "DateSyncModified");

            // A composite index that is not unique, so the same UniqueId may appear with several
            // DateDeleted values, or even repeat with the same one.
            migrationBuilder.CreateIndex(
                name: "IX_LabelPrinters_UniqueId_DateDeleted",
                table: "LabelPrinters",
                columns: new[] { "UniqueId", "DateDeleted" });

            // Mirrors the DateSyncModified index on LabelPrinters, so both tables can be searched
            // by that column in the same way.
            migrationBuilder.CreateIndex(
                name: "IX_LabelPrinterTemplates_DateSyncModified",
                table: "LabelPrinterTemplates",
                column: "DateSyncModified");

            // Serves the foreign key, so finding a printer's templates, and the Restrict check on
            // delete, need no full table scan.
            migrationBuilder.CreateIndex(
                name: "IX_LabelPrinterTemplates_LabelPrinterId",
                table: "LabelPrinterTemplates",
                column: "LabelPrinterId");

            // Not unique, so two templates on one printer may share a name; lookups by name alone
            // can use this index's leading column.
            migrationBuilder.CreateIndex(
                name: "IX_LabelPrinterTemplates_Name_LabelPrinterId",
                table: "LabelPrinterTemplates",
                columns: new[] { "Name", "LabelPrinterId" });
        }
    }
}
