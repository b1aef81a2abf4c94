/*
 * Up creates five tables: AssetTypeCategories, a link table from asset types to routine test
 * definitions, a link table from asset type categories to qualification types, and the
 * FitnessCategories and OccupationalCategories lookups. After the tables come indexes, and then
 * two new foreign keys on existing tables: AssetTypes.CategoryId to AssetTypeCategories and
 * UserQualifications.TypeId to QualificationTypes. Down reverses this in the order SQL Server
 * requires: it drops those foreign keys before any referenced table, drops the link tables before
 * AssetTypeCategories, and drops the AssetTypes index last. Every new table carries the same
 * audit, sync and soft-delete columns.
 */
using System;
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace QualaNor.Core.Migrations.SqlServer.CoreDb
{
    /// <inheritdoc />
    public partial class AddQualificationTypeAssetTypeCategories : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // This table is created first because the category-to-qualification link table and the
            // AssetTypes foreign key at the end of Up both reference it. Non-null timestamps
            // default to 0001-01-01 00:00 at offset zero. IsDeleted has no default, so every
            // insert must set it.
            migrationBuilder.CreateTable(
                name: "AssetTypeCategories",
                columns: table => new
                {
                    ID = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    DateCreated = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: false, defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0))),
                    DateDeleted = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: true),
                    DateModified = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: false, defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0))),
                    DateSyncCreated = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: false, defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0))),
                    DateSyncModified = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: false, defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0))),
                    IsDeleted = table.Column<bool>(type: "bit", nullable: false),
                    Name = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    SyncSourceCreatedId = table.Column<Guid>(type: "uniqueidentifier", nullable: true),
                    SyncSourceModifiedId = table.Column<Guid>(type: "uniqueidentifier", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_AssetTypeCategories", x => x.ID);
                });

            // Link rows use their own ID as the key. Both link columns are required, but this
            // schema has no constraint against storing the same AssetTypeId and
            // RoutineTestDefinitionId pair in more than one row.
            migrationBuilder.CreateTable(
                name: "AssetTypeRoutineTestDefinitionRelationships",
                columns: table => new
                {
                    ID = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    AssetTypeId = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    DateCreated = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: false, defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0))),
                    DateDeleted = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: true),
                    DateModified = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: false, defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0))),
                    DateSyncCreated = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: false, defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0))),
                    DateSyncModified = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: false, defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0))),
                    IsDeleted = table.Column<bool>(type: "bit", nullable: false),
                    RoutineTestDefinitionId = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    SyncSourceCreatedId = table.Column<Guid>(type: "uniqueidentifier", nullable: true),
                    SyncSourceModifiedId = table.Column<Guid>(type: "uniqueidentifier", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_AssetTypeRoutineTestDefinitionRelationships", x => x.ID);
                    // AssetTypes and RoutineTestDefinitions must already exist when Up runs.
                    // Restrict makes deleting an asset type or routine test definition fail while
                    // any link row references it, even one marked IsDeleted.
                    table.ForeignKey(
                        name: "FK_AssetTypeRoutineTestDefinitionRelationships_AssetTypes_AssetTypeId",
                        column: x => x.AssetTypeId,
                        principalTable: "AssetTypes",
                        principalColumn: "ID",
                        onDelete: ReferentialAction.Restrict);
                    table.ForeignKey(
                        name: "FK_AssetTypeRoutineTestDefinitionRelationships_RoutineTestDefinitions_RoutineTestDefinitionId",
                        column: x => x.RoutineTestDefinitionId,
                        principalTable: "RoutineTestDefinitions",
                        principalColumn: "ID",
                        onDelete: ReferentialAction.Restrict);
                });

            // Code here is nullable text, whereas OccupationalCategories uses a required int Code.
            // IsCommentRequired and IsRcaAccessBlocked are non-null flags with no default, so an
            // insert must give both.
            migrationBuilder.CreateTable(
                name: "FitnessCategories",
                columns: table => new
                {
                    ID = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    Code = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    DateCreated = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: false, defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0))),
                    DateDeleted = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: true),
                    DateModified = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: false, defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0))),
                    DateSyncCreated = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: false, defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0))),
                    DateSyncModified = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: false, defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0))),
                    Description = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    IsCommentRequired = table.Column<bool>(type: "bit", nullable: false),
                    IsDeleted = table.Column<bool>(type: "bit", nullable: false),
                    IsRcaAccessBlocked = table.Column<bool>(type: "bit", nullable: false),
                    SyncSourceCreatedId = table.Column<Guid>(type: "uniqueidentifier", nullable: true),
                    SyncSourceModifiedId = table.Column<Guid>(type: "uniqueidentifier", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_FitnessCategories", x => x.ID);
                });

            // Code and IsEnabled are required with no default, so an insert that omits either one
            // fails.
            migrationBuilder.CreateTable(
                name: "OccupationalCategories",
                columns: table => new
                {
                    ID = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    Code = table.Column<int>(type: "int", nullable: false),
                    DateCreated = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: false, defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0))),
                    DateDeleted = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: true),
                    DateModified = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: false, defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0))),
                    DateSyncCreated = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: false, defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0))),
                    DateSyncModified = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: false, defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0))),
                    Description = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    IsDeleted = table.Column<bool>(type: "bit", nullable: false),
                    IsEnabled = table.Column<bool>(type: "bit", nullable: false),
                    SyncSourceCreatedId = table.Column<Guid>(type: "uniqueidentifier", nullable: true),
                    SyncSourceModifiedId = table.Column<Guid>(type: "uniqueidentifier", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_OccupationalCategories", x => x.ID);
                });

            // This table is created after AssetTypeCategories so that its foreign key has a table
            // to point at. QualificationTypes must already exist. As with the other link table,
            // the schema does not require the pair of IDs to be unique.
            migrationBuilder.CreateTable(
                name: "AssetTypeCategoryQualificationTypeRelationships",
                columns: table => new
                {
                    ID = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    AssetTypeCategoryId = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    DateCreated = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: false, defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0))),
                    DateDeleted = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: true),
                    DateModified = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: false, defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0))),
                    DateSyncCreated = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: false, defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0))),
                    DateSyncModified = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: false, defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0))),
                    IsDeleted = table.Column<bool>(type: "bit", nullable: false),
                    QualificationTypeId = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    SyncSourceCreatedId = table.Column<Guid>(type: "uniqueidentifier", nullable: true),
                    SyncSourceModifiedId = table.Column<Guid>(type: "uniqueidentifier", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_AssetTypeCategoryQualificationTypeRelationships", x => x.ID);
                    // Restrict means a category or qualification type cannot be physically deleted
                    // while a link row still references it.
                    table.ForeignKey(
                        name: "FK_AssetTypeCategoryQualificationTypeRelationships_AssetTypeCategories_AssetTypeCategoryId",
                        column: x => x.AssetTypeCategoryId,
                        principalTable: "AssetTypeCategories",
                        principalColumn: "ID",
                        onDelete: ReferentialAction.Restrict);
                    table.ForeignKey(
                        name: "FK_AssetTypeCategoryQualificationTypeRelationships_QualificationTypes_QualificationTypeId",
                        column: x => x.QualificationTypeId,
                        principalTable: "QualificationTypes",
                        principalColumn: "ID",
                        onDelete: ReferentialAction.Restrict);
                });

            // This indexes the CategoryId column of AssetTypes, which this migration does not add,
            // so AssetTypes must already have that column. The index serves category joins and the
            // Restrict check that runs when a category row is deleted.
            migrationBuilder.CreateIndex(
                name: "IX_AssetTypes_CategoryId",
                table: "AssetTypes",
                column: "CategoryId");

            // The DateSyncModified index on each new table lets scans by last sync change seek
            // instead of reading every row.
            migrationBuilder.CreateIndex(
                name: "IX_AssetTypeCategories_DateSyncModified",
                table: "AssetTypeCategories",
                column: "DateSyncModified");

            // SQL Server does not index foreign key columns on its own. Each link column therefore
            // gets an index, for joins from either side and for the lookups the Restrict checks
            // make.
            migrationBuilder.CreateIndex(
                name: "IX_AssetTypeCategoryQualificationTypeRelationships_AssetTypeCategoryId",
                table: "AssetTypeCategoryQualificationTypeRelationships",
                column: "AssetTypeCategoryId");

            migrationBuilder.CreateIndex(
                name: "IX_AssetTypeCategoryQualificationTypeRelationships_DateSyncModified",
                table: "AssetTypeCategoryQualificationTypeRelationships",
                column: "DateSyncModified");

            migrationBuilder.CreateIndex(
                name: "IX_AssetTypeCategoryQualificationTypeRelationships_QualificationTypeId",
                table: "AssetTypeCategoryQualificationTypeRelationships",
                column: "QualificationTypeId");

            migrationBuilder.CreateIndex(
                name: "IX_AssetTypeRoutineTestDefinitionRelationships_AssetTypeId",
                table: "AssetTypeRoutineTestDefinitionRelationships",
                column: "AssetTypeId");

            migrationBuilder.CreateIndex(
                name: "IX_AssetTypeRoutineTestDefinitionRelationships_DateSyncModified",
                table: "AssetTypeRoutineTestDefinitionRelationships",
                column: "DateSyncModified");

            migrationBuilder.CreateIndex(
                name: "IX_AssetTypeRoutineTestDefinitionRelationships_RoutineTestDefinitionId",
                table: "AssetTypeRoutineTestDefinitionRelationships",
                column: "RoutineTestDefinitionId");

            // The two lookup tables get only the sync index, since they hold no foreign keys.
            migrationBuilder.CreateIndex(
                name: "IX_FitnessCategories_DateSyncModified",
                table: "FitnessCategories",
                column: "DateSyncModified");

            migrationBuilder.CreateIndex(
                name: "IX_OccupationalCategories_DateSyncModified",
                table: "OccupationalCategories",
                column: "DateSyncModified");

            // This key is added only after AssetTypeCategories exists. SQL Server checks existing
            // rows when a foreign key is added, and the category table is still empty at this
            // point. Up therefore fails if any AssetTypes row has a non-null CategoryId: for
            // example, a single asset type with a CategoryId set aborts this step.
            migrationBuilder.AddForeignKey(
                name: "FK_AssetTypes_AssetTypeCategories_CategoryId",
                table: "AssetTypes",
                column: "CategoryId",
                principalTable: "AssetTypeCategories",
                principalColumn: "ID",
                onDelete: ReferentialAction.Restrict);

            // Likewise, UserQualifications.TypeId must already exist, and every non-null value
            // must match a QualificationTypes.ID, or the constraint cannot be added.
            migrationBuilder.AddForeignKey(
                name: "FK_UserQualifications_QualificationTypes_TypeId",
                table: "UserQualifications",
                column: "TypeId",
                principalTable: "QualificationTypes",
                principalColumn: "ID",
                onDelete: ReferentialAction.Restrict);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Foreign keys that point into AssetTypeCategories must be removed before that table
            // is dropped, or SQL Server refuses the drop.
            migrationBuilder.DropForeignKey(
                name: "FK_AssetTypes_AssetTypeCategories_CategoryId",
                table: "AssetTypes");

            // QualificationTypes is not dropped here, so removing this key only undoes the
            // constraint Up added, and UserQualifications keeps its data.
            migrationBuilder.DropForeignKey(
                name: "FK_UserQualifications_QualificationTypes_TypeId",
                table: "UserQualifications");

            // This link table is dropped before AssetTypeCategories because its foreign key
            // references that table.
            migrationBuilder.DropTable(
                name: "AssetTypeCategoryQualificationTypeRelationships");

            migrationBuilder.DropTable(
                name: "AssetTypeRoutineTestDefinitionRelationships");

            migrationBuilder.DropTable(
                name: "FitnessCategories");

            migrationBuilder.DropTable(
                name: "OccupationalCategories");

            // AssetTypeCategories is dropped only after every foreign key referencing it is gone,
            // and its rows are lost.
            migrationBuilder.DropTable(
                name: "AssetTypeCategories");

            // AssetTypes survives Down, so its CategoryId index has to be dropped explicitly. The
            // CategoryId column itself stays, since Up never added it.
            migrationBuilder.DropIndex(
                name: "IX_AssetTypes_CategoryId",
                table: "AssetTypes");
        }
    }
}
