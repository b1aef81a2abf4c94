/*
 * Adds a required integer SyncMode column to the Domains table when applied and removes it when
 * reverted.
 */
#nullable disable

using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace QualaNor.Core.Migrations.Sqlite.DomainDb
{
    /// <inheritdoc />
    public partial class AddSyncConfigSyncMode : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Because the column is non-nullable, every existing domain row gets 0, so whatever
            // mode 0 stands for becomes its starting mode.
            migrationBuilder.AddColumn<int>(
                name: "SyncMode",
                table: "Domains",
                type: "INTEGER",
                nullable: false,
                defaultValue: 0);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Reverting drops each row's stored mode, and reapplying resets all rows to 0.
            migrationBuilder.DropColumn(
                name: "SyncMode",
                table: "Domains");
        }
    }
}
