/*
 * Adds a nullable GUID column, MapHomeViewSettings_SelectedZoneId, to the ViewSettings table of
 * the SQL Server CoreDbContext schema on Up and removes it again on Down.
 */
using System;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using QualaNor.Core.Database;

#pragma warning disable CA1814 // Prefer jagged arrays over multidimensional

namespace QualaNor.Core.Migrations.SqlServer.CoreDb;

/// <inheritdoc />
[DbContext(typeof(CoreDbContext))]
[Migration("20230907111456_AddMapSelectedZone")]
public partial class AddMapSelectedZone : Migration
{
    /// <inheritdoc />
    protected override void Up(MigrationBuilder migrationBuilder)
    {
        // Nullable, so existing ViewSettings rows stay valid without a value and no default has to
        // be supplied.
        migrationBuilder.AddColumn<Guid>(
            name: "MapHomeViewSettings_SelectedZoneId",
            table: "ViewSettings",
            type: "uniqueidentifier",
            nullable: true);
    }

    /// <inheritdoc />
    protected override void Down(MigrationBuilder migrationBuilder)
    {
        // Rolling back drops the column along with any selected zone ids already stored in it.
        migrationBuilder.DropColumn(
            name: "MapHomeViewSettings_SelectedZoneId",
            table: "ViewSettings");
    }
}
