#nullable disable

namespace QualaNor.Core.Migrations.Sqlite.CoreDb
{
	/// <inheritdoc />
	public partial class AddAssetCurrentZoneProperties : Microsoft.EntityFrameworkCore.Migrations.Migration
	{
	}
}
