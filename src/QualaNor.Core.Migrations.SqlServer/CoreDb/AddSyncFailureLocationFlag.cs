/*
 * Schema migration for CoreDbContext that adds a required boolean IsHostFailure column to the
 * SyncFailures table, with Down removing it again.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using QualaNor.Core.Database;

#nullable disable

namespace QualaNor.Core.Migrations.SqlServer.CoreDb
{
    /// <inheritdoc />
    [DbContext(typeof(CoreDbContext))]
    [Migration("20221014123025_AddSyncFailureLocationFlag")]
    public partial class AddSyncFailureLocationFlag : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Because the column is not nullable, existing rows need a value, so defaultValue
            // false marks them as not host failures.
            migrationBuilder.AddColumn<bool>(
                name: "IsHostFailure",
                table: "SyncFailures",
                type: "bit",
                nullable: false,
                defaultValue: false);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Dropping the column discards stored flags, so reapplying Up resets every row to
            // false.
            migrationBuilder.DropColumn(
                name: "IsHostFailure",
                table: "SyncFailures");
        }
    }
}
