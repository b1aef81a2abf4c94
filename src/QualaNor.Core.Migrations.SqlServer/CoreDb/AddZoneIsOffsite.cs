/*
 * Schema migration for the core SQL Server database that adds a non-null IsOffsite flag to
 * issuereturn_Zones and rebuilds the RoutineTestResults-to-Users foreign key around it; Down
 * removes the column and recreates that key without its Restrict delete rule.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore.Storage.ValueConversion;
using QualaNor.Core.Database;

#nullable disable

namespace QualaNor.Core.Migrations.SqlServer.CoreDb
{
    [DbContext(typeof(CoreDbContext))]
    [Migration("20230922103150_AddZoneIsOffsite")]
    public partial class AddZoneIsOffsite : Migration
    {
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.DropForeignKey(
                name: "FK_RoutineTestResults_Users_UserId",
                table: "RoutineTestResults");

            // Existing zone rows get false, so the NOT NULL column can be added to a table that
            // already holds data.
            migrationBuilder.AddColumn<bool>(
                name: "IsOffsite",
                table: "issuereturn_Zones",
                type: "bit",
                nullable: false,
                defaultValue: false);

            // Restrict makes deleting a user fail while any routine test result still references
            // it.
            migrationBuilder.AddForeignKey(
                name: "FK_RoutineTestResults_Users_UserId",
                table: "RoutineTestResults",
                column: "UserId",
                principalTable: "Users",
                principalColumn: "ID",
                onDelete: ReferentialAction.Restrict);
        }

        protected override void Down(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.DropForeignKey(
                name: "FK_RoutineTestResults_Users_UserId",
                table: "RoutineTestResults");

            migrationBuilder.DropColumn(
                name: "IsOffsite",
                table: "issuereturn_Zones");

            // No onDelete is passed here, so the key takes the library default rather than
            // Restrict.
            migrationBuilder.AddForeignKey(
                name: "FK_RoutineTestResults_Users_UserId",
                table: "RoutineTestResults",
                column: "UserId",
                principalTable: "Users",
                principalColumn: "ID");
        }
    }
}
