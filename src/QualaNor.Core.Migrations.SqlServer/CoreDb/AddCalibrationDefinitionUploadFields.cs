/*
 * Applying this migration adds two nullable nvarchar(max) text columns to the
 * RoutineTestDefinitions table of CoreDbContext.
 */
#pragma warning disable CA1814

namespace QualaNor.Core.Migrations.SqlServer.CoreDb;

using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using QualaNor.Core.Database;

/// <inheritdoc />
[DbContext(typeof(CoreDbContext))]
[Migration("20230613153043_AddCalibrationDefinitionUploadFields")]
public partial class AddCalibrationDefinitionUploadFields : Migration
{
	/// <inheritdoc />
	protected override void Up(MigrationBuilder migrationBuilder)
	{
		// Nullable, so rows already in the table need no default value and simply hold null.
		migrationBuilder.AddColumn<string>(
			name: "AssetIdFieldName",
			table: "RoutineTestDefinitions",
			type: "nvarchar(max)",
			nullable: true);

		// Independent of AssetIdFieldName; either column may stay null.
		migrationBuilder.AddColumn<string>(
			name: "CalibrationDateFieldName",
			table: "RoutineTestDefinitions",
			type: "nvarchar(max)",
			nullable: true);
	}

	/// <inheritdoc />
	protected override void Down(MigrationBuilder migrationBuilder)
	{
	}
}
