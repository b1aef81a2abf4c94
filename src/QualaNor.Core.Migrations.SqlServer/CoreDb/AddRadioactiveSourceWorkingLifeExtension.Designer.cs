using Microsoft.EntityFrameworkCore.Migrations;
using QualaNor.Core.Database;
using QualaNor.SensorTypes.RadioactiveSource;

#nullable disable

namespace QualaNor.Core.Migrations.SqlServer.CoreDb
{
    /// <inheritdoc />
    [Migration("20251003084144_AddRadioactiveSourceWorkingLifeExtension")]
    [Microsoft.EntityFrameworkCore.Infrastructure.DbContextAttribute(typeof(CoreDbContext))]
    public partial class AddRadioactiveSourceWorkingLifeExtension : Migration
    {
        /// <summary>
        /// EF Core creates migrations through a public parameterless constructor, so this one must
        /// stay public and take no arguments.
        /// </summary>
        public AddRadioactiveSourceWorkingLifeExtension()
        {
        }
    }
}
