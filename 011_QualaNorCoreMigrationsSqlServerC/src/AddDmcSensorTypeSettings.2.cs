namespace QualaNor.Core.Migrations.SqlServer.CoreDb
{
    using Microsoft.EntityFrameworkCore.Infrastructure;
    using Microsoft.EntityFrameworkCore.Migrations;
    using QualaNor.Core.Database;
    /// <inheritdoc />
    
    [DbContext(typeof(CoreDbContext))]
    [Migration("20251128145724_AddDmcSensorTypeSettings")]
    public partial class AddDmcSensorTypeSettings : Migration
    {
    }
}
