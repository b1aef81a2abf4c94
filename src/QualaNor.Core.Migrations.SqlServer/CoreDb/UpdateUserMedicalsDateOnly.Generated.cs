/*
 * Extends Users with modification and classification dates, adds a link table that pairs user
 * medical records with fitness categories, and requires each user medical record to point at an
 * existing user. Up widens Users first, then creates the link table with its keys and indexes, and
 * adds the UserMedicals-to-Users foreign key last. Down reverses that order: the foreign key and
 * link table go first, then the added columns, and finally the DateCreated default is removed.
 */
using System;
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace QualaNor.Core.Migrations.SqlServer.CoreDb
{
    /// <inheritdoc />
    public partial class UpdateUserMedicalsDateOnly : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Only the default changes here, while type and nullability stay the same. The value
            // is year 1 at midnight with zero offset, which equals DateTimeOffset.MinValue, so an
            // insert that omits DateCreated stores that minimum instead of failing.
            migrationBuilder.AlterColumn<DateTimeOffset>(
                name: "DateCreated",
                table: "Users",
                type: "datetimeoffset",
                nullable: false,
                defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0)),
                oldClrType: typeof(DateTimeOffset),
                oldType: "datetimeoffset");

            // This column and DateDeclassified are nullable, so existing users simply get NULL and
            // no default is needed.
            migrationBuilder.AddColumn<DateTimeOffset>(
                name: "DateClassified",
                table: "Users",
                type: "datetimeoffset",
                nullable: true);

            migrationBuilder.AddColumn<DateTimeOffset>(
                name: "DateDeclassified",
                table: "Users",
                type: "datetimeoffset",
                nullable: true);

            // DateModified is non-null, so the default is what fills it for every user already in
            // the table. Those rows read year 1 until a real value is written.
            migrationBuilder.AddColumn<DateTimeOffset>(
                name: "DateModified",
                table: "Users",
                type: "datetimeoffset",
                nullable: false,
                defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0)));

            // Each row pairs one UserMedicals row with one FitnessCategories row and an optional
            // Remark. It carries the same creation, modification, sync-source and soft-delete
            // columns as the Domains table.
            migrationBuilder.CreateTable(
                name: "UserMedicalFitnessCategoryRelationships",
                columns: table => new
                {
                    ID = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    DateCreated = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: false, defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0))),
                    DateDeleted = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: true),
                    DateModified = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: false, defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0))),
                    DateSyncCreated = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: false, defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0))),
                    DateSyncModified = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: false, defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0))),
                    FitnessCategoryId = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    IsDeleted = table.Column<bool>(type: "bit", nullable: false),
                    Remark = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    SyncSourceCreatedId = table.Column<Guid>(type: "uniqueidentifier", nullable: true),
                    SyncSourceModifiedId = table.Column<Guid>(type: "uniqueidentifier", nullable: true),
                    UserMedicalId = table.Column<Guid>(type: "uniqueidentifier", nullable: false)
                },
                constraints: table =>
                {
                    // The key is ID alone, so nothing in this table stops the same medical record
                    // and fitness category from being paired in several rows.
                    table.PrimaryKey("PK_UserMedicalFitnessCategoryRelationships", x => x.ID);
                    // Both foreign keys use Restrict, so a fitness category or user medical record
                    // that still has relationship rows cannot be deleted until those rows are
                    // removed.
                    table.ForeignKey(
                        name: "FK_UserMedicalFitnessCategoryRelationships_FitnessCategories_FitnessCategoryId",
                        column: x => x.FitnessCategoryId,
                        principalTable: "FitnessCategories",
                        principalColumn: "ID",
                        onDelete: ReferentialAction.Restrict);
                    table.ForeignKey(
                        name: "FK_UserMedicalFitnessCategoryRelationships_UserMedicals_UserMedicalId",
                        column: x => x.UserMedicalId,
                        principalTable: "UserMedicals",
                        principalColumn: "ID",
                        onDelete: ReferentialAction.Restrict);
                });

            // Gives an index to DateSyncModified and to each of the two foreign key columns, so
            // rows can be found by sync time or from either side of the link without a full scan.
            migrationBuilder.CreateIndex(
                name: "IX_UserMedicalFitnessCategoryRelationships_DateSyncModified",
                table: "UserMedicalFitnessCategoryRelationships",
                column: "DateSyncModified");

            migrationBuilder.CreateIndex(
                name: "IX_UserMedicalFitnessCategoryRelationships_FitnessCategoryId",
                table: "UserMedicalFitnessCategoryRelationships",
                column: "FitnessCategoryId");

            migrationBuilder.CreateIndex(
                name: "IX_UserMedicalFitnessCategoryRelationships_UserMedicalId",
                table: "UserMedicalFitnessCategoryRelationships",
                column: "UserMedicalId");

            // This constraint applies to the existing UserId column of UserMedicals. Every
            // UserMedicals row already stored must reference an ID present in Users, or the
            // constraint check fails. With Restrict, a user who still has medical records cannot
            // be deleted.
            migrationBuilder.AddForeignKey(
                name: "FK_UserMedicals_Users_UserId",
                table: "UserMedicals",
                column: "UserId",
                principalTable: "Users",
                principalColumn: "ID",
                onDelete: ReferentialAction.Restrict);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // This reverses the last step of Up first. The UserId column itself is not added by
            // Up, so Down leaves it in place.
            migrationBuilder.DropForeignKey(
                name: "FK_UserMedicals_Users_UserId",
                table: "UserMedicals");

            // Dropping the table also removes its two foreign keys and three indexes, and deletes
            // every stored pairing.
            migrationBuilder.DropTable(
                name: "UserMedicalFitnessCategoryRelationships");

            // Dropping these columns loses their data. A later Up restores DateModified as year 1
            // for every row and the classification dates as NULL.
            migrationBuilder.DropColumn(
                name: "DateClassified",
                table: "Users");

            migrationBuilder.DropColumn(
                name: "DateDeclassified",
                table: "Users");

            migrationBuilder.DropColumn(
                name: "DateModified",
                table: "Users");

            // Type and nullability are unchanged. oldDefaultValue describes the year-1 default
            // that Up set, and this step removes it.
            migrationBuilder.AlterColumn<DateTimeOffset>(
                name: "DateCreated",
                table: "Users",
                type: "datetimeoffset",
                nullable: false,
                oldClrType: typeof(DateTimeOffset),
                oldType: "datetimeoffset",
                oldDefaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0)));
        }
    }
}
