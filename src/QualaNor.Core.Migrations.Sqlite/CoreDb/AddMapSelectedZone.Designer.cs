#nullable disable
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using QualaNor.Core.Database;
using QualaNor.Core.Migrations.Sqlite.CoreDb;
using QualaNor.SensorTypes;
using QualaNor.SensorTypes.RadioactiveSource;

#nullable enable

// Unused usings are necessary to ensure the code compiles

namespace QualaNor.Core.Migrations.Sqlite.CoreDb;

public partial class AddMapSelectedZone : Migration {
  protected override void Up(MigrationBuilder migrationBuilder) {
    migrationBuilder.AddColumn<byte[]>(
      name: "MapHomeViewSettings_SelectedZoneId",
      table: "ViewSettings",
      type: "BLOB",
      nullable: true);
  }

  protected override void Down(MigrationBuilder migrationBuilder) {
    migrationBuilder.DropColumn(
      name: "MapHomeViewSettings_SelectedZoneId",
      table: "ViewSettings");
  }
}
