#nullable disable

namespace QualaNor.Core.Migrations.Sqlite.CoreDb
{
    [Microsoft.EntityFrameworkCore.Infrastructure.DbContext(typeof(QualaNor.Core.Database.CoreDbContext))]
    [Microsoft.EntityFrameworkCore.Migrations.Migration("20220923160925_AddDosimetryEvents")]
    public partial class AddDosimetryEvents : Microsoft.EntityFrameworkCore.Migrations.Migration
    {
    }
}
