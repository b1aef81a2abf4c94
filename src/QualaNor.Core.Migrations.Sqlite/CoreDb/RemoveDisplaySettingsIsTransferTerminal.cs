/*
 * EF Core migration for the SQLite core database that drops DisplaySettings.IsTransferTerminal
 * going forward and re-adds it when rolled back.
 */
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore.Infrastructure;
using QualaNor.Core.Database;

#nullable disable

namespace QualaNor.Core.Migrations.Sqlite.CoreDb
{
    [ DbContext( typeof( CoreDbContext ) ) ]
    [ Migration( "20250214095732_RemoveDisplaySettingsIsTransferTerminal" ) ]
    public partial class RemoveDisplaySettingsIsTransferTerminal
        : Migration
    {
        protected override void Up( MigrationBuilder migrationBuilder )
        {
            // Dropping the column discards every stored value in it.
            migrationBuilder.DropColumn(
                name: "IsTransferTerminal",
                table: "DisplaySettings" );
        }

        protected override void Down( MigrationBuilder migrationBuilder )
        {
            // The column comes back as a non-null INTEGER (SQLite's storage for bool) defaulting
            // to false, so existing rows read false rather than their pre-Up values.
            migrationBuilder.AddColumn<bool>(
                name: "IsTransferTerminal",
                table: "DisplaySettings",
                type: "INTEGER",
                nullable: false,
                defaultValue: false );
        }
    }
}
