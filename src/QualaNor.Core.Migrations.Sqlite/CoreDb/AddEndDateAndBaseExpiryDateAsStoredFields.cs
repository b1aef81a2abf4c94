/*
 * Adds two stored date columns to the SQLite schema and backfills them with raw SQL: an end date
 * on working-life extensions and a base expiry date on radioactive-source assets. Down removes
 * both columns.
 */
#nullable disable

using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using QualaNor.Core.Database;

#pragma warning disable CA1814 // Prefer jagged arrays over multidimensional

namespace QualaNor.Core.Migrations.Sqlite.CoreDb;

/// <inheritdoc />
[DbContext(typeof(CoreDbContext))]
[Migration("20251028123140_AddEndDateAndBaseExpiryDateAsStoredFields")]
public partial class AddEndDateAndBaseExpiryDateAsStoredFields : Migration
{
    /// <inheritdoc />
    protected override void Up(MigrationBuilder migrationBuilder)
    {
        // The non-null column needs a default to fill existing rows. The SQL step below overwrites
        // it for units 0, 1 and 2.
        migrationBuilder.AddColumn<string>(
            name: "EndDate",
            table: "RadioactiveSourceWorkingLifeExtensions",
            type: "TEXT",
            nullable: false,
            defaultValue: "0001-01-01 00:00:00+00:00");

        // Rows whose Discriminator is not RadioactiveSource keep this default, because the
        // backfill below filters on that value.
        migrationBuilder.AddColumn<string>(
            name: "BaseExpiryDate",
            table: "Assets",
            type: "TEXT",
            nullable: true,
            defaultValue: "0001-01-01 00:00:00+00:00");

        // Expiry uses 365.25 days per year. For example, WorkingLifeYears 10 adds 3652.5 days to
        // ManufactureDate.
        migrationBuilder.Sql(@"
-- Update the EndDate in RadioactiveSourceWorkingLifeExtension Table
UPDATE RadioactiveSourceWorkingLifeExtensions
SET EndDate = CASE Duration_Unit
    WHEN 0 THEN datetime(StartDate, '+' || Duration_Quantity || ' days')
    WHEN 1 THEN datetime(StartDate, '+' || Duration_Quantity || ' months')
    WHEN 2 THEN datetime(StartDate, '+' || Duration_Quantity || ' years')
	ELSE NULL
END;

-- Update the BaseExpiryDate in Assets Table
UPDATE Assets
SET BaseExpiryDate = datetime(ManufactureDate, '+' || (WorkingLifeYears * 365.25) || ' days')
WHERE Discriminator = 'RadioactiveSource';
");
    }

    /// <inheritdoc />
    protected override void Down(MigrationBuilder migrationBuilder)
    {
        // Dropping the column discards the backfilled values.
        migrationBuilder.DropColumn(
            name: "EndDate",
            table: "RadioactiveSourceWorkingLifeExtensions");

        // Drops the column added second in Up.
        migrationBuilder.DropColumn(
            name: "BaseExpiryDate",
            table: "Assets");
    }
}
