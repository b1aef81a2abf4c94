/*
 * Rolls back the migration by removing the radioactive source working life extension table when
 * Entity Framework Core migrates the SQL Server database below this point.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore.Storage.ValueConversion;
using QualaNor.Core.Database;
using QualaNor.SensorTypes.RadioactiveSource;

#nullable disable

namespace QualaNor.Core.Migrations.SqlServer.CoreDb {
    /// <inheritdoc />
    public partial class AddRadioactiveSourceWorkingLifeExtension : Migration {
        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder) {
            // Dropping the table also discards every row stored in it, so a rollback loses that
            // data.
            migrationBuilder.DropTable(
                            name: "RadioactiveSourceWorkingLifeExtensions");
        }
    }
}
