/*
 * Adds a required boolean IsClientOffline column to the Domains table when the migration is
 * applied, and removes it when the migration is rolled back.
 */
#nullable disable

using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace QualaNor.Core.Migrations.Sqlite.DomainDb
{
    /// <inheritdoc />
    public partial class AddDomainSyncOfflineBool : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The column is non-nullable, so it needs a default for rows already in Domains; they
            // start as false, which SQLite stores as 0 in the INTEGER column.
            migrationBuilder.AddColumn<bool>(
                name: "IsClientOffline",
                table: "Domains",
                type: "INTEGER",
                nullable: false,
                defaultValue: false);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.DropColumn(
                name: "IsClientOffline",
                table: "Domains");
        }
    }
}
