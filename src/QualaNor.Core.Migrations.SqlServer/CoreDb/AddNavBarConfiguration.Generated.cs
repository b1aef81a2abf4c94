/*
 * Creates the schema for navigation-bar and colour-band configuration: four new tables, their
 * indexes, and one foreign key from the existing ColorBands table. Tables are created in
 * dependency order, so NavBarConfigurations exists before MenuItems points at it, and
 * ColorBandConfigurations exists before ColorBands is linked to it. Customers, Facilities, Roles,
 * Users, GridLayers and ColorBands (with its ColorBandConfigurationId column) must already exist,
 * or the statements that reference them fail. Filtered unique indexes allow NavBarConfigurations
 * at most one row per role and one per user.
 */
using System;
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace QualaNor.Core.Migrations.SqlServer.CoreDb
{
    /// <inheritdoc />
    public partial class AddNavBarConfiguration : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // CustomerId and FacilityId are both nullable, so a configuration may point at a
            // customer, a facility, both or neither. DomainId is required but has no foreign key
            // here. Each non-null date column defaults to DateTimeOffset.MinValue, so an insert
            // that leaves one out stores that value instead of failing. DateDeleted is the only
            // nullable date column and stays NULL until it is set, next to the IsDeleted flag.
            migrationBuilder.CreateTable(
                name: "ColorBandConfigurations",
                columns: table => new
                {
                    ID = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    CustomerId = table.Column<Guid>(type: "uniqueidentifier", nullable: true),
                    DateCreated = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: false, defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0))),
                    DateDeleted = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: true),
                    DateModified = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: false, defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0))),
                    DateSyncCreated = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: false, defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0))),
                    DateSyncModified = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: false, defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0))),
                    DomainId = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    FacilityId = table.Column<Guid>(type: "uniqueidentifier", nullable: true),
                    IsDeleted = table.Column<bool>(type: "bit", nullable: false),
                    IsGradient = table.Column<bool>(type: "bit", nullable: false),
                    Name = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    SyncSourceCreatedId = table.Column<Guid>(type: "uniqueidentifier", nullable: true),
                    SyncSourceModifiedId = table.Column<Guid>(type: "uniqueidentifier", nullable: true),
                    UnitType = table.Column<string>(type: "nvarchar(max)", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_ColorBandConfigurations", x => x.ID);
                    // Restrict makes SQL Server refuse to delete a Customers row while any
                    // colour-band configuration still references it. A NULL CustomerId is not
                    // checked.
                    table.ForeignKey(
                        name: "FK_ColorBandConfigurations_Customers_CustomerId",
                        column: x => x.CustomerId,
                        principalTable: "Customers",
                        principalColumn: "ID",
                        onDelete: ReferentialAction.Restrict);
                    // The same applies to Facilities: a facility that a configuration points to
                    // cannot be deleted until that configuration is removed or re-pointed.
                    table.ForeignKey(
                        name: "FK_ColorBandConfigurations_Facilities_FacilityId",
                        column: x => x.FacilityId,
                        principalTable: "Facilities",
                        principalColumn: "ID",
                        onDelete: ReferentialAction.Restrict);
                });

            // RoleId and UserId are both nullable. The schema itself only limits duplicates,
            // through the unique indexes created further down, and does not require either one to
            // be set.
            migrationBuilder.CreateTable(
                name: "NavBarConfigurations",
                columns: table => new
                {
                    ID = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    DateCreated = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: false, defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0))),
                    DateDeleted = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: true),
                    DateModified = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: false, defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0))),
                    DateSyncCreated = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: false, defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0))),
                    DateSyncModified = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: false, defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0))),
                    IsDeleted = table.Column<bool>(type: "bit", nullable: false),
                    RoleId = table.Column<Guid>(type: "uniqueidentifier", nullable: true),
                    SyncSourceCreatedId = table.Column<Guid>(type: "uniqueidentifier", nullable: true),
                    SyncSourceModifiedId = table.Column<Guid>(type: "uniqueidentifier", nullable: true),
                    UserId = table.Column<Guid>(type: "uniqueidentifier", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_NavBarConfigurations", x => x.ID);
                    // Deleting a role that still owns a navigation-bar configuration is refused,
                    // so the configuration row has to be removed first.
                    table.ForeignKey(
                        name: "FK_NavBarConfigurations_Roles_RoleId",
                        column: x => x.RoleId,
                        principalTable: "Roles",
                        principalColumn: "ID",
                        onDelete: ReferentialAction.Restrict);
                    // The same Restrict rule blocks deleting a user who still owns a
                    // configuration.
                    table.ForeignKey(
                        name: "FK_NavBarConfigurations_Users_UserId",
                        column: x => x.UserId,
                        principalTable: "Users",
                        principalColumn: "ID",
                        onDelete: ReferentialAction.Restrict);
                });

            // WidgetConfiguration is keyed by a string rather than a Guid. At two bytes per
            // nvarchar character, nvarchar(450) keeps the key within SQL Server's 900-byte index
            // key limit (450 × 2 = 900). Height, Width, X, Y and Opacity are required integers
            // with no default, so every insert must supply them.
            migrationBuilder.CreateTable(
                name: "WidgetConfiguration",
                columns: table => new
                {
                    ID = table.Column<string>(type: "nvarchar(450)", nullable: false),
                    AutoPosition = table.Column<bool>(type: "bit", nullable: false),
                    BackgroundColorRgba = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    GridLayerID = table.Column<Guid>(type: "uniqueidentifier", nullable: true),
                    Height = table.Column<int>(type: "int", nullable: false),
                    Name = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    Opacity = table.Column<int>(type: "int", nullable: false),
                    Width = table.Column<int>(type: "int", nullable: false),
                    X = table.Column<int>(type: "int", nullable: false),
                    Y = table.Column<int>(type: "int", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_WidgetConfiguration", x => x.ID);
                    // Restrict blocks deleting a GridLayers row that any widget still references.
                    // A NULL GridLayerID refers to no layer.
                    table.ForeignKey(
                        name: "FK_WidgetConfiguration_GridLayers_GridLayerID",
                        column: x => x.GridLayerID,
                        principalTable: "GridLayers",
                        principalColumn: "ID",
                        onDelete: ReferentialAction.Restrict);
                });

            // MenuItems builds a tree inside one table: GroupMenuItemID points at another
            // MenuItems row, and NavBarConfigurationID attaches an item to a navigation bar. Both
            // are nullable. MenuItemType is required and capped at 13 characters, so SQL Server
            // rejects a longer value with a truncation error. Level is a required integer with no
            // default, while Order may be NULL.
            migrationBuilder.CreateTable(
                name: "MenuItems",
                columns: table => new
                {
                    ID = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    DateCreated = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: false, defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0))),
                    DateDeleted = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: true),
                    DateModified = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: false, defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0))),
                    DateSyncCreated = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: false, defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0))),
                    DateSyncModified = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: false, defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0))),
                    GroupMenuItemID = table.Column<Guid>(type: "uniqueidentifier", nullable: true),
                    Hint = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    Icon = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    IsDeleted = table.Column<bool>(type: "bit", nullable: false),
                    IsSysAdminOnly = table.Column<bool>(type: "bit", nullable: false),
                    Level = table.Column<int>(type: "int", nullable: false),
                    MenuItemType = table.Column<string>(type: "nvarchar(13)", maxLength: 13, nullable: false),
                    NavBarConfigurationID = table.Column<Guid>(type: "uniqueidentifier", nullable: true),
                    Order = table.Column<int>(type: "int", nullable: true),
                    SyncSourceCreatedId = table.Column<Guid>(type: "uniqueidentifier", nullable: true),
                    SyncSourceModifiedId = table.Column<Guid>(type: "uniqueidentifier", nullable: true),
                    Title = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    Url = table.Column<string>(type: "nvarchar(max)", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_MenuItems", x => x.ID);
                    // No onDelete is passed for this self-reference, so EF Core uses
                    // ReferentialAction.NoAction. Deleting an item that other items still name as
                    // their group fails, and those children must be re-pointed or deleted first.
                    table.ForeignKey(
                        name: "FK_MenuItems_MenuItems_GroupMenuItemID",
                        column: x => x.GroupMenuItemID,
                        principalTable: "MenuItems",
                        principalColumn: "ID");
                    // A navigation bar cannot be deleted while menu items reference it. This
                    // constraint is the reason NavBarConfigurations is created before MenuItems.
                    table.ForeignKey(
                        name: "FK_MenuItems_NavBarConfigurations_NavBarConfigurationID",
                        column: x => x.NavBarConfigurationID,
                        principalTable: "NavBarConfigurations",
                        principalColumn: "ID",
                        onDelete: ReferentialAction.Restrict);
                });

            // Each foreign-key column gets a non-unique index. SQL Server can then find
            // referencing rows by seek when it joins or checks a parent delete.
            migrationBuilder.CreateIndex(
                name: "IX_ColorBandConfigurations_CustomerId",
                table: "ColorBandConfigurations",
                column: "CustomerId");

            // The DateSyncModified indexes (here, on MenuItems and on NavBarConfigurations) let
            // queries that filter or order by that timestamp use an index instead of scanning the
            // table.
            migrationBuilder.CreateIndex(
                name: "IX_ColorBandConfigurations_DateSyncModified",
                table: "ColorBandConfigurations",
                column: "DateSyncModified");

            migrationBuilder.CreateIndex(
                name: "IX_ColorBandConfigurations_FacilityId",
                table: "ColorBandConfigurations",
                column: "FacilityId");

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

            // The index is unique but filtered to non-null RoleId. Any number of rows may have a
            // NULL RoleId, while a second row with the same non-null RoleId is rejected. For
            // example, two user-only configurations with RoleId NULL can coexist, but two
            // configurations for one role fail on insert. Without the filter, SQL Server's unique
            // index would count NULL as a value and allow only one such row.
            migrationBuilder.CreateIndex(
                name: "IX_NavBarConfigurations_RoleId",
                table: "NavBarConfigurations",
                column: "RoleId",
                unique: true,
                filter: "[RoleId] IS NOT NULL");

            // The same rule per user: at most one configuration for each non-null UserId, and any
            // number of rows with UserId NULL.
            migrationBuilder.CreateIndex(
                name: "IX_NavBarConfigurations_UserId",
                table: "NavBarConfigurations",
                column: "UserId",
                unique: true,
                filter: "[UserId] IS NOT NULL");

            migrationBuilder.CreateIndex(
                name: "IX_WidgetConfiguration_GridLayerID",
                table: "WidgetConfiguration",
                column: "GridLayerID");

            // This runs last because it needs the principal table created above. SQL Server checks
            // existing rows when the constraint is added, so any ColorBands row whose
            // ColorBandConfigurationId matches no configuration makes this statement fail.
            migrationBuilder.AddForeignKey(
                name: "FK_ColorBands_ColorBandConfigurations_ColorBandConfigurationId",
                table: "ColorBands",
                column: "ColorBandConfigurationId",
                principalTable: "ColorBandConfigurations",
                principalColumn: "ID",
                onDelete: ReferentialAction.Restrict);
        }
    }
}
