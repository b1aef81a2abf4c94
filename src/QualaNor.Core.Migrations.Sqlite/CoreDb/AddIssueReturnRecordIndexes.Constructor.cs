#nullable disable

using Microsoft.EntityFrameworkCore.Migrations;

#pragma warning disable CA1814 
namespace QualaNor.Core.Migrations.Sqlite.CoreDb {
    /// <inheritdoc />
    public partial class AddIssueReturnRecordIndexes : Migration {
        /// <inheritdoc />
        public AddIssueReturnRecordIndexes() {

        }
    }
}
