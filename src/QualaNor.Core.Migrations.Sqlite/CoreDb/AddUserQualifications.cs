/*
 * Creates a join table in the SQLite core database that links rows of issuereturn_Activities to
 * rows of QualificationTypes, so that each activity can require several qualification types and
 * each type can serve several activities.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using QualaNor.Core.Database;

#nullable disable

namespace QualaNor.Core.Migrations.Sqlite.CoreDb
{
    [DbContext(typeof(CoreDbContext))]
    [Migration("20220221121639_AddUserQualifications")]
    public partial class AddUserQualifications : Migration
    {
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.CreateTable(
                name: "ActivityQualificationType",
                columns: table => new
                {
                    ActivitiesID = table.Column<string>(type: "TEXT", nullable: false),
                    RequiredQualificationTypesID = table.Column<string>(type: "TEXT", nullable: false)
                },
                constraints: table =>
                {
                    // The composite key lets each activity/qualification pair appear at most once,
                    // while either ID alone may repeat across rows.
                    table.PrimaryKey("PK_ActivityQualificationType", x => new { x.ActivitiesID, x.RequiredQualificationTypesID });
                    // Restrict makes deleting an activity that is still listed here fail instead
                    // of cascading, so its link rows must be removed first.
                    table.ForeignKey(
                        name: "FK_ActivityQualificationType_issuereturn_Activities_ActivitiesID",
                        column: x => x.ActivitiesID,
                        principalTable: "issuereturn_Activities",
                        principalColumn: "ID",
                        onDelete: ReferentialAction.Restrict);
                    // Likewise, a qualification type that is still referenced here cannot be
                    // deleted until its link rows are removed.
                    table.ForeignKey(
                        name: "FK_ActivityQualificationType_QualificationTypes_RequiredQualificationTypesID",
                        column: x => x.RequiredQualificationTypesID,
                        principalTable: "QualificationTypes",
                        principalColumn: "ID",
                        onDelete: ReferentialAction.Restrict);
                });
        }
    }
}
