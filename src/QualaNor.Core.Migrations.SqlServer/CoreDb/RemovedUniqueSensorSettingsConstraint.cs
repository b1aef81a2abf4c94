/*
 * Changes the SensorSettingsId index on issuereturn_Activities from unique to non-unique, so
 * several activities can point at the same settings row, and Down puts the unique index back.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using QualaNor.Core.Database;

#nullable disable

namespace QualaNor.Core.Migrations.SqlServer.CoreDb
{
    /// <inheritdoc />
    [DbContext(typeof(CoreDbContext))]
    [Migration("20251209103448_RemovedUniqueSensorSettingsConstraint")]
    public partial class RemovedUniqueSensorSettingsConstraint : Migration
    {
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The old index is dropped first because the new one reuses its name on the same
            // table.
            migrationBuilder.DropIndex(
                name: "IX_issuereturn_Activities_SensorSettingsId",
                table: "issuereturn_Activities");

            migrationBuilder.CreateIndex(
                name: "IX_issuereturn_Activities_SensorSettingsId",
                table: "issuereturn_Activities",
                column: "SensorSettingsId");
        }

        protected override void Down(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.DropIndex(
                name: "IX_issuereturn_Activities_SensorSettingsId",
                table: "issuereturn_Activities");

            // The filter applies uniqueness only to non-null values, so many NULL rows are still
            // allowed; this step fails if duplicate non-null values were added after Up ran.
            migrationBuilder.CreateIndex(
                name: "IX_issuereturn_Activities_SensorSettingsId",
                table: "issuereturn_Activities",
                column: "SensorSettingsId",
                unique: true,
                filter: "[SensorSettingsId] IS NOT NULL");
        }
    }
}
