/*
 * Rolls back the label printer schema by dropping the LabelPrinterTemplates table, then the
 * LabelPrinters table.
 */
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace QualaNor.Core.Migrations.Sqlite.CoreDb
{
    public partial class AddLabelPrinters : Migration
    {
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Templates are dropped first, so that any reference they hold to LabelPrinters is
            // gone before that table is dropped.
            migrationBuilder.DropTable(
                name: "LabelPrinterTemplates");

            migrationBuilder.DropTable(
                name: "LabelPrinters");
        }
    }
}
