/*
 * Reversible EF Core schema migration for CoreDbContext: Up renames the QualificationTypes column
 * IsRequiredForAllElectronicIssue to IsRequiredForAllIssue, and Down renames it back.
 */
#nullable disable

using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using QualaNor.Core.Database;

namespace QualaNor.Core.Migrations.SqlServer.CoreDb;

/// <inheritdoc />
[DbContext(typeof(CoreDbContext))]
[Migration("20260623140434_RenameQualificationTypeIsRequiredForAllIssue")]
public partial class RenameQualificationTypeIsRequiredForAllIssue : Migration
{
    /// <inheritdoc />
    protected override void Up(MigrationBuilder migrationBuilder)
    {
        // Renaming in place keeps each row's stored value, so no data is copied or lost.
        migrationBuilder.RenameColumn(
            name: "IsRequiredForAllElectronicIssue",
            table: "QualificationTypes",
            newName: "IsRequiredForAllIssue");
    }

    /// <inheritdoc />
    protected override void Down(MigrationBuilder migrationBuilder)
    {
        // Exact inverse of Up, so rolling back restores the original column name with its values
        // intact.
        migrationBuilder.RenameColumn(
            name: "IsRequiredForAllIssue",
            table: "QualificationTypes",
            newName: "IsRequiredForAllElectronicIssue");
    }
}
