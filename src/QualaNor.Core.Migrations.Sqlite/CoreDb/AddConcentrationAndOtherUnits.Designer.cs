#pragma warning disable CA1505
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using QualaNor.Core.Database;
using QualaNor.SensorTypes.RadioactiveSource;

#nullable disable

namespace QualaNor.Core.Migrations.Sqlite.CoreDb
{
    [DbContext(typeof(CoreDbContext))]
    [Migration("20230907215223_AddConcentrationAndOtherUnits")]
    public partial class AddConcentrationAndOtherUnits : Migration
    {
    }
}
