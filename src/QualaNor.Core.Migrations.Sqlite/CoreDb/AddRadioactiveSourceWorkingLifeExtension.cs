/*
 * Applies a schema change to the SQLite database behind CoreDbContext by creating the
 * RadioactiveSourceWorkingLifeExtensions table. Each row ties one row in Assets, through
 * RadioactiveSourceId, to one row in RoutineTestDefinitions, and also carries sync bookkeeping
 * columns, key and value blobs, and notes. Up first creates the table with its primary key and two
 * foreign keys, then adds three single-column indexes.
 */
using System;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using QualaNor.Core.Database;

#nullable disable

namespace QualaNor.Core.Migrations.Sqlite.CoreDb
{
    [DbContext(typeof(CoreDbContext))]
    [Migration("20251003084107_AddRadioactiveSourceWorkingLifeExtension")]
    public partial class AddRadioactiveSourceWorkingLifeExtension : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Row identifiers are byte arrays stored as BLOB, while the two sync user columns hold
            // Guids as TEXT. The five date columns are non-null TEXT with a fixed default, so an
            // insert that leaves them out still succeeds. ChangesAreLocalOnly is a bool stored as
            // INTEGER, because SQLite has no separate boolean type.
            migrationBuilder.CreateTable(
                name: "RadioactiveSourceWorkingLifeExtensions",
                columns: table => new
                {
                    ID = table.Column<byte[]>(type: "BLOB", nullable: false),
                    RadioactiveSourceId = table.Column<byte[]>(type: "BLOB", nullable: false),
                    RoutineTestDefinitionId = table.Column<byte[]>(type: "BLOB", nullable: false),
                    SyncCreatedBy = table.Column<Guid>(type: "TEXT", nullable: true),
                    RevisionAtSyncCreated = table.Column<int>(type: "INTEGER", nullable: true),
                    VersionAtSyncCreated = table.Column<double>(type: "REAL", nullable: true),
                    SyncModifiedBy = table.Column<Guid>(type: "TEXT", nullable: true),
                    RevisionAtSyncModified = table.Column<int>(type: "INTEGER", nullable: true),
                    VersionAtSyncModified = table.Column<double>(type: "REAL", nullable: true),
                    DateCreated = table.Column<string>(type: "TEXT", nullable: false, defaultValue: "0001-01-01 00:00:00+00:00"),
                    DateDeleted = table.Column<string>(type: "TEXT", nullable: false, defaultValue: "0001-01-01 00:00:00+00:00"),
                    DateModified = table.Column<string>(type: "TEXT", nullable: false, defaultValue: "0001-01-01 00:00:00+00:00"),
                    DateSynced = table.Column<string>(type: "TEXT", nullable: false, defaultValue: "0001-01-01 00:00:00+00:00"),
                    DateSyncModified = table.Column<string>(type: "TEXT", nullable: false, defaultValue: "0001-01-01 00:00:00+00:00"),
                    KEY = table.Column<byte[]>(type: "BLOB", nullable: true),
                    VALUE = table.Column<byte[]>(type: "BLOB", nullable: true),
                    ChangesAreLocalOnly = table.Column<bool>(type: "INTEGER", nullable: false),
                    Notes = table.Column<string>(type: "TEXT", nullable: true)
                },
                constraints: table =>
                {
                    // ID is the primary key, so each extension row needs a unique, non-null byte
                    // array.
                    table.PrimaryKey("PK_RadioactiveSourceWorkingLifeExtensions", x => x.ID);
                    // With Restrict, deleting an Assets row fails while any extension row still
                    // points to it, so those extension rows must be removed first.
                    table.ForeignKey(
                        name: "FK_RadioactiveSourceWorkingLifeExtensions_Assets_RadioactiveSourceId",
                        column: x => x.RadioactiveSourceId,
                        principalTable: "Assets",
                        principalColumn: "ID",
                        onDelete: ReferentialAction.Restrict);
                    // This foreign key uses the same Restrict rule for RoutineTestDefinitions, so
                    // a definition still in use by an extension row cannot be deleted.
                    table.ForeignKey(
                        name: "FK_RadioactiveSourceWorkingLifeExtensions_RoutineTestDefinitions_RoutineTestDefinitionId",
                        column: x => x.RoutineTestDefinitionId,
                        principalTable: "RoutineTestDefinitions",
                        principalColumn: "ID",
                        onDelete: ReferentialAction.Restrict);
                });

            // This index serves queries that filter or sort rows by DateSyncModified.
            migrationBuilder.CreateIndex(
                name: "IX_RadioactiveSourceWorkingLifeExtensions_DateSyncModified",
                table: "RadioactiveSourceWorkingLifeExtensions",
                column: "DateSyncModified");

            // SQLite does not index the child column of a foreign key on its own. This index
            // speeds lookups by source and the Restrict check when an Assets row is deleted.
            migrationBuilder.CreateIndex(
                name: "IX_RadioactiveSourceWorkingLifeExtensions_RadioactiveSourceId",
                table: "RadioactiveSourceWorkingLifeExtensions",
                column: "RadioactiveSourceId");

            // This index does the same for RoutineTestDefinitionId, covering lookups by definition
            // and the Restrict check when a definition is deleted.
            migrationBuilder.CreateIndex(
                name: "IX_RadioactiveSourceWorkingLifeExtensions_RoutineTestDefinitionId",
                table: "RadioactiveSourceWorkingLifeExtensions",
                column: "RoutineTestDefinitionId");
        }
    }
}
