using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using QualaNor.Core.Database;

#nullable disable

namespace QualaNor.Core.Migrations.SqlServer.CoreDb;

[DbContext(typeof(CoreDbContext))]
[Migration("20260518110333_DropUserIsClassified")]
public partial class DropUserIsClassified : Migration
{
    /// <summary>
    /// Empty constructor; the Up and Down steps for this migration are defined in the other partial
    /// part.
    /// </summary>
    public DropUserIsClassified()
    {
    }
}
