/*
 * Creates the DataGridConfigurations and GridLayers tables and their indexes.
 * DataGridConfigurations has optional foreign keys to Customers and Facilities, plus a required
 * DomainId and an optional UserId that carry no constraint here. GridLayers stores a required
 * DataGridConfigurationID and an integer ZIndex for each layer. Both tables are created before any
 * index is built, and every index is non-unique.
 */
using System;
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace QualaNor.Core.Migrations.SqlServer.CoreDb
{
    /// <inheritdoc />
    public partial class AddSimulationAndDataGrid : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // CustomerId and FacilityId are nullable, so a configuration may belong to neither,
            // while DomainId is required. Layers is free text in nvarchar(max), and non-null dates
            // default to 0001-01-01 00:00 +00:00.
            migrationBuilder.CreateTable(
                name: "DataGridConfigurations",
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
                    Layers = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    Name = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    SyncSourceCreatedId = table.Column<Guid>(type: "uniqueidentifier", nullable: true),
                    SyncSourceModifiedId = table.Column<Guid>(type: "uniqueidentifier", nullable: true),
                    UserId = table.Column<Guid>(type: "uniqueidentifier", nullable: true)
                },
                constraints: table =>
                {
                    // The GUID primary key has no database default, so each insert must supply its
                    // ID.
                    table.PrimaryKey("PK_DataGridConfigurations", x => x.ID);
                    // Restrict blocks deleting a customer that a configuration still references;
                    // rows whose CustomerId is NULL are not checked.
                    table.ForeignKey(
                        name: "FK_DataGridConfigurations_Customers_CustomerId",
                        column: x => x.CustomerId,
                        principalTable: "Customers",
                        principalColumn: "ID",
                        onDelete: ReferentialAction.Restrict);
                    // Same Restrict rule for facilities: configurations must be reassigned or
                    // removed before their facility can be deleted.
                    table.ForeignKey(
                        name: "FK_DataGridConfigurations_Facilities_FacilityId",
                        column: x => x.FacilityId,
                        principalTable: "Facilities",
                        principalColumn: "ID",
                        onDelete: ReferentialAction.Restrict);
                });

            // Each layer needs both DataGridConfigurationID and ZIndex, since neither column
            // allows NULL or has a default; HTMLID is optional text.
            migrationBuilder.CreateTable(
                name: "GridLayers",
                columns: table => new
                {
                    ID = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    DataGridConfigurationID = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    DateCreated = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: false, defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0))),
                    DateDeleted = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: true),
                    DateModified = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: false, defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0))),
                    DateSyncCreated = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: false, defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0))),
                    DateSyncModified = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: false, defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0))),
                    HTMLID = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    IsDeleted = table.Column<bool>(type: "bit", nullable: false),
                    SyncSourceCreatedId = table.Column<Guid>(type: "uniqueidentifier", nullable: true),
                    SyncSourceModifiedId = table.Column<Guid>(type: "uniqueidentifier", nullable: true),
                    ZIndex = table.Column<int>(type: "int", nullable: false)
                },
                constraints: table =>
                {
                    // The GUID primary key for layers, with no database default.
                    table.PrimaryKey("PK_GridLayers", x => x.ID);
                });

            // Backs the CustomerId foreign key, which SQL Server does not index on its own.
            migrationBuilder.CreateIndex(
                name: "IX_DataGridConfigurations_CustomerId",
                table: "DataGridConfigurations",
                column: "CustomerId");

            // Lets queries filter configurations by DateSyncModified without scanning the whole
            // table.
            migrationBuilder.CreateIndex(
                name: "IX_DataGridConfigurations_DateSyncModified",
                table: "DataGridConfigurations",
                column: "DateSyncModified");

            // Backs the FacilityId foreign key, so joins and the Restrict check on facility
            // deletes can use an index.
            migrationBuilder.CreateIndex(
                name: "IX_DataGridConfigurations_FacilityId",
                table: "DataGridConfigurations",
                column: "FacilityId");

            // Gives GridLayers the same DateSyncModified index as DataGridConfigurations.
            migrationBuilder.CreateIndex(
                name: "IX_GridLayers_DateSyncModified",
                table: "GridLayers",
                column: "DateSyncModified");
        }
    }
}
