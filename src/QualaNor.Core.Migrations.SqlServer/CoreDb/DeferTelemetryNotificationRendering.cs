#pragma warning disable CA1861
#pragma warning disable MA0051

using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using QualaNor.Core.Database;

namespace QualaNor.Core.Migrations.SqlServer.CoreDb;

[DbContext(typeof(CoreDbContext))]
[Migration("20260929150000_DeferTelemetryNotificationRendering")]
public partial class DeferTelemetryNotificationRendering : Migration;
