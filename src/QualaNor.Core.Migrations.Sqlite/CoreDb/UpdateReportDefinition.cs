/*
 * Reshapes the SQLite ReportDefinitions table so that rows are keyed by a binary ReportId instead
 * of by Title, and so that a report points at its master through MasterReportId instead of a
 * MasterReport text column. Up first swaps the old unique index and columns for the new ones. It
 * then runs raw UPDATE statements that match existing rows by their current Title and write fixed
 * GUIDs, each turned into bytes by Guid.ToByteArray and into hex by HexConverter inside a SQLite
 * X'...' blob literal. Each ReportId and every MasterReportId that refers to it go through the
 * same conversion, so the links hold only while both sides produce identical bytes. Down reverses
 * the schema changes but not the data the updates wrote.
 */
using System;
using Sylenix.CS.Universal.Converters;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using QualaNor.Core.Database;

#nullable disable

namespace QualaNor.Core.Migrations.Sqlite.CoreDb
{
    /// <inheritdoc />
    [DbContext(typeof(CoreDbContext))]
    [Migration("20220907083715_UpdateReportDefinition")]
    public partial class UpdateReportDefinition : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The old unique index includes Title, which several of the UPDATE statements below
            // rename, so it is dropped before the table changes.
            migrationBuilder.DropIndex(
                name: "IX_ReportDefinitions_Title_Revision_DateDeleted",
                table: "ReportDefinitions");

            // Any text stored in MasterReport is discarded here, and the master link is rebuilt
            // only for rows whose Title one of the UPDATE statements matches.
            migrationBuilder.DropColumn(
                name: "MasterReport",
                table: "ReportDefinitions");

            // The updates below set this to Detail or Summary, and other rows, including Annual
            // Dose Summary, leave it null.
            migrationBuilder.AddColumn<string>(
                name: "GroupName",
                table: "ReportDefinitions",
                type: "TEXT",
                nullable: true);

            // Nullable, because rows without a master keep it empty, including the two master
            // report rows, which no statement gives a MasterReportId.
            migrationBuilder.AddColumn<byte[]>(
                name: "MasterReportId",
                table: "ReportDefinitions",
                type: "BLOB",
                nullable: true);

            // Required, so existing rows first receive a zero-length blob and keep it unless an
            // UPDATE below matches their Title.
            migrationBuilder.AddColumn<byte[]>(
                name: "ReportId",
                table: "ReportDefinitions",
                type: "BLOB",
                nullable: false,
                defaultValue: new byte[0]);

            // Unique over ReportId, Revision and DateDeleted, so revisions of one report can share
            // a ReportId. The statements that follow set ReportId for nine titles. Detail reports
            // and Annual Dose Summary get the ReportId of Master Report (Landscape) as their
            // MasterReportId, and Summary reports get that of Master Report. Each renamed row is
            // matched by its old title within the same statement that renames it.
            migrationBuilder.CreateIndex(
                name: "IX_ReportDefinitions_ReportId_Revision_DateDeleted",
                table: "ReportDefinitions",
                columns: new[] { "ReportId", "Revision", "DateDeleted" },
                unique: true);

            // Master Report
            migrationBuilder.Sql($"UPDATE ReportDefinitions SET ReportId = X'{HexConverter.ToString(new Guid("ed59989d-c397-4e5f-86a7-3f1b71f23599").ToByteArray())}' WHERE Title = \"Master Report\"");

            // Master Report(Landscape)
            migrationBuilder.Sql($"UPDATE ReportDefinitions SET ReportId = X'{HexConverter.ToString(new Guid("1d842c8a-36cb-4df7-a6e0-421ac3398b3b").ToByteArray())}' WHERE Title = \"Master Report (Landscape)\"");

            // Person Detail
            migrationBuilder.Sql($"UPDATE ReportDefinitions SET ReportId = X'{HexConverter.ToString(new Guid("bb6bdf1a-8ac7-4b31-a23c-3269b9e612f4").ToByteArray())}', " +
                $"Title = \"Dose by Person Detail\", GroupName = \"Detail\", MasterReportId = X'{HexConverter.ToString(new Guid("1d842c8a-36cb-4df7-a6e0-421ac3398b3b").ToByteArray())}' " +
                $"WHERE Title = \"Person Detail\"");

            // Person Summary
            migrationBuilder.Sql($"UPDATE ReportDefinitions SET ReportId = X'{HexConverter.ToString(new Guid("93e79b61-8063-4ee2-9626-eb85fc50ffd6").ToByteArray())}', " +
                $"Title = \"Dose by Person Summary\", GroupName = \"Summary\", MasterReportId = X'{HexConverter.ToString(new Guid("ed59989d-c397-4e5f-86a7-3f1b71f23599").ToByteArray())}' " +
                $"WHERE Title = \"Person Summary\"");

            // Month Detail
            migrationBuilder.Sql($"UPDATE ReportDefinitions SET ReportId = X'{HexConverter.ToString(new Guid("4C0313CD-0FC0-4A64-8196-EB678C707A9C").ToByteArray())}', " +
                $"Title = \"Dose by Month Detail\", GroupName = \"Detail\", MasterReportId = X'{HexConverter.ToString(new Guid("1d842c8a-36cb-4df7-a6e0-421ac3398b3b").ToByteArray())}' " +
                $"WHERE Title = \"Month Detail\"");

            // Month Summary
            migrationBuilder.Sql($"UPDATE ReportDefinitions SET ReportId = X'{HexConverter.ToString(new Guid("B55F1226-813C-429A-A975-E6F92B667F96").ToByteArray())}', " +
                $"Title = \"Dose by Month Summary\", GroupName = \"Summary\", MasterReportId = X'{HexConverter.ToString(new Guid("ed59989d-c397-4e5f-86a7-3f1b71f23599").ToByteArray())}' " +
                $"WHERE Title = \"Month Summary\"");

            // Task Summary
            migrationBuilder.Sql($"UPDATE ReportDefinitions SET ReportId = X'{HexConverter.ToString(new Guid("50E6A8CB-D0A4-4472-B380-8B5740F2E10D").ToByteArray())}', " +
                $"Title = \"Dose by Task Summary\", GroupName = \"Summary\", MasterReportId = X'{HexConverter.ToString(new Guid("ed59989d-c397-4e5f-86a7-3f1b71f23599").ToByteArray())}' " +
                $"WHERE Title = \"Task Summary\"");

            // Task Detail
            migrationBuilder.Sql($"UPDATE ReportDefinitions SET ReportId = X'{HexConverter.ToString(new Guid("E0D460AB-57F9-493D-8CB3-8B6D728D2797").ToByteArray())}', " +
                $"Title = \"Dose by Task Detail\", GroupName = \"Detail\", MasterReportId = X'{HexConverter.ToString(new Guid("1d842c8a-36cb-4df7-a6e0-421ac3398b3b").ToByteArray())}' " +
                $"WHERE Title = \"Task Detail\"");

            // Annual Dose Summary
            migrationBuilder.Sql($"UPDATE ReportDefinitions SET ReportId = X'{HexConverter.ToString(new Guid("3AFE8D01-2459-4CBA-B00F-DD38CB316776").ToByteArray())}', " +
                $"MasterReportId = X'{HexConverter.ToString(new Guid("1d842c8a-36cb-4df7-a6e0-421ac3398b3b").ToByteArray())}' " +
                $"WHERE Title = \"Annual Dose Summary\"");
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // The index is dropped before ReportId, one of its columns, is removed.
            migrationBuilder.DropIndex(
                name: "IX_ReportDefinitions_ReportId_Revision_DateDeleted",
                table: "ReportDefinitions");

            // The ReportId and MasterReportId values written by Up are lost with these columns.
            migrationBuilder.DropColumn(
                name: "MasterReportId",
                table: "ReportDefinitions");

            migrationBuilder.DropColumn(
                name: "ReportId",
                table: "ReportDefinitions");

            migrationBuilder.DropColumn(
                name: "GroupName",
                table: "ReportDefinitions");

            // Recreated empty, because the earlier MasterReport text is not restored.
            migrationBuilder.AddColumn<string>(
                name: "MasterReport",
                table: "ReportDefinitions",
                type: "TEXT",
                nullable: true);

            // Titles renamed by Up stay renamed, so this unique index is built over the new names.
            migrationBuilder.CreateIndex(
                name: "IX_ReportDefinitions_Title_Revision_DateDeleted",
                table: "ReportDefinitions",
                columns: new[] { "Title", "Revision", "DateDeleted" },
                unique: true);
        }
    }
}
