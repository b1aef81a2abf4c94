namespace QualaNor.Core.Migrations.Sqlite.CoreDb;

using Microsoft.EntityFrameworkCore.Migrations;

public partial class AddRadioactiveSourceProperties : Migration;
