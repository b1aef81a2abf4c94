namespace QualaNor.Core.Migrations.SqlServer.CoreDb
{
    using Microsoft.EntityFrameworkCore.Infrastructure;
    using Microsoft.EntityFrameworkCore.Migrations;
    using QualaNor.Core.Database;
    /// <inheritdoc />
    
    public partial class AddDmcSensorTypeSettings : Migration
    {
    }
}
