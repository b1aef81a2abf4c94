/*
 * Reverses the AddDcsCompatibilityModules schema change on the SQLite core database through Entity
 * Framework Core's MigrationBuilder. Foreign keys come off first, then the five added tables, the
 * indexes, and the added columns on Users, UserQualifications, QualificationTypes, DoseLimits and
 * DbEntityTags. Before the QualificationTypes expiration columns are dropped, raw SQL copies their
 * values into that table's WorkerType column, which is then renamed so the table keeps a
 * month-based expiry. Later steps rely on earlier ones, so the calls must stay in this order.
 */
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace QualaNor.Core.Migrations.Sqlite.CoreDb
{
    /// <inheritdoc />
    public partial class AddDcsCompatibilityModules : Migration
    {
        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // The three DbEntityTags foreign keys are removed here, before their CompanyId,
            // DepartmentId and UserId columns are dropped further down.
            migrationBuilder.DropForeignKey(
                name: "FK_DbEntityTags_Companies_CompanyId",
                table: "DbEntityTags");

            migrationBuilder.DropForeignKey(
                name: "FK_DbEntityTags_Departments_DepartmentId",
                table: "DbEntityTags");

            migrationBuilder.DropForeignKey(
                name: "FK_DbEntityTags_Users_UserId",
                table: "DbEntityTags");

            // This key points at OccupationalCategories, so it has to be removed before that table
            // is dropped just below.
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

            // The index on OccupationalCategoryId is dropped ahead of the column it covers, which
            // goes later in this method.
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

            // A period in months or years is folded back into a month count in WorkerType, which
            // is renamed to ExpirationPeriodInMonths below; other periods are dropped.
            migrationBuilder.Sql("UPDATE QualificationTypes SET WorkerType = CASE ExpirationPeriod_Unit WHEN 1 THEN CAST(ExpirationPeriod_Quantity AS INTEGER) WHEN 2 THEN CAST(ExpirationPeriod_Quantity * 12 AS INTEGER) END");

            // The SQL update above reads ExpirationPeriod_Unit and ExpirationPeriod_Quantity, so
            // these drops must follow it. For example, unit 2 with quantity 1.5 gives CAST(18 AS
            // INTEGER), so 18 months, and unit 1 with quantity 6 gives 6. Any other unit leaves
            // WorkerType NULL because the CASE has no ELSE.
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

            // These columns lost their foreign keys and indexes at the top of the method, so only
            // the columns themselves remain to drop here.
            migrationBuilder.DropColumn(
                name: "CompanyId",
                table: "DbEntityTags");

            migrationBuilder.DropColumn(
                name: "DepartmentId",
                table: "DbEntityTags");

            migrationBuilder.DropColumn(
                name: "UserId",
                table: "DbEntityTags");

            // QualificationTypes.WorkerType now holds the month counts set above; they become
            // ExpirationPeriodInMonths. This column is separate from the Users.WorkerType dropped
            // above.
            migrationBuilder.RenameColumn(
                name: "WorkerType",
                table: "QualificationTypes",
                newName: "ExpirationPeriodInMonths");
        }
    }
}
