/*
 * Schema migration for CoreDbContext that drops the IsTransferTerminal column from DisplaySettings
 * when applied and adds it back when rolled back.
 */
#nullable disable

using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using QualaNor.Core.Database;

namespace QualaNor.Core.Migrations.SqlServer.CoreDb;

/// <inheritdoc />
[DbContext(typeof(CoreDbContext))]
[Migration("20250214095911_RemoveDisplaySettingsIsTransferTerminal")]
public partial class RemoveDisplaySettingsIsTransferTerminal : Migration
{
    /// <inheritdoc />
    protected override void Up(MigrationBuilder migrationBuilder)
    {
        // Dropping the column deletes every value stored in it, so Down cannot bring those values
        // back.
        migrationBuilder.DropColumn(
            name: "IsTransferTerminal",
            table: "DisplaySettings");
    }

    /// <inheritdoc />
    protected override void Down(MigrationBuilder migrationBuilder)
    {
        // The column comes back as a non-nullable bit with default false, so existing rows get
        // false instead of their earlier values.
        migrationBuilder.AddColumn<bool>(
            name: "IsTransferTerminal",
            table: "DisplaySettings",
            type: "bit",
            nullable: false,
            defaultValue: false);
    }
}
