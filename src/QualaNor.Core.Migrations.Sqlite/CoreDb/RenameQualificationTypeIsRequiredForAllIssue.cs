/*
 * Renames one column of the QualificationTypes table for the SQLite CoreDbContext schema, dropping
 * "Electronic" from its name. Up applies the rename and Down undoes it, so the two must stay exact
 * mirrors.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using QualaNor.Core.Database;

#nullable disable

namespace QualaNor.Core.Migrations.Sqlite.CoreDb
{
    /// <inheritdoc />
    [DbContext(typeof(CoreDbContext))]
    [Migration("20260623140256_RenameQualificationTypeIsRequiredForAllIssue")]
    public partial class RenameQualificationTypeIsRequiredForAllIssue : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // A rename rather than a drop and add keeps the column's existing values. It needs the
            // old column name to still exist when Up runs.
            migrationBuilder.RenameColumn(
                name: "IsRequiredForAllElectronicIssue",
                table: "QualificationTypes",
                newName: "IsRequiredForAllIssue");
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // This restores the old name so a rollback leaves the schema as it was before. It
            // assumes Up has already been applied.
            migrationBuilder.RenameColumn(
                name: "IsRequiredForAllIssue",
                table: "QualificationTypes",
                newName: "IsRequiredForAllElectronicIssue");
        }
    }
}
