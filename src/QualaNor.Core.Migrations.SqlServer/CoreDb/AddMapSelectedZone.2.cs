#nullable disable

namespace QualaNor.Core.Migrations.SqlServer.CoreDb
{
    /// <inheritdoc />
    [Microsoft.EntityFrameworkCore.Infrastructure.DbContext(typeof(QualaNor.Core.Database.CoreDbContext))]
    [Microsoft.EntityFrameworkCore.Migrations.Migration("20230907111456_AddMapSelectedZone")]
    public partial class AddMapSelectedZone : Microsoft.EntityFrameworkCore.Migrations.Migration
    {
    }
}
