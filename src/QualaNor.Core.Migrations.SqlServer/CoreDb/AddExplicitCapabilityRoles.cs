/*
 * Turns the CapabilityRole link table from a table keyed on its two foreign-key columns into one
 * with its own GUID key plus created, modified and soft-delete columns, and renames the two
 * foreign-key columns. Up drops the constraints that depend on the old columns and key, deletes
 * two seeded Roles rows, renames, adds the new columns, then rebuilds the key, an index and both
 * foreign keys. Down undoes these steps in mirror order and re-inserts the two roles. Constraints
 * are dropped before the columns they name change and recreated only once those columns exist.
 */
using System;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using QualaNor.Core.Database;

#nullable disable

namespace QualaNor.Core.Migrations.SqlServer.CoreDb
{
    /// <inheritdoc />
    [DbContext(typeof(CoreDbContext))]
    [Migration("20220704203605_AddExplicitCapabilityRoles")]
    public partial class AddExplicitCapabilityRoles : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Both foreign keys go first, because they name the columns that are renamed below.
            migrationBuilder.DropForeignKey(
                name: "FK_CapabilityRole_Capabilities_CapabilitiesID",
                table: "CapabilityRole");

            migrationBuilder.DropForeignKey(
                name: "FK_CapabilityRole_Roles_RolesID",
                table: "CapabilityRole");

            // The old key spans both link columns, and it must go before a key on the new ID
            // column can take the same name.
            migrationBuilder.DropPrimaryKey(
                name: "PK_CapabilityRole",
                table: "CapabilityRole");

            // These two rows run while the link table's foreign keys are dropped, and Down puts
            // them back as the "User" and "View-Only (Reporter)" roles.
            migrationBuilder.DeleteData(
                table: "Roles",
                keyColumn: "ID",
                keyValue: new Guid("0ac5e5a3-991a-44de-bc12-911f5a6622d2"));

            migrationBuilder.DeleteData(
                table: "Roles",
                keyColumn: "ID",
                keyValue: new Guid("bb045599-80c8-407e-9eeb-dff019f8961a"));

            // Renaming keeps existing link rows and their values, where dropping and re-adding the
            // columns would lose them.
            migrationBuilder.RenameColumn(
                name: "RolesID",
                table: "CapabilityRole",
                newName: "RoleId");

            migrationBuilder.RenameColumn(
                name: "CapabilitiesID",
                table: "CapabilityRole",
                newName: "CapabilityId");

            // Only the role column had its own index, since the old key's leading column already
            // covered lookups on the capability column.
            migrationBuilder.RenameIndex(
                name: "IX_CapabilityRole_RolesID",
                table: "CapabilityRole",
                newName: "IX_CapabilityRole_RoleId");

            // NOT NULL on a table that may hold rows needs a default: NEWID() gives each existing
            // row its own GUID, so the primary key added below finds no duplicates.
            migrationBuilder.AddColumn<Guid>(
                name: "ID",
                table: "CapabilityRole",
                type: "uniqueidentifier",
                nullable: false,
                defaultValueSql: "NEWID()");

            // Existing rows get year 1, midnight, offset zero, because the column is NOT NULL.
            migrationBuilder.AddColumn<DateTimeOffset>(
                name: "DateCreated",
                table: "CapabilityRole",
                type: "datetimeoffset",
                nullable: false,
                defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0)));

            // Nullable, so existing rows get NULL here.
            migrationBuilder.AddColumn<DateTimeOffset>(
                name: "DateDeleted",
                table: "CapabilityRole",
                type: "datetimeoffset",
                nullable: true);

            migrationBuilder.AddColumn<DateTimeOffset>(
                name: "DateModified",
                table: "CapabilityRole",
                type: "datetimeoffset",
                nullable: false,
                defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0)));

            // Existing links start as not deleted.
            migrationBuilder.AddColumn<bool>(
                name: "IsDeleted",
                table: "CapabilityRole",
                type: "bit",
                nullable: false,
                defaultValue: false);

            // Reuses the name freed by the earlier drop, now over the single GUID column.
            migrationBuilder.AddPrimaryKey(
                name: "PK_CapabilityRole",
                table: "CapabilityRole",
                column: "ID");

            // With the composite key gone, nothing indexes the capability column, so this index
            // replaces that coverage for lookups and the foreign key below.
            migrationBuilder.CreateIndex(
                name: "IX_CapabilityRole_CapabilityId",
                table: "CapabilityRole",
                column: "CapabilityId");

            // Restrict makes deleting a Capabilities or Roles row fail while a link row still
            // points at it.
            migrationBuilder.AddForeignKey(
                name: "FK_CapabilityRole_Capabilities_CapabilityId",
                table: "CapabilityRole",
                column: "CapabilityId",
                principalTable: "Capabilities",
                principalColumn: "ID",
                onDelete: ReferentialAction.Restrict);

            migrationBuilder.AddForeignKey(
                name: "FK_CapabilityRole_Roles_RoleId",
                table: "CapabilityRole",
                column: "RoleId",
                principalTable: "Roles",
                principalColumn: "ID",
                onDelete: ReferentialAction.Restrict);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Down drops in the reverse of Up's build order: foreign keys, then the key, then the
            // index, then columns.
            migrationBuilder.DropForeignKey(
                name: "FK_CapabilityRole_Capabilities_CapabilityId",
                table: "CapabilityRole");

            migrationBuilder.DropForeignKey(
                name: "FK_CapabilityRole_Roles_RoleId",
                table: "CapabilityRole");

            // The key must be dropped before its ID column can be removed.
            migrationBuilder.DropPrimaryKey(
                name: "PK_CapabilityRole",
                table: "CapabilityRole");

            // Once the composite key is back, its leading column covers this index's job again.
            migrationBuilder.DropIndex(
                name: "IX_CapabilityRole_CapabilityId",
                table: "CapabilityRole");

            // Dropping these columns discards their values for every link row.
            migrationBuilder.DropColumn(
                name: "ID",
                table: "CapabilityRole");

            migrationBuilder.DropColumn(
                name: "DateCreated",
                table: "CapabilityRole");

            migrationBuilder.DropColumn(
                name: "DateDeleted",
                table: "CapabilityRole");

            migrationBuilder.DropColumn(
                name: "DateModified",
                table: "CapabilityRole");

            migrationBuilder.DropColumn(
                name: "IsDeleted",
                table: "CapabilityRole");

            // Names return to the old form before the composite key and foreign keys below refer
            // to them.
            migrationBuilder.RenameColumn(
                name: "RoleId",
                table: "CapabilityRole",
                newName: "RolesID");

            migrationBuilder.RenameColumn(
                name: "CapabilityId",
                table: "CapabilityRole",
                newName: "CapabilitiesID");

            migrationBuilder.RenameIndex(
                name: "IX_CapabilityRole_RoleId",
                table: "CapabilityRole",
                newName: "IX_CapabilityRole_RolesID");

            // Adding this key fails if any capability and role pair appears in more than one row,
            // which the GUID key allowed.
            migrationBuilder.AddPrimaryKey(
                name: "PK_CapabilityRole",
                table: "CapabilityRole",
                columns: new[] { "CapabilitiesID", "RolesID" });

            // Restores the same IDs that Up deleted, with IsFixed true, not deleted, and year-1
            // dates.
            migrationBuilder.InsertData(
                table: "Roles",
                columns: new[] { "ID", "DateCreated", "DateDeleted", "DateModified", "Description", "IsDeleted", "IsFixed", "Name" },
                values: new object[] { new Guid("0ac5e5a3-991a-44de-bc12-911f5a6622d2"), new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0)), null, new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0)), "A user with this role will be able to access all of the system's day-to-day features, but will not be able to configure the system.", false, true, "User" });

            migrationBuilder.InsertData(
                table: "Roles",
                columns: new[] { "ID", "DateCreated", "DateDeleted", "DateModified", "Description", "IsDeleted", "IsFixed", "Name" },
                values: new object[] { new Guid("bb045599-80c8-407e-9eeb-dff019f8961a"), new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0)), null, new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0)), "A user with this role will be able to view all of the information in the system, but will not be able to modify any of it.", false, true, "View-Only (Reporter)" });

            // Foreign keys come back last, once the columns they name and the restored Roles rows
            // exist.
            migrationBuilder.AddForeignKey(
                name: "FK_CapabilityRole_Capabilities_CapabilitiesID",
                table: "CapabilityRole",
                column: "CapabilitiesID",
                principalTable: "Capabilities",
                principalColumn: "ID",
                onDelete: ReferentialAction.Restrict);

            migrationBuilder.AddForeignKey(
                name: "FK_CapabilityRole_Roles_RolesID",
                table: "CapabilityRole",
                column: "RolesID",
                principalTable: "Roles",
                principalColumn: "ID",
                onDelete: ReferentialAction.Restrict);
        }
    }
}
