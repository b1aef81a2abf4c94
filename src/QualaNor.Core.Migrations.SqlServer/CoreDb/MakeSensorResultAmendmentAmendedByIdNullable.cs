/*
 * Declares an Entity Framework Core migration that the attributes tie to CoreDbContext, with the
 * identifier EF Core uses to order and record applied migrations.
 */
using Microsoft.EntityFrameworkCore.Migrations;

#nullable enable

namespace QualaNor.Core.Migrations.SqlServer.CoreDb
{
    [Microsoft.EntityFrameworkCore.Infrastructure.DbContext(typeof(QualaNor.Core.Database.CoreDbContext))]
    [Microsoft.EntityFrameworkCore.Migrations.Migration("20230919150522_MakeSensorResultAmendmentAmendedByIdNullable")]
    public partial class MakeSensorResultAmendmentAmendedByIdNullable : Migration
    {
        /// <summary>
        /// Empty body; EF Core creates migrations by reflection and needs this public parameterless
        /// constructor.
        /// </summary>
        public MakeSensorResultAmendmentAmendedByIdNullable()
        {
        }
    }
}
