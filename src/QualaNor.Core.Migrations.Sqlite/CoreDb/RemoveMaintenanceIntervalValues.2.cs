using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using QualaNor.Core.Database;

namespace QualaNor.Core.Migrations.Sqlite.CoreDb
{
#pragma warning disable CS8981
#pragma warning disable CS9113
#pragma warning disable IDE1006
#pragma warning disable CS1591
    public partial class RemoveMaintenanceIntervalValues : Migration
    {
    }
}
