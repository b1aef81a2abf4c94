/*
 * Up creates the Nuclides table and indexes its DateSyncModified column. The table has a GUID
 * primary key, audit and sync timestamps, a soft-delete flag, name and symbol text, and a
 * half-life stored both as a time column and as a group of nullable HalfLife_ columns. Down drops
 * the table, and its index and every stored row go with it.
 */
using System;
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace QualaNor.Core.Migrations.SqlServer.CoreDb
{
    /// <inheritdoc />
    public partial class AddNuclides : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Each non-null DateTimeOffset column defaults to 0001-01-01 00:00 at offset zero, so
            // an insert that omits one stores that minimum instead of failing. HalfLife uses the
            // SQL Server time type, which only holds values from 00:00:00 up to just under 24
            // hours, and it defaults to zero. HalfLife_Unit defaults to 2 even though it also
            // accepts NULL.
            migrationBuilder.CreateTable(
                name: "Nuclides",
                columns: table => new
                {
                    ID = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    DateCreated = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: false, defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0))),
                    DateDeleted = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: true),
                    DateModified = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: false, defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0))),
                    DateSyncCreated = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: false, defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0))),
                    DateSyncModified = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: false, defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0))),
                    HalfLife = table.Column<TimeSpan>(type: "time", nullable: false, defaultValue: new TimeSpan(0, 0, 0, 0, 0)),
                    HalfLife_ID = table.Column<Guid>(type: "uniqueidentifier", nullable: true),
                    HalfLife_Quantity = table.Column<double>(type: "float", nullable: true),
                    HalfLife_Unit = table.Column<int>(type: "int", nullable: true, defaultValue: 2),
                    IsDeleted = table.Column<bool>(type: "bit", nullable: false),
                    Name = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    Symbol = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    SyncSourceCreatedId = table.Column<Guid>(type: "uniqueidentifier", nullable: true),
                    SyncSourceModifiedId = table.Column<Guid>(type: "uniqueidentifier", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_Nuclides", x => x.ID);
                });

            // An index on DateSyncModified lets lookups and range scans on that column seek
            // instead of reading the whole table.
            migrationBuilder.CreateIndex(
                name: "IX_Nuclides_DateSyncModified",
                table: "Nuclides",
                column: "DateSyncModified");
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.DropTable(
                name: "Nuclides");
        }
    }
}
