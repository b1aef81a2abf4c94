/*
 * Drops the UserMedicals.FacilityId column, and with it the Facilities foreign key and its index,
 * from the SQLite core database; Down rebuilds all three in reverse order.
 */
#nullable disable
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore.Infrastructure;
using QualaNor.Core.Database;

namespace QualaNor.Core.Migrations.Sqlite.CoreDb;

/// <inheritdoc />
[DbContext(typeof(CoreDbContext))]
[Migration("20251016124246_RemovedUserMedicalFacilityField")]
public partial class RemovedUserMedicalFacilityField : Migration
{
    /// <inheritdoc />
    protected override void Up(MigrationBuilder migrationBuilder)
    {
        // The foreign key and the index both depend on FacilityId, so they are removed before the
        // column itself.
        migrationBuilder.DropForeignKey(
            name: "FK_UserMedicals_Facilities_FacilityId",
            table: "UserMedicals");

        migrationBuilder.DropIndex(
            name: "IX_UserMedicals_FacilityId",
            table: "UserMedicals");

        migrationBuilder.DropColumn(
            name: "FacilityId",
            table: "UserMedicals");
    }

    /// <inheritdoc />
    protected override void Down(MigrationBuilder migrationBuilder)
    {
        // The column comes back nullable, so existing rows are valid without a value; earlier
        // FacilityId data is not restored.
        migrationBuilder.AddColumn<byte[]>(
            name: "FacilityId",
            table: "UserMedicals",
            type: "BLOB",
            nullable: true);

        migrationBuilder.CreateIndex(
            name: "IX_UserMedicals_FacilityId",
            table: "UserMedicals",
            column: "FacilityId");

        // With Restrict, deleting a Facility that a UserMedicals row still references fails.
        migrationBuilder.AddForeignKey(
            name: "FK_UserMedicals_Facilities_FacilityId",
            table: "UserMedicals",
            column: "FacilityId",
            principalTable: "Facilities",
            principalColumn: "ID",
            onDelete: ReferentialAction.Restrict);
    }
}
