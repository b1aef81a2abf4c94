/*
 * Adds a nullable IsSealed bit column to AssetTypes, then sets it to true for the sealed-source
 * type's ID and false for every other RadioactiveSourceType row; Down drops the column.
 */
using System.Linq;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using QualaNor.Core.Database;
using QualaNor.SensorTypes.RadioactiveSource;

#nullable disable

namespace QualaNor.Core.Migrations.SqlServer.CoreDb
{
    [DbContext(typeof(CoreDbContext))]
    [Migration("20230302141236_AddIsSealed")]
    public partial class AddIsSealed : Migration
    {
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.AddColumn<bool>(
                name: "IsSealed",
                table: "AssetTypes",
                type: "bit",
                nullable: true);
            // Single throws unless the registration yields exactly one asset type, so the
            // migration stops instead of flagging none or several.
            var sealedSourceType = new SealedSourceTypeRegistration().AssetTypes.Single();
            migrationBuilder.Sql($"UPDATE AssetTypes Set IsSealed = 1 WHERE Discriminator = 'RadioactiveSourceType' AND ID = '{sealedSourceType.ID}'");
            // Rows with other discriminators match neither update and stay NULL.
            migrationBuilder.Sql($"UPDATE AssetTypes Set IsSealed = 0 WHERE Discriminator = 'RadioactiveSourceType' AND ID <> '{sealedSourceType.ID}'");
        }

        protected override void Down(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.DropColumn(
                name: "IsSealed",
                table: "AssetTypes");
        }
    }
}
