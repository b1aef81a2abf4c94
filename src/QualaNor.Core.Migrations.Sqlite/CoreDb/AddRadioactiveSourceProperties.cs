/*
 * Schema migration for the SQLite core database: Up adds three nullable columns to the Assets
 * table, and Down drops the same three, so applying and then reverting leaves the table's columns
 * as they were.
 */
using Microsoft.EntityFrameworkCore.Migrations;

namespace QualaNor.Core.Migrations.Sqlite.CoreDb;

[Microsoft.EntityFrameworkCore.Infrastructure.DbContext(typeof(global::QualaNor.Core.Database.CoreDbContext))]
[Microsoft.EntityFrameworkCore.Migrations.Migration("20230117120013_AddRadioactiveSourceProperties")]
public partial class AddRadioactiveSourceProperties : Microsoft.EntityFrameworkCore.Migrations.Migration
{
    protected override void Up(MigrationBuilder migrationBuilder)
    {
        // Nullable, so rows already in Assets receive NULL and no default value is needed.
        migrationBuilder.AddColumn<int>(
            name: "DecayEmissionType",
            table: "Assets",
            type: "INTEGER",
            nullable: true);

        migrationBuilder.AddColumn<int>(
            name: "Form",
            table: "Assets",
            type: "INTEGER",
            nullable: true);

        // A C# double is stored in SQLite's REAL type, unlike the two INTEGER columns above.
        migrationBuilder.AddColumn<double>(
            name: "WorkingLifeYears",
            table: "Assets",
            type: "REAL",
            nullable: true);
    }

    protected override void Down(MigrationBuilder migrationBuilder)
    {
        // Dropping these columns discards any values stored in them.
        migrationBuilder.DropColumn(
            name: "DecayEmissionType",
            table: "Assets");

        migrationBuilder.DropColumn(
            name: "Form",
            table: "Assets");

        migrationBuilder.DropColumn(
            name: "WorkingLifeYears",
            table: "Assets");
    }
}
