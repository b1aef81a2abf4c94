#nullable disable

namespace QualaNor.Core.Migrations.Sqlite.CoreDb
{
    /// <inheritdoc />
    public partial class AddAssetTypeIssueReturnPrompts : Microsoft.EntityFrameworkCore.Migrations.Migration
    {
    }
}
