using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using QualaNor.Core.Database;

#nullable disable

namespace QualaNor.Core.Migrations.SqlServer.CoreDb
{
    [DbContext(typeof(CoreDbContext))]
    [Migration("20260430090045_AddLegalDoseAccounting")]
    public partial class AddLegalDoseAccounting : Migration
    {
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The old flags are dropped before the new column is added, and no existing values are
            // copied over, so every user's choice is lost and every row gets the default value 1.
            migrationBuilder.DropColumn(
                name: "IsEpdLegal",
                table: "Users");

            migrationBuilder.DropColumn(
                name: "IsTldLegal",
                table: "Users");

            migrationBuilder.AddColumn<int>(
                name: "LegalDoseAccounting",
                table: "Users",
                type: "int",
                defaultValue: 1);
        }

        /// <summary>
        /// Down cannot restore per-user choices: every row gets IsEpdLegal false and IsTldLegal
        /// true, whatever LegalDoseAccounting held.
        /// </summary>
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.DropColumn(
                name: "LegalDoseAccounting",
                table: "Users");

            migrationBuilder.AddColumn<bool>(
                name: "IsEpdLegal",
                table: "Users",
                type: "bit",
                defaultValue: false);

            migrationBuilder.AddColumn<bool>(
                name: "IsTldLegal",
                table: "Users",
                type: "bit",
                defaultValue: true);
        }
    }
}
