using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore.Infrastructure;
using QualaNor.Core.Database;
using Microsoft.EntityFrameworkCore;

#nullable disable

namespace QualaNor.Core.Migrations.SqlServer.CoreDb
{
    [DbContext(typeof(CoreDbContext))]
    [Migration("20230117120011_AddAssetStates")]
    public partial class AddAssetStates : Migration
    {
    }
}
