/*
 * Adds tag storage to the database: a Tags table and a DbEntityTags table whose rows link one tag
 * to at most one sensor. Up builds the tables in dependency order and indexes both foreign-key
 * columns. Down drops the tables in the reverse order.
 */
using System;
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace QualaNor.Core.Migrations.SqlServer.CoreDb
{
    /// <inheritdoc />
    public partial class AddSensorTags : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Besides the soft-delete pair IsDeleted and DateDeleted, a tag row holds only a
            // nullable Value, so a tag may exist with no text.
            migrationBuilder.CreateTable(
                name: "Tags",
                columns: table => new
                {
                    ID = table.Column<Guid>(nullable: false),
                    DateCreated = table.Column<DateTimeOffset>(nullable: false),
                    IsDeleted = table.Column<bool>(nullable: false),
                    DateDeleted = table.Column<DateTimeOffset>(nullable: true),
                    Value = table.Column<string>(nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_Tags", x => x.ID);
                });

            // Created after Tags because its TagId foreign key needs Tags to exist. TagId is
            // required, but SensorId is nullable, so a link row can name a tag without any sensor.
            migrationBuilder.CreateTable(
                name: "DbEntityTags",
                columns: table => new
                {
                    ID = table.Column<Guid>(nullable: false),
                    DateCreated = table.Column<DateTimeOffset>(nullable: false),
                    IsDeleted = table.Column<bool>(nullable: false),
                    DateDeleted = table.Column<DateTimeOffset>(nullable: true),
                    TagId = table.Column<Guid>(nullable: false),
                    SensorId = table.Column<Guid>(nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_DbEntityTags", x => x.ID);
                    // Restrict means deleting a Sensors row that a link row still references fails
                    // instead of removing the link. The Sensors table must already exist when this
                    // runs.
                    table.ForeignKey(
                        name: "FK_DbEntityTags_Sensors_SensorId",
                        column: x => x.SensorId,
                        principalTable: "Sensors",
                        principalColumn: "ID",
                        onDelete: ReferentialAction.Restrict);
                    table.ForeignKey(
                        name: "FK_DbEntityTags_Tags_TagId",
                        column: x => x.TagId,
                        principalTable: "Tags",
                        principalColumn: "ID",
                        onDelete: ReferentialAction.Restrict);
                });

            // Each foreign-key column gets its own index, so finding the link rows for one sensor
            // or one tag need not scan the whole table.
            migrationBuilder.CreateIndex(
                name: "IX_DbEntityTags_SensorId",
                table: "DbEntityTags",
                column: "SensorId");

            migrationBuilder.CreateIndex(
                name: "IX_DbEntityTags_TagId",
                table: "DbEntityTags",
                column: "TagId");
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // The link table is dropped first because its foreign key references Tags; dropping
            // Tags first would fail.
            migrationBuilder.DropTable(
                name: "DbEntityTags");

            migrationBuilder.DropTable(
                name: "Tags");
        }
    }
}
