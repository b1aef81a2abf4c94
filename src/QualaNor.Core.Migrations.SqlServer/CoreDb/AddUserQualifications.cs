/*
 * Creates, as an Entity Framework Core migration, a join table linking activities to the
 * qualification types they require. Up builds the table with a composite primary key and two
 * foreign keys that cascade on delete.
 */
using Microsoft.EntityFrameworkCore.Migrations;

namespace QualaNor.Core.Migrations.SqlServer.CoreDb
{
    [Microsoft.EntityFrameworkCore.Infrastructure.DbContext(typeof(QualaNor.Core.Database.CoreDbContext))]
    [Microsoft.EntityFrameworkCore.Migrations.Migration("20220221121639_AddUserQualifications")]
    public partial class AddUserQualifications : Migration
    {
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.CreateTable(
                name: "ActivityQualificationType",
                columns: table => new
                {
                    ActivitiesID = table.Column<int>(type: "int", nullable: false),
                    RequiredQualificationTypesID = table.Column<int>(type: "int", nullable: false)
                },
                constraints: table =>
                {
                    // The composite key means an activity can list a given qualification type at
                    // most once, while one type can still be required by many activities.
                    table.PrimaryKey("PK_ActivityQualificationType", x => new { x.ActivitiesID, x.RequiredQualificationTypesID });
                    // Deleting a row from issuereturn_Activities removes its links here, so no
                    // link outlives its activity.
                    table.ForeignKey(
                        name: "FK_ActivityQualificationType_issuereturn_Activities_ActivitiesID",
                        column: x => x.ActivitiesID,
                        principalTable: "issuereturn_Activities",
                        principalColumn: "ID",
                        onDelete: ReferentialAction.Cascade);
                    // Deleting a qualification type likewise drops every link that requires it,
                    // instead of blocking the delete.
                    table.ForeignKey(
                        name: "FK_ActivityQualificationType_QualificationTypes_RequiredQualificationTypesID",
                        column: x => x.RequiredQualificationTypesID,
                        principalTable: "QualificationTypes",
                        principalColumn: "ID",
                        onDelete: ReferentialAction.Cascade);
                });
        }
    }
}
