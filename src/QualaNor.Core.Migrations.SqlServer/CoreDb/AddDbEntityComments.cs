using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

namespace QualaNor.Core.Migrations.SqlServer.CoreDb
{
    /// <inheritdoc />
    [DbContext(typeof(QualaNor.Core.Database.CoreDbContext))]
    [Migration("20230117120009_AddDbEntityComments")]
    public partial class AddDbEntityComments : Migration
    {
    }
}
