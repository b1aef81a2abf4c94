/*
 * Adds an optional text column, SyncHostCertificateThumbprint, to the Domains table on upgrade and
 * drops it on downgrade.
 */
#nullable disable

using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace QualaNor.Core.Migrations.Sqlite.DomainDb
{
    /// <inheritdoc />
    public partial class AddSyncConfigSyncHostCertificateThumbprint : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The column is nullable with no default, so existing Domains rows get NULL and need
            // no backfill; any code that reads it must handle a missing thumbprint.
            migrationBuilder.AddColumn<string>(
                name: "SyncHostCertificateThumbprint",
                table: "Domains",
                type: "TEXT",
                nullable: true);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Dropping the column discards every stored thumbprint, so rolling back and then
            // reapplying leaves all rows NULL.
            migrationBuilder.DropColumn(
                name: "SyncHostCertificateThumbprint",
                table: "Domains");
        }
    }
}
