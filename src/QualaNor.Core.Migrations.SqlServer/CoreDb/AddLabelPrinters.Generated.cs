/*
 * Creates LabelPrinters and a child table, LabelPrinterTemplates, that references it, then indexes
 * both. Each table carries the same soft-delete and sync bookkeeping columns as the other tables
 * in these migrations: IsDeleted, DateDeleted, and the DateSync and SyncSource columns. The parent
 * is created first because the child's foreign key names it at creation time.
 */
using System;
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace QualaNor.Core.Migrations.SqlServer.CoreDb
{
    /// <inheritdoc />
    public partial class AddLabelPrinters : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The required date columns default to year 1 at offset zero, so an insert that omits
            // them stores that value rather than failing. IsDeleted and IsEnabled have no default,
            // so every insert must supply them.
            migrationBuilder.CreateTable(
                name: "LabelPrinters",
                columns: table => new
                {
                    ID = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    DateCreated = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: false, defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0))),
                    DateDeleted = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: true),
                    DateModified = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: false, defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0))),
                    DateSyncCreated = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: false, defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0))),
                    DateSyncModified = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: false, defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0))),
                    FirmwareVersion = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    InitializationCommand = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    IsDeleted = table.Column<bool>(type: "bit", nullable: false),
                    IsEnabled = table.Column<bool>(type: "bit", nullable: false),
                    LastUpdated = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: true),
                    Model = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    Name = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    SyncSourceCreatedId = table.Column<Guid>(type: "uniqueidentifier", nullable: true),
                    SyncSourceModifiedId = table.Column<Guid>(type: "uniqueidentifier", nullable: true),
                    UniqueId = table.Column<string>(type: "nvarchar(450)", nullable: true)
                },
                constraints: table =>
                {
                    // ID is the only key; UniqueId is indexed below but not declared unique.
                    table.PrimaryKey("PK_LabelPrinters", x => x.ID);
                });

            // Each template belongs to one printer through the required LabelPrinterId. Name is
            // nvarchar(450) rather than max so it can be an index key, since SQL Server limits
            // index keys to 900 bytes.
            migrationBuilder.CreateTable(
                name: "LabelPrinterTemplates",
                columns: table => new
                {
                    ID = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    DateCreated = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: false, defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0))),
                    DateDeleted = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: true),
                    DateModified = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: false, defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0))),
                    DateSyncCreated = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: false, defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0))),
                    DateSyncModified = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: false, defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0))),
                    IsDeleted = table.Column<bool>(type: "bit", nullable: false),
                    LabelPrinterId = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    Name = table.Column<string>(type: "nvarchar(450)", nullable: true),
                    SyncSourceCreatedId = table.Column<Guid>(type: "uniqueidentifier", nullable: true),
                    SyncSourceModifiedId = table.Column<Guid>(type: "uniqueidentifier", nullable: true),
                    Template = table.Column<string>(type: "nvarchar(max)", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_LabelPrinterTemplates", x => x.ID);
                    // With Restrict, deleting a LabelPrinters row fails while any template still
                    // refers to it, so its templates must be removed or reassigned first.
                    table.ForeignKey(
                        name: "FK_LabelPrinterTemplates_LabelPrinters_LabelPrinterId",
                        column: x => x.LabelPrinterId,
                        principalTable: "LabelPrinters",
                        principalColumn: "ID",
                        onDelete: ReferentialAction.Restrict);
                });

            // DateSyncModified is indexed on each synced table in these migrations, so queries
            // that filter or order by it can use an index.
            migrationBuilder.CreateIndex(
                name: "IX_LabelPrinters_DateSyncModified",
                table: "LabelPrinters",
                column: "DateSyncModified");

            // UniqueId is nvarchar(450) for the same key-size reason. The composite index supports
            // seeks on UniqueId alone or on UniqueId together with DateDeleted. It is not unique,
            // so it does not stop two printers from sharing a UniqueId.
            migrationBuilder.CreateIndex(
                name: "IX_LabelPrinters_UniqueId_DateDeleted",
                table: "LabelPrinters",
                columns: new[] { "UniqueId", "DateDeleted" });

            migrationBuilder.CreateIndex(
                name: "IX_LabelPrinterTemplates_DateSyncModified",
                table: "LabelPrinterTemplates",
                column: "DateSyncModified");

            // LabelPrinterId gets its own index because the composite index below leads with Name
            // and cannot serve lookups by printer alone.
            migrationBuilder.CreateIndex(
                name: "IX_LabelPrinterTemplates_LabelPrinterId",
                table: "LabelPrinterTemplates",
                column: "LabelPrinterId");

            // Seeks by Name, or by Name within one printer, use this index. It is not unique, so
            // the same name can appear more than once for a printer.
            migrationBuilder.CreateIndex(
                name: "IX_LabelPrinterTemplates_Name_LabelPrinterId",
                table: "LabelPrinterTemplates",
                columns: new[] { "Name", "LabelPrinterId" });
        }
    }
}
