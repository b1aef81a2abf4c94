using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

namespace QualaNor.Core.Migrations.SqlServer.CoreDb
{
    [DbContext(typeof(QualaNor.Core.Database.CoreDbContext))]
    [Migration("20230308114042_RemoveRadioactiveSourceManufacturerId")]
    public partial class RemoveRadioactiveSourceManufacturerId : Migration { }
}
