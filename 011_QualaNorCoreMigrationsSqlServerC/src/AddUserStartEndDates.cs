#nullable disable

namespace QualaNor.Core.Migrations.SqlServer.CoreDb
{
    /// <inheritdoc />
    public partial class AddUserStartEndDates : Microsoft.EntityFrameworkCore.Migrations.Migration
    {

    }
}
