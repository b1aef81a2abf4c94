/*
 * EF Core migration for the SQLite core database: Up adds a non-null boolean IsTaskTransfer column
 * to issuereturn_Records, and Down removes it.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using QualaNor.Core.Database;

#nullable disable

namespace QualaNor.Core.Migrations.Sqlite.CoreDb
{
    /// <inheritdoc />
    [DbContext(typeof(CoreDbContext))]
    [Migration("20260425111540_AddIssueReturnRecordIsTaskTransfer")]
    public partial class AddIssueReturnRecordIsTaskTransfer : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // SQLite stores booleans as INTEGER, and the false default fills rows already in the
            // table so the NOT NULL rule holds.
            migrationBuilder.AddColumn<bool>(
                name: "IsTaskTransfer",
                table: "issuereturn_Records",
                type: "INTEGER",
                nullable: false,
                defaultValue: false);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Dropping the column loses every stored flag, and running Up again sets each row back
            // to false.
            migrationBuilder.DropColumn(
                name: "IsTaskTransfer",
                table: "issuereturn_Records");
        }
    }
}
