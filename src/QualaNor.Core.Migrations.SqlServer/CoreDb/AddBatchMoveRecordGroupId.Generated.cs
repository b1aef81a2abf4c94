/*
 * Adds a required GroupId column to BatchMoveRecords, and Down drops it again.
 */
using System;
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace QualaNor.Core.Migrations.SqlServer.CoreDb
{
    /// <inheritdoc />
    public partial class AddBatchMoveRecordGroupId : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // A non-null column added to a table that may already hold rows needs a default; every
            // existing row receives this same value, so those rows all share one GroupId until
            // updated.
            migrationBuilder.AddColumn<Guid>(
                name: "GroupId",
                table: "BatchMoveRecords",
                type: "uniqueidentifier",
                nullable: false,
                defaultValue: new Guid("00000000-0000-0000-0000-000000000000"));
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.DropColumn(
                name: "GroupId",
                table: "BatchMoveRecords");
        }
    }
}
