/*
 * Moves a SQLite database schema forward in one Up pass. A QualificationTypes month column is
 * renamed, and its values are copied into a new three-column expiration period. New
 * classification, entry, category and expiry columns are added to Users, UserQualifications,
 * QualificationTypes, DoseLimits and DbEntityTags. Five tables are created in dependency order:
 * fitness and occupational categories, passbook records, medicals, and a
 * medical-to-fitness-category link. Indexes come next, and the foreign keys on existing tables
 * come last because they point at tables created earlier in the same method.
 */
using System;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using QualaNor.Core.Database;

#nullable disable

namespace QualaNor.Core.Migrations.Sqlite.CoreDb
{
    /// <inheritdoc />
    [DbContext(typeof(CoreDbContext))]
    [Migration("20250910125914_AddDcsCompatibilityModules")]
    public partial class AddDcsCompatibilityModules : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The column is renamed to WorkerType; its month counts are moved into the
            // ExpirationPeriod_* columns added below and WorkerType is then cleared.
            migrationBuilder.RenameColumn(
                name: "ExpirationPeriodInMonths",
                table: "QualificationTypes",
                newName: "WorkerType");

            // Dates are stored as TEXT in SQLite. Because the column is nullable with no default,
            // every user that already exists gets null here.
            migrationBuilder.AddColumn<string>(
                name: "DateClassified",
                table: "Users",
                type: "TEXT",
                nullable: true);

            // Like DateClassified, this column is nullable and starts null for existing users.
            // Nothing in the schema ties the two dates or IsClassified together, so any
            // consistency between them is up to the code that writes them.
            migrationBuilder.AddColumn<string>(
                name: "DateDeclassified",
                table: "Users",
                type: "TEXT",
                nullable: true);

            // SQLite will not add a NOT NULL column to a table that has rows unless a default is
            // given. The defaultValue of false is therefore required, and every existing user is
            // stored with 0 (not inhibited).
            migrationBuilder.AddColumn<bool>(
                name: "InhibitEntry",
                table: "Users",
                type: "INTEGER",
                nullable: false,
                defaultValue: false);

            // On Users this flag is NOT NULL and defaults to false (0). The IsClassified columns
            // added to QualificationTypes and DoseLimits are nullable instead, so only there can
            // null mean "not set".
            migrationBuilder.AddColumn<bool>(
                name: "IsClassified",
                table: "Users",
                type: "INTEGER",
                nullable: false,
                defaultValue: false);

            // This step only creates the column. Its foreign key to OccupationalCategories is
            // added at the end of Up, once that table exists. Null means the user has no category.
            migrationBuilder.AddColumn<byte[]>(
                name: "OccupationalCategoryId",
                table: "Users",
                type: "BLOB",
                nullable: true);

            // This INTEGER column belongs to Users and has nothing to do with the renamed
            // QualificationTypes.WorkerType above. Existing users get 0.
            migrationBuilder.AddColumn<int>(
                name: "WorkerType",
                table: "Users",
                type: "INTEGER",
                nullable: false,
                defaultValue: 0);

            // Nullable with no default, so existing user qualifications have no manual expiry date
            // after the migration.
            migrationBuilder.AddColumn<string>(
                name: "ManualExpiryDate",
                table: "UserQualifications",
                type: "TEXT",
                nullable: true);

            // ExpirationPeriod_ID, _Quantity and _Unit are all nullable. An existing row with a
            // month count gets it as a period in months below; the others stay null, so code
            // reading them must handle a missing period, not just a zero quantity.
            migrationBuilder.AddColumn<Guid>(
                name: "ExpirationPeriod_ID",
                table: "QualificationTypes",
                type: "TEXT",
                nullable: true);

            // REAL allows fractional quantities. A migrated whole-month count such as 24 is stored
            // as 24.0.
            migrationBuilder.AddColumn<double>(
                name: "ExpirationPeriod_Quantity",
                table: "QualificationTypes",
                type: "REAL",
                nullable: true);

            // The integer unit code that pairs with ExpirationPeriod_Quantity. The data update
            // below writes 1 for every migrated row.
            migrationBuilder.AddColumn<int>(
                name: "ExpirationPeriod_Unit",
                table: "QualificationTypes",
                type: "INTEGER",
                nullable: true);

            // Unit 1 is DateTimeIntervalUnit.Month.
            migrationBuilder.Sql("UPDATE QualificationTypes SET ExpirationPeriod_ID = randomblob(16), ExpirationPeriod_Quantity = WorkerType, ExpirationPeriod_Unit = 1, WorkerType = NULL WHERE WorkerType IS NOT NULL");

            // By this point, a row that held 24 in ExpirationPeriodInMonths has
            // ExpirationPeriod_Quantity 24, ExpirationPeriod_Unit 1, a new random
            // ExpirationPeriod_ID, and WorkerType null. A row that held null keeps all four
            // columns null. This new IsClassified is nullable, so existing qualification types
            // start null rather than false.
            migrationBuilder.AddColumn<bool>(
                name: "IsClassified",
                table: "QualificationTypes",
                type: "INTEGER",
                nullable: true);

            // NOT NULL with a default of 0, so every existing qualification type gets PeriodType
            // 0. The update above does not change this column.
            migrationBuilder.AddColumn<int>(
                name: "PeriodType",
                table: "QualificationTypes",
                type: "INTEGER",
                nullable: false,
                defaultValue: 0);

            // Nullable with no default, so existing dose limits read as null. Code must handle
            // null separately from false.
            migrationBuilder.AddColumn<bool>(
                name: "IsClassified",
                table: "DoseLimits",
                type: "INTEGER",
                nullable: true);

            // One of three nullable link columns on DbEntityTags. No constraint requires any of
            // them to be set, or limits how many are set. Their foreign keys are added near the
            // end of Up.
            migrationBuilder.AddColumn<byte[]>(
                name: "CompanyId",
                table: "DbEntityTags",
                type: "BLOB",
                nullable: true);

            // Nullable link to Departments. The foreign key and the index are created further
            // down.
            migrationBuilder.AddColumn<byte[]>(
                name: "DepartmentId",
                table: "DbEntityTags",
                type: "BLOB",
                nullable: true);

            // Nullable link to Users. The foreign key, with Restrict, is added after the new
            // tables and indexes.
            migrationBuilder.AddColumn<byte[]>(
                name: "UserId",
                table: "DbEntityTags",
                type: "BLOB",
                nullable: true);

            // FitnessCategories must be created before UserMedicalFitnessCategoryRelationships,
            // which references it. Inserts that omit the four sync and audit dates get the fixed
            // text '0001-01-01 00:00:00+00:00'. That text sorts before later dates in the same
            // format, so such rows come first when ordered by DateSyncModified.
            migrationBuilder.CreateTable(
                name: "FitnessCategories",
                columns: table => new
                {
                    ID = table.Column<byte[]>(type: "BLOB", nullable: false),
                    Name = table.Column<string>(type: "TEXT", nullable: true),
                    Description = table.Column<string>(type: "TEXT", nullable: true),
                    IsFit = table.Column<bool>(type: "INTEGER", nullable: false),
                    InhibitEntry = table.Column<bool>(type: "INTEGER", nullable: false),
                    DateSyncModified = table.Column<string>(type: "TEXT", nullable: false, defaultValue: "0001-01-01 00:00:00+00:00"),
                    DateSyncCreated = table.Column<string>(type: "TEXT", nullable: false, defaultValue: "0001-01-01 00:00:00+00:00"),
                    DateCreated = table.Column<string>(type: "TEXT", nullable: false, defaultValue: "0001-01-01 00:00:00+00:00"),
                    DateModified = table.Column<string>(type: "TEXT", nullable: false, defaultValue: "0001-01-01 00:00:00+00:00"),
                    OrgId = table.Column<byte[]>(type: "BLOB", nullable: true),
                    ArchivedById = table.Column<byte[]>(type: "BLOB", nullable: true),
                    IsArchived = table.Column<bool>(type: "INTEGER", nullable: false),
                    DateArchived = table.Column<string>(type: "TEXT", nullable: true)
                },
                constraints: table =>
                {
                    // The key is the BLOB ID only. Name is nullable and not unique, so two
                    // categories can share a name.
                    table.PrimaryKey("PK_FitnessCategories", x => x.ID);
                });

            // Created before the Users foreign key at the end of Up, which needs this table to
            // exist. Code is a required integer, but no unique index is defined on it.
            migrationBuilder.CreateTable(
                name: "OccupationalCategories",
                columns: table => new
                {
                    ID = table.Column<byte[]>(type: "BLOB", nullable: false),
                    Code = table.Column<int>(type: "INTEGER", nullable: false),
                    Name = table.Column<string>(type: "TEXT", nullable: true),
                    IsClassified = table.Column<bool>(type: "INTEGER", nullable: false),
                    DateSyncModified = table.Column<string>(type: "TEXT", nullable: false, defaultValue: "0001-01-01 00:00:00+00:00"),
                    DateSyncCreated = table.Column<string>(type: "TEXT", nullable: false, defaultValue: "0001-01-01 00:00:00+00:00"),
                    DateCreated = table.Column<string>(type: "TEXT", nullable: false, defaultValue: "0001-01-01 00:00:00+00:00"),
                    DateModified = table.Column<string>(type: "TEXT", nullable: false, defaultValue: "0001-01-01 00:00:00+00:00"),
                    OrgId = table.Column<byte[]>(type: "BLOB", nullable: true),
                    ArchivedById = table.Column<byte[]>(type: "BLOB", nullable: true),
                    IsArchived = table.Column<bool>(type: "INTEGER", nullable: false),
                    DateArchived = table.Column<string>(type: "TEXT", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_OccupationalCategories", x => x.ID);
                });

            // Only DateSentOut is required among the passbook's own dates. DateReceived,
            // DoseReceived and ReceivedById are nullable, so a record can exist before receipt is
            // recorded. ExposureHours is optional too.
            migrationBuilder.CreateTable(
                name: "PassbookRecords",
                columns: table => new
                {
                    ID = table.Column<byte[]>(type: "BLOB", nullable: false),
                    PassbookNumber = table.Column<string>(type: "TEXT", nullable: true),
                    Status = table.Column<int>(type: "INTEGER", nullable: false),
                    UserId = table.Column<byte[]>(type: "BLOB", nullable: false),
                    DateSentOut = table.Column<string>(type: "TEXT", nullable: false, defaultValue: "0001-01-01 00:00:00+00:00"),
                    ExposureHours = table.Column<double>(type: "REAL", nullable: true),
                    SentOutById = table.Column<byte[]>(type: "BLOB", nullable: true),
                    DateReceived = table.Column<string>(type: "TEXT", nullable: true),
                    DoseReceived = table.Column<double>(type: "REAL", nullable: true),
                    ReceivedById = table.Column<byte[]>(type: "BLOB", nullable: true),
                    DateSyncModified = table.Column<string>(type: "TEXT", nullable: false, defaultValue: "0001-01-01 00:00:00+00:00"),
                    DateSyncCreated = table.Column<string>(type: "TEXT", nullable: false, defaultValue: "0001-01-01 00:00:00+00:00"),
                    DateCreated = table.Column<string>(type: "TEXT", nullable: false, defaultValue: "0001-01-01 00:00:00+00:00"),
                    DateModified = table.Column<string>(type: "TEXT", nullable: false, defaultValue: "0001-01-01 00:00:00+00:00"),
                    OrgId = table.Column<byte[]>(type: "BLOB", nullable: true),
                    ArchivedById = table.Column<byte[]>(type: "BLOB", nullable: true),
                    IsArchived = table.Column<bool>(type: "INTEGER", nullable: false),
                    DateArchived = table.Column<string>(type: "TEXT", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_PassbookRecords", x => x.ID);
                    // Restrict means a user referenced as a passbook's receiver cannot be deleted
                    // while that row exists. The column is nullable, so unreceived records have no
                    // receiver.
                    table.ForeignKey(
                        name: "FK_PassbookRecords_Users_ReceivedById",
                        column: x => x.ReceivedById,
                        principalTable: "Users",
                        principalColumn: "ID",
                        onDelete: ReferentialAction.Restrict);
                    // The sender link is optional, like the receiver link, and blocks deletion of
                    // the referenced user in the same way.
                    table.ForeignKey(
                        name: "FK_PassbookRecords_Users_SentOutById",
                        column: x => x.SentOutById,
                        principalTable: "Users",
                        principalColumn: "ID",
                        onDelete: ReferentialAction.Restrict);
                    // UserId is NOT NULL, so every passbook record must name an existing user.
                    // Together with the two links above, up to three Users foreign keys can refer
                    // to one user from a single row. Any of them stops that user's deletion.
                    table.ForeignKey(
                        name: "FK_PassbookRecords_Users_UserId",
                        column: x => x.UserId,
                        principalTable: "Users",
                        principalColumn: "ID",
                        onDelete: ReferentialAction.Restrict);
                });

            // ExpiryDate and DateOfExamination are NOT NULL and fall back to the fixed default
            // date text when omitted. FacilityId is optional. UserMedicals must exist before the
            // link table that references it.
            migrationBuilder.CreateTable(
                name: "UserMedicals",
                columns: table => new
                {
                    ID = table.Column<byte[]>(type: "BLOB", nullable: false),
                    UserId = table.Column<byte[]>(type: "BLOB", nullable: false),
                    Status = table.Column<int>(type: "INTEGER", nullable: false),
                    FacilityId = table.Column<byte[]>(type: "BLOB", nullable: true),
                    Notes = table.Column<string>(type: "TEXT", nullable: true),
                    DateOfExamination = table.Column<string>(type: "TEXT", nullable: false, defaultValue: "0001-01-01 00:00:00+00:00"),
                    ExpiryDate = table.Column<string>(type: "TEXT", nullable: false, defaultValue: "0001-01-01 00:00:00+00:00"),
                    DateSyncModified = table.Column<string>(type: "TEXT", nullable: false, defaultValue: "0001-01-01 00:00:00+00:00"),
                    DateSyncCreated = table.Column<string>(type: "TEXT", nullable: false, defaultValue: "0001-01-01 00:00:00+00:00"),
                    DateCreated = table.Column<string>(type: "TEXT", nullable: false, defaultValue: "0001-01-01 00:00:00+00:00"),
                    DateModified = table.Column<string>(type: "TEXT", nullable: false, defaultValue: "0001-01-01 00:00:00+00:00"),
                    OrgId = table.Column<byte[]>(type: "BLOB", nullable: true),
                    ArchivedById = table.Column<byte[]>(type: "BLOB", nullable: true),
                    IsArchived = table.Column<bool>(type: "INTEGER", nullable: false),
                    DateArchived = table.Column<string>(type: "TEXT", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_UserMedicals", x => x.ID);
                    // Points at the Facilities table that is already in the database. With
                    // Restrict, a facility used by any medical cannot be deleted.
                    table.ForeignKey(
                        name: "FK_UserMedicals_Facilities_FacilityId",
                        column: x => x.FacilityId,
                        principalTable: "Facilities",
                        principalColumn: "ID",
                        onDelete: ReferentialAction.Restrict);
                    // Required owner link. A user who has any medical cannot be deleted while
                    // those rows remain.
                    table.ForeignKey(
                        name: "FK_UserMedicals_Users_UserId",
                        column: x => x.UserId,
                        principalTable: "Users",
                        principalColumn: "ID",
                        onDelete: ReferentialAction.Restrict);
                });

            // Created last among the new tables because both of its foreign keys reference tables
            // created just above.
            migrationBuilder.CreateTable(
                name: "UserMedicalFitnessCategoryRelationships",
                columns: table => new
                {
                    ID = table.Column<byte[]>(type: "BLOB", nullable: false),
                    FitnessCategoryId = table.Column<byte[]>(type: "BLOB", nullable: false),
                    UserMedicalId = table.Column<byte[]>(type: "BLOB", nullable: false),
                    Notes = table.Column<string>(type: "TEXT", nullable: true),
                    DateSyncModified = table.Column<string>(type: "TEXT", nullable: false, defaultValue: "0001-01-01 00:00:00+00:00"),
                    DateSyncCreated = table.Column<string>(type: "TEXT", nullable: false, defaultValue: "0001-01-01 00:00:00+00:00"),
                    DateCreated = table.Column<string>(type: "TEXT", nullable: false, defaultValue: "0001-01-01 00:00:00+00:00"),
                    DateModified = table.Column<string>(type: "TEXT", nullable: false, defaultValue: "0001-01-01 00:00:00+00:00"),
                    OrgId = table.Column<byte[]>(type: "BLOB", nullable: true),
                    ArchivedById = table.Column<byte[]>(type: "BLOB", nullable: true),
                    IsArchived = table.Column<bool>(type: "INTEGER", nullable: false),
                    DateArchived = table.Column<string>(type: "TEXT", nullable: true)
                },
                constraints: table =>
                {
                    // The key is a separate ID, and no unique index covers the FitnessCategoryId
                    // and UserMedicalId pair. The schema therefore allows the same category to be
                    // linked to one medical more than once.
                    table.PrimaryKey("PK_UserMedicalFitnessCategoryRelationships", x => x.ID);
                    // Restrict blocks deleting a fitness category that any medical still links to.
                    table.ForeignKey(
                        name: "FK_UserMedicalFitnessCategoryRelationships_FitnessCategories_FitnessCategoryId",
                        column: x => x.FitnessCategoryId,
                        principalTable: "FitnessCategories",
                        principalColumn: "ID",
                        onDelete: ReferentialAction.Restrict);
                    // A medical that has category links cannot be deleted until those links are
                    // removed first.
                    table.ForeignKey(
                        name: "FK_UserMedicalFitnessCategoryRelationships_UserMedicals_UserMedicalId",
                        column: x => x.UserMedicalId,
                        principalTable: "UserMedicals",
                        principalColumn: "ID",
                        onDelete: ReferentialAction.Restrict);
                });

            // Indexes the column that gets its OccupationalCategories foreign key at the end of
            // Up. This speeds lookups of users by category and the check made when a category is
            // deleted.
            migrationBuilder.CreateIndex(
                name: "IX_Users_OccupationalCategoryId",
                table: "Users",
                column: "OccupationalCategoryId");

            // The three DbEntityTags link columns each get their own index, matching the foreign
            // keys added below.
            migrationBuilder.CreateIndex(
                name: "IX_DbEntityTags_CompanyId",
                table: "DbEntityTags",
                column: "CompanyId");

            migrationBuilder.CreateIndex(
                name: "IX_DbEntityTags_DepartmentId",
                table: "DbEntityTags",
                column: "DepartmentId");

            migrationBuilder.CreateIndex(
                name: "IX_DbEntityTags_UserId",
                table: "DbEntityTags",
                column: "UserId");

            // Each new table gets an index on DateSyncModified, so rows can be filtered or ordered
            // by that column without scanning the whole table.
            migrationBuilder.CreateIndex(
                name: "IX_FitnessCategories_DateSyncModified",
                table: "FitnessCategories",
                column: "DateSyncModified");

            migrationBuilder.CreateIndex(
                name: "IX_OccupationalCategories_DateSyncModified",
                table: "OccupationalCategories",
                column: "DateSyncModified");

            migrationBuilder.CreateIndex(
                name: "IX_PassbookRecords_DateSyncModified",
                table: "PassbookRecords",
                column: "DateSyncModified");

            // The three Users references on PassbookRecords each get a separate index, one per
            // foreign key.
            migrationBuilder.CreateIndex(
                name: "IX_PassbookRecords_ReceivedById",
                table: "PassbookRecords",
                column: "ReceivedById");

            migrationBuilder.CreateIndex(
                name: "IX_PassbookRecords_SentOutById",
                table: "PassbookRecords",
                column: "SentOutById");

            migrationBuilder.CreateIndex(
                name: "IX_PassbookRecords_UserId",
                table: "PassbookRecords",
                column: "UserId");

            // The link table is indexed on its sync date and on both foreign key columns.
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

            // UserMedicals is indexed on its sync date, FacilityId and UserId.
            migrationBuilder.CreateIndex(
                name: "IX_UserMedicals_DateSyncModified",
                table: "UserMedicals",
                column: "DateSyncModified");

            migrationBuilder.CreateIndex(
                name: "IX_UserMedicals_FacilityId",
                table: "UserMedicals",
                column: "FacilityId");

            migrationBuilder.CreateIndex(
                name: "IX_UserMedicals_UserId",
                table: "UserMedicals",
                column: "UserId");

            // The DbEntityTags foreign keys are added after the table was altered above. SQLite
            // cannot add a constraint to an existing table in place, so EF Core's SQLite provider
            // rebuilds the table to apply these.
            migrationBuilder.AddForeignKey(
                name: "FK_DbEntityTags_Companies_CompanyId",
                table: "DbEntityTags",
                column: "CompanyId",
                principalTable: "Companies",
                principalColumn: "ID",
                onDelete: ReferentialAction.Restrict);

            migrationBuilder.AddForeignKey(
                name: "FK_DbEntityTags_Departments_DepartmentId",
                table: "DbEntityTags",
                column: "DepartmentId",
                principalTable: "Departments",
                principalColumn: "ID",
                onDelete: ReferentialAction.Restrict);

            migrationBuilder.AddForeignKey(
                name: "FK_DbEntityTags_Users_UserId",
                table: "DbEntityTags",
                column: "UserId",
                principalTable: "Users",
                principalColumn: "ID",
                onDelete: ReferentialAction.Restrict);

            // Runs last because it needs the OccupationalCategories table, the Users column and
            // its index to exist. With Restrict, a category that any user still references cannot
            // be deleted.
            migrationBuilder.AddForeignKey(
                name: "FK_Users_OccupationalCategories_OccupationalCategoryId",
                table: "Users",
                column: "OccupationalCategoryId",
                principalTable: "OccupationalCategories",
                principalColumn: "ID",
                onDelete: ReferentialAction.Restrict);
        }
    }
}
