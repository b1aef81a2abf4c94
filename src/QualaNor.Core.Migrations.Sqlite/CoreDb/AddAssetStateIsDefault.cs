/*
 * Registers an Entity Framework Core migration for CoreDbContext; the attributes let migration
 * tooling find it and order it by identifier.
 */
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using QualaNor.Core.Database;
#nullable disable

namespace QualaNor.Core.Migrations.Sqlite.CoreDb
{
    [DbContext(typeof(CoreDbContext))]
    [Migration("20230228145106_AddAssetStateIsDefault")]
    public partial class AddAssetStateIsDefault : Migration
    {
        /// <summary>
        /// Migrations are created by reflection, which needs this public parameterless constructor.
        /// </summary>
        public AddAssetStateIsDefault()
        {
        }
    }
}
