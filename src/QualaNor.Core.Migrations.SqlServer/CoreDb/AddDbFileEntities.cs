/*
 * Registers an Entity Framework Core migration for CoreDbContext, and the DbContext and Migration
 * attributes let EF tooling discover it and sort it by its identifier string.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using QualaNor.Core.Database;

#nullable disable

namespace QualaNor.Core.Migrations.SqlServer.CoreDb
{
    [DbContext(typeof(CoreDbContext))]
    [Migration("20230117120010_AddDbFileEntities")]
    public partial class AddDbFileEntities:Migration
    {
        /// <summary>
        /// EF Core builds migration instances through a parameterless constructor, and this one
        /// does no setup.
        /// </summary>
        public AddDbFileEntities()
        {
        }
    }
}
