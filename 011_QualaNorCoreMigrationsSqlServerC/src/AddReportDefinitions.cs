using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace QualaNor.Core.Migrations.SqlServer.CoreDb
{
    /// <inheritdoc />
    public partial class AddReportDefinitions : Migration
    {
        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Rolling back drops ReportDefinitions and every stored report definition; the rows
            // are not kept anywhere.
            migrationBuilder.DropTable(
                name: "ReportDefinitions");
        }
    }
}
