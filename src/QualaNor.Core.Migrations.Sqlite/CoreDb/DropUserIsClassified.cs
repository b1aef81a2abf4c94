/*
 * Removes the IsClassified column from the Users table when the migration is applied, and adds it
 * back when the migration is reverted.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace QualaNor.Core.Migrations.Sqlite.CoreDb;

/// <inheritdoc />
[DbContext(typeof(Database.CoreDbContext))]
[Migration("20260518110231_DropUserIsClassified")]
public partial class DropUserIsClassified : Migration
{
    /// <inheritdoc />
    protected override void Up(MigrationBuilder migrationBuilder)
    {
        // Dropping the column deletes its stored values, which Down cannot restore.
        migrationBuilder.DropColumn(
            name: "IsClassified",
            table: "Users");
    }

    /// <inheritdoc />
    protected override void Down(MigrationBuilder migrationBuilder)
    {
        // The false default fills existing rows so the NOT NULL column can be added.
        migrationBuilder.AddColumn<bool>(
            name: "IsClassified",
            table: "Users",
            type: "INTEGER",
            nullable: false,
            defaultValue: false);
    }
}
