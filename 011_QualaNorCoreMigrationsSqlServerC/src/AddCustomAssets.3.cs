using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using QualaNor.Core.Database;

#nullable disable

namespace QualaNor.Core.Migrations.SqlServer.CoreDb
{
	[DbContext(typeof(CoreDbContext))]
	[Migration("20230117120000_AddCustomAssets")]
    public partial class AddCustomAssets : Migration
    {
        /// <summary>
        /// Empty constructor; the Migration attribute's identifier and DbContext attribute register
        /// this step with CoreDbContext.
        /// </summary>
        public AddCustomAssets()
        {
        }
    }
}
