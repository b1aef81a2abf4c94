/*
 * Moves the link between an asset and a nuclide, with its initial activity, from two columns on
 * Assets into a new RadioactiveSourceNuclideRelationships table whose rows each join one asset to
 * one nuclide. Up removes the old foreign key, index and columns, then builds the new table with
 * its keys and indexes. Down undoes this in reverse order. No data is copied in either direction,
 * so existing values are lost.
 */
using Sylenix.CS.Universal;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using QualaNor.Core.Database;

#nullable disable

namespace QualaNor.Core.Migrations.Sqlite.CoreDb;

/// <inheritdoc />
[DbContext(typeof(CoreDbContext))]
[Migration("20230621102310_AddRadioactiveSourceNuclideRelationship")]
public partial class AddRadioactiveSourceNuclideRelationship : Migration {
    /// <inheritdoc />
    protected override void Up(MigrationBuilder migrationBuilder) {
        // The foreign key and the index both refer to NuclideId, so they are removed before that
        // column is dropped.
        migrationBuilder.DropForeignKey("FK_Assets_Nuclides_NuclideId", "Assets");

        migrationBuilder.DropIndex("IX_Assets_NuclideId", "Assets");

        migrationBuilder.DropColumn("InitialActivity", "Assets");

        migrationBuilder.DropColumn("NuclideId", "Assets");

        // Positional column arguments are type, unicode, maximum length, row version, name,
        // nullable and default value. Only DateSynced, UserNotes and Settings accept null. The
        // four date columns default to the earliest date-time as text, so inserts that omit them
        // still satisfy NOT NULL.
        migrationBuilder.CreateTable(
            "RadioactiveSourceNuclideRelationships",
            table => new {
                ID = table.Column<byte[]>("BLOB", null, null, false, null, false, null),
                NuclideId = table.Column<byte[]>("BLOB", null, null, false, null, false, null),
                RadioactiveSourceId = table.Column<byte[]>("BLOB", null, null, false, null, false, null),
                InitialActivity = table.Column<double>("REAL", null, null, false, null, false, null),
                DateSyncModified =
                    table.Column<string>("TEXT", null, null, false, null, false, "0001-01-01 00:00:00+00:00"),
                DateRemoteModified =
                    table.Column<string>("TEXT", null, null, false, null, false, "0001-01-01 00:00:00+00:00"),
                DateDeviceModified =
                    table.Column<string>("TEXT", null, null, false, null, false, "0001-01-01 00:00:00+00:00"),
                DateCreated =
                    table.Column<string>("TEXT", null, null, false, null, false, "0001-01-01 00:00:00+00:00"),
                DateSynced = table.Column<byte[]>("BLOB", null, null, false, null, true, null),
                UserNotes = table.Column<byte[]>("BLOB", null, null, false, null, true, null),
                Deleted = table.Column<bool>("INTEGER", null, null, false, null, false, null),
                Settings = table.Column<string>("TEXT", null, null, false, null, true, null)
            },
            null,
            table => {
                table.PrimaryKey("PK_RadioactiveSourceNuclideRelationships", x => x.ID);
                // Restrict makes deleting an asset that still has relationship rows fail instead
                // of cascading.
                table.ForeignKey("FK_RadioactiveSourceNuclideRelationships_Assets_RadioactiveSourceId",
                    x => x.RadioactiveSourceId, "Assets", "ID", onDelete: ReferentialAction.Restrict);
                // Restrict likewise blocks deleting a nuclide that relationship rows still
                // reference.
                table.ForeignKey("FK_RadioactiveSourceNuclideRelationships_Nuclides_NuclideId", x => x.NuclideId,
                    "Nuclides", "ID", onDelete: ReferentialAction.Restrict);
            });

        // Lets lookups and ordering by DateSyncModified use an index instead of a full table scan.
        migrationBuilder.CreateIndex(
            "IX_RadioactiveSourceNuclideRelationships_DateSyncModified",
            "RadioactiveSourceNuclideRelationships",
            "DateSyncModified");

        migrationBuilder.CreateIndex(
            "IX_RadioactiveSourceNuclideRelationships_NuclideId",
            "RadioactiveSourceNuclideRelationships",
            "NuclideId");

        migrationBuilder.CreateIndex(
            "IX_RadioactiveSourceNuclideRelationships_RadioactiveSourceId",
            "RadioactiveSourceNuclideRelationships",
            "RadioactiveSourceId");
    }

    /// <inheritdoc />
    protected override void Down(MigrationBuilder migrationBuilder) {
        // All relationship rows are discarded here.
        migrationBuilder.DropTable("RadioactiveSourceNuclideRelationships");

        // The restored columns are nullable and start empty, because nothing copies values back
        // from the dropped table.
        migrationBuilder.AddColumn<double>("InitialActivity", "Assets", "REAL", null, null, false, null, true);

        migrationBuilder.AddColumn<byte[]>("NuclideId", "Assets", "BLOB", null, null, false, null, true);

        // The index is recreated before the foreign key, the reverse of the order in which Up
        // removed them.
        migrationBuilder.CreateIndex("IX_Assets_NuclideId", "Assets", "NuclideId");

        migrationBuilder.AddForeignKey("FK_Assets_Nuclides_NuclideId", "Assets", "NuclideId", "Nuclides", null, null,
            "ID", onDelete: ReferentialAction.Restrict);
    }
}
