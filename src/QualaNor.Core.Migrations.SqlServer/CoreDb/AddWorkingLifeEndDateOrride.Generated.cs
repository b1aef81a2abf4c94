/*
 * Adds a nullable WorkingLifeEndDateOverride datetimeoffset column to Assets, and Down removes it
 * again.
 */
using System;
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace QualaNor.Core.Migrations.SqlServer.CoreDb
{
    /// <inheritdoc />
    public partial class AddWorkingLifeEndDateOrride : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The column is nullable and has no default, so every existing asset starts with NULL
            // here.
            migrationBuilder.AddColumn<DateTimeOffset>(
                name: "WorkingLifeEndDateOverride",
                table: "Assets",
                type: "datetimeoffset",
                nullable: true);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Rolling back throws away any override dates stored in this column.
            migrationBuilder.DropColumn(
                name: "WorkingLifeEndDateOverride",
                table: "Assets");
        }
    }
}
