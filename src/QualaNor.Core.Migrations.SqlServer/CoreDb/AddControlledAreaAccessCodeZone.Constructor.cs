using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace QualaNor.Core.Migrations.SqlServer.CoreDb;

/// <inheritdoc />
public partial class AddControlledAreaAccessCodeZone : Migration {

    #region Constructors

    /// <inheritdoc />
    public AddControlledAreaAccessCodeZone() {
    }

    #endregion Constructors
}
