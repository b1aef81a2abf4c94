#pragma warning disable IDE0300
using Microsoft.EntityFrameworkCore.Migrations;
using QualaNor.Core.Database.JsonSerialization;

#nullable disable

namespace QualaNor.Core.Migrations.Sqlite.CoreDb
{
    /// <inheritdoc />
    public partial class AddZoneIsIssueSupported : Migration
    {
    }
}
