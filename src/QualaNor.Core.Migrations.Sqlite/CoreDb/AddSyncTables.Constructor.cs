/*
 * Gives this partial Entity Framework Core migration class an explicit parameterless constructor.
 */
using Microsoft.EntityFrameworkCore.Migrations;

namespace QualaNor.Core.Migrations.Sqlite.CoreDb
{
    public partial class AddSyncTables : Migration
    {
        /// <summary>
        /// Does nothing beyond the implicit base Migration constructor call.
        /// </summary>
        public AddSyncTables()
        {
        }
    }
}
