using System;
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace QualaNor.Core.Migrations.SqlServer.CoreDb
{
    /// <inheritdoc />
    public partial class AddRadioactiveSourceWorkingLifeExtension : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // StartDate and EndDate are non-null and default to 0001-01-01 at offset zero when
            // omitted. The schema does not require EndDate to be on or after StartDate.
            migrationBuilder.CreateTable(
                name: "RadioactiveSourceWorkingLifeExtensions",
                columns: table => new
                {
                    ID = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    DateCreated = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: false, defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0))),
                    DateDeleted = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: true),
                    DateModified = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: false, defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0))),
                    DateSyncCreated = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: false, defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0))),
                    DateSyncModified = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: false, defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0))),
                    Duration_ID = table.Column<Guid>(type: "uniqueidentifier", nullable: true),
                    Duration_Quantity = table.Column<double>(type: "float", nullable: true),
                    Duration_Unit = table.Column<int>(type: "int", nullable: true),
                    EndDate = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: false, defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0))),
                    Interval_ID = table.Column<Guid>(type: "uniqueidentifier", nullable: true),
                    Interval_Quantity = table.Column<double>(type: "float", nullable: true),
                    Interval_Unit = table.Column<int>(type: "int", nullable: true),
                    IsDeleted = table.Column<bool>(type: "bit", nullable: false),
                    RadioactiveSourceId = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    RoutineTestDefinitionId = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    StartDate = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: false, defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0))),
                    SyncSourceCreatedId = table.Column<Guid>(type: "uniqueidentifier", nullable: true),
                    SyncSourceModifiedId = table.Column<Guid>(type: "uniqueidentifier", nullable: true)
                },
                constraints: table =>
                {
                    // Only ID is unique, so a source can hold several extensions, even for the
                    // same routine test definition.
                    table.PrimaryKey("PK_RadioactiveSourceWorkingLifeExtensions", x => x.ID);
                    // Restrict makes deleting the source's Assets row fail while any extension,
                    // deleted-flagged or not, still references it.
                    table.ForeignKey(
                        name: "FK_RadioactiveSourceWorkingLifeExtensions_Assets_RadioactiveSourceId",
                        column: x => x.RadioactiveSourceId,
                        principalTable: "Assets",
                        principalColumn: "ID",
                        onDelete: ReferentialAction.Restrict);
                    // Each extension must name an existing routine test definition, which then
                    // cannot be deleted while referenced.
                    table.ForeignKey(
                        name: "FK_RadioactiveSourceWorkingLifeExtensions_RoutineTestDefinitions_RoutineTestDefinitionId",
                        column: x => x.RoutineTestDefinitionId,
                        principalTable: "RoutineTestDefinitions",
                        principalColumn: "ID",
                        onDelete: ReferentialAction.Restrict);
                });

            // This lets extensions be found by modification time without scanning the table.
            migrationBuilder.CreateIndex(
                name: "IX_RadioactiveSourceWorkingLifeExtensions_DateSyncModified",
                table: "RadioactiveSourceWorkingLifeExtensions",
                column: "DateSyncModified");

            // SQL Server does not index foreign key columns by itself. These two indexes serve
            // lookups by source or definition and the Restrict check on delete.
            migrationBuilder.CreateIndex(
                name: "IX_RadioactiveSourceWorkingLifeExtensions_RadioactiveSourceId",
                table: "RadioactiveSourceWorkingLifeExtensions",
                column: "RadioactiveSourceId");

            migrationBuilder.CreateIndex(
                name: "IX_RadioactiveSourceWorkingLifeExtensions_RoutineTestDefinitionId",
                table: "RadioactiveSourceWorkingLifeExtensions",
                column: "RoutineTestDefinitionId");
        }
    }
}
