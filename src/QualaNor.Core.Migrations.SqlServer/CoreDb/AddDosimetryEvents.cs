/*
 * Adds a SQL Server table of dose readings with a non-negativity check and a composite index; Down
 * removes it.
 */
using System;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using QualaNor.Core.Database;

#nullable disable

namespace QualaNor.Core.Migrations.SqlServer.CoreDb
{
    /// <inheritdoc />
    [DbContext(typeof(CoreDbContext))]
    [Migration("20220923162641_AddDosimetryEvents")]
    public partial class AddDosimetryEvents : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The float columns map to single-precision real, and no column gets a database
            // default, so inserts must supply every value, Id included.
            migrationBuilder.CreateTable(
                name: "DosimetryEvents",
                columns: table => new
                {
                    Id = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    DoseRateMicroSievertsPerHour = table.Column<float>(type: "real", nullable: false),
                    DoseMicroSieverts = table.Column<float>(type: "real", nullable: false),
                    UniqueHn = table.Column<long>(type: "bigint", nullable: false),
                    CreationTime = table.Column<long>(type: "bigint", nullable: false),
                    LoadingTime = table.Column<long>(type: "bigint", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_DosimetryEvents", x => x.Id);
                    // Zero passes, but a negative value in either dose column fails the insert.
                    table.CheckConstraint("DosimetryEvent_NegativeDose", "DoseRateMicroSievertsPerHour >= (0) and DoseMicroSieverts >= (0)");
                });

            // The index is non-unique, and its key order lets queries seek on UniqueHn alone or on
            // UniqueHn with a CreationTime range, but not on CreationTime alone.
            migrationBuilder.CreateIndex(
                name: "IX_DosimetryEvents_UniqueHn_CreationTime",
                table: "DosimetryEvents",
                columns: new[] { "UniqueHn", "CreationTime" });
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Dropping the table also drops its key, check constraint and index.
            migrationBuilder.DropTable(
                name: "DosimetryEvents");
        }
    }
}
