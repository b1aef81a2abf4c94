/*
 * Gives the InitialCreate EF Core migration an empty public parameterless constructor.
 */
using Microsoft.EntityFrameworkCore.Migrations;

namespace QualaNor.Core.Migrations.SqlServer.CoreDb
{
    public partial class InitialCreate : Migration
    {
        public InitialCreate()
        {
        }
    }
}
