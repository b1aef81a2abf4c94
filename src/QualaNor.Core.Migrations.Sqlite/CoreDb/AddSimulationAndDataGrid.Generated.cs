/*
 * Adds a nullable SelectedDataGridConfigurationId to ViewSettings and creates the
 * DataGridConfigurations table. Each configuration has a required DomainId and optional
 * CustomerId, FacilityId and UserId, with Widgets held as a single TEXT value. Only CustomerId and
 * FacilityId get foreign keys, and both are indexed along with DateSyncModified.
 */
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace QualaNor.Core.Migrations.Sqlite.CoreDb
{
    /// <inheritdoc />
    public partial class AddSimulationAndDataGrid : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Nullable with no default, so existing ViewSettings rows read NULL. No foreign key is
            // declared for this column here, so SQLite does not check its values against
            // DataGridConfigurations.
            migrationBuilder.AddColumn<byte[]>(
                name: "SelectedDataGridConfigurationId",
                table: "ViewSettings",
                type: "BLOB",
                nullable: true);

            // ID is keyed through annotations, so the constraints block holds only the two foreign
            // keys. DateSyncCreated and DateSyncModified are required with the minimum timestamp
            // default, while both SyncSource IDs are optional.
            migrationBuilder.CreateTable(
                name: "DataGridConfigurations",
                columns: table => new
                {
                    ID = table.Column<byte[]>(type: "BLOB", nullable: false)
                        .Annotation("Sqlite:InlinePrimaryKey", true)
                        .Annotation("Sqlite:InlinePrimaryKeyName", "PK_DataGridConfigurations"),
                    CustomerId = table.Column<byte[]>(type: "BLOB", nullable: true),
                    DateCreated = table.Column<string>(type: "TEXT", nullable: false, defaultValue: "0001-01-01 00:00:00+00:00"),
                    DateDeleted = table.Column<string>(type: "TEXT", nullable: true),
                    DateModified = table.Column<string>(type: "TEXT", nullable: false, defaultValue: "0001-01-01 00:00:00+00:00"),
                    DateSyncCreated = table.Column<string>(type: "TEXT", nullable: false, defaultValue: "0001-01-01 00:00:00+00:00"),
                    DateSyncModified = table.Column<string>(type: "TEXT", nullable: false, defaultValue: "0001-01-01 00:00:00+00:00"),
                    DomainId = table.Column<byte[]>(type: "BLOB", nullable: false),
                    FacilityId = table.Column<byte[]>(type: "BLOB", nullable: true),
                    IsDeleted = table.Column<bool>(type: "INTEGER", nullable: false),
                    Name = table.Column<string>(type: "TEXT", nullable: true),
                    SyncSourceCreatedId = table.Column<byte[]>(type: "BLOB", nullable: true),
                    SyncSourceModifiedId = table.Column<byte[]>(type: "BLOB", nullable: true),
                    UserId = table.Column<byte[]>(type: "BLOB", nullable: true),
                    Widgets = table.Column<string>(type: "TEXT", nullable: true)
                },
                constraints: table =>
                {
                    // Both keys are nullable, so a configuration need not belong to a customer or
                    // a facility. When one is set, Restrict stops that customer or facility from
                    // being deleted while the configuration refers to it.
                    table.ForeignKey(
                        name: "FK_DataGridConfigurations_Customers_CustomerId",
                        column: x => x.CustomerId,
                        principalTable: "Customers",
                        principalColumn: "ID",
                        onDelete: ReferentialAction.Restrict);
                    table.ForeignKey(
                        name: "FK_DataGridConfigurations_Facilities_FacilityId",
                        column: x => x.FacilityId,
                        principalTable: "Facilities",
                        principalColumn: "ID",
                        onDelete: ReferentialAction.Restrict);
                });

            // SQLite creates no index for foreign key columns, so CustomerId and FacilityId get
            // one each. This also keeps the check that runs when a customer or facility is deleted
            // from scanning this table.
            migrationBuilder.CreateIndex(
                name: "IX_DataGridConfigurations_CustomerId",
                table: "DataGridConfigurations",
                column: "CustomerId");

            migrationBuilder.CreateIndex(
                name: "IX_DataGridConfigurations_DateSyncModified",
                table: "DataGridConfigurations",
                column: "DateSyncModified");

            migrationBuilder.CreateIndex(
                name: "IX_DataGridConfigurations_FacilityId",
                table: "DataGridConfigurations",
                column: "FacilityId");
        }
    }
}
