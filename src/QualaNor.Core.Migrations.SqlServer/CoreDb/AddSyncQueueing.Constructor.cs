/*
 * Gives this EF Core migration a public parameterless constructor that does nothing beyond calling
 * the base Migration constructor.
 */
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace QualaNor.Core.Migrations.SqlServer.CoreDb
{
    /// <inheritdoc />
    public partial class AddSyncQueueing : Migration
    {
        public AddSyncQueueing()
            : base()
        {
        }
    }
}
