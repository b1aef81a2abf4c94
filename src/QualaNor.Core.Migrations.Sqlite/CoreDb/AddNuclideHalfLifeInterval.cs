#nullable disable

namespace QualaNor.Core.Migrations.Sqlite.CoreDb
{
    [Microsoft.EntityFrameworkCore.Infrastructure.DbContext(typeof(global::QualaNor.Core.Database.CoreDbContext))]
    [Microsoft.EntityFrameworkCore.Migrations.Migration("20250807110608_AddNuclideHalfLifeInterval")]
    public partial class AddNuclideHalfLifeInterval : global::Microsoft.EntityFrameworkCore.Migrations.Migration
    {
    }
}
