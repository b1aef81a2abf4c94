/*
 * Renames four date columns on UserMedicals and UserMedicalFitnessCategoryRelationships, adds
 * nullable StartDate and EndDate text columns to Users, and creates a single-column index on
 * DateSyncModified for each of thirty tables. Each index is named IX_ plus the table name plus
 * _DateSyncModified. Down drops the indexes by those exact names, then removes the two Users
 * columns and renames the four date columns back. Because the renames keep stored values, Up
 * followed by Down leaves existing date data unchanged, and only StartDate and EndDate values are
 * lost on revert.
 */
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace QualaNor.Core.Migrations.Sqlite.CoreDb
{
    /// <inheritdoc />
    public partial class AddUserStartEndDates : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Only the column name changes. SQLite's RENAME COLUMN keeps the data, and any index
            // or constraint on the column follows the new name.
            migrationBuilder.RenameColumn(
                name: "ExpiryDate",
                table: "UserMedicals",
                newName: "ExaminationExpiryDate");

            // ExaminationDate pairs with ExaminationExpiryDate above. Code that reads UserMedicals
            // must use both new names once this migration has run.
            migrationBuilder.RenameColumn(
                name: "DateOfExamination",
                table: "UserMedicals",
                newName: "ExaminationDate");

            // The same rename is applied to both tables so that they keep matching column names.
            migrationBuilder.RenameColumn(
                name: "DateArchived",
                table: "UserMedicals",
                newName: "DateDeleted");

            migrationBuilder.RenameColumn(
                name: "DateArchived",
                table: "UserMedicalFitnessCategoryRelationships",
                newName: "DateDeleted");

            // Declared as a string with SQLite type TEXT and made nullable, so every existing user
            // has NULL for both dates until a value is written.
            migrationBuilder.AddColumn<string>(
                name: "EndDate",
                table: "Users",
                type: "TEXT",
                nullable: true);

            // Added separately from EndDate; no constraint ties the two columns to each other.
            migrationBuilder.AddColumn<string>(
                name: "StartDate",
                table: "Users",
                type: "TEXT",
                nullable: true);

            // An index on DateSyncModified lets queries that filter or order by that column seek
            // in the index instead of scanning the whole ViewSettings table. Each following
            // CreateIndex does the same for one more table.
            migrationBuilder.CreateIndex(
                name: "IX_ViewSettings_DateSyncModified",
                table: "ViewSettings",
                column: "DateSyncModified");

            // Users gets this index in addition to the two new date columns above. The index
            // covers only DateSyncModified.
            migrationBuilder.CreateIndex(
                name: "IX_Users_DateSyncModified",
                table: "Users",
                column: "DateSyncModified");

            // The index is not unique, so many rows may share one DateSyncModified value.
            migrationBuilder.CreateIndex(
                name: "IX_UserQualifications_DateSyncModified",
                table: "UserQualifications",
                column: "DateSyncModified");

            // Each index is built over the rows already in its table when Up runs, so the cost of
            // this step grows with the table's row count.
            migrationBuilder.CreateIndex(
                name: "IX_Tags_DateSyncModified",
                table: "Tags",
                column: "DateSyncModified");

            // Every index here is on a single column and uses the default ascending order.
            migrationBuilder.CreateIndex(
                name: "IX_SyncOccurrences_DateSyncModified",
                table: "SyncOccurrences",
                column: "DateSyncModified");

            // Index names must be unique across the whole SQLite database, which is why each name
            // carries its table name.
            migrationBuilder.CreateIndex(
                name: "IX_SyncFailures_DateSyncModified",
                table: "SyncFailures",
                column: "DateSyncModified");

            migrationBuilder.CreateIndex(
                name: "IX_SensorSettings_DateSyncModified",
                table: "SensorSettings",
                column: "DateSyncModified");

            migrationBuilder.CreateIndex(
                name: "IX_SensorReaders_DateSyncModified",
                table: "SensorReaders",
                column: "DateSyncModified");

            migrationBuilder.CreateIndex(
                name: "IX_SensorMoveCriteria_DateSyncModified",
                table: "SensorMoveCriteria",
                column: "DateSyncModified");

            migrationBuilder.CreateIndex(
                name: "IX_ScopedSensorSettings_DateSyncModified",
                table: "ScopedSensorSettings",
                column: "DateSyncModified");

            // Roles, like every other table listed, must already have a DateSyncModified column,
            // because this migration does not add one.
            migrationBuilder.CreateIndex(
                name: "IX_Roles_DateSyncModified",
                table: "Roles",
                column: "DateSyncModified");

            migrationBuilder.CreateIndex(
                name: "IX_MoveRecords_DateSyncModified",
                table: "MoveRecords",
                column: "DateSyncModified");

            // The index also has to be updated on every insert into MovePromptValues and on each
            // update of its DateSyncModified, which is the cost paid for faster lookups.
            migrationBuilder.CreateIndex(
                name: "IX_MovePromptValues_DateSyncModified",
                table: "MovePromptValues",
                column: "DateSyncModified");

            migrationBuilder.CreateIndex(
                name: "IX_MovePrompts_DateSyncModified",
                table: "MovePrompts",
                column: "DateSyncModified");

            migrationBuilder.CreateIndex(
                name: "IX_MoveOperationRules_DateSyncModified",
                table: "MoveOperationRules",
                column: "DateSyncModified");

            migrationBuilder.CreateIndex(
                name: "IX_IssueReturnPrompts_DateSyncModified",
                table: "IssueReturnPrompts",
                column: "DateSyncModified");

            // The issuereturn_ tables keep their lowercase prefix, and the index name copies the
            // table name exactly as written.
            migrationBuilder.CreateIndex(
                name: "IX_issuereturn_Records_DateSyncModified",
                table: "issuereturn_Records",
                column: "DateSyncModified");

            migrationBuilder.CreateIndex(
                name: "IX_issuereturn_Activities_DateSyncModified",
                table: "issuereturn_Activities",
                column: "DateSyncModified");

            migrationBuilder.CreateIndex(
                name: "IX_Facilities_DateSyncModified",
                table: "Facilities",
                column: "DateSyncModified");

            // Like every other step here, this fails if the table has no DateSyncModified column
            // or if an index with this name already exists.
            migrationBuilder.CreateIndex(
                name: "IX_DoseLimits_DateSyncModified",
                table: "DoseLimits",
                column: "DateSyncModified");

            migrationBuilder.CreateIndex(
                name: "IX_DisplaySettings_DateSyncModified",
                table: "DisplaySettings",
                column: "DateSyncModified");

            migrationBuilder.CreateIndex(
                name: "IX_Departments_DateSyncModified",
                table: "Departments",
                column: "DateSyncModified");

            migrationBuilder.CreateIndex(
                name: "IX_Customers_DateSyncModified",
                table: "Customers",
                column: "DateSyncModified");

            migrationBuilder.CreateIndex(
                name: "IX_Companies_DateSyncModified",
                table: "Companies",
                column: "DateSyncModified");

            migrationBuilder.CreateIndex(
                name: "IX_BatchMoveRecords_DateSyncModified",
                table: "BatchMoveRecords",
                column: "DateSyncModified");

            migrationBuilder.CreateIndex(
                name: "IX_BatchMoveCriteria_DateSyncModified",
                table: "BatchMoveCriteria",
                column: "DateSyncModified");

            // BatchMoveRecords, BatchMoveCriteria and BatchMoveChecklists each get their own
            // index; no index spans two tables.
            migrationBuilder.CreateIndex(
                name: "IX_BatchMoveChecklists_DateSyncModified",
                table: "BatchMoveChecklists",
                column: "DateSyncModified");

            migrationBuilder.CreateIndex(
                name: "IX_Addresses_DateSyncModified",
                table: "Addresses",
                column: "DateSyncModified");

            // ActivityIssueReturnPrompt is singular, unlike IssueReturnPrompts above, and the name
            // must match the table.
            migrationBuilder.CreateIndex(
                name: "IX_ActivityIssueReturnPrompt_DateSyncModified",
                table: "ActivityIssueReturnPrompt",
                column: "DateSyncModified");

            // This is the last of the thirty indexes. Down drops the same thirty in the same
            // order.
            migrationBuilder.CreateIndex(
                name: "IX_AccessTokens_DateSyncModified",
                table: "AccessTokens",
                column: "DateSyncModified");
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Indexes are dropped first, by the names Up gave them. Renaming an index in Up
            // without changing it here would make Down fail.
            migrationBuilder.DropIndex(
                name: "IX_ViewSettings_DateSyncModified",
                table: "ViewSettings");

            // Dropping an index removes no rows or values, only the lookup structure.
            migrationBuilder.DropIndex(
                name: "IX_Users_DateSyncModified",
                table: "Users");

            migrationBuilder.DropIndex(
                name: "IX_UserQualifications_DateSyncModified",
                table: "UserQualifications");

            migrationBuilder.DropIndex(
                name: "IX_Tags_DateSyncModified",
                table: "Tags");

            migrationBuilder.DropIndex(
                name: "IX_SyncOccurrences_DateSyncModified",
                table: "SyncOccurrences");

            migrationBuilder.DropIndex(
                name: "IX_SyncFailures_DateSyncModified",
                table: "SyncFailures");

            migrationBuilder.DropIndex(
                name: "IX_SensorSettings_DateSyncModified",
                table: "SensorSettings");

            migrationBuilder.DropIndex(
                name: "IX_SensorReaders_DateSyncModified",
                table: "SensorReaders");

            migrationBuilder.DropIndex(
                name: "IX_SensorMoveCriteria_DateSyncModified",
                table: "SensorMoveCriteria");

            migrationBuilder.DropIndex(
                name: "IX_ScopedSensorSettings_DateSyncModified",
                table: "ScopedSensorSettings");

            migrationBuilder.DropIndex(
                name: "IX_Roles_DateSyncModified",
                table: "Roles");

            // Down only removes these indexes. The DateSyncModified columns themselves, and their
            // data, stay in place.
            migrationBuilder.DropIndex(
                name: "IX_MoveRecords_DateSyncModified",
                table: "MoveRecords");

            migrationBuilder.DropIndex(
                name: "IX_MovePromptValues_DateSyncModified",
                table: "MovePromptValues");

            migrationBuilder.DropIndex(
                name: "IX_MovePrompts_DateSyncModified",
                table: "MovePrompts");

            migrationBuilder.DropIndex(
                name: "IX_MoveOperationRules_DateSyncModified",
                table: "MoveOperationRules");

            migrationBuilder.DropIndex(
                name: "IX_IssueReturnPrompts_DateSyncModified",
                table: "IssueReturnPrompts");

            // This name matches the lowercase issuereturn_ spelling used in Up.
            migrationBuilder.DropIndex(
                name: "IX_issuereturn_Records_DateSyncModified",
                table: "issuereturn_Records");

            migrationBuilder.DropIndex(
                name: "IX_issuereturn_Activities_DateSyncModified",
                table: "issuereturn_Activities");

            migrationBuilder.DropIndex(
                name: "IX_Facilities_DateSyncModified",
                table: "Facilities");

            migrationBuilder.DropIndex(
                name: "IX_DoseLimits_DateSyncModified",
                table: "DoseLimits");

            migrationBuilder.DropIndex(
                name: "IX_DisplaySettings_DateSyncModified",
                table: "DisplaySettings");

            migrationBuilder.DropIndex(
                name: "IX_Departments_DateSyncModified",
                table: "Departments");

            migrationBuilder.DropIndex(
                name: "IX_Customers_DateSyncModified",
                table: "Customers");

            migrationBuilder.DropIndex(
                name: "IX_Companies_DateSyncModified",
                table: "Companies");

            migrationBuilder.DropIndex(
                name: "IX_BatchMoveRecords_DateSyncModified",
                table: "BatchMoveRecords");

            migrationBuilder.DropIndex(
                name: "IX_BatchMoveCriteria_DateSyncModified",
                table: "BatchMoveCriteria");

            migrationBuilder.DropIndex(
                name: "IX_BatchMoveChecklists_DateSyncModified",
                table: "BatchMoveChecklists");

            migrationBuilder.DropIndex(
                name: "IX_Addresses_DateSyncModified",
                table: "Addresses");

            migrationBuilder.DropIndex(
                name: "IX_ActivityIssueReturnPrompt_DateSyncModified",
                table: "ActivityIssueReturnPrompt");

            // After this step, none of the thirty DateSyncModified indexes remain.
            migrationBuilder.DropIndex(
                name: "IX_AccessTokens_DateSyncModified",
                table: "AccessTokens");

            // Dropping StartDate and EndDate discards any dates stored in them. Re-running Up
            // restores the columns empty.
            migrationBuilder.DropColumn(
                name: "EndDate",
                table: "Users");

            migrationBuilder.DropColumn(
                name: "StartDate",
                table: "Users");

            // Each rename reverses one from Up, mapping the new name back to the old one, so
            // stored dates survive the round trip.
            migrationBuilder.RenameColumn(
                name: "ExaminationExpiryDate",
                table: "UserMedicals",
                newName: "ExpiryDate");

            migrationBuilder.RenameColumn(
                name: "ExaminationDate",
                table: "UserMedicals",
                newName: "DateOfExamination");

            migrationBuilder.RenameColumn(
                name: "DateDeleted",
                table: "UserMedicals",
                newName: "DateArchived");

            // Both tables return to DateArchived, matching UserMedicals above.
            migrationBuilder.RenameColumn(
                name: "DateDeleted",
                table: "UserMedicalFitnessCategoryRelationships",
                newName: "DateArchived");
        }
    }
}
