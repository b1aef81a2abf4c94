/*
 * Updates the ReportDefinitions table so that each report is keyed by a ReportId column instead of
 * its Title, and adds GroupName and MasterReportId columns. Up changes the schema first and then
 * runs SQL UPDATE statements that match existing rows by their old Title, giving them fixed ids,
 * new titles, groups and a master report. Down reverses the schema changes only: the column data
 * and title renames written by Up are not restored.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using QualaNor.Core.Database;
using System;

#nullable disable

namespace QualaNor.Core.Migrations.SqlServer.CoreDb
{
    /// <inheritdoc />
    [DbContext(typeof(CoreDbContext))]
    [Migration("20220909153442_UpdateReportDefinition")]
    public partial class UpdateReportDefinition : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The old unique index has Title as a key column, so it must be dropped before Title
            // is widened, because SQL Server cannot use an nvarchar(max) column as an index key.
            migrationBuilder.DropIndex(
                name: "IX_ReportDefinitions_Title_Revision_DateDeleted",
                table: "ReportDefinitions");

            // Dropped without copying its values; the links to master reports are rebuilt through
            // MasterReportId by the statements at the end of Up.
            migrationBuilder.DropColumn(
                name: "MasterReport",
                table: "ReportDefinitions");

            migrationBuilder.AddColumn<string>(
                name: "GroupName",
                table: "ReportDefinitions",
                type: "nvarchar(max)",
                nullable: true);

            migrationBuilder.AlterColumn<string>(
                name: "Title",
                table: "ReportDefinitions",
                type: "nvarchar(max)",
                nullable: true,
                oldClrType: typeof(string),
                oldType: "nvarchar(450)",
                oldNullable: true);

            migrationBuilder.AddColumn<Guid>(
                name: "MasterReportId",
                table: "ReportDefinitions",
                type: "uniqueidentifier",
                nullable: true);

            // The column is non-nullable, so existing rows receive the default value until the
            // UPDATE statements below set their ReportId.
            migrationBuilder.AddColumn<Guid>(
                name: "ReportId",
                table: "ReportDefinitions",
                type: "uniqueidentifier",
                nullable: false,
                defaultValue: new Guid("00000000-0000-0000-0000-000000000000"));

            // This index replaces the Title-based one: it is unique on ReportId, Revision and
            // DateDeleted, and applies only to rows where DateDeleted is set.
            migrationBuilder.CreateIndex(
                name: "IX_ReportDefinitions_ReportId_Revision_DateDeleted",
                table: "ReportDefinitions",
                columns: new[] { "ReportId", "Revision", "DateDeleted" },
                unique: true,
                filter: "[DateDeleted] IS NOT NULL");


            // Each statement matches on an exact old Title, so a row with any other title keeps
            // the default ReportId. The two master reports get their ids first, and later rows
            // reuse those ids as MasterReportId.
            migrationBuilder.Sql("UPDATE ReportDefinitions SET ReportId = 'ed59989d-c397-4e5f-86a7-3f1b71f23599' WHERE Title = 'Master Report'");
            migrationBuilder.Sql("UPDATE ReportDefinitions SET ReportId = '1d842c8a-36cb-4df7-a6e0-421ac3398b3b' WHERE Title = 'Master Report (Landscape)'");
            
            // The old Title is matched in the WHERE clause while the new Title is set in the same
            // statement. Detail reports point to the id given to 'Master Report (Landscape)', and
            // summary reports point to the id given to 'Master Report'.
            migrationBuilder.Sql("UPDATE ReportDefinitions SET ReportId = 'bb6bdf1a-8ac7-4b31-a23c-3269b9e612f4', Title = 'Dose by Person Detail', GroupName = 'Detail', MasterReportId = '1d842c8a-36cb-4df7-a6e0-421ac3398b3b' WHERE Title = 'Person Detail'");
            migrationBuilder.Sql("UPDATE ReportDefinitions SET ReportId = '93e79b61-8063-4ee2-9626-eb85fc50ffd6', Title = 'Dose by Person Summary', GroupName = 'Summary', MasterReportId = 'ed59989d-c397-4e5f-86a7-3f1b71f23599' WHERE Title = 'Person Summary'");

            migrationBuilder.Sql("UPDATE ReportDefinitions SET ReportId = '4C0313CD-0FC0-4A64-8196-EB678C707A9C', Title = 'Dose by Month Detail', GroupName = 'Detail', MasterReportId = '1d842c8a-36cb-4df7-a6e0-421ac3398b3b' WHERE Title = 'Month Detail'");
            migrationBuilder.Sql("UPDATE ReportDefinitions SET ReportId = 'B55F1226-813C-429A-A975-E6F92B667F96', Title = 'Dose by Month Summary', GroupName = 'Summary', MasterReportId = 'ed59989d-c397-4e5f-86a7-3f1b71f23599' WHERE Title = 'Month Summary'");

            migrationBuilder.Sql("UPDATE ReportDefinitions SET ReportId = '50E6A8CB-D0A4-4472-B380-8B5740F2E10D', Title = 'Dose by Task Summary', GroupName = 'Summary', MasterReportId = 'ed59989d-c397-4e5f-86a7-3f1b71f23599' WHERE Title = 'Task Summary'");
            migrationBuilder.Sql("UPDATE ReportDefinitions SET ReportId = 'E0D460AB-57F9-493D-8CB3-8B6D728D2797', Title = 'Dose by Task Detail', GroupName = 'Detail', MasterReportId = '1d842c8a-36cb-4df7-a6e0-421ac3398b3b' WHERE Title = 'Task Detail'");

            // Only the ReportId and the master are set here, so this row keeps its Title and has
            // no GroupName.
            migrationBuilder.Sql("UPDATE ReportDefinitions SET ReportId = '3AFE8D01-2459-4CBA-B00F-DD38CB316776', MasterReportId = '1d842c8a-36cb-4df7-a6e0-421ac3398b3b' WHERE Title = 'Annual Dose Summary'");

        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // The ReportId index is dropped before its column, since SQL Server will not drop a
            // column that an index still uses.
            migrationBuilder.DropIndex(
                name: "IX_ReportDefinitions_ReportId_Revision_DateDeleted",
                table: "ReportDefinitions");

            migrationBuilder.DropColumn(
                name: "MasterReportId",
                table: "ReportDefinitions");

            migrationBuilder.DropColumn(
                name: "ReportId",
                table: "ReportDefinitions");

            migrationBuilder.DropColumn(
                name: "GroupName",
                table: "ReportDefinitions");

            // The column is added back empty, because the values removed by Up are not rebuilt.
            migrationBuilder.AddColumn<string>(
                name: "MasterReport",
                table: "ReportDefinitions",
                type: "nvarchar(max)",
                nullable: true);

            // Narrowing the column fails if any stored Title is longer than 450 characters.
            migrationBuilder.AlterColumn<string>(
                name: "Title",
                table: "ReportDefinitions",
                type: "nvarchar(450)",
                nullable: true,
                oldClrType: typeof(string),
                oldType: "nvarchar(max)",
                oldNullable: true);

            // The index is created after Title is narrowed, because Title becomes an index key
            // column again.
            migrationBuilder.CreateIndex(
                name: "IX_ReportDefinitions_Title_Revision_DateDeleted",
                table: "ReportDefinitions",
                columns: new[] { "Title", "Revision", "DateDeleted" },
                unique: true,
                filter: "[Title] IS NOT NULL AND [DateDeleted] IS NOT NULL");
        }
    }
}
