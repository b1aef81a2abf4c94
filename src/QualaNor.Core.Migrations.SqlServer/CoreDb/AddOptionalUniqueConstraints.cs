/*
 * Adds two required bit flags to DisplaySettings whose defaults depend on existing data. Up counts
 * duplicate enabled codes through its own CoreDbContext before building any operations, and each
 * flag defaults to true only when its count is zero. Down drops both columns.
 */
using System.Data.Common;
using System.Linq;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using QualaNor.Core.Authentication;
using QualaNor.Core.Database;
using QualaNor.Core.Extensions;

#nullable disable

namespace QualaNor.Core.Migrations.SqlServer.CoreDb
{
    /// <inheritdoc />
    [DbContext(typeof(CoreDbContext))]
    [Migration("20220728143636_AddOptionalUniqueConstraints")]
    public partial class AddOptionalUniqueConstraints : Migration
    {
        /// <summary>
        /// Counts codes shared by two or more enabled activities; enabled codes A, A, B give 1, and
        /// since COUNT(column) skips nulls, null codes never count as duplicates.
        /// </summary>
        private const string DUPLICATE_ACTIVITYCODE_QUERY = "select count(*) FROM (\r\n\tSELECT ActivityCode, COUNT(ActivityCode) as Count\r\n\tFROM issuereturn_Activities\r\n\tWHERE IsEnabled = 1\r\n\tGROUP BY ActivityCode\r\n\tHAVING COUNT(ActivityCode) > 1\r\n) as _";

        /// <summary>
        /// Same count for UserNumber values of enabled users.
        /// </summary>
        private const string DUPLICATE_USERNUMBER_QUERY = "select count(*) FROM (\r\n\tSELECT UserNumber, COUNT(UserNumber) as Count\r\n\tFROM Users\r\n\tWHERE IsEnabled = 1\r\n\tGROUP BY UserNumber\r\n\tHAVING COUNT(UserNumber) > 1\r\n) as _";

        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Check for duplicates before sending query, otherwise query won't work and migration would fail.

            using (CoreDbContext db = new(AuthContext.FullSystemAccess))
            {
                // First reads the single count row; any nonzero count means at least one code is
                // duplicated.
                bool hasDuplicateActivityCodes = db.ExecuteRawSqlQuery(DUPLICATE_ACTIVITYCODE_QUERY, m => m.GetFieldValue<int>(0)).First() != 0;
                bool hasDuplicateUserNumbers = db.ExecuteRawSqlQuery(DUPLICATE_USERNUMBER_QUERY, m => m.GetFieldValue<int>(0)).First() != 0;

                // The default fills existing rows, so with even one duplicated code the flag
                // starts false and no uniqueness is required.
                migrationBuilder.AddColumn<bool>(
                    name: "IsUniqueActivityCodeRequired",
                    table: "DisplaySettings",
                    type: "bit",
                    nullable: false,
                    defaultValue: !hasDuplicateActivityCodes);

                migrationBuilder.AddColumn<bool>(
                    name: "IsUniqueUserNumberRequired",
                    table: "DisplaySettings",
                    type: "bit",
                    nullable: false,
                    defaultValue: !hasDuplicateUserNumbers);
            }
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Drops both flags without checking data, since Up added only these columns.
            migrationBuilder.DropColumn(
                name: "IsUniqueActivityCodeRequired",
                table: "DisplaySettings");

            migrationBuilder.DropColumn(
                name: "IsUniqueUserNumberRequired",
                table: "DisplaySettings");
        }
    }
}
