/*
 * Gives this partial Entity Framework Core migration class an explicit empty public parameterless
 * constructor.
 */
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace QualaNor.Core.Migrations.Sqlite.CoreDb;

public partial class AddNavBarConfiguration : Migration
{
    public AddNavBarConfiguration()
    {
    }
}
