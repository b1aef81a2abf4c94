using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

namespace QualaNor.Core.Migrations.Sqlite.CoreDb
{
    [DbContext(typeof(Database.CoreDbContext))]
    [Migration("20220704124500_AddRoles")]
    public partial class AddRoles : Migration
    {
    }
}
