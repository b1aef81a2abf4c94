/*
 * Entity Framework Core migration that adds a required flag column to IssueReturnPrompts and two
 * nullable file columns (binary contents and a name) to issuereturn_Activities, while Down drops
 * those same three columns.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using QualaNor.Core.Database;

#nullable disable

namespace QualaNor.Core.Migrations.SqlServer.CoreDb
{
    [DbContext(typeof(CoreDbContext))]
    [Migration("20221005094334_AddActivityRwpFile")]
    public partial class AddActivityRwpFile : Migration
    {
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The default of false fills every existing row, which a non-nullable bit column needs
            // when the table already holds data.
            migrationBuilder.AddColumn<bool>(
                name: "IsRwpFileShown",
                table: "IssueReturnPrompts",
                type: "bit",
                nullable: false,
                defaultValue: false);

            // Both new activity columns are nullable, so existing activity rows need no value and
            // keep null.
            migrationBuilder.AddColumn<byte[]>(
                name: "RwpFileContents",
                table: "issuereturn_Activities",
                type: "varbinary(max)",
                nullable: true);

            migrationBuilder.AddColumn<string>(
                name: "RwpFileName",
                table: "issuereturn_Activities",
                type: "nvarchar(max)",
                nullable: true);
        }

        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Dropping these columns discards any stored flags and file data, so rolling back
            // loses that data for good.
            migrationBuilder.DropColumn(
                name: "IsRwpFileShown",
                table: "IssueReturnPrompts");

            migrationBuilder.DropColumn(
                name: "RwpFileContents",
                table: "issuereturn_Activities");

            migrationBuilder.DropColumn(
                name: "RwpFileName",
                table: "issuereturn_Activities");
        }
    }
}
