#nullable disable

namespace QualaNor.Core.Migrations.Sqlite.CoreDb;

using Microsoft.EntityFrameworkCore.Migrations;

public partial class TVA : Migration
{
}
