#nullable disable

using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using QualaNor.Core.Database;

namespace QualaNor.Core.Migrations.Sqlite.CoreDb
{
    /// <summary>
    /// Migrates by adding a DateModified field to each of the 
    /// DbEntity subclasses.
    /// </summary>
    [DbContext(typeof(CoreDbContext))]
    [Migration("20220311093904_AddDbEntityDateModified")]
    public partial class AddDbEntityDateModified : Migration
    {

    }
}
