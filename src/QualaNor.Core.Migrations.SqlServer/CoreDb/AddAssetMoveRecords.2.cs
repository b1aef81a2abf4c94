#nullable disable

using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore.Infrastructure;
using QualaNor.Core.Database;

namespace QualaNor.Core.Migrations.SqlServer.CoreDb
{
    public partial class AddAssetMoveRecords: Migration
    {
    }
}
