#nullable disable

namespace QualaNor.Core.Migrations.Sqlite.CoreDb
{
    public partial class AddCustomFields : Microsoft.EntityFrameworkCore.Migrations.Migration
    {
    }
}
