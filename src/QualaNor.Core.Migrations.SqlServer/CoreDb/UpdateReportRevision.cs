/*
 * Moves the revision data in ReportDefinitions into Revision_GroupId, Revision_Version and a new
 * Revision_ID column, then backfills Revision_ID on existing rows. The steps run in order: the old
 * index is dropped, columns are loosened and renamed, and a new index is built on the renamed
 * columns.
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
    [Migration("20220913185130_UpdateReportRevision")]
    public partial class UpdateReportRevision : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The old index covers ReportId and Revision, so it goes first; SQL Server blocks
            // altering a column an index uses.
            migrationBuilder.DropIndex(
                name: "IX_ReportDefinitions_ReportId_Revision_DateDeleted",
                table: "ReportDefinitions");

            // Made nullable before the rename, and existing values stay in place.
            migrationBuilder.AlterColumn<Guid>(
                name: "ReportId",
                table: "ReportDefinitions",
                type: "uniqueidentifier",
                nullable: true,
                oldType: "uniqueidentifier");

            migrationBuilder.RenameColumn(
                name: "ReportId",
                table: "ReportDefinitions",
                newName: "Revision_GroupId");

            migrationBuilder.AlterColumn<int>(
                name: "Revision",
                table: "ReportDefinitions",
                type: "int",
                nullable: true,
                oldType: "int");

            migrationBuilder.RenameColumn(
                name: "Revision",
                table: "ReportDefinitions",
                newName: "Revision_Version");

            // Nullable with no default, so existing rows take NULL until the UPDATE below fills
            // them.
            migrationBuilder.AddColumn<Guid>(
                name: "Revision_ID",
                table: "ReportDefinitions",
                type: "uniqueidentifier",
                nullable: true);

            // Non-unique, and unlike the dropped index it leaves out DateDeleted.
            migrationBuilder.CreateIndex(
                name: "IX_ReportDefinitions_Revision_GroupId_Revision_Version",
                table: "ReportDefinitions",
                columns: new[] { "Revision_GroupId", "Revision_Version" });

            // Assign random guids to existing revisions
            migrationBuilder.Sql("UPDATE ReportDefinitions SET Revision_ID = newid()");
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {

        }
    }
}
