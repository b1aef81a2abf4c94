/*
 * EF Core migration for SQL Server that changes the SensorTypes table: Up drops the
 * ConfigurationConfiguration column and adds a nullable int Configuration_Ordinal column, and Down
 * reverses both steps in the opposite order.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using QualaNor.Core.Database;
using QualaNor.SensorTypes;

#nullable disable

namespace QualaNor.Core.Migrations.SqlServer.CoreDb
{
    [DbContext(typeof(CoreDbContext))]
    [Migration("20260925101056_CustomSensorTypes")]
    public partial class CustomSensorTypes : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Values in this column are discarded, not copied into Configuration_Ordinal.
            migrationBuilder.DropColumn(
                name: "ConfigurationConfiguration",
                table: "SensorTypes");

            // Nullable, so existing rows get NULL without needing a default value.
            migrationBuilder.AddColumn<int>(
                name: "Configuration_Ordinal",
                table: "SensorTypes",
                type: "int",
                nullable: true);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Any stored ordinals are lost when rolling back.
            migrationBuilder.DropColumn(
                name: "Configuration_Ordinal",
                table: "SensorTypes");

            migrationBuilder.AddColumn<string>(
                name: "ConfigurationConfiguration",
                table: "SensorTypes",
                type: "nvarchar(max)",
                nullable: true);
        }
    }
}
