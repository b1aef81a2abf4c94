#nullable disable

namespace QualaNor.Core.Migrations.Sqlite.CoreDb
{
    [Microsoft.EntityFrameworkCore.Infrastructure.DbContext(typeof(QualaNor.Core.Database.CoreDbContext))]
    [Microsoft.EntityFrameworkCore.Migrations.Migration("20230117120002_AddCustomFields")]
    public partial class AddCustomFields : Microsoft.EntityFrameworkCore.Migrations.Migration
    {
    }
}
