using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace QualaNor.Core.Migrations.Sqlite.CoreDb;

[Microsoft.EntityFrameworkCore.Infrastructure.DbContext(typeof(QualaNor.Core.Database.CoreDbContext))]
[Microsoft.EntityFrameworkCore.Migrations.Migration("20230922103150_AddZoneIsOffsite")]
public partial class AddZoneIsOffsite : Migration
{
}
