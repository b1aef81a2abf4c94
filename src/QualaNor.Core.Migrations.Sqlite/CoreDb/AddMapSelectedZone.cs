/*
 * Declares an Entity Framework Core migration tied to CoreDbContext; EF orders migrations by the
 * id in its Migration attribute.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using QualaNor.Core.Database;


namespace QualaNor.Core.Migrations.Sqlite.CoreDb {
    [DbContext(typeof(CoreDbContext))]
    [Migration("20230907120708_AddMapSelectedZone")]
    public partial class AddMapSelectedZone : Migration {

        /// <summary>
        /// Does nothing; EF Core creates migrations through a parameterless constructor.
        /// </summary>
        public AddMapSelectedZone () {
        }
    }
}
