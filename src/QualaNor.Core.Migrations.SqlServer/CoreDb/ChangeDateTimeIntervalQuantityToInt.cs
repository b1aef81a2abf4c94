using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace QualaNor.Core.Migrations.SqlServer.CoreDb
{
    [Microsoft.EntityFrameworkCore.Infrastructure.DbContext(typeof(QualaNor.Core.Database.CoreDbContext))]
    [Microsoft.EntityFrameworkCore.Migrations.Migration("20230117120015_ChangeDateTimeIntervalQuantityToInt")]
    public partial class ChangeDateTimeIntervalQuantityToInt : Migration
    {
    }
}
