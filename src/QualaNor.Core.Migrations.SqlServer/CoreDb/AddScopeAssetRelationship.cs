/*
 * Reshapes the foreign keys from the Assets table to Customers and Facilities. Up drops three
 * constraints per principal table and recreates one per table with restricted deletes, and Down
 * reverses this to restore three constraints per table. In both methods every drop runs before any
 * add, so a name that is being re-added never clashes with a constraint that still exists.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Migrations;
using QualaNor.Core.Database;

#nullable disable

namespace QualaNor.Core.Migrations.SqlServer.CoreDb
{
    [DbContext(typeof(CoreDbContext))]
    [Migration("20230131112735_AddScopeAssetRelationship")]
    public partial class AddScopeAssetRelationship : Migration
    {
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // These drops must come first, because the unsuffixed names are recreated below and
            // adding a constraint under an existing name would fail.
            migrationBuilder.DropForeignKey("FK_Assets_Customers_CustomerId", "Assets");

            migrationBuilder.DropForeignKey("FK_Assets_Customers_CustomerId1", "Assets");

            migrationBuilder.DropForeignKey("FK_Assets_Customers_CustomerId2", "Assets");

            migrationBuilder.DropForeignKey("FK_Assets_Facilities_FacilityId", "Assets");

            migrationBuilder.DropForeignKey("FK_Assets_Facilities_FacilityId1", "Assets");

            migrationBuilder.DropForeignKey("FK_Assets_Facilities_FacilityId2", "Assets");

            // With Restrict, the database rejects deleting a Customers row while any Assets row
            // still refers to it through CustomerId.
            migrationBuilder.AddForeignKey("FK_Assets_Customers_CustomerId", "Assets", "CustomerId", "Customers", principalColumn: "ID", onDelete: ReferentialAction.Restrict);

            migrationBuilder.AddForeignKey("FK_Assets_Facilities_FacilityId", "Assets", "FacilityId", "Facilities", principalColumn: "ID", onDelete: ReferentialAction.Restrict);
        }

        /// <summary>
        /// Down first removes the two constraints that Up created, which frees their names for the
        /// re-adds that follow.
        /// </summary>
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.DropForeignKey("FK_Assets_Customers_CustomerId", "Assets");

            migrationBuilder.DropForeignKey("FK_Assets_Facilities_FacilityId", "Assets");

            // The unsuffixed constraint is restored with NoAction, while the two suffixed ones
            // below use Restrict, and all three point at the same CustomerId column.
            migrationBuilder.AddForeignKey("FK_Assets_Customers_CustomerId", "Assets", "CustomerId", "Customers", principalColumn: "ID", onDelete: ReferentialAction.NoAction);

            migrationBuilder.AddForeignKey("FK_Assets_Customers_CustomerId1", "Assets", "CustomerId", "Customers", principalColumn: "ID", onDelete: ReferentialAction.Restrict);

            migrationBuilder.AddForeignKey("FK_Assets_Customers_CustomerId2", "Assets", "CustomerId", "Customers", principalColumn: "ID", onDelete: ReferentialAction.Restrict);

            // Facilities follows the same pattern: NoAction on the unsuffixed name and Restrict on
            // both suffixed names, all over FacilityId.
            migrationBuilder.AddForeignKey("FK_Assets_Facilities_FacilityId", "Assets", "FacilityId", "Facilities", principalColumn: "ID", onDelete: ReferentialAction.NoAction);

            migrationBuilder.AddForeignKey("FK_Assets_Facilities_FacilityId1", "Assets", "FacilityId", "Facilities", principalColumn: "ID", onDelete: ReferentialAction.Restrict);

            migrationBuilder.AddForeignKey("FK_Assets_Facilities_FacilityId2", "Assets", "FacilityId", "Facilities", principalColumn: "ID", onDelete: ReferentialAction.Restrict);
        }
    }
}
