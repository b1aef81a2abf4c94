using Microsoft.EntityFrameworkCore.Migrations;

#region

#nullable disable

#endregion

namespace QualaNor.Core.Migrations.Sqlite.CoreDb;

public partial class AddRoutineTestFieldDefinitions : Migration
{
}
