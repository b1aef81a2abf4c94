/*
 * Replaces the two boolean legal-dose flags on Users with a single integer LegalDoseAccounting
 * column, and carries each user's setting across in both directions. Up adds the new column, fills
 * it from the flags with SQL, then drops the flags. Down adds the flags back, fills them from the
 * column, then drops it.
 */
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
            // The default of 1 only holds until the UPDATE below rewrites every existing row.
            migrationBuilder.AddColumn<int>(
                name: "LegalDoseAccounting",
                table: "Users",
                type: "INTEGER",
                nullable: false,
                defaultValue: 1);

            // Each existing user keeps the accounting its flags chose before they are dropped:
            // EPD legal gives EpdLegal (2), else TLD legal gives TldLegal (1), else None (0).
            migrationBuilder.Sql("UPDATE Users SET LegalDoseAccounting = CASE WHEN IsEpdLegal = 1 THEN 2 WHEN IsTldLegal = 1 THEN 1 ELSE 0 END");

            // The flags may be dropped only after the UPDATE has read them. Dropping them first
            // would lose every user's setting.
            migrationBuilder.DropColumn(
                name: "IsEpdLegal",
                table: "Users");

            migrationBuilder.DropColumn(
                name: "IsTldLegal",
                table: "Users");
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.AddColumn<bool>(
                name: "IsEpdLegal",
                table: "Users",
                type: "INTEGER",
                nullable: false,
                defaultValue: false);

            // The round trip is lossy. A user with both flags set becomes 2 in Up, and Down brings
            // back only IsEpdLegal = 1 with IsTldLegal = 0.
            migrationBuilder.AddColumn<bool>(
                name: "IsTldLegal",
                table: "Users",
                type: "INTEGER",
                nullable: false,
                defaultValue: true);

            // The flags come back from the mode each user held.
            migrationBuilder.Sql("UPDATE Users SET IsEpdLegal = CASE WHEN LegalDoseAccounting = 2 THEN 1 ELSE 0 END, IsTldLegal = CASE WHEN LegalDoseAccounting = 1 THEN 1 ELSE 0 END");

            // This drop has to follow the UPDATE above, which still reads LegalDoseAccounting.
            migrationBuilder.DropColumn(
                name: "LegalDoseAccounting",
                table: "Users");
        }
    }
}
