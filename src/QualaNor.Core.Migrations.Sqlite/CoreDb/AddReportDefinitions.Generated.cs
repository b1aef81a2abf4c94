/*
 * Creates the ReportDefinitions table and then a unique index over Title, Revision and
 * DateDeleted; the index can only be created after the table it covers. Dates are stored as TEXT,
 * flags as INTEGER 0 or 1, and identifiers as BLOB, with DomainId required and CustomerId and
 * FacilityId optional.
 */
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace QualaNor.Core.Migrations.Sqlite.CoreDb
{
    /// <inheritdoc />
    public partial class AddReportDefinitions : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The primary key is named by the two annotations on ID instead of by
            // table.PrimaryKey, which is why the constraints block is empty. DateCreated and
            // DateModified are required and fall back to the minimum timestamp text when an insert
            // leaves them out.
            migrationBuilder.CreateTable(
                name: "ReportDefinitions",
                columns: table => new
                {
                    ID = table.Column<byte[]>(type: "BLOB", nullable: false)
                        .Annotation("Sqlite:InlinePrimaryKey", true)
                        .Annotation("Sqlite:InlinePrimaryKeyName", "PK_ReportDefinitions"),
                    CustomerId = table.Column<byte[]>(type: "BLOB", nullable: true),
                    DateCreated = table.Column<string>(type: "TEXT", nullable: false, defaultValue: "0001-01-01 00:00:00+00:00"),
                    DateDeleted = table.Column<string>(type: "TEXT", nullable: true),
                    DateModified = table.Column<string>(type: "TEXT", nullable: false, defaultValue: "0001-01-01 00:00:00+00:00"),
                    DocumentNumber = table.Column<string>(type: "TEXT", nullable: true),
                    DomainId = table.Column<byte[]>(type: "BLOB", nullable: false),
                    FacilityId = table.Column<byte[]>(type: "BLOB", nullable: true),
                    IsDefault = table.Column<bool>(type: "INTEGER", nullable: false),
                    IsDeleted = table.Column<bool>(type: "INTEGER", nullable: false),
                    MasterReport = table.Column<string>(type: "TEXT", nullable: true),
                    Revision = table.Column<int>(type: "INTEGER", nullable: false),
                    State = table.Column<int>(type: "INTEGER", nullable: false),
                    Title = table.Column<string>(type: "TEXT", nullable: true),
                    Type = table.Column<int>(type: "INTEGER", nullable: false),
                    ViewPath = table.Column<string>(type: "TEXT", nullable: true),
                    Xml = table.Column<string>(type: "TEXT", nullable: true)
                },
                constraints: table =>
                {
                });

            // SQLite treats NULLs as distinct in a unique index, so a clash needs all three values
            // set and equal. For example, two rows with Title A, Revision 2 and the same
            // DateDeleted conflict, while rows whose DateDeleted is NULL do not.
            migrationBuilder.CreateIndex(
                name: "IX_ReportDefinitions_Title_Revision_DateDeleted",
                table: "ReportDefinitions",
                columns: new[] { "Title", "Revision", "DateDeleted" },
                unique: true);
        }
    }
}
