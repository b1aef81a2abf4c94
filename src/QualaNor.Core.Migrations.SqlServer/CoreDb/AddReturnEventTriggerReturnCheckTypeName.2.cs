using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace QualaNor.Core.Migrations.SqlServer.CoreDb
{
    /// <inheritdoc />
    [DbContext(typeof(Core.Database.CoreDbContext))]
    [Migration("20251030161111_AddReturnEventTriggerReturnCheckTypeName")]
    public partial class AddReturnEventTriggerReturnCheckTypeName : Migration
    {
    }
}
