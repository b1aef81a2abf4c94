/*
 * Adds two required boolean flags to DisplaySettings whose defaults reflect whether existing
 * enabled data is already unique. Up runs two duplicate-count queries right away through its own
 * context, then uses each count as the default of its column. Down drops both columns.
 */
using System.Data;
using System.Linq;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using QualaNor.Core.Authentication;
using QualaNor.Core.Database;
using QualaNor.Core.Extensions;

#nullable disable

namespace QualaNor.Core.Migrations.Sqlite.CoreDb
{
    /// <inheritdoc />
    [DbContext(typeof(CoreDbContext))]
    [Migration("20220728143514_AddOptionalUniqueConstraints")]
    public partial class AddOptionalUniqueConstraints : Migration
    {
        /// <summary>
        /// Counts the ActivityCode values shared by more than one enabled activity. For example,
        /// enabled codes A, A, B, B, C give 2. Null codes are ignored by COUNT, so they never count
        /// as duplicates.
        /// </summary>
        private const string DUPLICATE_ACTIVITYCODE_QUERY =
            "select count(*) FROM (\r\n" +
            "\tSELECT ActivityCode, COUNT(ActivityCode) as Count\r\n" +
            "\tFROM issuereturn_Activities\r\n" +
            "\tWHERE IsEnabled = 1\r\n" +
            "\tGROUP BY ActivityCode\r\n" +
            "\tHAVING COUNT(ActivityCode) > 1\r\n" +
            ") as _";

        private const string DUPLICATE_USERNUMBER_QUERY =
            "select count(*) FROM (\r\n" +
            "\tSELECT UserNumber, COUNT(UserNumber) as Count\r\n" +
            "\tFROM Users\r\n" +
            "\tWHERE IsEnabled = 1\r\n" +
            "\tGROUP BY UserNumber\r\n" +
            "\tHAVING COUNT(UserNumber) > 1\r\n" +
            ") as _";

        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)

        {
            // This separate context runs its queries when Up executes, outside the operations
            // recorded on migrationBuilder.
            using var dbContext = new CoreDbContext(AuthContext.FullSystemAccess);

            // Reads the single result row as an int.
            var activityCodeCount = dbContext.ExecuteRawSqlQuery(
                DUPLICATE_ACTIVITYCODE_QUERY, m => m.GetFieldValue<int>(0)).First();

            var userNumberCodeCount = dbContext.ExecuteRawSqlQuery(
                DUPLICATE_USERNUMBER_QUERY, m => m.GetFieldValue<int>(0)).First();

            // A count of 2 gives false, so existing settings rows get the flag off.
            var isActivityCodeUnique = activityCodeCount == 0;

            var isUserNumberUnique = userNumberCodeCount == 0;

            // The default fills existing rows. SQLite stores the bool as INTEGER.
            migrationBuilder.AddColumn<bool>(
                name: "IsUniqueActivityCodeRequired",
                table: "DisplaySettings",
                type: "INTEGER",
                nullable: false,
                defaultValue: isActivityCodeUnique);

            migrationBuilder.AddColumn<bool>(
                name: "IsUniqueUserNumberRequired",
                table: "DisplaySettings",
                type: "INTEGER",
                nullable: false,
                defaultValue: isUserNumberUnique);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.DropColumn(
                name: "IsUniqueActivityCodeRequired",
                table: "DisplaySettings");

            migrationBuilder.DropColumn(
                name: "IsUniqueUserNumberRequired",
                table: "DisplaySettings");
        }
    }
}
