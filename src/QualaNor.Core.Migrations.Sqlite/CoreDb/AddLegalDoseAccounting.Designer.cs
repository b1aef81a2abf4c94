using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Internal;
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore.Storage.Json;
using QualaNor.Core.Database;

#nullable disable
#pragma warning disable CA1300
#pragma warning disable IDE0240

namespace QualaNor.Core.Migrations.Sqlite.CoreDb
{
    public partial class AddLegalDoseAccounting : Migration
    {
    }
}
