#nullable disable

namespace QualaNor.Core.Migrations.SqlServer.CoreDb
{
    /// <inheritdoc />
    [Microsoft.EntityFrameworkCore.Infrastructure.DbContext(typeof(QualaNor.Core.Database.CoreDbContext))]
    [Microsoft.EntityFrameworkCore.Migrations.Migration("20250930080300_AddUserStartEndDates")]
    public partial class AddUserStartEndDates : Microsoft.EntityFrameworkCore.Migrations.Migration
    {

    }
}
