using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using QualaNor.Core.Database;

#nullable disable

namespace QualaNor.Core.Migrations.SqlServer.CoreDb
{
    [Microsoft.EntityFrameworkCore.Infrastructure.DbContext(typeof(QualaNor.Core.Database.CoreDbContext))]
    [Microsoft.EntityFrameworkCore.Migrations.Migration("20260524003300_AddTcpClientEndpoint")]
    public partial class AddTcpClientEndpoint : Migration
    {
    }
}
