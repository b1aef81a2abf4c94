using Microsoft.EntityFrameworkCore.Migrations;

namespace QualaNor.Core.Migrations.SqlServer.CoreDb;

public partial class AddReportDefinitions : Migration
{
}
