using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using QualaNor.Core.Database;

#nullable disable

namespace QualaNor.Core.Migrations.SqlServer.CoreDb
{
    [DbContext(typeof(CoreDbContext))]
    [Migration("20250214112530_AddAssetTelemetrySessionInitialMeasurementJson")]
    public partial class AddAssetTelemetrySessionInitialMeasurementJson : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.AddColumn<string>(
                name: "InitialMeasurementJson",
                table: "AssetTelemetrySessionRelationships",
                type: "nvarchar(max)",
                nullable: true);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.DropColumn(
                name: "InitialMeasurementJson",
                table: "AssetTelemetrySessionRelationships");
        }
    }
}
