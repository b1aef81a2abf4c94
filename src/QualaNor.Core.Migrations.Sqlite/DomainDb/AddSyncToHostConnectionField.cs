/*
 * Adds three nullable columns to Domains: an integer ClientToHostConnectionState and two text
 * columns, HostDateConnected and HostDateDisconnected. Down drops the same three columns. None of
 * them has a default, so existing rows start with all three set to NULL.
 */
#nullable disable

using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace QualaNor.Core.Migrations.Sqlite.DomainDb
{
    /// <inheritdoc />
    public partial class AddSyncToHostConnectionField : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The column allows NULL, so an existing row reads NULL rather than 0, which keeps
            // "never set" separate from any stored state value.
            migrationBuilder.AddColumn<int>(
                name: "ClientToHostConnectionState",
                table: "Domains",
                type: "INTEGER",
                nullable: true);

            // This is declared as a string and stored as TEXT rather than a date type, so the
            // writing code decides the format of the value.
            migrationBuilder.AddColumn<string>(
                name: "HostDateConnected",
                table: "Domains",
                type: "TEXT",
                nullable: true);

            // This column is set up like HostDateConnected: it is TEXT, nullable and has no
            // default, so existing rows hold NULL until a value is written.
            migrationBuilder.AddColumn<string>(
                name: "HostDateDisconnected",
                table: "Domains",
                type: "TEXT",
                nullable: true);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // The columns are dropped in the same order Up added them. Each drop discards that
            // column's data, so reapplying the migration leaves all three NULL again.
            migrationBuilder.DropColumn(
                name: "ClientToHostConnectionState",
                table: "Domains");

            migrationBuilder.DropColumn(
                name: "HostDateConnected",
                table: "Domains");

            migrationBuilder.DropColumn(
                name: "HostDateDisconnected",
                table: "Domains");
        }
    }
}
