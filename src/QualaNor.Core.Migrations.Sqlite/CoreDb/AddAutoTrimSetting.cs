/*
 * Adds a non-nullable boolean IsAutoTrimEnabled column to the SensorTypes table in Up and removes
 * it in Down, so EF Core can apply or revert the change.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using QualaNor.Core.Database;

namespace QualaNor.Core.Migrations.Sqlite.CoreDb;

[DbContext(typeof(CoreDbContext))]
[Migration("20210802102535_AddAutoTrimSetting")]
public partial class AddAutoTrimSetting : Migration
{
    protected override void Up(MigrationBuilder migrationBuilder)
    {
        // The false default fills rows that already exist, which a non-nullable column needs.
        migrationBuilder.AddColumn<bool>(
            name: "IsAutoTrimEnabled",
            table: "SensorTypes",
            type: "INTEGER",
            nullable: false,
            defaultValue: false);
    }

    protected override void Down(MigrationBuilder migrationBuilder)
    {
        // Any stored flag values are lost; running Up again resets every row to false.
        migrationBuilder.DropColumn(
            name: "IsAutoTrimEnabled",
            table: "SensorTypes");
    }
}
