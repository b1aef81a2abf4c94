/*
 * Declares part of an Entity Framework Core migration class and gives it a public parameterless
 * constructor.
 */
namespace QualaNor.Core.Migrations.Sqlite.CoreDb {
    using Microsoft.EntityFrameworkCore.Infrastructure;
    using Microsoft.EntityFrameworkCore.Migrations;
    using QualaNor.Core.Database;

    /// <summary>
    /// Drops the DataGridData table.
    /// </summary>
    public partial class DropDataGridData : Migration {
        /// <summary>
        /// The body is empty, so construction only runs the implicit call to the base Migration
        /// constructor.
        /// </summary>
        public DropDataGridData() {
        }
    }
}
