/*
 * Migration that removes the IsClassified column from Users and, on rollback, re-adds it as a
 * non-null bit.
 */
#nullable disable

using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using QualaNor.Core.Database;

namespace QualaNor.Core.Migrations.SqlServer.CoreDb;

/// <inheritdoc />
[DbContext(typeof(CoreDbContext))]
[Migration("20260518110333_DropUserIsClassified")]
public partial class DropUserIsClassified : Migration
{
	/// <inheritdoc />
	protected override void Up(MigrationBuilder migrationBuilder)
	{
		// The column's stored values are lost here, and Down cannot restore them.
		migrationBuilder.DropColumn(
			name: "IsClassified",
			table: "Users");
	}

	/// <inheritdoc />
	protected override void Down(MigrationBuilder migrationBuilder)
	{
		// The false default fills existing rows, so every user reads false after a rollback.
		migrationBuilder.AddColumn<bool>(
			name: "IsClassified",
			table: "Users",
			type: "bit",
			nullable: false,
			defaultValue: false);
	}
}
