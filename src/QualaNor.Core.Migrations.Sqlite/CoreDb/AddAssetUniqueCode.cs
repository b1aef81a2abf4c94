/*
 * Declares an Entity Framework Core migration bound to CoreDbContext, which the migrations tooling
 * finds and orders by the id in its Migration attribute.
 */
using Sylenix.CS.Universal;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using QualaNor.Core.Database;

#nullable disable

namespace QualaNor.Core.Migrations.Sqlite.CoreDb
{
    [DbContext(typeof(CoreDbContext))]
    [Migration("20230117120014_AddAssetUniqueCode")]
    public partial class AddAssetUniqueCode : Migration
    {
        public AddAssetUniqueCode()
        {
        }
    }
}
