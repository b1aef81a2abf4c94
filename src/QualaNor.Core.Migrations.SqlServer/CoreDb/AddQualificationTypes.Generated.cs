using System;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using QualaNor.Core.Database;

#nullable disable

namespace QualaNor.Core.Migrations.SqlServer.CoreDb
{
    /// <inheritdoc />
    [DbContext(typeof(CoreDbContext))]
    [Migration("20220221121638_AddQualificationTypes")]
    public partial class AddQualificationTypes : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The three ExpirationPeriod_ columns are each nullable and unconstrained, so a row
            // may hold none, some or all of them.
            migrationBuilder.CreateTable(
                name: "QualificationTypes",
                columns: table => new
                {
                    ID = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    Code = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    DateCreated = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: false, defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0))),
                    DateDeleted = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: true),
                    DateModified = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: false, defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0))),
                    DateSyncCreated = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: false, defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0))),
                    DateSyncModified = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: false, defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0))),
                    ExpirationPeriod_ID = table.Column<Guid>(type: "uniqueidentifier", nullable: true),
                    ExpirationPeriod_Quantity = table.Column<double>(type: "float", nullable: true),
                    ExpirationPeriod_Unit = table.Column<int>(type: "int", nullable: true),
                    IsClassified = table.Column<bool>(type: "bit", nullable: true),
                    IsDeleted = table.Column<bool>(type: "bit", nullable: false),
                    IsRequiredForAllElectronicIssue = table.Column<bool>(type: "bit", nullable: false),
                    Name = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    PeriodType = table.Column<int>(type: "int", nullable: false),
                    SyncSourceCreatedId = table.Column<Guid>(type: "uniqueidentifier", nullable: true),
                    SyncSourceModifiedId = table.Column<Guid>(type: "uniqueidentifier", nullable: true),
                    WorkerType = table.Column<int>(type: "int", nullable: true)
                },
                constraints: table =>
                {
                    // UserQualifications.TypeId and the asset type category relationships later
                    // reference this key.
                    table.PrimaryKey("PK_QualificationTypes", x => x.ID);
                });
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Rolling back fails while any foreign key still references QualificationTypes, so
            // migrations adding those keys must be rolled back first. All qualification types are
            // lost.
            migrationBuilder.DropTable(
                name: "QualificationTypes");
        }
    }
}
