/*
 * Adds a non-unique index on the DateSyncModified column of four tables: QualificationTypes,
 * CapabilityRole, Capabilities and ActivityQualificationType. Down drops the same four indexes by
 * name, which returns the schema to its earlier state without touching any data.
 */
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace QualaNor.Core.Migrations.Sqlite.CoreDb
{
    /// <inheritdoc />
    public partial class UpdateCapabilityTypeMaxLength : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // No unique flag is passed, so many rows may share one DateSyncModified value; the
            // index lets queries filter or sort on that column without a full table scan.
            migrationBuilder.CreateIndex(
                name: "IX_QualificationTypes_DateSyncModified",
                table: "QualificationTypes",
                column: "DateSyncModified");

            migrationBuilder.CreateIndex(
                name: "IX_CapabilityRole_DateSyncModified",
                table: "CapabilityRole",
                column: "DateSyncModified");

            migrationBuilder.CreateIndex(
                name: "IX_Capabilities_DateSyncModified",
                table: "Capabilities",
                column: "DateSyncModified");

            migrationBuilder.CreateIndex(
                name: "IX_ActivityQualificationType_DateSyncModified",
                table: "ActivityQualificationType",
                column: "DateSyncModified");
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Each name must match the one Up gave, so that each call removes the index Up
            // created.
            migrationBuilder.DropIndex(
                name: "IX_QualificationTypes_DateSyncModified",
                table: "QualificationTypes");

            migrationBuilder.DropIndex(
                name: "IX_CapabilityRole_DateSyncModified",
                table: "CapabilityRole");

            migrationBuilder.DropIndex(
                name: "IX_Capabilities_DateSyncModified",
                table: "Capabilities");

            migrationBuilder.DropIndex(
                name: "IX_ActivityQualificationType_DateSyncModified",
                table: "ActivityQualificationType");
        }
    }
}
