#nullable disable

namespace QualaNor.Core.Migrations.Sqlite.CoreDb
{
    /// <inheritdoc />
    [global::Microsoft.EntityFrameworkCore.Infrastructure.DbContext(typeof(global::QualaNor.Core.Database.CoreDbContext))]
    [global::Microsoft.EntityFrameworkCore.Migrations.Migration("20260423190252_2_70_5")]
    public partial class _2_70_5 : global::Microsoft.EntityFrameworkCore.Migrations.Migration
    {
    }
}
