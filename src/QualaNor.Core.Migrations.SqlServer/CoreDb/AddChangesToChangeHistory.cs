using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using QualaNor.Core.Database;
using QualaNor.SensorTypes;
using QualaNor.SensorTypes.RadioactiveSource;

#nullable disable

namespace QualaNor.Core.Migrations.SqlServer.CoreDb
{
    [DbContext(typeof(CoreDbContext))]
    [Migration("20230331140328_AddChangesToChangeHistory")]
    public partial class AddChangesToChangeHistory : Migration
    {
    }
}
