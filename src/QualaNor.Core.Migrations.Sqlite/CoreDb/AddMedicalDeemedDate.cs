/*
 * Adds a required DeemedDate text column to UserMedicals and seeds it from ExaminationDate on
 * upgrade; downgrade removes it.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using QualaNor.Core.Database;

#nullable disable

namespace QualaNor.Core.Migrations.Sqlite.CoreDb;
[DbContext(typeof(CoreDbContext))]
[Migration("20260424161409_AddMedicalDeemedDate")]
public partial class AddMedicalDeemedDate: Microsoft.EntityFrameworkCore.Migrations.Migration {
    protected override void Up(MigrationBuilder migrationBuilder)
    {
        // The default gives existing rows a value so the non-null column can be added before real
        // dates are copied in.
        migrationBuilder.AddColumn<string>(
            name: "DeemedDate",
            table: "UserMedicals",
            type: "TEXT",
            nullable: false,
            defaultValue: "0001-01-01 00:00:00+00:00");

        // This must follow AddColumn, and it overwrites every existing row's default with that
        // row's ExaminationDate.
        migrationBuilder.Sql(
            """
            UPDATE UserMedicals
                              SET DeemedDate = ExaminationDate
            """);
    }

    protected override void Down(MigrationBuilder migrationBuilder)
    {
        // Dropping the column loses any stored deemed dates.
        migrationBuilder.DropColumn(
            name: "DeemedDate",
            table: "UserMedicals");
    }
}
