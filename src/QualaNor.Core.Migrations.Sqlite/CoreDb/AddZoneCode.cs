namespace QualaNor.Core.Migrations.Sqlite.CoreDb;

using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using QualaNor.Core.Database;


[DbContext(typeof(CoreDbContext))]
[Migration("20250429143057_AddZoneCode")]
public partial class AddZoneCode : Migration { }
