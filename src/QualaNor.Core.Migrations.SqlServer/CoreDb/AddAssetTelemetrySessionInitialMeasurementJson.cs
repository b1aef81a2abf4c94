using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace QualaNor.Core.Migrations.SqlServer.CoreDb;

/// <inheritdoc />
public partial class AddAssetTelemetrySessionInitialMeasurementJson : Migration
{
}
