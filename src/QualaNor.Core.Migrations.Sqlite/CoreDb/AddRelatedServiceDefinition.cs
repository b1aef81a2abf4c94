/*
 * Creates, with raw SQLite SQL, a pairs table linking a sensor service definition to an
 * implementing one, plus an index. Down drops that table.
 */
#pragma warning disable IDE0300

using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using QualaNor.Core.Database;

#nullable disable

namespace QualaNor.Core.Migrations.Sqlite.CoreDb
{
    /// <inheritdoc />
    [DbContext(typeof(CoreDbContext))]
    [Migration("20230616121440_AddRelatedServiceDefinition")]
    public class AddRelatedServiceDefinition : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The composite key rejects duplicate pairs and serves lookups by
            // SensorServiceDefinitionId, its leading column.
            migrationBuilder.Sql(@"
CREATE TABLE ""RelatedServiceDefinition"" (
    ""SensorServiceDefinitionId"" INTEGER NOT NULL,
    ""ImplementingSensorServiceDefinitionId"" INTEGER NOT NULL,
    PRIMARY KEY(""SensorServiceDefinitionId"",""ImplementingSensorServiceDefinitionId"")
)");

            // The key cannot serve lookups by its second column alone, so this index covers
            // searches by implementing definition.
            migrationBuilder.Sql(@"
CREATE INDEX ""IDX_RelatedServiceDefinition_ImplementingSensorServiceDefinitionId"" ON ""RelatedServiceDefinition"" (""ImplementingSensorServiceDefinitionId"")");
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // SQLite drops the table's index along with it.
            migrationBuilder.Sql(@"DROP TABLE ""RelatedServiceDefinition""");
        }
    }
}
