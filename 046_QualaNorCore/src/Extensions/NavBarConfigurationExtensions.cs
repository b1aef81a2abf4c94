using System.Linq;
using Microsoft.EntityFrameworkCore;
using QualaNor.Core.DbModels;
using QualaNor.Modules;

namespace QualaNor.Core.Extensions
{
    public static class NavBarConfigurationExtensions
    {
        public static IQueryable<NavBarConfiguration> IncludeMenuItems(this DbSet<NavBarConfiguration> navBarConfigurations)
        {
            // The filtered includes load menu items and group sub-items sorted by Order. The cast
            // only lets EF reach Items on GroupMenuItem rows.
            return navBarConfigurations
                .Include(m => m.MenuItems.OrderBy(m => m.Order))
                .ThenInclude(m => ((GroupMenuItem)m).Items.OrderBy(m => m.Order));
        }
    }
}
