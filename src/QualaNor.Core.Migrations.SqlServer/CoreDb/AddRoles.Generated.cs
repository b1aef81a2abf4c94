/*
 * Adds role-based permission tables: Capabilities and Roles as entities and CapabilityRole as the
 * many-to-many join between them. Up creates both principal tables before the join table because
 * the join's foreign keys reference them. Down drops in the opposite direction, join table first,
 * for the same reason. Both entity tables carry the soft-delete and sync columns; the join table
 * carries only the sync columns.
 */
using System;
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace QualaNor.Core.Migrations.SqlServer.CoreDb
{
    /// <inheritdoc />
    public partial class AddRoles : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Name is nvarchar(450) rather than max because the unique index below needs it as a
            // key column, and an nvarchar(max) column cannot be one; 450 two-byte characters come
            // to 900 bytes, within SQL Server's index key limit. CapabilityType is required and
            // capped at 200 characters.
            migrationBuilder.CreateTable(
                name: "Capabilities",
                columns: table => new
                {
                    ID = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    CapabilityType = table.Column<string>(type: "nvarchar(200)", maxLength: 200, nullable: false),
                    DateCreated = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: false, defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0))),
                    DateDeleted = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: true),
                    DateModified = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: false, defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0))),
                    DateSyncCreated = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: false, defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0))),
                    DateSyncModified = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: false, defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0))),
                    IsDeleted = table.Column<bool>(type: "bit", nullable: false),
                    Name = table.Column<string>(type: "nvarchar(450)", nullable: true),
                    SyncSourceCreatedId = table.Column<Guid>(type: "uniqueidentifier", nullable: true),
                    SyncSourceModifiedId = table.Column<Guid>(type: "uniqueidentifier", nullable: true)
                },
                constraints: table =>
                {
                    // The GUID key has no declared default, so inserts must supply the ID.
                    table.PrimaryKey("PK_Capabilities", x => x.ID);
                });

            // Name stays nvarchar(max) because no index is built on it. IsFixed is a required bit
            // with no default, so every insert must give it a value.
            migrationBuilder.CreateTable(
                name: "Roles",
                columns: table => new
                {
                    ID = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    DateCreated = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: false, defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0))),
                    DateDeleted = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: true),
                    DateModified = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: false, defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0))),
                    DateSyncCreated = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: false, defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0))),
                    DateSyncModified = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: false, defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0))),
                    Description = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    IsDeleted = table.Column<bool>(type: "bit", nullable: false),
                    IsFixed = table.Column<bool>(type: "bit", nullable: false),
                    Name = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    SyncSourceCreatedId = table.Column<Guid>(type: "uniqueidentifier", nullable: true),
                    SyncSourceModifiedId = table.Column<Guid>(type: "uniqueidentifier", nullable: true)
                },
                constraints: table =>
                {
                    // This key is the target of CapabilityRole.RolesID.
                    table.PrimaryKey("PK_Roles", x => x.ID);
                });

            // The join table has no ID, date or IsDeleted columns of its own, only the two key
            // columns plus the sync columns.
            migrationBuilder.CreateTable(
                name: "CapabilityRole",
                columns: table => new
                {
                    CapabilitiesID = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    RolesID = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    DateSyncCreated = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: false, defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0))),
                    DateSyncModified = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: false, defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0))),
                    SyncSourceCreatedId = table.Column<Guid>(type: "uniqueidentifier", nullable: true),
                    SyncSourceModifiedId = table.Column<Guid>(type: "uniqueidentifier", nullable: true)
                },
                constraints: table =>
                {
                    // The composite key rejects duplicate pairs, so a capability is linked to a
                    // given role at most once; its leading CapabilitiesID column also serves
                    // lookups by capability.
                    table.PrimaryKey("PK_CapabilityRole", x => new { x.CapabilitiesID, x.RolesID });
                    // Restrict blocks deleting a capability that is still granted to any role; its
                    // CapabilityRole rows must be removed first.
                    table.ForeignKey(
                        name: "FK_CapabilityRole_Capabilities_CapabilitiesID",
                        column: x => x.CapabilitiesID,
                        principalTable: "Capabilities",
                        principalColumn: "ID",
                        onDelete: ReferentialAction.Restrict);
                    // Same rule for roles: a role with linked capabilities cannot be deleted until
                    // those join rows are gone.
                    table.ForeignKey(
                        name: "FK_CapabilityRole_Roles_RolesID",
                        column: x => x.RolesID,
                        principalTable: "Roles",
                        principalColumn: "ID",
                        onDelete: ReferentialAction.Restrict);
                });

            // Uniqueness applies only to non-null names: the filter lets any number of
            // capabilities have a NULL Name, but a second row with an existing non-null Name is
            // rejected.
            migrationBuilder.CreateIndex(
                name: "IX_Capabilities_Name",
                table: "Capabilities",
                column: "Name",
                unique: true,
                filter: "[Name] IS NOT NULL");

            // RolesID is the second column of the composite key, so that key cannot serve lookups
            // by role alone; this index covers those lookups and the Roles foreign key.
            migrationBuilder.CreateIndex(
                name: "IX_CapabilityRole_RolesID",
                table: "CapabilityRole",
                column: "RolesID");
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // The join table must go first, because its foreign keys would stop Capabilities or
            // Roles from being dropped while it exists.
            migrationBuilder.DropTable(
                name: "CapabilityRole");

            // With CapabilityRole removed, nothing references Capabilities any more, and its
            // unique Name index is dropped along with it.
            migrationBuilder.DropTable(
                name: "Capabilities");

            // Roles and Capabilities do not reference each other, so the order of these two drops
            // does not matter.
            migrationBuilder.DropTable(
                name: "Roles");
        }
    }
}
