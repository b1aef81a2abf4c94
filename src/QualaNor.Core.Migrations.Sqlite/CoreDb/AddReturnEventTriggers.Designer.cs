using QualaNor.Core.Database;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore.Storage.ValueConversion;
using QualaNor.Core.Database.Models;
using QualaNor.SensorTypes.RadioactiveSource.Database;
using QualaNor.Authentication.Db;

#nullable disable

namespace QualaNor.Core.Migrations.Sqlite.CoreDb
{
    public partial class AddReturnEventTriggers : Migration
    {
    }
}
