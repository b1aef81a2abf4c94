namespace QualaNor.Core.Migrations.Sqlite.CoreDb
{
    using Microsoft.EntityFrameworkCore.Infrastructure;
    using Microsoft.EntityFrameworkCore.Migrations;
    using QualaNor.Core.Database;

    [DbContext(typeof(QualaNor.Core.Database.CoreDbContext))]
    [Migration("20230117120011_AddAssetStates")]
    public partial class AddAssetStates : Migration
    {
    }
}
