/*
 * EF Core migration for CoreDbContext that removes the FacilityId link from UserMedicals and can
 * restore it. Up drops the foreign key, then its index, then the column; Down rebuilds them in
 * reverse order.
 */
#nullable disable
#pragma warning disable CA1806, CA1861, IDE0160, MA0048

using System.Diagnostics.CodeAnalysis;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using QualaNor.Core.Database;

namespace QualaNor.Core.Migrations.SqlServer.CoreDb;

[DbContext(typeof(CoreDbContext))]
[Migration("20251016124311_RemovedUserMedicalFacilityField")]
public partial class RemovedUserMedicalFacilityField : Migration
{
  protected override void Up(MigrationBuilder migrationBuilder)
  {
    // Key and index depend on the column, so they must go first or SQL Server rejects the column
    // drop.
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

  protected override void Down(MigrationBuilder migrationBuilder)
  {
    // Nullable so existing rows accept the column; dropped facility IDs are not recovered.
    migrationBuilder.AddColumn<Guid>(
        name: "FacilityId",
        table: "UserMedicals",
        type: "uniqueidentifier",
        nullable: true);

    migrationBuilder.CreateIndex(
        name: "IX_UserMedicals_FacilityId",
        table: "UserMedicals",
        column: "FacilityId");

    // Restrict blocks deleting a facility still referenced here.
    migrationBuilder.AddForeignKey(
        name: "FK_UserMedicals_Facilities_FacilityId",
        table: "UserMedicals",
        column: "FacilityId",
        principalTable: "Facilities",
        principalColumn: "ID",
        onDelete: ReferentialAction.Restrict);
  }
}
