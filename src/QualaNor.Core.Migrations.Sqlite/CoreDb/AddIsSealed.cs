/*
 * Adds a nullable IsSealed flag to AssetTypes and fills it for radioactive source rows: true for
 * the single type the sealed-source registration declares, false for every other one. Down drops
 * the column again.
 */
using Sylenix.CS.Universal.Converters;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

using QualaNor.Core.Database;
using QualaNor.SensorTypes.RadioactiveSource;

using System.Linq;

#nullable disable

namespace QualaNor.Core.Migrations.Sqlite.CoreDb;

[DbContext(typeof(CoreDbContext))]
[Migration("20230302133941_AddIsSealed")]
public class AddIsSealed : Migration {
	protected override void Up(MigrationBuilder migrationBuilder) {
		// Being nullable, existing rows start without a value until the updates below set one.
		migrationBuilder.AddColumn<bool>(
			name: "IsSealed",
			table: "AssetTypes",
			type: "INTEGER",
			nullable: true
		);

		// Single throws unless the registration lists exactly one asset type.
		var type = new SealedSourceTypeRegistration().AssetTypes.Single();

		migrationBuilder.Sql(@$"UPDATE AssetTypes Set IsSealed = 1 WHERE Discriminator = 'RadioactiveSourceType' AND ID = X'{HexConverter.ToString(type.ID.ToByteArray())}'");
		// Rows with other discriminators keep IsSealed null.
		migrationBuilder.Sql(@$"UPDATE AssetTypes Set IsSealed = 0 WHERE Discriminator = 'RadioactiveSourceType' AND ID <> X'{HexConverter.ToString(type.ID.ToByteArray())}'");
	}

	protected override void Down(MigrationBuilder migrationBuilder) {
		migrationBuilder.DropColumn(
			name: "IsSealed",
			table: "AssetTypes"
		);
	}
}
