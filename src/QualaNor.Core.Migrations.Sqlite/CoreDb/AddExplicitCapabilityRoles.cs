/*
 * Reshapes the CapabilityRole join table in the SQLite core database so that each row has its own
 * key and audit columns, and lets Down restore the earlier shape. Up drops the foreign keys and
 * the composite primary key, then renames the two link columns and their index. It adds a per-row
 * ID filled with random bytes, adds creation, modification and deletion columns, and rebuilds the
 * key on ID and the foreign keys under the new names. Down reverses these steps and discards the
 * added columns. The order matters because a constraint that names a column must be gone before
 * that column is renamed or a key is moved onto it.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using QualaNor.Core.Database;

#nullable disable

namespace QualaNor.Core.Migrations.Sqlite.CoreDb
{
    /// <inheritdoc />
    [DbContext(typeof(CoreDbContext))]
    [Migration("20220704153524_AddExplicitCapabilityRoles")]
    public partial class AddExplicitCapabilityRoles : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Both foreign keys and the primary key refer to the old column names, so they are
            // removed before the renames and re-created at the end of Up.
            migrationBuilder.DropForeignKey(
                name: "FK_CapabilityRole_Capabilities_CapabilitiesID",
                table: "CapabilityRole");

            migrationBuilder.DropForeignKey(
                name: "FK_CapabilityRole_Roles_RolesID",
                table: "CapabilityRole");

            migrationBuilder.DropPrimaryKey(
                name: "PK_CapabilityRole",
                table: "CapabilityRole");

            migrationBuilder.RenameColumn(
                name: "RolesID",
                table: "CapabilityRole",
                newName: "RoleId");

            migrationBuilder.RenameColumn(
                name: "CapabilitiesID",
                table: "CapabilityRole",
                newName: "CapabilityId");

            // Only the role index is renamed; the capability column had no index of its own
            // because it led the old composite key, so Up creates one further down.
            migrationBuilder.RenameIndex(
                name: "IX_CapabilityRole_RolesID",
                table: "CapabilityRole",
                newName: "IX_CapabilityRole_RoleId");

            migrationBuilder.AlterColumn<byte[]>(
                name: "RoleId",
                table: "Users",
                type: "BLOB",
                nullable: false,
                defaultValue: new byte[] { 30, 15, 67, 104, 52, 199, 243, 72, 163, 18, 157, 136, 23, 109, 197, 100 },
                oldClrType: typeof(byte[]),
                oldType: "BLOB",
                oldDefaultValue: new byte[] { 30, 15, 67, 104, 52, 199, 243, 72, 163, 18, 157, 136, 23, 109, 197, 100 });

            // Added as nullable first because existing rows need distinct values before the column
            // can become the primary key, and a single non-null default would give every existing
            // row the same ID.
            migrationBuilder.AddColumn<byte[]>(
                name: "ID",
                table: "CapabilityRole",
                type: "BLOB",
                nullable: true);

            // SQLite evaluates randomblob(16) once per row, so each existing row gets its own 16
            // random bytes; a chance collision would make the later AddPrimaryKey fail.
            migrationBuilder.Sql("UPDATE CapabilityRole Set ID = randomblob(16)");

            // Every row has a value after the UPDATE, so the NOT NULL change does not reject
            // existing rows.
            migrationBuilder.AlterColumn<byte[]>(
                name: "ID",
                table: "CapabilityRole",
                nullable: false,
                oldNullable: true);

            // These columns are non-null and no backfill runs, so existing rows take the default
            // text 0001-01-01 00:00:00+00:00 for both DateCreated and DateModified.
            migrationBuilder.AddColumn<string>(
                name: "DateCreated",
                table: "CapabilityRole",
                type: "TEXT",
                nullable: false,
                defaultValue: "0001-01-01 00:00:00+00:00");

            migrationBuilder.AddColumn<string>(
                name: "DateDeleted",
                table: "CapabilityRole",
                type: "TEXT",
                nullable: true);

            migrationBuilder.AddColumn<string>(
                name: "DateModified",
                table: "CapabilityRole",
                type: "TEXT",
                nullable: false,
                defaultValue: "0001-01-01 00:00:00+00:00");

            // Existing rows start as not deleted, stored as 0 in the INTEGER column, and their
            // DateDeleted stays null.
            migrationBuilder.AddColumn<bool>(
                name: "IsDeleted",
                table: "CapabilityRole",
                type: "INTEGER",
                nullable: false,
                defaultValue: false);

            migrationBuilder.AlterColumn<byte[]>(
                name: "RoleId",
                table: "AccessTokens",
                type: "BLOB",
                nullable: false,
                defaultValue: new byte[] { 30, 15, 67, 104, 52, 199, 243, 72, 163, 18, 157, 136, 23, 109, 197, 100 },
                oldClrType: typeof(byte[]),
                oldType: "BLOB",
                oldDefaultValue: new byte[] { 30, 15, 67, 104, 52, 199, 243, 72, 163, 18, 157, 136, 23, 109, 197, 100 });

            // The key moves from the pair of link columns to ID alone, so the same capability and
            // role pair may now appear in several rows.
            migrationBuilder.AddPrimaryKey(
                name: "PK_CapabilityRole",
                table: "CapabilityRole",
                column: "ID");

            // With the composite key gone, nothing else indexes CapabilityId for the foreign key
            // added next.
            migrationBuilder.CreateIndex(
                name: "IX_CapabilityRole_CapabilityId",
                table: "CapabilityRole",
                column: "CapabilityId");

            // Restrict stops a capability or role from being deleted while a CapabilityRole row
            // still points to it.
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
            // Down mirrors Up: constraints go first so that the column drops, renames and key
            // change can proceed.
            migrationBuilder.DropForeignKey(
                name: "FK_CapabilityRole_Capabilities_CapabilityId",
                table: "CapabilityRole");

            migrationBuilder.DropForeignKey(
                name: "FK_CapabilityRole_Roles_RoleId",
                table: "CapabilityRole");

            migrationBuilder.DropPrimaryKey(
                name: "PK_CapabilityRole",
                table: "CapabilityRole");

            // The composite key restored below starts with CapabilitiesID, so this separate index
            // is not recreated.
            migrationBuilder.DropIndex(
                name: "IX_CapabilityRole_CapabilityId",
                table: "CapabilityRole");

            // Dropping ID discards the per-row keys generated in Up; the audit columns dropped
            // next lose their values in the same way.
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

            migrationBuilder.AlterColumn<byte[]>(
                name: "RoleId",
                table: "Users",
                type: "BLOB",
                nullable: false,
                defaultValue: new byte[] { 30, 15, 67, 104, 52, 199, 243, 72, 163, 18, 157, 136, 23, 109, 197, 100 },
                oldClrType: typeof(byte[]),
                oldType: "BLOB",
                oldDefaultValue: new byte[] { 30, 15, 67, 104, 52, 199, 243, 72, 163, 18, 157, 136, 23, 109, 197, 100 });

            migrationBuilder.AlterColumn<byte[]>(
                name: "RoleId",
                table: "AccessTokens",
                type: "BLOB",
                nullable: false,
                defaultValue: new byte[] { 30, 15, 67, 104, 52, 199, 243, 72, 163, 18, 157, 136, 23, 109, 197, 100 },
                oldClrType: typeof(byte[]),
                oldType: "BLOB",
                oldDefaultValue: new byte[] { 30, 15, 67, 104, 52, 199, 243, 72, 163, 18, 157, 136, 23, 109, 197, 100 });

            // Restoring the composite key requires each capability and role pair to be unique; if
            // the ID key allowed the same pair in more than one row, this step fails until the
            // duplicates are removed.
            migrationBuilder.AddPrimaryKey(
                name: "PK_CapabilityRole",
                table: "CapabilityRole",
                columns: new[] { "CapabilitiesID", "RolesID" });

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
