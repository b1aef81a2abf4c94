/*
 * Adds role-based access: Roles and Capabilities tables, a CapabilityRole join table linking them
 * many-to-many, and a required RoleId on Users and AccessTokens. Up adds the columns, creates the
 * two main tables and then the join table that needs both, indexes the keys, and only then adds
 * the RoleId foreign keys, once Roles exists. Down undoes these steps in reverse dependency order.
 */
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace QualaNor.Core.Migrations.Sqlite.CoreDb
{
    /// <inheritdoc />
    public partial class AddRoles : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // SQLite only accepts a NOT NULL column on an existing table when it has a non-null
            // default. Because of that, every current Users row receives this same fixed
            // sixteen-byte value as its RoleId.
            migrationBuilder.AddColumn<byte[]>(
                name: "RoleId",
                table: "Users",
                type: "BLOB",
                nullable: false,
                defaultValue: new byte[] { 30, 15, 67, 104, 52, 199, 243, 72, 163, 18, 157, 136, 23, 109, 197, 100 });

            // AccessTokens takes the identical value, so all existing users and tokens start out
            // with one and the same RoleId.
            migrationBuilder.AddColumn<byte[]>(
                name: "RoleId",
                table: "AccessTokens",
                type: "BLOB",
                nullable: false,
                defaultValue: new byte[] { 30, 15, 67, 104, 52, 199, 243, 72, 163, 18, 157, 136, 23, 109, 197, 100 });

            // The maxLength of 200 on CapabilityType is recorded in the column type text, but
            // SQLite does not enforce declared lengths, so longer values are stored as given.
            migrationBuilder.CreateTable(
                name: "Capabilities",
                columns: table => new
                {
                    ID = table.Column<byte[]>(type: "BLOB", nullable: false)
                        .Annotation("Sqlite:InlinePrimaryKey", true)
                        .Annotation("Sqlite:InlinePrimaryKeyName", "PK_Capabilities"),
                    CapabilityType = table.Column<string>(type: "nvarchar(200)", maxLength: 200, nullable: false),
                    DateCreated = table.Column<string>(type: "TEXT", nullable: false, defaultValue: "0001-01-01 00:00:00+00:00"),
                    DateDeleted = table.Column<string>(type: "TEXT", nullable: true),
                    DateModified = table.Column<string>(type: "TEXT", nullable: false, defaultValue: "0001-01-01 00:00:00+00:00"),
                    IsDeleted = table.Column<bool>(type: "INTEGER", nullable: false),
                    Name = table.Column<string>(type: "TEXT", nullable: true)
                },
                constraints: table =>
                {
                });

            // Like Capabilities, Roles is keyed through annotations on ID. IsFixed is a required 0
            // or 1 flag.
            migrationBuilder.CreateTable(
                name: "Roles",
                columns: table => new
                {
                    ID = table.Column<byte[]>(type: "BLOB", nullable: false)
                        .Annotation("Sqlite:InlinePrimaryKey", true)
                        .Annotation("Sqlite:InlinePrimaryKeyName", "PK_Roles"),
                    DateCreated = table.Column<string>(type: "TEXT", nullable: false, defaultValue: "0001-01-01 00:00:00+00:00"),
                    DateDeleted = table.Column<string>(type: "TEXT", nullable: true),
                    DateModified = table.Column<string>(type: "TEXT", nullable: false, defaultValue: "0001-01-01 00:00:00+00:00"),
                    Description = table.Column<string>(type: "TEXT", nullable: true),
                    IsDeleted = table.Column<bool>(type: "INTEGER", nullable: false),
                    IsFixed = table.Column<bool>(type: "INTEGER", nullable: false),
                    Name = table.Column<string>(type: "TEXT", nullable: true)
                },
                constraints: table =>
                {
                });

            migrationBuilder.CreateTable(
                name: "CapabilityRole",
                columns: table => new
                {
                    CapabilitiesID = table.Column<byte[]>(type: "BLOB", nullable: false),
                    RolesID = table.Column<byte[]>(type: "BLOB", nullable: false)
                },
                constraints: table =>
                {
                    // The composite key lets each capability-role pair appear at most once.
                    // Because it leads with CapabilitiesID, it also serves lookups by capability,
                    // while lookups by role use IX_CapabilityRole_RolesID below.
                    table.PrimaryKey("PK_CapabilityRole", x => new { x.CapabilitiesID, x.RolesID });
                    // Restrict on both keys means a capability or a role cannot be deleted while a
                    // CapabilityRole row still links it, so the link rows must be removed first.
                    table.ForeignKey(
                        name: "FK_CapabilityRole_Capabilities_CapabilitiesID",
                        column: x => x.CapabilitiesID,
                        principalTable: "Capabilities",
                        principalColumn: "ID",
                        onDelete: ReferentialAction.Restrict);
                    table.ForeignKey(
                        name: "FK_CapabilityRole_Roles_RolesID",
                        column: x => x.RolesID,
                        principalTable: "Roles",
                        principalColumn: "ID",
                        onDelete: ReferentialAction.Restrict);
                });

            // SQLite creates no index for foreign key columns, so RoleId on Users and RoleId on
            // AccessTokens each get their own.
            migrationBuilder.CreateIndex(
                name: "IX_Users_RoleId",
                table: "Users",
                column: "RoleId");

            migrationBuilder.CreateIndex(
                name: "IX_AccessTokens_RoleId",
                table: "AccessTokens",
                column: "RoleId");

            // Stops two capabilities from sharing a Name. Name is nullable and NULLs count as
            // distinct, so any number of unnamed capabilities can still exist.
            migrationBuilder.CreateIndex(
                name: "IX_Capabilities_Name",
                table: "Capabilities",
                column: "Name",
                unique: true);

            migrationBuilder.CreateIndex(
                name: "IX_CapabilityRole_RolesID",
                table: "CapabilityRole",
                column: "RolesID");

            // These keys come last because Roles must exist before they can point at it. SQLite
            // cannot add a key through ALTER TABLE, so the provider rebuilds AccessTokens and then
            // Users to apply them. Restrict then blocks deleting a role that a token or user still
            // holds.
            migrationBuilder.AddForeignKey(
                name: "FK_AccessTokens_Roles_RoleId",
                table: "AccessTokens",
                column: "RoleId",
                principalTable: "Roles",
                principalColumn: "ID",
                onDelete: ReferentialAction.Restrict);

            migrationBuilder.AddForeignKey(
                name: "FK_Users_Roles_RoleId",
                table: "Users",
                column: "RoleId",
                principalTable: "Roles",
                principalColumn: "ID",
                onDelete: ReferentialAction.Restrict);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // The keys into Roles are removed first, so that dropping Roles later leaves no key
            // pointing at a table that is gone.
            migrationBuilder.DropForeignKey(
                name: "FK_AccessTokens_Roles_RoleId",
                table: "AccessTokens");

            migrationBuilder.DropForeignKey(
                name: "FK_Users_Roles_RoleId",
                table: "Users");

            // The join table is dropped before Capabilities and Roles because its keys refer to
            // both of them.
            migrationBuilder.DropTable(
                name: "CapabilityRole");

            migrationBuilder.DropTable(
                name: "Capabilities");

            migrationBuilder.DropTable(
                name: "Roles");

            // The RoleId indexes are dropped before the columns they cover, so removing a column
            // does not run into an index that still uses it.
            migrationBuilder.DropIndex(
                name: "IX_Users_RoleId",
                table: "Users");

            migrationBuilder.DropIndex(
                name: "IX_AccessTokens_RoleId",
                table: "AccessTokens");

            migrationBuilder.DropColumn(
                name: "RoleId",
                table: "Users");

            migrationBuilder.DropColumn(
                name: "RoleId",
                table: "AccessTokens");
        }
    }
}
