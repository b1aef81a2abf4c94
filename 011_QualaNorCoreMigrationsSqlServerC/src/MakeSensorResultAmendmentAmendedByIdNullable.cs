using Microsoft.EntityFrameworkCore.Migrations;

#nullable enable

namespace QualaNor.Core.Migrations.SqlServer.CoreDb
{
    public partial class MakeSensorResultAmendmentAmendedByIdNullable : Migration
    {
        /// <summary>
        /// EF Core creates migrations by reflection, which needs this parameterless constructor.
        /// </summary>
        public MakeSensorResultAmendmentAmendedByIdNullable()
        {
        }
    }
}
