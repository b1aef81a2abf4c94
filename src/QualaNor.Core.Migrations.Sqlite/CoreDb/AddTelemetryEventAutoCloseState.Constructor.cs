/*
 * Gives this partial Entity Framework Core migration a public parameterless constructor that only
 * calls the base Migration constructor.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

namespace QualaNor.Core.Migrations.Sqlite.CoreDb;

public partial class AddTelemetryEventAutoCloseState : Migration
{
    public AddTelemetryEventAutoCloseState()
        : base()
    {
    }
}
