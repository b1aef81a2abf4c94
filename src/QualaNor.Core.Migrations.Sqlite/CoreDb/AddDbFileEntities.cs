using Microsoft.EntityFrameworkCore.Migrations;
using QualaNor.Core.Database;

#nullable disable

namespace QualaNor.Core.Migrations.Sqlite.CoreDb
{
    using Microsoft.EntityFrameworkCore.Infrastructure;

    [DbContext(typeof(CoreDbContext))]
    [Migration("20230117120010_AddDbFileEntities")]
    public partial class AddDbFileEntities : Migration
    {
    }
}
