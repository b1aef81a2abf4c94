using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore.Storage.ValueConversion;
using QualaNor.Core.Database;
using QualaNor.SensorTypes;
using QualaNor.SensorTypes.RadioactiveSource;

#nullable disable

namespace QualaNor.Core.Migrations.SqlServer.CoreDb
{
    [Microsoft.EntityFrameworkCore.Infrastructure.DbContext(typeof(QualaNor.Core.Database.CoreDbContext))]
    [Microsoft.EntityFrameworkCore.Migrations.Migration("20241112095205_AddChangeHistoryIndexes")]
    public partial class AddChangeHistoryIndexes : Migration
    {
    }
}
