/*
 * Declares an EF Core migration for CoreDbContext; the Migration attribute's identifier sets its
 * place among the migrations.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

namespace QualaNor.Core.Migrations.Sqlite.CoreDb;

[DbContext(typeof(global::QualaNor.Core.Database.CoreDbContext))]
[Migration("20250930080300_AddUserStartEndDates")]
public partial class AddUserStartEndDates : Migration
{
    /// <summary>
    /// Takes no arguments, so EF Core can instantiate the migration by reflection.
    /// </summary>
    public AddUserStartEndDates()
    { }
}
