using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

namespace QualaNor.Core.Migrations.SqlServer.CoreDb
{
    [DbContext(typeof(Database.CoreDbContext))]
    [Migration("20230117120012_AddRadioactiveSourceCurrentActivity")]
    public partial class AddRadioactiveSourceCurrentActivity : Migration
    {
    }
}
