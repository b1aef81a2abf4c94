/*
 * Adds a required boolean IsHostFailure column to the SyncFailures table of the SQLite core
 * database, and Down removes it again, so the two methods mirror each other.
 */
using QualaNor.SensorTypes;
using QualaNor.SensorTypes.RadioactiveSource;
using System.ComponentModel.DataAnnotations;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Migrations;
using QualaNor.Core.Database;
using System.Text.Json.Serialization;
using System.Text.Json;
using System.Text.Json.Serialization.Metadata;
using Microsoft.EntityFrameworkCore.Infrastructure;

#nullable disable

namespace QualaNor.Core.Migrations.Sqlite.CoreDb
{
    [DbContext(typeof(CoreDbContext))]
    [Migration("20221014122919_AddSyncFailureLocationFlag")]

    public partial class AddSyncFailureLocationFlag : Migration
    {
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // SQLite has no boolean type, so the flag is stored as INTEGER; the false default
            // fills rows already present so they meet the NOT NULL rule.
            migrationBuilder.AddColumn<bool>(
           name: "IsHostFailure",
           table: "SyncFailures",
           type: "INTEGER",
           nullable: false,
           defaultValue: false);
        }

        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Dropping discards every stored flag, so re-applying Up afterwards resets all rows to
            // false.
            migrationBuilder.DropColumn(
                name: "IsHostFailure",
                table: "SyncFailures");
        }
    }
}
