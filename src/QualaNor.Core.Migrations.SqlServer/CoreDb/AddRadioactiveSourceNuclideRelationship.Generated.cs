using System;
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace QualaNor.Core.Migrations.SqlServer.CoreDb
{
    /// <inheritdoc />
    public partial class AddRadioactiveSourceNuclideRelationship : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // InitialActivity is a non-null float (double precision) with no default, so every
            // insert must supply it.
            migrationBuilder.CreateTable(
                name: "RadioactiveSourceNuclideRelationships",
                columns: table => new
                {
                    ID = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    DateCreated = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: false, defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0))),
                    DateDeleted = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: true),
                    DateModified = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: false, defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0))),
                    DateSyncCreated = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: false, defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0))),
                    DateSyncModified = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: false, defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0))),
                    InitialActivity = table.Column<double>(type: "float", nullable: false),
                    IsDeleted = table.Column<bool>(type: "bit", nullable: false),
                    NuclideId = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    RadioactiveSourceId = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    SyncSourceCreatedId = table.Column<Guid>(type: "uniqueidentifier", nullable: true),
                    SyncSourceModifiedId = table.Column<Guid>(type: "uniqueidentifier", nullable: true)
                },
                constraints: table =>
                {
                    // Only ID is unique, so one nuclide can be linked to the same source more than
                    // once, each row with its own InitialActivity.
                    table.PrimaryKey("PK_RadioactiveSourceNuclideRelationships", x => x.ID);
                    // The radioactive source is a row in Assets. Restrict makes deleting that
                    // asset fail while a link here references it, even if the link is flagged
                    // IsDeleted.
                    table.ForeignKey(
                        name: "FK_RadioactiveSourceNuclideRelationships_Assets_RadioactiveSourceId",
                        column: x => x.RadioactiveSourceId,
                        principalTable: "Assets",
                        principalColumn: "ID",
                        onDelete: ReferentialAction.Restrict);
                    // Deleting a nuclide likewise fails while any source still links to it.
                    table.ForeignKey(
                        name: "FK_RadioactiveSourceNuclideRelationships_Nuclides_NuclideId",
                        column: x => x.NuclideId,
                        principalTable: "Nuclides",
                        principalColumn: "ID",
                        onDelete: ReferentialAction.Restrict);
                });

            migrationBuilder.CreateIndex(
                name: "IX_RadioactiveSourceNuclideRelationships_DateSyncModified",
                table: "RadioactiveSourceNuclideRelationships",
                column: "DateSyncModified");

            migrationBuilder.CreateIndex(
                name: "IX_RadioactiveSourceNuclideRelationships_NuclideId",
                table: "RadioactiveSourceNuclideRelationships",
                column: "NuclideId");

            migrationBuilder.CreateIndex(
                name: "IX_RadioactiveSourceNuclideRelationships_RadioactiveSourceId",
                table: "RadioactiveSourceNuclideRelationships",
                column: "RadioactiveSourceId");
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Rolling back discards every source-to-nuclide link and its initial activity.
            migrationBuilder.DropTable(
                name: "RadioactiveSourceNuclideRelationships");
        }
    }
}
