/*
 * Builds the SQLite schema for navigation bar settings. Up first creates a NavBarConfigurations
 * table linked to a role or a user, then a MenuItems table whose rows belong to a configuration
 * and may nest under another menu item. The attributes bind the migration to CoreDbContext and
 * give EF Core the identifier it uses to order and record applied migrations. Both tables are
 * created before any index, because each index needs its table to exist. The two tables share the
 * same sync and audit columns, with dates stored as TEXT.
 */
using System;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using QualaNor.Core.Database;

#nullable disable

namespace QualaNor.Core.Migrations.Sqlite.CoreDb
{
    /// <inheritdoc />
    [DbContext(typeof(CoreDbContext))]
    [Migration("20260527083414_AddNavBarConfiguration")]
    public partial class AddNavBarConfiguration : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // IDs and user and role links are stored as BLOB byte arrays. Each date column
            // defaults to the minimum-date string, so a row inserted without a date still
            // satisfies NOT NULL.
            migrationBuilder.CreateTable(
                name: "NavBarConfigurations",
                columns: table => new
                {
                    ID = table.Column<byte[]>(type: "BLOB", nullable: false),
                    RoleId = table.Column<byte[]>(type: "BLOB", nullable: true),
                    UserId = table.Column<byte[]>(type: "BLOB", nullable: true),
                    DateSyncModified = table.Column<string>(type: "TEXT", nullable: false, defaultValue: "0001-01-01 00:00:00+00:00"),
                    DateSyncCreated = table.Column<string>(type: "TEXT", nullable: false, defaultValue: "0001-01-01 00:00:00+00:00"),
                    _dateModified = table.Column<string>(type: "TEXT", nullable: false, defaultValue: "0001-01-01 00:00:00+00:00"),
                    _dateCreated = table.Column<string>(type: "TEXT", nullable: false, defaultValue: "0001-01-01 00:00:00+00:00"),
                    _modifiedByUserID = table.Column<byte[]>(type: "BLOB", nullable: true),
                    _createdByUserID = table.Column<byte[]>(type: "BLOB", nullable: true),
                    _alwaysExclude = table.Column<bool>(type: "INTEGER", nullable: false),
                    _compoundKey = table.Column<string>(type: "TEXT", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_NavBarConfigurations", x => x.ID);
                    // With Restrict, deleting a role that a configuration still references fails,
                    // rather than cascading to the configuration or clearing its link.
                    table.ForeignKey(
                        name: "FK_NavBarConfigurations_Roles_RoleId",
                        column: x => x.RoleId,
                        principalTable: "Roles",
                        principalColumn: "ID",
                        onDelete: ReferentialAction.Restrict);
                    // Users get the same rule: a user cannot be deleted while a configuration
                    // points at them.
                    table.ForeignKey(
                        name: "FK_NavBarConfigurations_Users_UserId",
                        column: x => x.UserId,
                        principalTable: "Users",
                        principalColumn: "ID",
                        onDelete: ReferentialAction.Restrict);
                });

            // This table is created after NavBarConfigurations because its foreign key targets
            // that table. Swapping the two CreateTable calls would declare a reference to a table
            // that does not exist yet.
            migrationBuilder.CreateTable(
                name: "MenuItems",
                columns: table => new
                {
                    ID = table.Column<byte[]>(type: "BLOB", nullable: false),
                    MenuText = table.Column<string>(type: "TEXT", nullable: true),
                    Target = table.Column<string>(type: "TEXT", nullable: true),
                    Url = table.Column<string>(type: "TEXT", nullable: true),
                    SortOrder = table.Column<int>(type: "INTEGER", nullable: false),
                    ImgBlobID = table.Column<int>(type: "INTEGER", nullable: true),
                    NavigateToBlobID = table.Column<bool>(type: "INTEGER", nullable: false),
                    GroupMenuItemID = table.Column<byte[]>(type: "BLOB", nullable: true),
                    Type = table.Column<string>(type: "TEXT", maxLength: 13, nullable: false),
                    NavBarConfigurationID = table.Column<byte[]>(type: "BLOB", nullable: true),
                    Visibility = table.Column<string>(type: "TEXT", nullable: true),
                    DateSyncModified = table.Column<string>(type: "TEXT", nullable: false, defaultValue: "0001-01-01 00:00:00+00:00"),
                    DateSyncCreated = table.Column<string>(type: "TEXT", nullable: false, defaultValue: "0001-01-01 00:00:00+00:00"),
                    _dateModified = table.Column<string>(type: "TEXT", nullable: false, defaultValue: "0001-01-01 00:00:00+00:00"),
                    _dateCreated = table.Column<string>(type: "TEXT", nullable: false, defaultValue: "0001-01-01 00:00:00+00:00"),
                    _modifiedByUserID = table.Column<byte[]>(type: "BLOB", nullable: true),
                    _createdByUserID = table.Column<byte[]>(type: "BLOB", nullable: true),
                    _alwaysExclude = table.Column<bool>(type: "INTEGER", nullable: false),
                    _compoundKey = table.Column<string>(type: "TEXT", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_MenuItems", x => x.ID);
                    // This self-reference lets an item name a parent group item in the same table.
                    // No onDelete is given, so the builder's default action applies here instead
                    // of Restrict.
                    table.ForeignKey(
                        name: "FK_MenuItems_MenuItems_GroupMenuItemID",
                        column: x => x.GroupMenuItemID,
                        principalTable: "MenuItems",
                        principalColumn: "ID");
                    // A configuration cannot be deleted while any menu item still references it.
                    table.ForeignKey(
                        name: "FK_MenuItems_NavBarConfigurations_NavBarConfigurationID",
                        column: x => x.NavBarConfigurationID,
                        principalTable: "NavBarConfigurations",
                        principalColumn: "ID",
                        onDelete: ReferentialAction.Restrict);
                });

            // Indexes DateSyncModified so rows can be filtered or ordered by sync time without a
            // full table scan. NavBarConfigurations gets the same index further down.
            migrationBuilder.CreateIndex(
                name: "IX_MenuItems_DateSyncModified",
                table: "MenuItems",
                column: "DateSyncModified");

            migrationBuilder.CreateIndex(
                name: "IX_MenuItems_GroupMenuItemID",
                table: "MenuItems",
                column: "GroupMenuItemID");

            migrationBuilder.CreateIndex(
                name: "IX_MenuItems_NavBarConfigurationID",
                table: "MenuItems",
                column: "NavBarConfigurationID");

            migrationBuilder.CreateIndex(
                name: "IX_NavBarConfigurations_DateSyncModified",
                table: "NavBarConfigurations",
                column: "DateSyncModified");

            // Unique allows at most one configuration per role. SQLite treats NULLs as distinct in
            // a unique index, so any number of rows with a null RoleId can coexist. For example,
            // rows (RoleId=A, UserId=null) and (RoleId=null, UserId=U) are both accepted, but a
            // second row with RoleId=A is rejected.
            migrationBuilder.CreateIndex(
                name: "IX_NavBarConfigurations_RoleId",
                table: "NavBarConfigurations",
                column: "RoleId",
                unique: true);

            // The same uniqueness holds per user: two configurations for one UserId are rejected,
            // while rows with a null UserId are not limited.
            migrationBuilder.CreateIndex(
                name: "IX_NavBarConfigurations_UserId",
                table: "NavBarConfigurations",
                column: "UserId",
                unique: true);
        }
    }
}
