using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore.Infrastructure;
using QualaNor.Core.Database;

#nullable disable

namespace QualaNor.Core.Migrations.Sqlite.CoreDb
{
    [DbContext(typeof(CoreDbContext))]
    [Migration("20230322105349_AddAssetUniqueCodeToIndex")]
    public partial class AddAssetUniqueCodeToIndex : Migration
    {
    }
}
