/*
 * Rolls back this migration by removing the PassiveDosimetryRecords table.
 */
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace QualaNor.Core.Migrations.Sqlite.CoreDb
{
    /// <inheritdoc />
    public partial class AddPassiveDosimetryRecord : Migration
    {
        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Dropping the table also discards every row stored in it, so a rollback loses that
            // data.
            migrationBuilder.DropTable(
                name: "PassiveDosimetryRecords");
        }
    }
}
