using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using QualaNor.Core.Database;

#nullable disable

namespace QualaNor.Core.Migrations.SqlServer.CoreDb
{
    [Microsoft.EntityFrameworkCore.Infrastructure.DbContext(typeof(QualaNor.Core.Database.CoreDbContext))]
    [Microsoft.EntityFrameworkCore.Migrations.Migration("20250910125914_AddDcsCompatibilityModules")]
    public partial class AddDcsCompatibilityModules : Migration
    {
        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.DropForeignKey(
                name: "FK_DbEntityTags_Companies_CompanyId",
                table: "DbEntityTags");

            migrationBuilder.DropForeignKey(
                name: "FK_DbEntityTags_Departments_DepartmentId",
                table: "DbEntityTags");

            migrationBuilder.DropForeignKey(
                name: "FK_DbEntityTags_Users_UserId",
                table: "DbEntityTags");

            migrationBuilder.DropForeignKey(
                name: "FK_Users_OccupationalCategories_OccupationalCategoryId",
                table: "Users");

            migrationBuilder.DropTable(
                name: "OccupationalCategories");

            migrationBuilder.DropTable(
                name: "PassbookRecords");

            migrationBuilder.DropTable(
                name: "UserMedicalFitnessCategoryRelationships");

            migrationBuilder.DropTable(
                name: "FitnessCategories");

            migrationBuilder.DropTable(
                name: "UserMedicals");

            migrationBuilder.DropIndex(
                name: "IX_Users_OccupationalCategoryId",
                table: "Users");

            migrationBuilder.DropIndex(
                name: "IX_DbEntityTags_CompanyId",
                table: "DbEntityTags");

            migrationBuilder.DropIndex(
                name: "IX_DbEntityTags_DepartmentId",
                table: "DbEntityTags");

            migrationBuilder.DropIndex(
                name: "IX_DbEntityTags_UserId",
                table: "DbEntityTags");

            migrationBuilder.DropColumn(
                name: "DateClassified",
                table: "Users");

            migrationBuilder.DropColumn(
                name: "DateDeclassified",
                table: "Users");

            migrationBuilder.DropColumn(
                name: "InhibitEntry",
                table: "Users");

            migrationBuilder.DropColumn(
                name: "IsClassified",
                table: "Users");

            migrationBuilder.DropColumn(
                name: "OccupationalCategoryId",
                table: "Users");

            migrationBuilder.DropColumn(
                name: "WorkerType",
                table: "Users");

            migrationBuilder.DropColumn(
                name: "ManualExpiryDate",
                table: "UserQualifications");

            migrationBuilder.DropColumn(
                name: "ExpirationPeriod_ID",
                table: "QualificationTypes");

            migrationBuilder.DropColumn(
                name: "ExpirationPeriod_Quantity",
                table: "QualificationTypes");

            migrationBuilder.DropColumn(
                name: "ExpirationPeriod_Unit",
                table: "QualificationTypes");

            migrationBuilder.DropColumn(
                name: "IsClassified",
                table: "QualificationTypes");

            migrationBuilder.DropColumn(
                name: "PeriodType",
                table: "QualificationTypes");

            migrationBuilder.DropColumn(
                name: "IsClassified",
                table: "DoseLimits");

            migrationBuilder.DropColumn(
                name: "CompanyId",
                table: "DbEntityTags");

            migrationBuilder.DropColumn(
                name: "DepartmentId",
                table: "DbEntityTags");

            migrationBuilder.DropColumn(
                name: "UserId",
                table: "DbEntityTags");

            migrationBuilder.RenameColumn(
                name: "WorkerType",
                table: "QualificationTypes",
                newName: "ExpirationPeriodInMonths");
        }
    }
}
