/*
 * Declares an EF Core migration bound by its attributes to CoreDbContext under a timestamped
 * identifier, which EF Core uses to order migrations and record which ones were applied.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore.Storage.ValueConversion;
using QualaNor.Core.Database;

#nullable disable

namespace QualaNor.Core.Migrations.Sqlite.CoreDb
{
    [Microsoft.EntityFrameworkCore.Infrastructure.DbContext(typeof(QualaNor.Core.Database.CoreDbContext))]
    [Microsoft.EntityFrameworkCore.Migrations.Migration("20250313121118_AddIsEndpointLoggingEnabled")]
    public partial class AddIsEndpointLoggingEnabled : Migration
    {
        /// <summary>
        /// EF Core creates migrations by reflection, so it needs this public parameterless
        /// constructor.
        /// </summary>
        public AddIsEndpointLoggingEnabled()
        {
        }
    }
}
