using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using QualaNor.Core;
using QualaNor.Core.Database;

#nullable disable

namespace QualaNor.Core.Migrations.Sqlite.CoreDb
{
    public partial class AddAssetTypeIssueReturnPromptConfiguration2 : Migration
    {
    }
}
