/*
 * Creates a ColorBands table with its primary key, two optional foreign keys and four
 * single-column indexes, and Down removes all of it with one table drop. Each row pairs a color
 * string of at most nine characters with a double ThresholdValue and names a band configuration
 * through ColorBandConfigurationId. Besides those, every row carries the create, modify, delete
 * and sync date columns and the IsDeleted flag that the other tables in these migrations also use.
 */
using System;
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace QualaNor.Core.Migrations.SqlServer.CoreDb
{
    /// <inheritdoc />
    public partial class AddAssetStateColor : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Each non-null date column defaults to the minimum DateTimeOffset, 0001-01-01 at
            // offset zero, so an insert that leaves one out still succeeds with that value.
            // ColorBandConfigurationId and DomainId are required but have no foreign key here, so
            // the database does not check them against any table.
            migrationBuilder.CreateTable(
                name: "ColorBands",
                columns: table => new
                {
                    ID = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    Color = table.Column<string>(type: "nvarchar(9)", maxLength: 9, nullable: true),
                    ColorBandConfigurationId = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    CustomerId = table.Column<Guid>(type: "uniqueidentifier", nullable: true),
                    DateCreated = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: false, defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0))),
                    DateDeleted = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: true),
                    DateModified = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: false, defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0))),
                    DateSyncCreated = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: false, defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0))),
                    DateSyncModified = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: false, defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0))),
                    DomainId = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    FacilityId = table.Column<Guid>(type: "uniqueidentifier", nullable: true),
                    IsDeleted = table.Column<bool>(type: "bit", nullable: false),
                    SyncSourceCreatedId = table.Column<Guid>(type: "uniqueidentifier", nullable: true),
                    SyncSourceModifiedId = table.Column<Guid>(type: "uniqueidentifier", nullable: true),
                    ThresholdValue = table.Column<double>(type: "float", nullable: false)
                },
                constraints: table =>
                {
                    // ID has no default or identity, so every insert must supply the GUID key
                    // itself.
                    table.PrimaryKey("PK_ColorBands", x => x.ID);
                    // CustomerId and FacilityId are both nullable, so a band can be tied to a
                    // customer, a facility, both or neither.
                    table.ForeignKey(
                        name: "FK_ColorBands_Customers_CustomerId",
                        column: x => x.CustomerId,
                        principalTable: "Customers",
                        principalColumn: "ID",
                        onDelete: ReferentialAction.Restrict);
                    // As with the customer link, Restrict makes deleting a facility fail while any
                    // band, including one with IsDeleted set, still refers to it.
                    table.ForeignKey(
                        name: "FK_ColorBands_Facilities_FacilityId",
                        column: x => x.FacilityId,
                        principalTable: "Facilities",
                        principalColumn: "ID",
                        onDelete: ReferentialAction.Restrict);
                });

            // Speeds finding all bands of one configuration; because no foreign key covers this
            // column, this index is the only structure the database keeps for it.
            migrationBuilder.CreateIndex(
                name: "IX_ColorBands_ColorBandConfigurationId",
                table: "ColorBands",
                column: "ColorBandConfigurationId");

            // SQL Server does not index foreign key columns on its own, so this index and the
            // facility index below keep lookups and the Restrict checks on deletes from scanning
            // the table.
            migrationBuilder.CreateIndex(
                name: "IX_ColorBands_CustomerId",
                table: "ColorBands",
                column: "CustomerId");

            // Supports queries that filter or order bands by their last sync modification time.
            migrationBuilder.CreateIndex(
                name: "IX_ColorBands_DateSyncModified",
                table: "ColorBands",
                column: "DateSyncModified");

            migrationBuilder.CreateIndex(
                name: "IX_ColorBands_FacilityId",
                table: "ColorBands",
                column: "FacilityId");
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Dropping the table also removes its key, foreign keys and indexes, so no separate
            // drop steps are needed.
            migrationBuilder.DropTable(
                name: "ColorBands");
        }
    }
}
