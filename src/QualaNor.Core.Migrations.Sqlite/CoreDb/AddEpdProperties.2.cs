/*
 * Extends the EpdCalibrations table with two columns. Up adds a nullable Fluence value and a
 * required IntegrationTime; Down drops both again to reverse it.
 */
#nullable disable

using System;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using QualaNor.Core.Database;

#pragma warning disable CA1814 // Prefer jagged arrays over multidimensional

namespace QualaNor.Core.Migrations.Sqlite.CoreDb;

/// <inheritdoc />
[DbContext(typeof(CoreDbContext))]
[Migration("20250430121925_AddEpdProperties")]
public partial class AddEpdProperties : Migration
{
    /// <inheritdoc />
    protected override void Up(MigrationBuilder migrationBuilder)
    {
        migrationBuilder.AddColumn<float>(
            name: "Fluence",
            table: "EpdCalibrations",
            type: "REAL",
            precision: 12,
            scale: 4,
            nullable: true);

        // Because this column is non-nullable, rows that already exist need a value, so each one
        // gets a zero TimeSpan, stored as TEXT.
        migrationBuilder.AddColumn<TimeSpan>(
            name: "IntegrationTime",
            table: "EpdCalibrations",
            type: "TEXT",
            precision: 6,
            scale: 0,
            nullable: false,
            defaultValue: new TimeSpan(0, 0, 0, 0, 0));
    }

    /// <inheritdoc />
    protected override void Down(MigrationBuilder migrationBuilder)
    {
        // Dropping these columns discards any values stored in them, so rolling back cannot
        // preserve Fluence or IntegrationTime data.
        migrationBuilder.DropColumn(
            name: "Fluence",
            table: "EpdCalibrations");

        migrationBuilder.DropColumn(
            name: "IntegrationTime",
            table: "EpdCalibrations");
    }
}
