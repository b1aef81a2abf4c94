namespace QualaNor.Core.Migrations.SqlServer.CoreDb
{
    using Microsoft.EntityFrameworkCore.Migrations;

    [Microsoft.EntityFrameworkCore.Infrastructure.DbContext(typeof(QualaNor.Core.Database.CoreDbContext))]
    [Microsoft.EntityFrameworkCore.Migrations.Migration("20250910154359_AddUserComments")]
    public partial class AddUserComments : Migration
    {
    }
}
