using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace QualaNor.Core.Migrations.Sqlite.CoreDb
{
    /// <inheritdoc />
    [DbContext(typeof(global::QualaNor.Core.Database.CoreDbContext))]
    [Migration("20260430085950_AddLegalDoseAccounting")]
    public partial class AddLegalDoseAccounting : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Both flags are dropped before the replacement column exists, so their values are
            // gone once Up runs.
            migrationBuilder.DropColumn(
                name: "IsEpdLegal",
                table: "Users");

            migrationBuilder.DropColumn(
                name: "IsTldLegal",
                table: "Users");

            // No values are carried over from the dropped flags, so every existing user gets
            // accounting mode 1, whatever the flags held before.
            migrationBuilder.AddColumn<int>(
                name: "LegalDoseAccounting",
                table: "Users",
                type: "INTEGER",
                nullable: false,
                defaultValue: 1);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.DropColumn(
                name: "LegalDoseAccounting",
                table: "Users");

            // Flags come back with fixed defaults, IsEpdLegal false and IsTldLegal true, for every
            // user; the mode each user held is not read back into them.
            migrationBuilder.AddColumn<bool>(
                name: "IsEpdLegal",
                table: "Users",
                type: "INTEGER",
                nullable: false,
                defaultValue: false);

            migrationBuilder.AddColumn<bool>(
                name: "IsTldLegal",
                table: "Users",
                type: "INTEGER",
                nullable: false,
                defaultValue: true);
        }
    }
}
