/*
 * Adds DateModified and DateSyncModified to DbEntityTags, gives its DateCreated column a default,
 * and adds a filtered unique index on Tags. Down undoes these steps in reverse order: first the
 * index, then the two new columns, and finally the DateCreated default.
 */
using System;
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace QualaNor.Core.Migrations.SqlServer.CoreDb
{
    /// <inheritdoc />
    public partial class AddDbEntityDateModified : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Only a default value is added here; the type and nullability stay the same. Inserts
            // that omit DateCreated then receive DateTimeOffset.MinValue.
            migrationBuilder.AlterColumn<DateTimeOffset>(
                name: "DateCreated",
                table: "DbEntityTags",
                type: "datetimeoffset",
                nullable: false,
                defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0)),
                oldClrType: typeof(DateTimeOffset),
                oldType: "datetimeoffset");

            // Because this non-null column is added with a default, rows that already exist
            // receive DateTimeOffset.MinValue instead of making the ALTER fail.
            migrationBuilder.AddColumn<DateTimeOffset>(
                name: "DateModified",
                table: "DbEntityTags",
                type: "datetimeoffset",
                nullable: false,
                defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0)));

            migrationBuilder.AddColumn<DateTimeOffset>(
                name: "DateSyncModified",
                table: "DbEntityTags",
                type: "datetimeoffset",
                nullable: false,
                defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0)));

            // Only rows where both Value and DateDeleted are non-null are covered. Two rows with
            // Value "x" and the same DateDeleted are rejected. A row whose DateDeleted is NULL is
            // outside the index, and this index places no limit on it.
            migrationBuilder.CreateIndex(
                name: "IX_Tags_Value_DateDeleted",
                table: "Tags",
                columns: new[] { "Value", "DateDeleted" },
                unique: true,
                filter: "[Value] IS NOT NULL AND [DateDeleted] IS NOT NULL");
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // The index goes first so that Down runs as the exact reverse of Up.
            migrationBuilder.DropIndex(
                name: "IX_Tags_Value_DateDeleted",
                table: "Tags");

            // Dropping these columns loses whatever they held. Running Up again refills existing
            // rows with DateTimeOffset.MinValue.
            migrationBuilder.DropColumn(
                name: "DateModified",
                table: "DbEntityTags");

            migrationBuilder.DropColumn(
                name: "DateSyncModified",
                table: "DbEntityTags");

            // oldDefaultValue describes the current state, and the call removes the default. After
            // this, an insert has to supply DateCreated again.
            migrationBuilder.AlterColumn<DateTimeOffset>(
                name: "DateCreated",
                table: "DbEntityTags",
                type: "datetimeoffset",
                nullable: false,
                oldClrType: typeof(DateTimeOffset),
                oldType: "datetimeoffset",
                oldDefaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0)));
        }
    }
}
