using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace QualaNor.Core.Migrations.Sqlite.CoreDb
{
    /// <inheritdoc />
    [DbContext(typeof(QualaNor.Core.Database.CoreDbContext))]
    [Migration("20230323114347_AddActivityAssetType")]
    public partial class AddActivityAssetType : Migration
    {
    }
}
