using Microsoft.EntityFrameworkCore.Migrations;
using QualaNor.Core.Database;
using QualaNor.Core.Mos;

namespace QualaNor.Core.Migrations.SqlServer.CoreDb
{
    /// <inheritdoc />
    public partial class AddPassiveDosimetryRecord : Migration
    {
        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Rolling back removes the table and every passive dosimetry record stored in it; the
            // data cannot be recovered.
            migrationBuilder.DropTable(
                name: "PassiveDosimetryRecords");
        }
    }
}
